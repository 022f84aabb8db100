/*
 * When the linked target is destroyed, picks one item from the bonus list through SpawnWithRate
 * and calls Instantiate on its Bonus component with position and rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetDrop : AObject
{
    [SerializeField] private Target _target;
    [SerializeField] private List<SpawnableItem> _bonusDrops;

    private void Start()
    {
        _target.OnDestroyed += SpawnBonus;
    }

    private void SpawnBonus(Target target)
    {
        var bonusItem = EnumerableExtensions.SpawnWithRate(_bonusDrops);
        bonusItem.GetComponent<Bonus>().Instantiate(position, rotation);
    }
}
