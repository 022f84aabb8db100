/*
 * Tests of playing a level through to its end: walking, jumping, digging and collecting in a small
 * room, the cave gates and passing a level, what Continue opens, death and restart, the pause
 * menu, and the message shown on re-entering a passed level.
 */
using System.Linq;
using FunnyMiner.Example;
using UnityEngine;
using Xunit;

namespace FunnyMiner.Tests
{
    public class LevelTests : GameTest
    {
        /// <summary>
        /// Six strings put the walking row at y = 2, holding g at x = 3, an earth block at x = 5
        /// and E at x = 9; the two full strings below are rows 1 and 0.
        /// </summary>
        private static readonly string[] Room =
        {
            "############",
            "#..........#",
            "#..........#",
            "#..g.#...E.#",
            "############",
            "############",
        };

        [Fact]
        public void PlayALevel_WalkJumpDigCollectAndPassThroughTheCaveGates()
        {
            Boot(Passed);
            var level = Custom<GameController>(Room, 1, 2);
            Go(level);
            Assert.Equal("0", Text(View<DiamondsCollectedViewController>(), "Diamonds"));
            Game.Hold("left", 10);
            // Digging into the border wall at x = 0 does not let the miner through.
            Game.Hold("dig", 3);
            Game.Hold("left", 30);
            Assert.True(MinerAt.x > 0.8f);
            Game.Hold("Right", 70);
            Assert.Equal("1", Text(View<DiamondsCollectedViewController>(), "Diamonds"));
            // Collecting g counts one diamond, and the earth at x = 5 stops him at x ≈ 4.1.
            Assert.Equal(4.1f, MinerAt.x, 0.01f);
            Game.Hold("jump", 8);
            Assert.True(MinerAt.y > 2.5f);
            Game.Frames(100);
            // After the jump he lands back at y ≈ 1.95.
            Assert.Equal(1.95f, MinerAt.y, 0.01f);
            var below = BlockAt(5, 1).GetComponentsInChildren<SpriteRenderer>()[0];
            Assert.Equal("Earth", below.sprite.name);
            Game.Hold("dig", 20);
            Assert.NotNull(BlockAt(5, 2));
            // The block falls only after the dig has been held for between 20 and 50 frames; it
            // leaves a scorch at x = 5 and turns the block below to Earth_up.
            Game.Hold("dig", 30);
            Assert.Null(BlockAt(5, 2));
            Assert.Equal("Earth_up", below.sprite.name);
            Assert.Contains(Object.FindObjectsOfType<Scorch>(), s => Mathf.Abs(s.position.x - 5) < 0.2f);
            Game.Hold("right", 120);
            Assert.Equal("1", Text(View<LevelPassedViewController>(), "Diamonds"));
            // Reaching E with one diamond passes the level and saves Custom with 1.
            Assert.Contains("\"_keys\":[\"Custom\"],\"_values\":[1]", Saved(SavePath));
            Game.Click("Menu");
            Game.Frames(40);
            Assert.Equal("SummerMap", Scene);
        }

        [Fact]
        public void PlayALevel_TheCaveGatesDoNothingWithoutDiamonds()
        {
            Boot(Passed);
            // Here the miner reaches E without any diamond.
            Go(Custom<GameController>(new[] { "#####", "#..E#", "#####" }, 1, 1));
            Game.Hold("right", 60);
            Assert.Null(View<LevelPassedViewController>());
            Assert.True(Miner.gameObject.activeSelf);
        }

        [Fact]
        public void PlayALevel_ContinueStartsTheEpisodesNextLevelAndTheLastOneItsMap()
        {
            Boot(Passed);
            // Summer1 continues to the next level, Summer2; Winter1 is last in its episode, so
            // Continue returns to WinterMap.
            foreach (var (level, next) in new[] { (Assets.Summer1, "Summer2"), (Assets.Winter1, "WinterMap") })
            {
                Go(level);
                // One diamond lets the gate work once the miner is placed on it.
                PlayerVariablesController.Instance.UpdateLevelDiamondsCount(1);
                Miner.position = Find<CaveBehaviour>().position;
                Game.Frames(3);
                Game.Click("Continue");
                Game.Frames(40);
                Assert.Equal(next, Scene);
            }
        }

        [Fact]
        public void PlayALevel_DeathOpensTheMenuAfterTheScorchAndRestartReloads()
        {
            Boot(Passed);
            // The V at (3, 2) lies in the miner's row.
            var level = Custom<GameController>(new[] { "######", "#....#", "#..V.#", "######", "######" }, 1, 2);
            Go(level);
            Game.Hold("right", 40);
            Assert.False(Miner.gameObject.activeSelf);
            Assert.Null(View<DeathMenuViewController>());
            // The death menu waits about 70 frames after death, and the pad view is hidden while
            // it is shown.
            Game.Frames(70);
            Assert.NotNull(View<DeathMenuViewController>());
            Assert.Null(View<PadViewController>());
            Game.Click("Restart");
            Game.Frames(40);
            Assert.Equal("Custom", Scene);
            Assert.True(Miner.gameObject.activeSelf);
            // Placing the miner on the V kills him again, so the death menu can be used to exit.
            Miner.position = new Vector3(3, 2);
            Game.Frames(70);
            Game.Click("Exit");
            Game.Frames(40);
            Assert.Equal("SummerMap", Scene);
        }

        [Fact]
        public void PlayALevel_EscapePausesTimeUntilResume()
        {
            Boot(Passed);
            Go(Custom<GameController>(Room, 1, 2));
            Game.Hold("escape", 1);
            // Pause sets the time scale to 0 and hides the pad, so holding right leaves him at x =
            // 1, checked to 2 decimal places.
            Assert.Equal(0, Time.timeScale);
            Assert.Null(View<PadViewController>());
            Game.Hold("right", 30);
            Assert.Equal(1f, MinerAt.x, 2);
            Game.Click("Resume");
            Assert.Equal(1, Time.timeScale);
            Assert.NotNull(View<PadViewController>());
            Game.Hold("escape", 1);
            Game.Click("Restart");
            Game.Frames(20);
            // Restart from the pause menu puts the time scale back to 1 and closes the menu.
            Assert.Equal(1, Time.timeScale);
            Assert.Null(View<PauseMenuViewController>());
            Game.Hold("escape", 1);
            Game.Click("Resume");
            Game.Frames(60);
            // Resume leaves no loading screen behind.
            Assert.Null(View<LoadingScreenViewController>());
            Game.Hold("escape", 1);
            Game.Click("Exit");
            Game.Frames(40);
            Assert.Equal("SummerMap", Scene);
        }

        [Fact]
        public void PlayALevel_TheFirstReEntryOfAPassedLevelShowsItsMessageOnce()
        {
            // Only Summer1 is passed; Summer2 is entered first, to show that an unpassed level has
            // no message.
            Boot(Passed + ",\"PassedLevelsList\":{\"_keys\":[\"Summer1\"],\"_values\":[1]}");
            Go(Assets.Summer2);
            Assert.Null(View<BeardyMessageViewController>());
            Go(Assets.Summer1);
            Assert.Equal("RE_ENTERS_LEVEL_TUTORIAL", Text(View<BeardyMessageViewController>(), "Message"));
            // The second re-entry into Summer1 shows no message.
            Go(Assets.Summer1);
            Assert.Null(View<BeardyMessageViewController>());
        }
    }
}
