/*
 * Tests of booting and the menus before play: the saved progress loaded at start, the language
 * choice and where Continue leads, the episode list in the main menu, and quitting.
 */
using System.Linq;
using FunnyMiner.Example;
using I2.Loc;
using UnityEngine;
using Xunit;

namespace FunnyMiner.Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void Boot_LoadsConfigAndProgressAndOpensTheLanguageChoice()
        {
            // Boot prepends an empty PassedLevelsList to this progress; the first scene after boot
            // is ChooseLanguage.
            Boot("\"TutorialPassed\":true");
            Assert.Equal("ChooseLanguage", Scene);
            // EpisodeIndex maps each level config to its episode config.
            Assert.Same(Assets.Summer, GameConfig.Instance.EpisodeIndex[Assets.Summer2]);
            Assert.Same(Assets.Winter, GameConfig.Instance.EpisodeIndex[Assets.Winter1]);
            Assert.True(GameProgress.Data.TutorialPassed);
        }

        [Fact]
        public void ChooseALanguage_SetsAnExistingLanguageOnlyAndContinuesToTheTutorialFirst()
        {
            // With no progress file, the tutorial is not passed, so Continue leads to Tutorial.
            Boot();
            Assert.True(Game.Click("Russian"));
            Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
            // An unknown language keeps the current one and logs a warning.
            Game.Click("Klingon");
            Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
            Assert.Contains("Warning: Localization manager is missing language Klingon", Debug.Lines);
            Game.Click("Continue");
            Game.Frames(40);
            Assert.Equal("Tutorial", Scene);
        }

        [Fact]
        public void ChooseALanguage_ContinuesToTheMainMenuOnceTheTutorialIsPassed()
        {
            Boot(Passed);
            Game.Click("Continue");
            Game.Frames(40);
            Assert.Equal("MainMenu", Scene);
        }

        [Fact]
        public void MainMenu_PlayOpensEpisodesOnceAndOnlyAnOpenEpisodeStartsItsMap()
        {
            Boot(Passed);
            Go(Assets.MainMenu);
            Game.Click("Info");
            Assert.NotNull(Game.Button("CloseInfo"));
            Game.Click("CloseInfo");
            Assert.Null(Game.Button("CloseInfo"));
            Game.Click("Play");
            // A second Play click opens no second episode view.
            Game.Click("Play");
            Assert.Single(ViewManager.Instance.Views.OfType<ChooseEpisodeViewController>());
            // Episode 2 is locked with no passed levels, so clicking it leaves the scene at
            // MainMenu.
            Assert.Equal("locked: 5 diamonds", Text(View<ChooseEpisodeViewController>(), "Episode 2 State"));
            Game.Click("Episode 2");
            Game.Frames(40);
            Assert.Equal("MainMenu", Scene);
            var hud = Find<MainMenuHUDController>().gameObject;
            // The HUD object is switched off and on before Episode 1 is clicked, and the click
            // still opens the map.
            hud.SetActive(false);
            hud.SetActive(true);
            Game.Click("Episode 1");
            Game.Frames(40);
            Assert.Equal("SummerMap", Scene);
            Assert.Equal(0, (int)GameProgress.Data.CurrentEpisode);
        }

        [Fact]
        public void MainMenu_OpensTheWinterEpisodeWithEnoughDiamondsAndTheTutorialBeforeItIsPassed()
        {
            // Levels passed with 3 and 2 diamonds give 3 + 2 = 5, the count the locked label asks
            // for, so Episode 2 opens; TutorialPassed is missing, so it opens Tutorial first.
            Boot("\"PassedLevelsList\":{\"_keys\":[\"Summer1\",\"Summer2\"],\"_values\":[3,2]}");
            Go(Assets.MainMenu);
            Game.Click("Play");
            Game.Click("Episode 2");
            Game.Frames(40);
            Assert.Equal("Tutorial", Scene);
            Assert.Equal(1, (int)GameProgress.Data.CurrentEpisode);
        }

        [Fact]
        public void MainMenu_EscapeQuits()
        {
            Boot(Passed);
            Go(Assets.MainMenu);
            // Escape held for a single frame is enough to request quitting.
            Game.Hold("escape", 1);
            Assert.True(Application.QuitRequested);
        }
    }
}
