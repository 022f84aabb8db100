/*
 * Checks individual game rules, each in its own test: level borders, armor damage, door unlocking,
 * first-visit messages, save parsing, weighted spawning, the frame-time average, keyboard axis
 * priority and scene-load callbacks. Every test except the Average one first calls Boot, sometimes
 * with a save fragment, and many then load a scene with Go. They then drive frames, clicks and
 * held keys through Game and assert on scene objects, open views and the saved text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FunnyMiner.Example;
using UnityEngine;
using Xunit;

namespace FunnyMiner.Tests
{
    public class RuleTests : GameTest
    {
        /// <summary>
        /// Subclasses GameController only so the test can call GetLevelBorders on a hand-built
        /// field.
        /// </summary>
        private class BordersProbe : GameController
        {
            public Limits Of(GameObject field) => GetLevelBorders(field);
        }

        [Fact]
        public void LevelBorders_IncludeTheOriginAndPadEachExtremeByHalfAUnit()
        {
            Boot();
            var field = new GameObject("Field");
            new GameObject("A").transform.SetParent(field.transform);
            // Setting position after SetParent places the child in world space, so the children
            // sit at (-3,2) and (7,5) while the field is at the origin.
            field.transform.GetChild(0).position = new Vector3(-3, 2);
            new GameObject("B").transform.SetParent(field.transform);
            field.transform.GetChild(1).position = new Vector3(7, 5);
            var limits = new GameObject("Probe").AddComponent<BordersProbe>().Of(field);
            // Left -3.5 and right 7.5 are the extreme child x values padded by 0.5, and top 5.5 is
            // y 5 plus 0.5. Both children have positive y, so bottom -0.5 can only come from the
            // origin's y 0 minus the half unit.
            Assert.Equal((-3.5f, 7.5f, 5.5f, -0.5f), (limits.Left, limits.Right, limits.Top, limits.Bottom));
            field.transform.position = new Vector3(10, 10);
            limits = new GameObject("Probe").AddComponent<BordersProbe>().Of(field);
            // Moving the parent by (10,10) carries both children along; the test expects right
            // 17.5 and top 15.5 to follow them, while left and bottom are expected at 0.
            Assert.Equal((0f, 17.5f, 15.5f, 0f), (limits.Left, limits.Right, limits.Top, limits.Bottom));
        }

        [Fact]
        public void Armor_InjuryLowersTheRateAndEveryHitAtZeroHealthReportsDeath()
        {
            Boot();
            // The armor starts with _health 10, so each unit of injury costs a tenth of the rate.
            var armor = new GameObject("Armor").AddComponent<Armor>().Set("_health", 10f);
            var deaths = 0;
            armor.Init(() => deaths++);
            armor.Hit(4);
            // A 4 hit leaves 6 of 10, so Rate is 0.6.
            Assert.Equal(0.6f, armor.Rate, 0.001f);
            armor.Hit(6);
            Assert.Equal(1, deaths);
            // Injury is already at 10 here, and another hit still fires the death callback, so
            // deaths reach 2.
            armor.Hit(5);
            Assert.Equal(2, deaths);
            Assert.Equal(0f, armor.Rate);
            armor.Restore(12);
            // Injury keeps counting past health (4+6+5 = 15), and Restore(12) subtracts from that
            // total to leave 3 without firing the death callback.
            Assert.Equal(3f, armor.Injury);
            Assert.Equal(2, deaths);
        }

        [Fact]
        public void Doors_OpenOnlyAfterThePreviousLevelIsPassedAndBossDoorsAlwaysShowTheBoss()
        {
            // Values pair with keys by position, so Summer2 maps to 1 and Summer1 to 0, even
            // though the keys are listed out of level order.
            Boot(Passed + ",\"PassedLevelsList\":{\"_keys\":[\"Summer2\",\"Summer1\"],\"_values\":[1,0]}");
            Go(Assets.SummerMap);
            var doors = UnityEngine.Object.FindObjectsOfType<ChooseLevelDoorUnit>().OrderBy(d => d.position.x).ToArray();
            // Sorting by x gives the doors in map order; the expected pattern is first door open,
            // middle door locked, boss door open.
            Assert.Equal(new[] { true, false, true }, doors.Select(d => d.AvailableForPassing));
            Assert.Equal("door_locked", ((SpriteRenderer)doors[1].Get("_doorStatusSprite")).sprite.name);
            Assert.Equal("door_boss", doors[2].GetComponent<SpriteRenderer>().sprite.name);
            Miner.position = doors[1].position;
            Game.Frames(3);
            // Standing at a locked door for a few frames must not offer the ChooseLevel button.
            Assert.Null(Game.Button("ChooseLevel"));
            Miner.position = doors[0].position;
            Game.Frames(3);
            Game.Click("ChooseLevel");
            Game.Hold("escape", 1);
            // With the level chooser open, one escape press is expected not to bring up the pause
            // menu.
            Assert.Null(View<PauseMenuViewController>());
        }

        [Fact]
        public void Map_FirstVisitMessagesShowOnceForTheFirstEpisodeAndForWinter()
        {
            Boot("\"TutorialPassed\":true");
            Go(Assets.SummerMap);
            Assert.Equal("CHOOSE_LEVEL_TUTORIAL", Text(View<BeardyMessageViewController>(), "Message"));
            // The first map visit is expected to leave four cave entry positions in the progress
            // data.
            Assert.Equal(4, GameProgress.Data.CaveEnterPosition.Length);
            Go(Assets.SummerMap);
            Assert.Null(View<BeardyMessageViewController>());
            // Switching to episode 1 makes the winter map the current one, so its own first-visit
            // message is checked separately from the summer one.
            GameProgress.Data.CurrentEpisode = 1;
            Go(Assets.WinterMap);
            Assert.Equal("WINTER_LEVEL_TUTORIAL", Text(View<BeardyMessageViewController>(), "Message"));
            Go(Assets.WinterMap);
            Assert.Null(View<BeardyMessageViewController>());
            Assert.Contains("\"WinterVisitedAlready\":true", Saved(SavePath));
        }

        [Fact]
        public void Progress_AnUnevenSaveFailsToLoad()
        {
            Boot("\"PassedLevelsList\":{\"_keys\":[\"Summer1\",\"Summer2\"],\"_values\":[1]}");
            // Two keys with one value must fail the whole load with an error naming both counts,
            // and the game must stay in the Boot scene.
            Assert.Contains("there are 2 _keys and 1 _values", Engine.Errors.Single().Message);
            Assert.Equal("Boot", Scene);
            Engine.Errors.Clear();
        }

        [Fact]
        public void SpawnWithRate_PicksByWeightAndNeverAZeroWeight()
        {
            Boot();
            GameObject a = new GameObject("A"), b = new GameObject("B"), never = new GameObject("Never");
            var items = new List<SpawnableItem> { new SpawnableItem(a, 1), new SpawnableItem(never, 0), new SpawnableItem(b, 3) };
            // Weights are 1, 0 and 3, so b should take 3/4 of 4000 picks, about 3000. The 2800 to
            // 3200 range allows for randomness, and the zero-weight item must never be drawn.
            var picks = Enumerable.Range(0, 4000).Select(_ => EnumerableExtensions.SpawnWithRate(items)).ToList();
            Assert.DoesNotContain(never, picks);
            Assert.InRange(picks.Count(p => p == b), 2800, 3200);
        }

        [Fact]
        public void Average_IsARingBufferThatDividesByTheSamplesUntilFull()
        {
            // Capacity 2: Add(4) gives 4/1; Add(6) gives (4+6)/2 = 5; Add(8) overwrites the oldest
            // sample, giving (6+8)/2 = 7.
            var average = new FpsCounter.Average(2);
            Assert.Equal(4f, average.Add(4));
            Assert.Equal(5f, average.Add(6));
            Assert.Equal(7f, average.Add(8));
            Assert.Equal(7f, average.GetCurrent());
        }

        [Fact]
        public void Keyboard_ATieGoesToVerticalAndANewLevelStartsWithoutBuffs()
        {
            Boot(Passed);
            // An 8 by 3 room with one open row, and the miner starting at (2,1).
            Go(Custom<GameController>(new[] { "########", "#......#", "########" }, 2, 1));
            Input.SetAxis("Horizontal", 1);
            Input.SetAxis("Vertical", 1);
            Game.Frames(20);
            // With both axes at 1, vertical input wins the tie, so the miner does not move
            // sideways.
            Assert.Equal(2f, MinerAt.x, 0.01f);
            Input.SetAxis("Vertical", 0.5f);
            Game.Frames(20);
            Input.SetAxis("Horizontal", 0);
            Input.SetAxis("Vertical", 0);
            // Once vertical drops to 0.5, horizontal is the stronger axis and the miner walks
            // right.
            Assert.True(MinerAt.x > 2.5f);
            UnityEngine.Object.Instantiate(Assets.Buffs[EBuffBonus.PotionSlowTime], Miner.position, Quaternion.identity);
            Game.Frames(2);
            // Touching the slow-time potion is expected to halve Time.timeScale.
            Assert.Equal(0.5f, Time.timeScale);
            Game.Hold("escape", 1);
            Game.Click("Restart");
            Game.Frames(40);
            Assert.Equal(1f, Time.timeScale);
            // Restarting through the pause menu must reset both the time scale and the music pitch
            // to 1.
            Assert.Equal(1f, SoundManager.GetCurrentAudioSource().pitch);
        }

        [Fact]
        public void SceneLoader_CallsBackOnlyForTheSceneLastAsked()
        {
            Boot(Passed);
            var calls = new List<string>();
            SceneLoader.LoadScene(Assets.MainMenu.SceneName, () => calls.Add("menu"));
            SceneLoader.LoadSceneAsync(Assets.Language.SceneName, () => calls.Add("language"));
            Game.Frames(1);
            // The synchronous menu load is superseded by the async language load requested right
            // after it, so only the last callback runs.
            Assert.Equal(new[] { "language" }, calls);
        }
    }
}
