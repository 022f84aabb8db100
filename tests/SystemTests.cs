/*
 * Checks systems that span several components: saving and reloading progress, camera following and
 * shaking, the parallax background, pooled scorch effects, transient dust and +1 notices, editor
 * context-menu tools, scene-load callbacks and coroutines started without a host object. Each test
 * boots with a passed tutorial and most build a custom room from the Wide layout through
 * Go(Custom<GameController>(...)). Assertions read transforms, materials, animator flags, saved
 * text and GUI labels after fixed frame counts.
 */
using System.Collections;
using System.Linq;
using FunnyMiner.Example;
using UnityEngine;
using Xunit;

namespace FunnyMiner.Tests
{
    public class SystemTests : GameTest
    {
        /// <summary>
        /// A 40-column room whose walls are the edge columns and the two bottom rows, leaving nine
        /// open rows inside.
        /// </summary>
        private static readonly string[] Wide =
        {
            "########################################",
            "#......................................#",
            "#......................................#",
            "#......................................#",
            "#......................................#",
            "#......................................#",
            "#......................................#",
            "#......................................#",
            "#......................................#",
            "#..........g...........................#",
            "########################################",
            "########################################",
        };

        [Fact]
        public void Progress_IsSavedInPlainFormAndLoadsBackWithTheOverallSum()
        {
            Boot(Passed + ",\"SmithyVisitedAlready\":true,\"OverallDiamondsCount\":5");
            GameProgress.Data.CurrentEpisode = 1;
            GameProgress.Data.WinterVisitedAlready = true;
            GameProgress.Data.CaveEnterPosition = new[] { new Vector2(1, 2), new Vector2(3, 4) };
            GameProgress.SetCollectedDiamonds(Assets.Summer1, 2);
            GameProgress.SetCollectedDiamonds(Assets.Summer2, 3);
            // A later, lower count for Summer1 must not replace the earlier 2, as the reload below
            // checks.
            GameProgress.SetCollectedDiamonds(Assets.Summer1, 1);
            Assert.Contains("\"WinterVisitedAlready\":true", Saved(SavePath));
            Assert.Contains("\"CurrentEpisode\":1", Saved(SavePath));
            Assert.Contains("\"SmithyVisitedAlready\":true", Saved(SavePath));
            Assert.Contains("\"OverallDiamondsCount\":5", Saved(SavePath));
            // Rebooting forces progress to be read back from the saved file rather than kept in
            // memory.
            Game.Boot();
            Game.Frames(5);
            Assert.True(GameProgress.Data.WinterVisitedAlready);
            Assert.True(GameProgress.Data.TutorialPassed);
            Assert.Equal(1, (int)GameProgress.Data.CurrentEpisode);
            Assert.Equal(new Vector2(3, 4), GameProgress.Data.CaveEnterPosition[1]);
            Assert.Equal(2, GameProgress.Data.CompletedLevelsList["Summer1"]);
            // 5 is both the count written in the save and the best counts 2 for Summer1 and 3 for
            // Summer2 added together.
            Assert.Equal(5, PlayerVariablesController.Instance.OverallDiamondsCount);
        }

        [Fact]
        public void CameraAndBackground_TheCameraFollowsInsideTheBordersAndTheBackgroundCoversTheView()
        {
            Boot(Passed);
            Go(Custom<GameController>(Wide, 2, 2));
            var camera = Camera.main.transform;
            // The camera is expected to rest against the -0.5 border, offset by half its view:
            // 16/9*5 across and 5 up.
            Assert.Equal(-0.5f + 16f / 9 * 5, camera.position.x, 0.01f);
            Assert.Equal(-0.5f + 5, camera.position.y, 0.01f);
            Game.Hold("right", 400);
            Game.Frames(30);
            // After the long walk right, the camera is expected to track the miner's x exactly.
            Assert.Equal(MinerAt.x, camera.position.x, 0.01f);
            var background = Find<BackgroundBehaviour>();
            // The background is scaled to the full view, 16/9*10 wide and 10 high, plus 2 in each
            // direction.
            Assert.Equal(new Vector3(16f / 9 * 10 + 2, 12, 1), background.transform.localScale);
            Assert.Equal(camera.position.x, background.transform.position.x, 0.01f);
            var far = background.GetComponentsInChildren<MeshRenderer>()[0];
            // The far layer's texture offset is expected at camera x times 0.01, giving the
            // parallax effect.
            Assert.Equal(camera.position.x * 0.01f, far.material.mainTextureOffset.x, 0.001f);
            CameraController.Instance.ShakeCamera(0.5f, 0.3f);
            // Over ten frames of shaking, at least one frame must move the camera more than 0.02
            // off the miner.
            Assert.True(Enumerable.Range(0, 10).Max(_ => { Game.Frames(1); return Mathf.Abs(camera.position.x - MinerAt.x); }) > 0.02f);
        }

        [Fact]
        public void Effects_TheScorchPushesFadesAndLandsItsPiecesAndIsReusedFromThePool()
        {
            Boot(Passed);
            Go(Custom<GameController>(Wide, 1, 2));
            // The brief left press faces the miner left before the dig.
            Game.Hold("left", 2);
            Game.Hold("dig", 45);
            var scorch = Object.FindObjectsOfType<Scorch>().Single();
            var pieces = scorch.GetComponentsInChildren<GEPhysicsParticle>();
            Game.Frames(50);
            Assert.All(pieces, p => Assert.True(p.position.y > 1.4999f));
            // Every piece must rest at or above y 1.5 and at least one must be on it, so the
            // pieces land on a surface rather than fall through.
            Assert.Contains(pieces, p => p.position.y < 1.5001f);
            // Landed pieces are expected to be hidden and darkened to a red channel of 0.25.
            Assert.All(pieces, p => Assert.False(p.GetComponent<GELifetimeParticle>().Show));
            Assert.All(pieces, p => Assert.Equal(0.25f, p.GetComponent<MeshRenderer>().material.color.r, 0.01f));
            Game.Frames(20);
            Assert.False(scorch.gameObject.activeSelf);
            Game.Hold("down", 2);
            Game.Hold("dig", 45);
            // The same Scorch instance comes back active for the downward dig, so it is reused
            // rather than newly created.
            Assert.True(scorch.gameObject.activeSelf);
            Assert.Equal(1f, scorch.position.x, 0.1f);
        }

        [Fact]
        public void Effects_ThePlusOneFloatsAndGoesAndTheMinersAnimationsPlay()
        {
            Boot(Passed);
            Go(Custom<GameController>(Wide, 8, 4));
            var animator = Find<PlayerView>().GetComponent<Animator>();
            Game.Frames(30);
            var dust = Object.FindObjectsOfType<DustView>().Single();
            // After 30 frames the dust is expected near y 1.74; it is gone 30 frames later.
            Assert.Equal(1.74f, dust.transform.position.y, 0.05f);
            Game.Frames(30);
            Assert.Empty(Object.FindObjectsOfType<DustView>());
            Input.SetAxis("Horizontal", 1);
            Game.Frames(55);
            Assert.True(animator.GetBool("Walk"));
            Input.SetAxis("Horizontal", 0);
            Game.Frames(1);
            // Walk must clear within a single frame of releasing the axis.
            Assert.False(animator.GetBool("Walk"));
            var plusOne = Find<PlusOneNotifier>();
            var text = plusOne.GetComponentsInChildren<TextMesh>()[0];
            Assert.Equal(Color.green, text.color);
            Game.Frames(48);
            // 48 frames after the green +1 appears, its text must have floated above 0.1.
            Assert.True(text.transform.localPosition.y > 0.1f);
            Game.Hold("jump", 2);
            Assert.True(animator.GetBool("Jump"));
            Game.Frames(30);
            Assert.False(animator.GetBool("Jump"));
            // Unity's overloaded == is used so that a destroyed notifier counts as null.
            Assert.True(Find<PlusOneNotifier>() == null);
        }

        [Fact]
        public void EditorTools_RunAsTheContextMenuWould()
        {
            Boot(Passed);
            Go(Assets.Summer1);
            var map = Find<HeightMap>();
            Assert.Equal(35, map.cols);
            // The Summer1 height map has 35 columns, all at 1.5, and a query far past its columns
            // is expected to return 1.5 too.
            Assert.All(map.heights, h => Assert.Equal(1.5f, h));
            Assert.Equal(1.5f, map.GetHeight(new Vector3(100, 0)));
            var creator = Find<ScorchCreator>();
            Engine.InvokeContextMenu(creator, "Create");
            var pieces = creator.GetComponentsInChildren<SpriteRenderer>();
            Assert.Equal(64, pieces.Length);
            // Create is expected to build 64 sprite pieces, with the last one at (0.45,-0.45).
            Assert.Equal(new Vector3(0.45f, -0.45f), pieces[63].transform.localPosition);
            Engine.InvokeContextMenu(creator, "Clear");
            Assert.Empty(creator.GetComponentsInChildren<SpriteRenderer>());
            Engine.InvokeContextMenu(Find<SceneResources>(), "PrintPool");
            // The pool printout must run without logging any error.
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// Advances counter[0] by one each time it is resumed, never finishing on its own, so the
        /// count shows how often it ran.
        /// </summary>
        private static IEnumerator Count(int[] counter)
        {
            while (true)
            {
                counter[0]++;
                yield return null;
            }
        }

        [Fact]
        public void Utilities_SceneLoadingCallsBackAndStaticCoroutinesRunWithoutAHost()
        {
            Boot(Passed);
            var called = 0;
            SceneLoader.LoadScene(Assets.MainMenu.SceneName, () => called++);
            Game.Frames(1);
            Assert.Equal("MainMenu", Scene);
            Assert.Equal(1, called);
            var counter = new int[1];
            var routine = StaticManager.BeginCoroutine(Count(counter));
            Game.Frames(3);
            StaticManager.KillCoroutine(routine);
            Game.Frames(3);
            // 4 counts one step for each of the first three frames plus one more, and none during
            // the three frames after KillCoroutine.
            Assert.Equal(4, counter[0]);
            // Both the FPS and Update readouts must have been drawn as GUI labels.
            Assert.Contains(GUI.Labels, l => l.StartsWith("FPS: "));
            Assert.Contains(GUI.Labels, l => l.StartsWith("Update: "));
        }
    }
}
