using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Raises buffs on and, once their time is over, off again.
/// </summary>
public static class BuffController
{
    public static Action<EBuffBonus, bool> OnBuffEnabled;

    /// <summary>
    /// The buff's timer runs on the StaticManager, so it ends with the scene.
    /// </summary>
    public static Coroutine EnableBuff(EBuffBonus type, float duration)
    {
        return StaticManager.BeginCoroutine(Co_Buff(type, duration));
    }

    private static IEnumerator Co_Buff(EBuffBonus type, float duration)
    {
        OnBuffEnabled?.Invoke(type, true);
        yield return new WaitForSeconds(duration);
        OnBuffEnabled?.Invoke(type, false);
    }
}
