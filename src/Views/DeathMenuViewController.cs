using System;
using UnityEngine.UI;

/// <summary>
/// Restart hands on the level, Exit the level's map.
/// </summary>
public class DeathMenuViewController : ViewController
{
    public Action<LevelConfig> OnRestartButtonPressed;
    public Action<LevelConfig> OnExitButtonPressed;

    private LevelConfig _level;
    private LevelConfig _map;

    protected virtual string Title => "You died";

    private void Awake()
    {
        AddText("Title", Title);
        AddButton("Restart", () => OnRestartButtonPressed.SafeInvoke(_level));
        AddButton("Exit", () => OnExitButtonPressed.SafeInvoke(_map));
    }

    internal void Init(LevelConfig level, LevelConfig map)
    {
        _level = level;
        _map = map;
    }
}

/// <summary>
/// The same menu when the time is up.
/// </summary>
public class TimePassedMenuViewController : DeathMenuViewController
{
    protected override string Title => "Time is up";
}
