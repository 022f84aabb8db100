/*
 * Tests of blocks and hazards, each in a small level built by Custom from a character grid after
 * booting with the Passed progress. Each test holds inputs or runs frames, then checks positions,
 * sprites, colliders or object counts. Grid strings run top to bottom, and the last string is row
 * y = 0: in the stone test, BlockAt(5, 0) finds a block of the bottom wall, and the stone in
 * string 1 of 5 starts at y = 3.
 */
using System.Linq;
using FunnyMiner.Example;
using UnityEngine;
using Xunit;

namespace FunnyMiner.Tests
{
    public class BlockTests : GameTest
    {
        /// <summary>
        /// Counts the live objects of type T, used here for lava cells and darts.
        /// </summary>
        private static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;

        [Fact]
        public void Stones_TakeNoDamageShowTheirTipOnceAndFallWhenOnScreenToLand()
        {
            Boot(Passed);
            // The S sits at (5, 3), and after 130 frames the stone is expected to rest on row 1,
            // directly on the bottom wall.
            Go(Custom<GameController>(new[] { "##########", "#....S...#", "#........#", "#........#", "##########" }, 2, 1));
            var stone = Find<StoneUnit>();
            Game.Frames(130);
            Assert.InRange(stone.position.y, 1f, 1.101f);
            // The block under the stone keeps the plain Earth sprite, while its neighbour at (6,
            // 0), with nothing on top, shows Earth_up.
            Assert.Equal("Earth", BlockAt(5, 0).GetComponentsInChildren<SpriteRenderer>()[0].sprite.name);
            Assert.Equal("Earth_up", BlockAt(6, 0).GetComponentsInChildren<SpriteRenderer>()[0].sprite.name);
            // Walking right and digging into the stone shows the tutorial message and saves
            // HitStoneAlready, but the stone stays active.
            Game.Hold("right", 60);
            Game.Hold("dig", 150);
            Assert.Equal("STONE_CUBE_TUTORIAL", Text(View<BeardyMessageViewController>(), "Message"));
            Assert.Contains("\"HitStoneAlready\":true", Saved(SavePath));
            Assert.True(stone.gameObject.activeSelf);
            // After Ok, a second dig opens no message, so the tip appears only once.
            Game.Click("Ok");
            Game.Hold("dig", 40);
            Assert.Null(View<BeardyMessageViewController>());
        }

        [Fact]
        public void IceAndLadders_IceSlidesTheMinerWithoutControlsAndLaddersLetHimThrough()
        {
            Boot(Passed);
            Go(Custom<GameController>(new[] { "#############", "#........L..#", "###IIII######", "#############" }, 1, 2));
            Game.Hold("right", 30);
            Game.Hold("left", 20);
            // Holding left after sliding onto the ice leaves him tilted by 15 degrees instead of
            // turning him back.
            Assert.Equal(Quaternion.Euler(0, 0, 15), Find<PlayerView>().rotation);
            Game.Frames(100);
            // Once he is past the ice, at x above 6.5, the tilt is gone.
            Assert.True(MinerAt.x > 6.5f);
            Assert.Equal(Quaternion.identity, Find<PlayerView>().rotation);
            Game.Hold("right", 90);
            Assert.True(MinerAt.x > 9);
        }

        [Fact]
        public void LavaAndIcicles_LavaSpreadsIntoEmptyCellsAndAFallingIcicleKillsUntilGrounded()
        {
            Boot(Passed);
            // Row 1 holds V at x = 3 and empty cells at x = 4 and 5, with a wall at x = 2 that
            // cuts it off from the empty cell at x = 1.
            Go(Custom<GameController>(new[] { "#########", "#.......#", "#.#V..###", "#########" }, 6, 2));
            Game.Frames(200);
            // One new lava cell is expected per 200 frames: first at (4, 1), then at (5, 1).
            Assert.Equal(2, Count<LavaUnit>());
            Assert.NotNull(BlockAt(4, 1).GetComponent<LavaUnit>());
            Game.Frames(200);
            Assert.Equal(3, Count<LavaUnit>());
            // Here the two V cells are split by S, and the miner stands on S.
            Go(Custom<GameController>(new[] { "#####", "#...#", "#VSV#", "#####" }, 2, 2));
            Game.Hold("down", 5);
            // Digging down for 64 × 45 = 2880 frames leaves the lava count at two.
            Game.Hold("dig", 64 * 45);
            Assert.Equal(2, Count<LavaUnit>());
            // The T cells hang at (6, 4) and stand at (3, 1) in the miner's row.
            Go(Custom<GameController>(new[] { "########", "#.....T#", "#......#", "#......#", "#..T...#", "########" }, 1, 1));
            Game.Hold("right", 60);
            Assert.True(Miner.gameObject.activeSelf);
            // The standing T stops the miner at x ≈ 2.1 and does not kill him.
            Assert.Equal(2.1f, MinerAt.x, 0.01f);
            // Teleporting him under the hanging T at x = 6 kills him within 40 frames.
            Miner.position = new Vector3(6, 1);
            Game.Frames(40);
            Assert.False(Miner.gameObject.activeSelf);
        }

        [Fact]
        public void PlatformsAndLevers_PlatformsCarryTheMinerAndTurnAtEarth()
        {
            Boot(Passed);
            // The P at (2, 1) carries the miner, who spawns on it at (2, 2); walls close row 1 at
            // x = 0, 1, 8 and 9.
            Go(Custom<GameController>(new[] { "##########", "#........#", "#........#", "##P.....##", "##########" }, 2, 2));
            Game.Frames(192);
            Assert.Equal(Find<MovingPlatformUnit>().position.x, MinerAt.x, 0.1f);
            Assert.True(MinerAt.x > 4.5f);
            Game.Frames(192);
            // After another 192 frames the platform is back below x = 6.9, turned at the earth,
            // and the miner still rides with it.
            Assert.True(Find<MovingPlatformUnit>().position.x < 6.9f);
            Assert.Equal(Find<MovingPlatformUnit>().position.x, MinerAt.x, 0.1f);
        }

        [Fact]
        public void PlatformsAndLevers_ALeverPausesAPlatformAndReversesAGroup()
        {
            Boot(Passed);
            // The P is at (1, 4), the two G cells are at (1, 3) and (2, 3), and the K is at (3, 1)
            // beside the miner.
            Go(Custom<GameController>(new[] { "##############", "#P...........#", "#GG..........#", "#............#", "#..K.........#", "##############" }, 1, 1));
            var platform = Find<MovingPlatformUnit>();
            var group = Find<MovingToggleGroupCube>();
            Game.Frames(64);
            Game.Hold("right", 30);
            // A short dig beside K pulls it; positions are sampled 45 frames later.
            Game.Hold("dig", 5);
            Game.Frames(45);
            float platformX = platform.position.x, groupX = group.position.x;
            Game.Frames(64);
            // The platform is paused, so it moves less than 0.01 in 64 frames, while the group
            // keeps moving left by more than 0.5.
            Assert.Equal(platformX, platform.position.x, 0.01f);
            Assert.True(group.position.x < groupX - 0.5f);
        }

        [Fact]
        public void TickHideAndCrumblyBlocks_GroupsAlternateAndTouchedBlocksCrumble()
        {
            Boot(Passed);
            // H, h and A fill row 1 at x = 1, 2 and 3, and the miner starts on A.
            Go(Custom<GameController>(new[] { "########", "#......#", "#......#", "#HhA####", "########" }, 3, 2));
            var a = BlockAt(1, 1).GetComponent<BoxCollider2D>();
            var b = BlockAt(2, 1).GetComponent<BoxCollider2D>();
            // At start the H block is off and locked while the h block is on; after 40 frames they
            // swap.
            Assert.False(a.enabled);
            Assert.True(b.enabled);
            Assert.True(a.GetComponentsInChildren<Animator>()[0].GetBool("Locked"));
            Game.Frames(40);
            Assert.True(a.enabled);
            Assert.False(b.enabled);
            Assert.NotNull(BlockAt(3, 1));
            Game.Frames(30);
            // The A block the miner stands on crumbles within 70 frames, and he drops below y =
            // 1.5.
            Assert.Null(BlockAt(3, 1));
            Assert.True(MinerAt.y < 1.5f);
        }

        [Fact]
        public void Traps_TheFistSlamsOnItsCycleAndKills()
        {
            Boot(Passed);
            // The F at (3, 2) hangs over the miner at (3, 1); he is alive at frame 150 and dead by
            // frame 190.
            Go(Custom<GameController>(new[] { "#######", "###F###", "#.....#", "#######" }, 3, 1));
            Game.Frames(150);
            Assert.True(Miner.gameObject.activeSelf);
            Game.Frames(40);
            Assert.False(Miner.gameObject.activeSelf);
        }

        [Fact]
        public void Traps_DartsKillTheMinerAndEndOnUnits()
        {
            Boot(Passed);
            // The D sits at (5, 1), and the miner starts at (1, 1) in the same row.
            Go(Custom<GameController>(new[] { "#######", "#....D#", "#######" }, 1, 1));
            Game.Frames(180);
            Assert.True(Miner.gameObject.activeSelf);
            Assert.Equal(1, Count<Bullet>());
            Game.Frames(50);
            // The first dart hits the miner and is gone with him.
            Assert.False(Miner.gameObject.activeSelf);
            Assert.Equal(0, Count<Bullet>());
            Game.Frames(160);
            Assert.Equal(1, Count<Bullet>());
            // With the miner gone, the next dart is expected to end within 60 frames as well.
            Game.Frames(60);
            Assert.Equal(0, Count<Bullet>());
        }

        [Fact]
        public void Targets_ADestroyedTargetDropsABonus()
        {
            Boot(Passed);
            Go(Custom<GameController>(new[] { "#######", "#..X..#", "#######" }, 1, 1));
            Game.Hold("right", 30);
            Game.Hold("dig", 5);
            Game.Frames(2);
            var drop = Find<BuffBonus>();
            // The bonus drops at exactly the X cell's position (3, 1).
            Assert.Equal(new Vector3(3, 1), drop.position);
        }
    }
}
