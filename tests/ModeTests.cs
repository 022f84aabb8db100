/*
 * Tests of level modes and buffs. The time-based tests check the countdown, the clock effects, and
 * when the time-passed menu may open. The chase tests check the boss level's pacer, camera and
 * fields, and death when left behind. Each buff test places a buff on the miner and checks its
 * effect on time, pitch, controls or looks until it runs out. The tests expect 64 frames to take
 * one second off the countdown.
 */
using System.Linq;
using FunnyMiner.Example;
using UnityEngine;
using Xunit;

namespace FunnyMiner.Tests
{
    public class ModeTests : GameTest
    {
        /// <summary>
        /// The miner spawns at the default (2, 2), with g far away at (11, 2).
        /// </summary>
        private static readonly string[] Hall =
        {
            "########################",
            "#......................#",
            "#......................#",
            "#..........g...........#",
            "########################",
            "########################",
        };

        private static string Time(Component view) => Text(view, "Time");

        [Fact]
        public void TimeBasedLevel_CountsDownTurnsTheClockUnderTheLimitAndOpensTheTimePassedMenu()
        {
            Boot(Passed);
            // With 12 seconds, each 64 frames take one second off; the clock starts to turn and
            // the emitter starts once the count drops below 10.
            Go(Custom<TimeBasedGameController>(Hall, time: 12));
            var view = View<TimeLeftViewController>();
            Assert.Equal("12", Time(view));
            Game.Frames(64);
            Assert.Equal("11", Time(view));
            var clock = view.GetComponentsInChildren<Transform>().First(t => t.name == "Clock");
            Assert.Equal(Quaternion.identity, clock.rotation);
            Game.Frames(64);
            Assert.Equal("10", Time(view));
            Assert.Equal(Quaternion.identity, clock.rotation);
            Game.Frames(66);
            Assert.Equal("9", Time(view));
            Assert.NotEqual(Quaternion.identity, clock.rotation);
            Assert.True(view.GetComponentsInChildren<GeometryEmitter>()[0].IsEmitEnabled);
            // The remaining 9 seconds need 9 × 64 = 576 frames, so 640 frames reach 0 and open the
            // time-passed menu.
            Game.Frames(640);
            Assert.Equal("0", Time(view));
            Assert.NotNull(View<TimePassedMenuViewController>());
            Game.Click("Exit");
            Game.Frames(40);
            Assert.Equal("SummerMap", Scene);
        }

        [Fact]
        public void TimeBasedLevel_RestartsAndShowsNoTimePassedMenuOverTheDeathMenuNorAfterTheFinish()
        {
            Boot(Passed);
            Go(Custom<TimeBasedGameController>(Hall, time: 3));
            // 250 frames are more than 3 × 64 = 192, so time runs out before Restart.
            Game.Frames(250);
            Game.Click("Restart");
            Game.Frames(40);
            Assert.Equal("3", Time(View<TimeLeftViewController>()));
            Assert.Null(View<TimePassedMenuViewController>());
            // After death, the death menu stays the only one even though the time runs out.
            Miner.Death(null);
            Game.Frames(300);
            Assert.NotNull(View<DeathMenuViewController>());
            Assert.Null(View<TimePassedMenuViewController>());
            // Here g and E sit right beside the miner, so the level is passed before time runs
            // out.
            Go(Custom<TimeBasedGameController>(new[] { "######", "#.gE.#", "######" }, 1, 1, 3));
            Game.Hold("right", 30);
            Assert.NotNull(View<LevelPassedViewController>());
            Game.Frames(300);
            // Read through Views, because View<T> skips inactive views; the clock stays at 3 after
            // the finish.
            Assert.Equal("3", Time(ViewManager.Instance.Views.OfType<TimeLeftViewController>().First()));
            Assert.Null(View<TimePassedMenuViewController>());
        }
    }
}

namespace FunnyMiner.Tests
{
    public class ChaseAndBuffTests : GameTest
    {
        [Fact]
        public void BossChase_ThePacerDragsTheCameraAddsFieldsAndKeepsTwo()
        {
            Boot(Passed + ",\"PassedLevelsList\":{\"_keys\":[\"Summer1\",\"Summer2\"],\"_values\":[1,1]}");
            Go(Assets.SummerMap);
            Game.Hold("right", 250);
            Game.Click("ChooseLevel");
            Game.Click("Play");
            Game.Frames(40);
            Assert.Equal("SummerBoss", Scene);
            var pacer = Find<AutoMovingObject>();
            var start = pacer.transform.position.x;
            // Gravity is off so the miner can be held beside the pacer at y = 6 on each of the 34
            // steps.
            Miner._rigidbody.gravityScale = 0;
            for (var second = 0; second < 34; second++)
            {
                Miner.position = new Vector3(pacer.transform.position.x, 6);
                Game.Frames(64);
            }
            // Over 34 × 64 frames the pacer moves more than 33 units, speeds up above 1, drags the
            // camera past x = 25 and leaves exactly two root BossField clones.
            Assert.True(pacer.transform.position.x > start + 33);
            Assert.True((float)pacer.Get("_autoMoveSpeed") > 1);
            Assert.True(Camera.main.transform.position.x > 25);
            var fields = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name.Contains("Field")).ToList();
            Assert.Equal(new[] { "BossField(Clone)", "BossField(Clone)" }, fields.Select(f => f.name));
            Assert.Null(View<DeathMenuViewController>());
            // Two diamonds do not finish the chase; one more call does.
            PlayerVariablesController.Instance.UpdateLevelDiamondsCount(2);
            Assert.Null(View<LevelPassedViewController>());
            PlayerVariablesController.Instance.UpdateLevelDiamondsCount(1);
            Assert.NotNull(View<LevelPassedViewController>());
        }

        [Fact]
        public void BossChase_TheMinerDiesWhenLeftBehindOutOfView()
        {
            Boot(Passed);
            Go(Assets.SummerBoss);
            // After 8 seconds of standing still the miner is still alive, and after 14 he is dead.
            Game.Frames(64 * 8);
            Assert.Null(View<DeathMenuViewController>());
            Game.Frames(64 * 6);
            Assert.NotNull(View<DeathMenuViewController>());
            Game.Click("Exit");
            Game.Frames(40);
            Go(Custom<GameController>(new[] { "######", "#....#", "######" }, 1, 1));
            // In a fresh level, calling with 3 shows 3.
            PlayerVariablesController.Instance.UpdateLevelDiamondsCount(3);
            Assert.Equal("3", Text(View<DiamondsCollectedViewController>(), "Diamonds"));
        }

        [Fact]
        public void MusicOnlyScene_PlaysItsSoundtrackAndNothingElse()
        {
            Boot(Passed);
            // Right after boot, in the scene the boot tests show to be ChooseLanguage, only the
            // main theme plays, with no views and no player.
            Assert.Equal("main_menu_theme", SoundManager.GetCurrentAudioSource().clip.name);
            Assert.Empty(ViewManager.Instance.Views);
            Assert.True(PlayerCharacter.Instance == null);
        }

        /// <summary>
        /// Rows 1 and 2 are empty between walls.
        /// </summary>
        private static readonly string[] Shelf = { "##########", "#........#", "#........#", "##########" };

        private static void Pick(EBuffBonus buff)
        {
            // The buff prefab is placed on the miner, and 2 frames let him pick it up.
            Object.Instantiate(Assets.Buffs[buff], Miner.position, Quaternion.identity);
            Game.Frames(2);
        }

        [Fact]
        public void Buffs_TimePotionsChangeTimeAndPitchUntilTheirTimeIsOver()
        {
            Boot(Passed);
            Go(Custom<GameController>(Shelf, 2, 1));
            Pick(EBuffBonus.PotionSlowTime);
            Assert.Equal(0.5f, Time.timeScale);
            Assert.Equal(0.5f, SoundManager.GetCurrentAudioSource().pitch);
            // Slow time lasts more than 5 × 64 and at most 7 × 64 frames.
            Game.Frames(64 * 5);
            Assert.Equal(0.5f, Time.timeScale);
            Game.Frames(64 * 2);
            Assert.Equal(1f, Time.timeScale);
            Pick(EBuffBonus.PotionFastTime);
            Assert.Equal(1.5f, SoundManager.GetCurrentAudioSource().pitch);
            // Fast time's pitch is back to 1 after 2 × 64 + 10 frames.
            Game.Frames(64 * 2 + 10);
            Assert.Equal(1f, SoundManager.GetCurrentAudioSource().pitch);
        }

        [Fact]
        public void Buffs_ConfusionReversesAndSwapsAndShowsStars()
        {
            Boot(Passed);
            Go(Custom<GameController>(Shelf, 4, 1));
            Pick(EBuffBonus.PotionConfuse);
            // Confusion adds one Rotator under the miner.
            Assert.NotNull(Miner.GetComponentsInChildren<Rotator>().SingleOrDefault());
            Game.Hold("right", 20);
            // Right moves him left of x = 3.5, and dig makes him rise above y = 1.5.
            Assert.True(MinerAt.x < 3.5f);
            Game.Hold("dig", 8);
            Assert.True(MinerAt.y > 1.5f);
            // After 3 × 64 frames the Rotator is gone and right moves him right again.
            Game.Frames(64 * 3);
            Assert.Empty(Miner.GetComponentsInChildren<Rotator>());
            var x = MinerAt.x;
            Game.Hold("right", 20);
            Assert.True(MinerAt.x > x);
        }

        [Fact]
        public void Buffs_InvisibilityFadesTheMinerAndTheSnowflakeFreezesHim()
        {
            Boot(Passed);
            Go(Custom<GameController>(Shelf, 4, 1));
            var renderers = Miner.GetComponentsInChildren<SpriteRenderer>();
            Pick(EBuffBonus.PotionInvisibility);
            // Invisibility sets every renderer's alpha to 0.05 until 3 × 64 + 10 frames have
            // passed.
            Assert.All(renderers, r => Assert.Equal(0.05f, r.color.a));
            Game.Frames(64 * 3 + 10);
            Assert.All(renderers, r => Assert.Equal(1f, r.color.a));
            Pick(EBuffBonus.Snowflake);
            // The snowflake adds an ice_block sprite and holds him at x = 4 through both holds.
            Assert.Contains(Miner.GetComponentsInChildren<SpriteRenderer>(), r => r.sprite.name == "ice_block");
            Game.Hold("Right", 20);
            Game.Hold("right", 20);
            Assert.Equal(4f, MinerAt.x, 0.01f);
            // After 3 × 64 frames he moves again, past x = 4.5.
            Game.Frames(64 * 3);
            Game.Hold("Right", 20);
            Assert.True(MinerAt.x > 4.5f);
        }
    }
}
