/*
 * Shows the diamond count as plain text. Init sets the first count and does not use the level it
 * is given; later counts come through UpdateDiamondsCount.
 */
using UnityEngine.UI;

/// <summary>
/// The diamond counter.
/// </summary>
public class DiamondsCollectedViewController : ViewController
{
    private Text _diamonds;

    private void Awake()
    {
        _diamonds = AddText("Diamonds");
    }

    internal void Init(int count, LevelConfig level)
    {
        UpdateDiamondsCount(count);
    }

    internal void UpdateDiamondsCount(int count)
    {
        _diamonds.text = count.ToString();
    }
}
