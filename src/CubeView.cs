/*
 * Shows a block sprite that switches to a top or bottom variant depending on which side is
 * uncovered, and tints it grey when it is locked. Awake records the default sprite and casts a
 * short line upward on the earth layer; if it finds nothing, it shows the top variant.
 */
using UnityEngine;


public class CubeView : View {

	[SerializeField] private SpriteRenderer _spriteRenderer;

	[SerializeField] private Sprite _upSprite;
    [SerializeField] private Sprite _downSprite;

    private Sprite _defaultSprite;

	

    private void Awake() {
        _defaultSprite = _spriteRenderer.sprite;
        // The cast starts 0.05 above the cube's upper edge, which assumes a height of one unit.
        var pos = position + Vector3.up / 2 + new Vector3(0, 0.05f, 0);
        var hit = Physics2D.Linecast(pos,
            pos + Constants.Blocks.CheckForNeighbourBlockDistance * (Vector3.up),
            1 << Constants.Common.EarthLayerMask.value);
		
        if (!hit) {
            OnNeighbourStatusChange(CubeUnit.ECubeUnitStatus.FreeFromAbove);
        }
    }
	
	internal virtual void ChangeRendererMode(bool locked) {
		var color = locked ? new Color32(100, 100, 100, 255) : new Color32(255, 255, 255, 255);
		_spriteRenderer.color = color;
	}

    /// <summary>
    /// Both variant sprites are optional, so a null one leaves the current sprite unchanged.
    /// Confined restores the sprite that was captured in Awake.
    /// </summary>
    public void OnNeighbourStatusChange(CubeUnit.ECubeUnitStatus status) {
        if (_downSprite != null && status == CubeUnit.ECubeUnitStatus.FreeFromBelow) {
            _spriteRenderer.sprite = _downSprite;
        }

        if (_upSprite != null && status == CubeUnit.ECubeUnitStatus.FreeFromAbove) {
            _spriteRenderer.sprite = _upSprite;
        }

        if (status == CubeUnit.ECubeUnitStatus.Confined) {
            _spriteRenderer.sprite = _defaultSprite;
        }
    }
}
