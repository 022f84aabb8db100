using System;
using UnityEngine.UI;

/// <summary>
/// Shown when a level is passed: the diamonds saved for it, Continue and Menu.
/// </summary>
public class LevelPassedViewController : ViewController
{
    public Action OnContinueButtonPressed;
    public Action OnMenuButtonPressed;

    private Text _diamonds;

    private void Awake()
    {
        _diamonds = AddText("Diamonds");
        AddButton("Continue", () => OnContinueButtonPressed.SafeInvoke());
        AddButton("Menu", () => OnMenuButtonPressed.SafeInvoke());
    }

    internal void Init(LevelConfig level)
    {
        GameProgress.Data.CompletedLevelsList.TryGetValue(level.SceneName, out var diamonds);
        _diamonds.text = diamonds.ToString();
    }
}
