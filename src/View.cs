/*
 * Base view that passes bool animation parameters to each of its animators, and offers a death
 * effect, delayed callbacks and a horizontal shake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class View : AObject {

	[SerializeField] private List<Animator> _animators;

	[SerializeField] private Scorch _scorch;
    
    
    /// <summary>
    /// The callback goes to the scorch, so it runs when the scorch finishes rather than here. The
    /// view itself is destroyed at once.
    /// </summary>
    internal void DeathAnimation(Action callback) {
        _scorch.Instantiate(position,Quaternion.identity,callback);
        Destroy(gameObject);
    }

    internal void SafeSetBoolAnimation(string animationName, bool value) {
        foreach (var animator in _animators) {
            animator.SafeSetBool(animationName, value);
        }
    }

    /// <summary>
    /// Sets the flag now and calls the callback after time seconds; the flag is not reset
    /// afterwards.
    /// </summary>
    internal void SafeSetBoolAnimation(string animationName, bool value, float time, Action callback) {
        SafeSetBoolAnimation(animationName, value);
        StartCoroutine(Co_Wait(time, callback));
    }

	internal void Vibration(Transform objectToShake) {
		StartCoroutine(Co_VibrationAnimation(objectToShake, 0.08f, 1, 0.5f));
	}

	protected IEnumerator Co_VibrationAnimation(Transform objectToShake, float shakeAmount, float decreaseFactor, float shakeTime) {
		
		Vector3 originalPosition = objectToShake.localPosition;
    
		while(true) {
			if (shakeTime > 0) {
				float x = originalPosition.x + UnityEngine.Random.insideUnitSphere.x * shakeAmount;
				objectToShake.localPosition = new Vector2(x, originalPosition.y);
				
				// The shake runs once per frame but counts down by fixedDeltaTime. With a step of
				// 0.02 and a factor of 1, the 0.5 from Vibration lasts 25 frames, after which the
				// original position is restored.
				shakeTime -= Time.fixedDeltaTime * decreaseFactor;
				
				yield return null;
			} else {
				objectToShake.localPosition = originalPosition;
				break;
			}
		}
	}

    private IEnumerator Co_Wait(float time, Action callback) {
        yield return new WaitForSeconds(time);
        callback();
    }
}
