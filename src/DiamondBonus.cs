using System;
using UnityEngine;

/// <summary>
/// Adds one diamond to the level's count and shows a +1 in its colour.
/// </summary>
public class DiamondBonus : Bonus
{
    [SerializeField] private PlusOneNotifier _plusOneNotifier;
    [SerializeField] private Color _color = Color.green;

    public Action OnBonusPickedEvent;

    protected override void OnPicked()
    {
        PlayerVariablesController.Instance.UpdateLevelDiamondsCount(1);
        Instantiate(_plusOneNotifier, position, Quaternion.identity).Init(_color);
        OnBonusPickedEvent.SafeInvoke();
    }
}
