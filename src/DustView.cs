/*
 * Shows a dust effect at a given position, choosing the jump or landing animation, and hides it by
 * deactivating the object.
 */
using UnityEngine;

public class DustView : MonoBehaviour
{
    [SerializeField] private Animator _dustAnimator;
    
    public enum EDustAnimationType
    {
        Jump,
        Landing
    }

    public void Init(EDustAnimationType type,Vector3 unitPosition)
    {
        gameObject.SetActive(true);
        DustAnimation(type);
        transform.position = unitPosition;
    }

    private void DustAnimation(EDustAnimationType type)
    {
        // Both bools are written on every call so that exactly one is true, which clears the
        // previous effect's flag.
        _dustAnimator.SafeSetBool("jump", type == EDustAnimationType.Jump);
        _dustAnimator.SafeSetBool("landing", type == EDustAnimationType.Landing);
    }


    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
