/*
 * Shows the locked state through an animator flag instead of a color tint.
 */
using UnityEngine;


public class TickHideCubeView : CubeView {
	
	[SerializeField] private Animator _animator;

	internal override void ChangeRendererMode(bool locked) {
		_animator.SetBool("Locked", locked);
	}
}
