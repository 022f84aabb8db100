/*
 * Walks the tutorial and the summer level map through the on-screen buttons and held keys. It
 * checks that tutorial steps appear in order, which pad buttons each step unlocks and when passing
 * is saved. On the map it checks door availability and sprites, the level chooser, quick travel
 * and pausing. Message reads the text of whichever Beardy message view is open, so step checks
 * compare the localisation keys shown.
 */
using System.Linq;
using FunnyMiner.Example;
using UnityEngine;
using Xunit;

namespace FunnyMiner.Tests
{
    public class TutorialAndMapTests : GameTest
    {
        private static string Message => Text(View<BeardyMessageViewController>(), "Message");

        [Fact]
        public void Tutorial_StepsInOrderUnlockThePadAndSavePassingAfterTheLastAndTheRoomsFrameHoldsTheMiner()
        {
            // Booting without a save fragment starts with the tutorial unpassed.
            Boot();
            Go(Assets.Tutorial);
            Assert.Equal("TUTORIAL_STEP_ONE", Message);
            // No jump button is offered before the third step.
            Assert.Null(Game.Button("Jump"));
            Game.Click("Ok");
            Assert.Equal("TUTORIAL_STEP_TWO", Message);
            Game.Click("Ok");
            Assert.Null(View<BeardyMessageViewController>());
            Game.Hold("Right", 90);
            Assert.Equal("TUTORIAL_STEP_THREE", Message);
            Game.Click("Ok");
            Assert.NotNull(Game.Button("Jump"));
            Assert.Null(Game.Button("Dig"));
            Game.Hold("right", 130);
            Assert.Equal("TUTORIAL_STEP_FOUR", Message);
            // Reaching step four is not enough; TutorialPassed is saved only when its Ok is
            // clicked.
            Assert.DoesNotContain("\"TutorialPassed\":true", Saved(SavePath));
            Game.Click("Ok");
            Assert.NotNull(Game.Button("Dig"));
            Assert.Contains("\"TutorialPassed\":true", Saved(SavePath));
            Game.Hold("left", 6);
            Game.Hold("down", 1);
            for (var hit = 0; hit < 4; hit++)
            {
                Game.Hold("dig", 42);
                Game.Frames(40);
            }
            // Four rounds of 42 digging frames and a 40-frame wait sink the miner to y 0.95, where
            // the stone cube message shows.
            Assert.Equal(0.95f, MinerAt.y, 0.01f);
            Assert.Equal("STONE_CUBE_TUTORIAL", Message);
        }

        [Fact]
        public void LevelMap_DoorsOpenInOrderWithTheirSpritesAndPlaySavesTheMinersPlace()
        {
            Boot(Passed + ",\"PassedLevelsList\":{\"_keys\":[\"Summer1\"],\"_values\":[2]}");
            Go(Assets.SummerMap);
            var doors = Object.FindObjectsOfType<ChooseLevelDoorUnit>().OrderBy(d => d.position.x).ToArray();
            // With Summer1 passed, the first two doors are open and the boss door stays closed.
            Assert.Equal(new[] { true, true, false }, doors.Select(d => d.AvailableForPassing));
            SpriteRenderer Status(int i) => (SpriteRenderer)doors[i].Get("_doorStatusSprite");
            Assert.False(Status(0).gameObject.activeSelf);
            Assert.Equal("door_time", Status(1).sprite.name);
            Assert.Equal("door_boss", doors[2].GetComponent<SpriteRenderer>().sprite.name);
            // Summer1 was saved with 2 diamonds, so two of its three diamond sprites are opaque
            // (alpha 255) and the third is dimmed to 100.
            Assert.Equal(new byte[] { 255, 255, 100 }, doors[0].GetComponentsInChildren<SpriteRenderer>().Where(r => r.name.StartsWith("Diamond")).Select(r => ((Color32)r.color).a));
            // The miner starts at (0,-0.05) on a map entered without a stored place.
            Assert.Equal(Vector3.zero, MinerAt - new Vector3(0, -0.05f));
            Game.Hold("right", 170);
            Assert.NotNull(Game.Button("ChooseLevel"));
            Game.Click("ChooseLevel");
            Assert.Equal("Summer 2", Text(View<ChooseLevelViewController>(), "Level"));
            Assert.Equal("0", Text(View<ChooseLevelViewController>(), "Diamonds"));
            var place = MinerAt;
            Game.Click("Play");
            Game.Frames(40);
            Assert.Equal("Summer2", Scene);
            Go(Assets.SummerMap);
            // Returning from the level must put the miner back within 0.1 of where Play was
            // pressed.
            Assert.True((MinerAt - place).magnitude < 0.1f);
        }

        [Fact]
        public void LevelMap_QuickTravelFliesTheCameraAndPutsTheMinerAtTheDoor()
        {
            Boot(Passed);
            Go(Assets.SummerMap);
            Game.Click("QuickTravel");
            Assert.NotNull(Game.Button("Door 3"));
            Game.Click("Door 3");
            // The final argument is decimal precision, so x is checked to one place against 12.
            Assert.Equal(12f, MinerAt.x, 1);
            Assert.Null(Game.Button("Door 3"));
            Game.Frames(60);
            // The camera keeps moving toward the door after the teleport, passing x 5 within 60
            // frames.
            Assert.True(Camera.main.transform.position.x > 5);
            Game.Hold("choose", 1);
            Assert.Null(View<ChooseLevelViewController>());
        }

        [Fact]
        public void LevelMap_PauseByEscapeOrButtonAndExitReloadsTheMap()
        {
            Boot(Passed);
            Go(Assets.SummerMap);
            Game.Hold("escape", 1);
            // Escape toggles the pause, and the time scale alternates between 0 and 1.
            Assert.Equal(0, Time.timeScale);
            Game.Hold("escape", 1);
            Assert.Equal(1, Time.timeScale);
            Game.Click("Pause");
            Assert.NotNull(View<PauseMenuViewController>());
            Game.Hold("right", 60);
            // While the pause menu is open, holding right must not move the miner; x is checked to
            // two decimal places.
            Assert.Equal(0f, MinerAt.x, 2);
            Game.Click("Exit");
            Game.Frames(40);
            Assert.Equal("SummerMap", Scene);
            // Exiting reloads the map with time running again and no pause menu left open.
            Assert.Equal(1, Time.timeScale);
            Assert.Null(View<PauseMenuViewController>());
        }
    }
}
