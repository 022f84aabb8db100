using System.Collections;
using UnityEngine;

namespace FunnyMiner
{
    /// <summary>
    /// The start: loads the config and the progress, opens the first level, and moves between
    /// scenes behind the loading screen. Kept across scene loads.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        [SerializeField] private LevelConfig _firstLevelConfig;

        private IEnumerator Start()
        {
            DontDestroyOnLoad(gameObject);
            yield return GameConfig.Load();
            GameProgress.Load();
            StartLevel(_firstLevelConfig);
        }

        private void StartLevel(LevelConfig config)
        {
            var hud = FindObjectOfType<HUDController>();
            if (hud != null)
            {
                hud.ShowLoadingScreen(true, () => LoadLevel(config));
            }
            else
            {
                LoadLevel(config);
            }
        }

        private void LoadLevel(LevelConfig config)
        {
            var game = FindObjectOfType<GameController>();
            if (game != null)
            {
                game.Cleanup();
            }
            SceneLoader.LoadScene(config.SceneName, () => OnLevelLoaded(config));
        }

        /// <summary>
        /// A level in no episode (a map, the tutorial, a menu) gets the current episode.
        /// </summary>
        private void OnLevelLoaded(LevelConfig config)
        {
            var hud = FindObjectOfType<HUDController>();
            var game = FindObjectOfType<GameController>();
            if (hud != null)
            {
                hud.StartLevelEvent = StartLevel;
            }
            if (game != null)
            {
                game.StartLevelEvent = StartLevel;
                var episode = GameConfig.Instance.EpisodeIndex.TryGetValue(config, out var levelEpisode)
                    ? levelEpisode
                    : GameConfig.Instance.Episodes[GameProgress.Data.CurrentEpisode];
                // Scenes that need only the music get no pad.
                game.Init(game is EmptyGameController ? null : hud.ShowPad(), episode);
            }
            if (hud != null)
            {
                hud.ShowLoadingScreen(false, hud.HideLoadingScreen);
            }
        }
    }
}
