/*
 * Base class of the test classes, with helpers to boot, start levels and read the game's state.
 * The constructor points UNITY_PERSISTENT_DATA_PATH at a folder of its own and clears
 * Engine.Errors, and Dispose deletes that folder. Boot writes a progress file into that folder
 * before booting. Go starts a level through whichever controller the scene has, and Custom
 * registers a level built from a grid under the scene name Custom. Tests run one at a time,
 * because the environment variable is process-wide and the game's singletons are static.
 */
using System;
using System.IO;
using System.Linq;
using FunnyMiner;
using FunnyMiner.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FunnyMiner.Tests
{
    /// <summary>
    /// Each test starts a fresh player from the example's boot scene, saving to its own folder.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// Guid format N gives 32 hex digits, so each test instance, and xUnit makes one per test,
        /// gets its own folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "funnyminer-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _folder);
            // Errors logged by an earlier test would otherwise fail this one.
            Engine.Errors.Clear();
        }

        /// <summary>A script error that the engine logged and went past fails the test too.</summary>
        public void Dispose()
        {
            // Deleting first cleans up even when the assertion below throws; the folder may not
            // exist, because Boot() without progress never creates it.
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
            Assert.Empty(Engine.Errors);
        }

        protected string SavePath => Path.Combine(_folder, "progress.json");

        /// <summary>Boots with a saved progress, given as the JSON fields of GameProgressData.</summary>
        protected void Boot(string progress = null)
        {
            if (progress != null)
            {
                Directory.CreateDirectory(_folder);
                // For example, Boot(Passed) writes
                // {"PassedLevelsList":{"_keys":[],"_values":[]},"TutorialPassed":true,…}, so the
                // list is in the file even when the test leaves it out.
                var list = progress.Contains("PassedLevelsList") ? "" : "\"PassedLevelsList\":{\"_keys\":[],\"_values\":[]},";
                File.WriteAllText(SavePath, "{" + list + progress + "}");
            }
            Game.Boot();
            // 30 frames let the boot finish; the boot tests expect ChooseLanguage after this.
            Game.Frames(30);
        }

        /// <summary>
        /// Progress that skips the tutorial and the first level choice, with one cave enter
        /// position at (0, 0).
        /// </summary>
        protected const string Passed = "\"TutorialPassed\":true,\"ChosenLevelAlready\":true,\"CaveEnterPosition\":[{\"x\":0,\"y\":0}]";

        protected static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>Starts a level the way the program does: through the scene's StartLevelEvent, joined by the start.</summary>
        protected static void Go(LevelConfig level)
        {
            var game = UnityEngine.Object.FindObjectOfType<GameController>();
            // In a level, the running GameController starts the next one; in menus, or under an
            // EmptyGameController, the HUD does.
            if (game != null && !(game is EmptyGameController)) game.StartLevelEvent(level);
            else UnityEngine.Object.FindObjectOfType<HUDController>().StartLevelEvent(level);
            // 40 frames cover the scene load, after which the new scene must carry the level's
            // SceneName.
            Game.Frames(40);
            Assert.Equal(level.SceneName, Scene);
        }

        /// <summary>A small level of the test's own, from a character grid.</summary>
        protected static LevelConfig Custom<T>(string[] grid, float x = 2, float y = 2, int time = 0, Action<T> setup = null) where T : GameController
        {
            var level = ScriptableObject.CreateInstance<LevelConfig>();
            // Every Custom level shares this scene name, and the builder registered below supplies
            // its contents.
            level.SceneName = "Custom";
            level.DiggerSpawnPoint = new Vector2(x, y);
            level.AvailableTime = time;
            // Leaving a custom level with Menu or Exit is expected to land on SummerMap.
            level.ChooseLevelMapConfig = Assets.SummerMap;
            Engine.RegisterScene("Custom", () =>
            {
                var controller = Scenes.Level<T>(level, grid);
                // The optional setup receives the controller built for the grid.
                setup?.Invoke(controller);
            });
            return level;
        }

        protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
        /// <summary>
        /// Returns only an active view, or null, so Assert.Null(View&lt;T&gt;()) means no shown
        /// view of type T, even when a hidden one stays in Views.
        /// </summary>
        protected static T View<T>() where T : ViewController => ViewManager.Instance.Views.OfType<T>().FirstOrDefault(v => v.gameObject.activeInHierarchy);
        /// <summary>
        /// First throws InvalidOperationException when no Text of that name is found.
        /// </summary>
        protected static string Text(Component view, string name) => view.GetComponentsInChildren<Text>().First(t => t.name == name).text;
        /// <summary>
        /// Null when the player's unit is not a PlayerUnit.
        /// </summary>
        protected static PlayerUnit Miner => PlayerCharacter.Instance.unit as PlayerUnit;
        protected static Vector3 MinerAt => Miner.position;
        protected static string Saved(string path) => File.Exists(path) ? File.ReadAllText(path) : "";
        /// <summary>
        /// Matches a block within 0.3 of (x, y) on both axes, so (5.2, 1.9) counts as (5, 2) but
        /// (5.5, 2) does not; null when no such block remains.
        /// </summary>
        protected static GameObject BlockAt(int x, int y) =>
            UnityEngine.Object.FindObjectsOfType<CubeUnit>().Select(c => c.gameObject).FirstOrDefault(g => Mathf.Abs(g.transform.position.x - x) < 0.3f && Mathf.Abs(g.transform.position.y - y) < 0.3f);
    }
}
