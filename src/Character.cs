/*
 * Base for characters that own a Unit: Init passes stats and view to it, and Update hands
 * Time.deltaTime to the overridable UpdateBehaviour each frame.
 */
using UnityEngine;

public class Character : AObject
{
    [SerializeField] internal Unit unit;
    internal virtual void UpdateBehaviour(float deltaTime){}

    /// <summary>
    /// The pad controller is unused here; subclasses can take it.
    /// </summary>
    internal virtual void Init(PlayerStats playerStats, View view = null, PadViewController padVc = null)
    {
        unit.Init(playerStats, view);
    }

    private void Update()
    {
        UpdateBehaviour(Time.deltaTime);
    }

    public void SetViewActive(bool active)
    {
        unit.SetViewActive(active);
    }
}
