/*
 * Cube whose collider can be switched between solid and trigger, with the current mode readable
 * through ColliderAsTrigger.
 */
using UnityEngine;

public class LadderUnit : CubeUnit
{
    internal bool ColliderAsTrigger
    {
        get
        {
            return _collider.isTrigger;
        }
    }

    internal void SetColliderAsTrigger(bool enabled)
    {
        Debug.Log("Name: " + name + " enabled: " + enabled);
        _collider.isTrigger = enabled;
    }
}
