/*
 * Animations and effects for the player: a temporary jump flag, a dust burst on landing, an
 * optional freeze overlay, sprite transparency and a tilted balancing pose. The dust and freeze
 * objects are instantiated on first use and kept inactive between uses.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerView : View {

	[SerializeField] private ParticleSystem _dustObject;

    [SerializeField] private GameObject _freezeObject;

	[SerializeField] private SpriteRenderer[] _spriteRenderers;


	private ParticleSystem _instantiatedDust;

    private GameObject _instantiatedFreeze;

    /// <summary>
    /// Created on first access only; if the instance is destroyed, the next access creates a new
    /// one.
    /// </summary>
    private ParticleSystem InstantiatedDust {
        get {
            if (_instantiatedDust == null) {
                _instantiatedDust = Instantiate(_dustObject);
                _instantiatedDust.gameObject.SetActive(false);
            }

            return _instantiatedDust;
        }
    }

    private GameObject InstantiatedFreeze {
        get {
            if (_instantiatedFreeze == null && _freezeObject != null) {
                _instantiatedFreeze = Instantiate(_freezeObject);
                _instantiatedFreeze.gameObject.SetActive(false);
            }

            return _instantiatedFreeze;
        }
    }

    internal void JumpAnimation() {
        
        if (gameObject.activeSelf) {
            // Coroutines cannot start on an inactive object, so the jump flag is skipped while
            // this view is hidden.
            StartCoroutine(Co_ActivateTemporaryAnimation("Jump",
                Constants.Movement.DiggerJumpAnimationTime));
        }
    }

    internal void DustAnimation(Vector3 unitPosition) {
        // The prefab is checked before the lazy getter so that Instantiate is never given null. A
        // burst that is still showing is left alone, not restarted.
        if (_dustObject == null || InstantiatedDust.gameObject.activeSelf) {
            return;
        }
        
        StartCoroutine(Co_StartDustAnimation(unitPosition));
    }

    internal void FreezeAnimation(Unit unit, bool active) {
        // The freeze object is optional; without it, freezing shows nothing.
        if (_freezeObject == null) {
            return;
        }

        InstantiatedFreeze.gameObject.SetActive(active);
        if (active) {
            // Parenting to the unit makes the overlay follow it, and a zero local position centers
            // it on the unit.
            InstantiatedFreeze.transform.SetParent(unit.transform);
            InstantiatedFreeze.transform.localPosition = Vector3.zero;
        }
    }
	
	internal void SetRendererAlpha(float alpha) {
		foreach (var spriteRenderer in _spriteRenderers) {
			// Color takes 0 to 1 components: full white, only alpha varies.
			spriteRenderer.color = new Color(1, 1, 1, alpha);
		}
	}

    private IEnumerator Co_StartDustAnimation(Vector3 unitPosition) {
        InstantiatedDust.gameObject.SetActive(true);
        InstantiatedDust.transform.position = unitPosition;
        // The dust stays visible for 0.4 seconds.
        yield return new WaitForSeconds(0.4f);
        InstantiatedDust.gameObject.SetActive(false);
    }

    internal void BalanceAnimation(bool value) {
        
        // Balancing tilts the view by 15 degrees; ending it resets the rotation to identity.
        gameObject.transform.rotation = value ? Quaternion.Euler(new Vector3(0, 0, 15)) : Quaternion.identity;
        
        SafeSetBoolAnimation("Balance", value);
        if (!value)
            return;
        // Balancing forces walk on and dig off; ending it leaves walk as it is.
        SafeSetBoolAnimation("Walk", true);
        SafeSetBoolAnimation("Dig", false);
    }

    /// <summary>
    /// Sets the flag, waits for duration seconds, clears the flag and then runs the optional
    /// callback.
    /// </summary>
    private IEnumerator Co_ActivateTemporaryAnimation(string animationName, float duration, Action callback = null) {
        SafeSetBoolAnimation(animationName, true);
        yield return new WaitForSeconds(duration);
        SafeSetBoolAnimation(animationName, false);
        callback?.Invoke();
    }
}
