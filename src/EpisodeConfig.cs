using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Каждый эпизод содержит в себе уровни героя.
/// </summary>
public class EpisodeConfig : ScriptableObject {
    public List<LevelConfig> Levels;
    /// <summary>
    /// Price to unlock the episode.
    /// </summary>
    public int UnlockCost;
    public LevelConfig NextChooseMapConfig;

}
