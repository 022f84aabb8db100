/*
 * Gives code that is not a component a lazily created object to start and stop coroutines on.
 */
using System.Collections;
using UnityEngine;

public class StaticManager : MonoBehaviour
{
    private static StaticManager _instance;

    public static StaticManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("Static Manager");
                _instance = go.AddComponent<StaticManager>();
            }
            return _instance;
        }
    }

    public static Coroutine BeginCoroutine(IEnumerator routine)
    {
        return Instance.StartCoroutine(routine);
    }

    public static void KillCoroutine(Coroutine routine)
    {
        // A null handle is skipped, so a routine that never started can be killed without a check.
        if (routine != null)
        {
            Instance.StopCoroutine(routine);
        }
    }
}
