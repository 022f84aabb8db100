using UnityEngine;

/// <summary>
/// A potion or the snowflake: starts its buff for its time.
/// </summary>
public class BuffBonus : Bonus
{
    [SerializeField] private EBuffBonus _buff;
    [SerializeField] private float _duration = 5f;

    protected override void OnPicked()
    {
        BuffController.EnableBuff(_buff, _duration);
    }
}
