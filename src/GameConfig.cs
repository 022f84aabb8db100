/*
 * Loads the game config from Resources as a coroutine, then builds a lookup from each level to the
 * episode that lists it. Load has to run to completion before Instance or EpisodeIndex is used.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Конфиг для игры. В ручную создаются/вносятся уровни, которые грузятся и обрабатываются в системе.
/// </summary>
public class GameConfig : ScriptableObject {
    public static GameConfig Instance { get; private set; }

    public static IEnumerator Load() {
        var loadingOperation = Resources.LoadAsync<GameConfig>("Configs/GameConfig");
        yield return loadingOperation;
        Instance = (GameConfig) loadingOperation.asset;

        foreach (var ep in Instance.Episodes) {
            foreach (var lvl in ep.Levels) {
                // The indexer overwrites existing entries, so a level that appears in several
                // episodes maps to the last one.
                Instance.EpisodeIndex[lvl] = ep;
            }
        }
    }

    public EpisodeConfig[] Episodes;
    public readonly Dictionary<LevelConfig, EpisodeConfig> EpisodeIndex = new Dictionary<LevelConfig, EpisodeConfig>();
}
