/*
 * Turns on the view's Walk animation once, when the object wakes.
 */
using UnityEngine;

public class ViewAutoWalk : MonoBehaviour
{
    [SerializeField] private PlayerView _view;

    private void Awake()
    {
        _view.SafeSetBoolAnimation("Walk", true);
    }
}
