using System;
using UnityEngine.UI;

/// <summary>
/// The level's menu on the map: its name, its diamonds and Play.
/// </summary>
public class ChooseLevelViewController : ViewController
{
    public Action OnChooseLevelButtonPressed;

    private Text _level;
    private Text _diamonds;

    private void Awake()
    {
        _level = AddText("Level");
        _diamonds = AddText("Diamonds");
        AddButton("Play", () => OnChooseLevelButtonPressed.SafeInvoke());
    }

    internal void Init(LevelConfig level, int diamonds)
    {
        _level.text = level.LevelNameTerm;
        _diamonds.text = diamonds.ToString();
    }
}
