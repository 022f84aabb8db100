/*
 * Cube that removes itself once, after a serialized delay, by calling the inherited Death.
 */
using System.Collections;
using UnityEngine;

public class AutoDestroyUnit : CubeUnit
{
    [SerializeField]    
    private float _autoDestroyBlockTime;

    private bool Destroying { get; set; }

    internal void AutoDestroy()
    {
        // The flag is set as soon as the coroutine starts, so repeated calls never queue a second
        // timer.
        if (!Destroying)
        {
            StartCoroutine(Co_AutoDestroy());
        }
    }

    private IEnumerator Co_AutoDestroy()
    {
        Destroying = true;
        yield return new WaitForSeconds(_autoDestroyBlockTime);
        Death(null);
    }

}
