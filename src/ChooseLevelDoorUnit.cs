/*
 * Level-select door that shows its state through sprites and raises an event carrying its
 * LevelConfig when LevelChosen is called. SetProgress lights or dims the diamond sprites by count,
 * and the status sprite is hidden when none is given.
 */
using System;
using UnityEngine;

public class ChooseLevelDoorUnit : AObject
{
    [SerializeField]
    private SpriteRenderer _doorSprite;
    [SerializeField]
    private SpriteRenderer _doorStatusSprite;

    [SerializeField]
    private SpriteRenderer[] _diamondSprites;

    public LevelConfig LevelConfig;
    public bool AvailableForPassing;

    private readonly Color32 _activeColor = new Color32(255, 255, 255, 255);
    /// <summary>
    /// The same white with alpha 100 of 255, used to dim diamonds that are not earned.
    /// </summary>
    private readonly Color32 _disabledColor = new Color32(255, 255, 255, 100);

    internal event Action<LevelConfig> OnChooseLevelDoorButtonClick;


    internal void SetProgress(int diamondsCount)
    {
        // A zero or negative count dims every diamond sprite in the array.
        if (diamondsCount <= 0)
        {
            foreach (var sprite in _diamondSprites)
            {
                sprite.color = _disabledColor;
            }
        }
        else
        {
            // Only the first three diamond sprites are set; for example, a count of 2 lights
            // indices 0 and 1 and dims index 2.
            for (int i = 0; i < 3; i++)
            {
                _diamondSprites[i].color = i < diamondsCount ? _activeColor : _disabledColor;
            }
        }
    }

    internal void SetDoorStateSprite(Sprite sprite)
    {
        // A null sprite hides the status renderer instead of showing an empty one.
        _doorStatusSprite.gameObject.SetActive(sprite != null);
        _doorStatusSprite.sprite = sprite;
    }

    internal void SetDoorSprite(Sprite sprite)
    {
        _doorSprite.sprite = sprite;
    }

    internal void LevelChosen()
    {
        OnChooseLevelDoorButtonClick.SafeInvoke(LevelConfig);
    }
}
