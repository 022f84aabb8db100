/*
 * Builds the pause menu in Awake. Resume and Exit raise their events with no argument, while
 * Restart passes the level stored by Init, which stays null until Init is called.
 */
using System;

public class PauseMenuViewController : ViewController
{
    public Action OnResumeButtonPressedEvent;
    public Action<LevelConfig> OnRestartButtonPressedEvent;
    public Action OnExitButtonPressedEvent;

    private LevelConfig _level;

    private void Awake()
    {
        AddText("Title", "Pause");
        AddButton("Resume", () => OnResumeButtonPressedEvent.SafeInvoke());
        AddButton("Restart", () => OnRestartButtonPressedEvent.SafeInvoke(_level));
        AddButton("Exit", () => OnExitButtonPressedEvent.SafeInvoke());
    }

    internal void Init(LevelConfig level)
    {
        _level = level;
    }
}
