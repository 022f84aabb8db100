using System;
using System.Collections.Generic;
using System.Linq;
using FunnyMiner;
using I2.Loc;
using UnityEngine;

namespace FunnyMiner.Example
{
    /// <summary>
    /// The assets and prefabs the editor would hold, built in code. Art and sound are blank
    /// placeholders with names.
    /// </summary>
    public static class Assets
    {
        public const int Earth = 8, Ladder = 9, Digger = 10;

        public static LevelConfig Language, MainMenu, Tutorial, SummerMap, WinterMap, Summer1, Summer2, SummerBoss, Winter1;
        public static EpisodeConfig Summer, Winter;
        public static GameConfig Config;

        public static GameObject Miner, MinerView, Scorch, Dust, Background, Door, GreenDiamond, RedDiamond, PlusOne;
        public static readonly Dictionary<char, GameObject> Blocks = new Dictionary<char, GameObject>();
        public static readonly Dictionary<EBuffBonus, GameObject> Buffs = new Dictionary<EBuffBonus, GameObject>();

        public static AudioClip Clip(string name) => new AudioClip(name);

        public static void Register()
        {
            LocalizationManager.AddLanguage("English");
            LocalizationManager.AddLanguage("Russian");
            LocalizationManager.CurrentLanguage = "English";

            foreach (var path in new[] { "Audio/SFX/Jingle/level_win", "Audio/SFX/Jingle/level_lose", "Audio/SFX/Other/lever", "Audio/SFX/Other/fist",
                         "Audio/Groups/jump/jump", "Audio/Groups/player_step/step", "Audio/Groups/digging/dig", "Audio/Groups/ground_break/break", "Audio/Groups/stone_digging/stone" })
            {
                Resources.Register(path, Clip(path.Split('/').Last()));
            }

            Resources.Register("ConfuseRotator", Editor.Prefab("ConfuseRotator", go => go.Add<Rotator>()));
            Resources.Register("Effects/TimeLeftEmitter", Editor.Prefab("TimeLeftEmitter", go => Emitter(go, false)));
            Scorch = Editor.Prefab("Scorch", go =>
            {
                go.Add<Scorch>().Set("_time", 1f);
                Emitter(go, true);
            });
            Dust = Editor.Prefab("Dust", go =>
            {
                go.Add<ParticleSystem>();
                go.Add<DustView>().Set("_dustAnimator", go.Add<Animator>());
            });
            PlusOne = Editor.Prefab("PlusOne", go =>
            {
                var text = Editor.Make("Text", go.transform).Add<TextMesh>();
                text.text = "+1";
                go.Add<PlusOneNotifier>().Set("_textMesh", text);
                go.Add<RandomYPositionAnimation>().Set("_gameObjectToModify", text.transform).Set("_maxYValue", 0.5f).Set("_duration", 0.5f);
            });
            GreenDiamond = Diamond("GreenDiamond", Color.green);
            RedDiamond = Diamond("RedDiamond", Color.red);
            foreach (EBuffBonus buff in Enum.GetValues(typeof(EBuffBonus)))
            {
                Buffs[buff] = Editor.Prefab(buff.ToString(), go =>
                {
                    go.Box(0.6f, 0.6f, true);
                    go.Sprite(buff.ToString());
                    go.Add<BuffBonus>().Set("_buff", buff).Set("_duration", 3f);
                });
            }
            RegisterBlocks();
            RegisterMiner();
            Background = Editor.Prefab("Background", go =>
            {
                var layers = new List<Renderer> { Editor.Make("Far", go.transform).Add<MeshRenderer>(), Editor.Make("Near", go.transform).Add<MeshRenderer>() };
                go.Add<BackgroundBehaviour>().Set("_backgrounds", layers).Set("_backgroundSpeedList", new List<float> { 0.01f, 0.02f });
                go.Add<ObjectBackgroundBehaviour>().Set("_backgrounds", new List<GameObject> { Editor.Make("Mountain", go.transform) });
                go.Add<ParallaxScroll>().Set("background", Editor.Make("Clouds", go.transform).Add<MeshRenderer>()).Set("foreground", Editor.Make("Fog", go.transform).Add<MeshRenderer>());
            });
            Door = Editor.Prefab("Door", go =>
            {
                go.Box(1, 1, true);
                var door = go.Add<ChooseLevelDoorUnit>().Set("_doorSprite", go.Sprite("door"));
                door.Set("_doorStatusSprite", Editor.Make("Status", go.transform, 0, 0.6f).Sprite("none"));
                door.Set("_diamondSprites", Enumerable.Range(0, 3).Select(i => Editor.Make("Diamond " + (i + 1), go.transform, i * 0.3f - 0.3f, 0.8f).Sprite("diamond")).ToArray());
            });
            RegisterConfigs();
        }

        private static GameObject Diamond(string name, Color color) => Editor.Prefab(name, go =>
        {
            go.Box(0.6f, 0.6f, true);
            go.Sprite(name);
            go.Add<DiamondBonus>().Set("_plusOneNotifier", PlusOne.GetComponent<PlusOneNotifier>()).Set("_color", color);
        });

        /// <summary>Pieces that are pushed out, land on the height map, fade and go.</summary>
        private static void Emitter(GameObject go, bool emitOnEnable)
        {
            for (var i = 0; i < 4; i++)
            {
                var piece = Editor.Make("Piece " + (i + 1), go.transform, i * 0.2f - 0.3f, 0.1f);
                piece.Add<GEPhysicsParticle>().useHeightMap = true;
                piece.Add<GELifetimeParticle>();
                piece.Add<GEColorParticle>();
                piece.Add<MeshRenderer>();
            }
            var physics = go.Add<GEPhysicsComponent>();
            physics.particlesCache = new GEPhysicsParticle[0];
            var lifetime = go.Add<GELifetimeComponent>();
            lifetime.lifeTime = new Interval(0.3f, 0.8f);
            var color = go.Add<GEColorComponent>();
                go.Add<GeometryEmitter>().Set("_components", new GEComponent[] { physics, lifetime, color }).Set("_emitOnEnable", emitOnEnable);
        }

        private static View BlockView(GameObject block, string sprite, bool tickHide = false)
        {
            var viewObject = Editor.Make("View", block.transform);
            var renderer = viewObject.Sprite(sprite);
            View view;
            if (tickHide)
            {
                view = viewObject.Add<TickHideCubeView>().Set("_animator", viewObject.Add<Animator>());
            }
            else
            {
                view = viewObject.Add<CubeView>().Set("_upSprite", new Sprite(sprite + "_up")).Set("_downSprite", new Sprite(sprite + "_down"));
            }
            return view.Set("_spriteRenderer", renderer).Set("_animators", new List<Animator>()).Set("_scorch", Scorch.GetComponent<Scorch>());
        }

        /// <summary>A block: a solid box on its layer, a trigger reaching a little above and below it, armour, a view and the EmptyCharacter that starts it.</summary>
        private static GameObject Block<T>(char key, string name, float health = 10, int layer = Earth, bool solid = true, Action<GameObject, T> setup = null, bool tickHide = false) where T : Unit
        {
            var prefab = Editor.Prefab(name, go =>
            {
                go.layer = layer;
                var box = solid ? go.Box(1, 1) : null;
                var trigger = go.Box(1, 1.08f, true);
                var unit = go.Add<T>();
                unit.Set("_collider", box ?? trigger).Set("_view", BlockView(go, name, tickHide)).Set("_armor", go.Add<Armor>().Set("_health", health));
                go.Add<EmptyCharacter>().Set("unit", unit);
                setup?.Invoke(go, unit);
            });
            Blocks[key] = prefab;
            return prefab;
        }

        private static void RegisterBlocks()
        {
            Block<CubeUnit>('#', "Earth");
            Block<CubeUnit>('X', "Crate", 5);
            Block<CubeUnit>('H', "TickBlockA", tickHide: true);
            Block<CubeUnit>('h', "TickBlockB", tickHide: true);
            Block<StoneUnit>('S', "Stone", setup: (go, u) => u.Set("_autoFall", AutoFallType.FallWhenVisible));
            Block<StoneUnit>('B', "Bedrock");
            Block<IcyUnit>('I', "Ice");
            Block<LadderUnit>('L', "Ladder", layer: Ladder);
            Block<LavaUnit>('V', "Lava", solid: false);
            Block<IcicleUnit>('T', "Icicle", setup: (go, u) => u.Set("_ableToFall", true));
            Block<AutoDestroyUnit>('A', "Crumbly", setup: (go, u) => u.Set("_autoDestroyBlockTime", Constants.Blocks.AutoDestroyBlockTime));
            Block<MovingPlatformUnit>('P', "Platform", setup: (go, u) => u.Set("_upDownDirection", EMovingDirection.LeftRight).Set("_movementSpeed", 1f).Set("_animator", go.Add<Animator>()));
            Block<ToggleCube>('K', "Lever", setup: (go, u) => u.Set("_interactionToggle", new List<Unit>()));
            Block<FistUnit>('F', "FistTrap", setup: (go, u) =>
            {
                var fistObject = Editor.Make("Fist", go.transform);
                fistObject.Box(0.9f, 0.9f, true);
                var fist = fistObject.Add<Fist>().Set("_dust", Dust.GetComponent<ParticleSystem>()).Set("_groundCheck", Editor.Make("GroundCheck", fistObject.transform, 0, -0.5f).transform);
                var fistAnimator = fistObject.Add<Animator>();
                fistObject.Add<SlamAnimation>().Set("_animator", fistAnimator);
                u.Set("_fist", fist).Set("_fistAnimator", fistAnimator).Set("_shakeBrickAnimator", go.Add<Animator>());
            });
            Block<PoisonedDartUnit>('D', "DartTrap", setup: (go, u) =>
            {
                var bullet = Editor.Prefab("Dart", b =>
                {
                    b.Box(0.3f, 0.2f, true);
                    b.Add<Rigidbody2D>().gravityScale = 0;
                    b.Add<Bullet>();
                });
                u.Set("_fireAnimation", go.Add<Animator>()).Set("_bullet", bullet.GetComponent<Bullet>()).Set("_firePoint", Editor.Make("FirePoint", go.transform, -0.7f).transform)
                    .Set("_bulletSpeed", 4f).Set("_cooldown", 2f);
            });
        }

        private static void RegisterMiner()
        {
            var freeze = Editor.Prefab("Freeze", go => go.Sprite("ice_block"));
            MinerView = Editor.Prefab("MinerView", go =>
            {
                var body = Editor.Make("Body", go.transform).Sprite("miner");
                var pick = Editor.Make("Pick", go.transform).Sprite("pick");
                var animator = go.Add<Animator>();
                go.Add<PlayerView>().Set("_animators", new List<Animator> { animator }).Set("_scorch", Scorch.GetComponent<Scorch>())
                    .Set("_dustObject", Dust.GetComponent<ParticleSystem>()).Set("_freezeObject", freeze).Set("_spriteRenderers", new[] { body, pick });
                go.Add<PlayerStep>();
                go.Add<StepEvents>().Set("_animator", animator);
            });
            Miner = Editor.Prefab("Miner", go =>
            {
                go.layer = Digger;
                var body = go.Add<Rigidbody2D>();
                var unit = go.Add<PlayerUnit>();
                unit.Set("_rigidbody", body).Set("_collider", go.Box(0.8f, 0.9f)).Set("_groundCheck", Editor.Make("GroundCheck", go.transform, 0, -0.45f).transform)
                    .Set("_jumpVelocityCurve", new AnimationCurve(new Keyframe(0, 5), new Keyframe(1, 3)));
                go.Add<PlayerCharacter>().Set("unit", unit);
            });
        }

        private static void RegisterConfigs()
        {
            LevelConfig Level(string scene, string name, Vector2 spawn = default, int time = 0, bool boss = false) =>
                Editor.Asset<LevelConfig>(scene, l => { l.SceneName = scene; l.LevelNameTerm = name; l.DiggerSpawnPoint = spawn; l.AvailableTime = time; l.BossLevel = boss; });
            Language = Level("ChooseLanguage", "Language");
            MainMenu = Level("MainMenu", "Main menu");
            Tutorial = Level("Tutorial", "Tutorial", new Vector2(2, 2));
            SummerMap = Level("SummerMap", "Summer map");
            WinterMap = Level("WinterMap", "Winter map");
            Summer1 = Level("Summer1", "Summer 1", new Vector2(2, 3));
            Summer2 = Level("Summer2", "Summer 2", new Vector2(2, 2), time: 40);
            SummerBoss = Level("SummerBoss", "Summer boss", new Vector2(2, 2), boss: true);
            Winter1 = Level("Winter1", "Winter 1", new Vector2(2, 2));
            foreach (var level in new[] { Tutorial, SummerMap, Summer1, Summer2, SummerBoss }) level.ChooseLevelMapConfig = SummerMap;
            foreach (var level in new[] { WinterMap, Winter1 }) level.ChooseLevelMapConfig = WinterMap;
            Summer = Editor.Asset<EpisodeConfig>("Summer", e => { e.Levels = new List<LevelConfig> { Summer1, Summer2, SummerBoss }; e.NextChooseMapConfig = SummerMap; });
            Winter = Editor.Asset<EpisodeConfig>("Winter", e => { e.Levels = new List<LevelConfig> { Winter1 }; e.UnlockCost = 5; e.NextChooseMapConfig = WinterMap; });
            Config = Editor.Asset<GameConfig>("GameConfig", c => c.Episodes = new[] { Summer, Winter });
            Resources.Register("Configs/GameConfig", Config);
        }
    }

    /// <summary>The fist's slam animation: the fist comes down while the animator's Slam is set.</summary>
    public class SlamAnimation : MonoBehaviour
    {
        [SerializeField] private Animator _animator;

        private void Update() => transform.localPosition = new Vector3(0, _animator.GetBool("Slam") ? -1 : 0, 0);
    }

    /// <summary>The walk animation's events: a step every 0.3 seconds while Walk is set.</summary>
    public class StepEvents : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        private float _time;

        private void Update()
        {
            if (!_animator.GetBool("Walk") || (_time += Time.deltaTime) < 0.3f) return;
            _time = 0;
            GetComponent<PlayerStep>().Step();
        }
    }
}
