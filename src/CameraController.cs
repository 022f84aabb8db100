/*
 * Keeps a single camera following two transforms, one for the X axis and one for the Y axis, and
 * clamps the target so the view stays inside the level limits. Each physics step it eases a
 * quarter of the way toward that target. Init has to run first: FixedUpdate does nothing while
 * either follow target or the borders are null, and Reset puts the camera back into that idle
 * state. A shake runs as a coroutine that adds random offsets every frame, while FixedUpdate keeps
 * easing toward the target.
 */
using System.Collections;
using UnityEngine;


/// <inheritdoc />
/// <summary>
/// Unique camera controller. Keeps synchonized with player position
/// and stops when it gets to the level borders.
/// </summary>
public class CameraController : AObject {
	/// <summary>
	/// Assigned in Awake, so the most recently awakened controller replaces any earlier one.
	/// </summary>
	public static CameraController Instance { get; private set; }

	[SerializeField] private float _cameraSpeed;

	[SerializeField] private float _minDistance;
	[SerializeField] private float _followDistance;

	[SerializeField] private Vector3 _offset;


	private float InterpVelocity { get; set; }
	private Vector3 TargetPos { get; set; }

	private Limits LevelBorders { get; set; }

	private float CamVertExtent { get; set; }
	private float CamHorzExtent { get; set; }

	private Transform XFollow { get; set; }
	private Transform YFollow { get; set; }

	private void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Init function. Determinates camera borders and camera horizontal/vertical extents.
	/// </summary>
	/// <param name="xFollow">Target, that follows camera on X axis.</param>
	/// <param name="yFollow">Target, that follows camera on Y axis.</param>
	/// <param name="levelBorders">Level borders limits.</param>
	public void Init(Transform xFollow, Transform yFollow, Limits levelBorders) {
		XFollow = xFollow;
		YFollow = yFollow;
		UpdateLevelBorders(levelBorders);
        TargetPos = position;

		// For an orthographic camera, orthographicSize is half the view height in world units. For
		// example, size 5 at a 16:9 aspect gives a half-width of about 8.89.
		CamVertExtent = Camera.main.orthographicSize;
		CamHorzExtent = Camera.main.aspect * CamVertExtent;
	}

	internal void UpdateLevelBorders(Limits levelBorders) {
		LevelBorders = levelBorders;
	}
	
    internal void ShakeCamera(float duration, float magnitude) {
        StartCoroutine(Co_CameraShake(duration,magnitude));
    }

	public void Reset() {
		XFollow = null;
		YFollow = null;
		TargetPos = Vector3.zero;
		LevelBorders = null;
	}

	private void FixedUpdate() {
		if (XFollow == null || YFollow == null || LevelBorders == null) {
			return;
		}

		// The borders are pulled in by the camera's half-extents so that the clamped center keeps
		// the whole view inside the level. For example, Left 0 and Right 30 with a half-width of
		// 8.89 limit the center x to between 8.89 and 21.11.
		var xThreshold = LevelBorders.Left + CamHorzExtent;
		var xThresholdMax = LevelBorders.Right - CamHorzExtent;

		var yThreshold = LevelBorders.Bottom + CamVertExtent;
		var yThresholdMax = LevelBorders.Top - CamVertExtent;

		var xTarget = Mathf.Clamp(XFollow.position.x, xThreshold, xThresholdMax);
		var yTarget = Mathf.Clamp(YFollow.position.y, yThreshold, yThresholdMax);
        
		// The offset is added after clamping, so it can push the view past the borders. The factor
		// 0.25 closes a quarter of the remaining gap each fixed step, and z is kept.
		position = Vector3.Lerp(position, new Vector3(xTarget, yTarget, position.z) + _offset, 0.25f);
	}
	
    private IEnumerator Co_CameraShake(float duration, float magnitude) {
        
        float elapsed = 0.0f;
        Vector3 originalCamPos = transform.position;

        while (elapsed < duration) {
            
            elapsed += Time.deltaTime;          
            
            float percentComplete = elapsed / duration;         
            // The damper stays at 1 for the first 75% of the duration, then falls linearly to 0.
            // For example, at 87.5% the term is 4*0.875-3 = 0.5, which gives a damper of 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
            
            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;
            
            // The offsets are added to the current position rather than the starting one, so they
            // accumulate across frames; only z is pinned to its starting value.
            transform.position = new Vector3(transform.position.x+x, transform.position.y+y, originalCamPos.z);
            
            yield return null;
        }
    }
}
