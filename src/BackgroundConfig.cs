using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Конфиг для маппинга фонов по ключу
/// </summary>
public class BackgroundConfig : ScriptableObject {
    /// <summary>
    /// Sprites selected by list index.
    /// </summary>
    public List<Sprite> _backgroundSprites;
}
