using System.Collections.Generic;
using System.Linq;
using FunnyMiner;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace FunnyMiner.Example
{
    /// <summary>What a level field built from a character grid holds.</summary>
    public class Field
    {
        public GameObject Root;
        public CaveBehaviour CaveGates;
        public readonly List<GameObject> Blocks = new List<GameObject>();
    }

    /// <summary>
    /// The scenes the editor would hold, built in code when they are loaded.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("Boot", Boot);
            Engine.RegisterScene(Assets.Language.SceneName, ChooseLanguage);
            Engine.RegisterScene(Assets.MainMenu.SceneName, MainMenu);
            Engine.RegisterScene(Assets.Tutorial.SceneName, Tutorial);
            Engine.RegisterScene(Assets.SummerMap.SceneName, () => Map(Assets.SummerMap, Assets.Summer1, Assets.Summer2, Assets.SummerBoss));
            Engine.RegisterScene(Assets.WinterMap.SceneName, () => Map(Assets.WinterMap, Assets.Winter1));
            Engine.RegisterScene(Assets.Summer1.SceneName, () => ScorchTool(Level<GameController>(Assets.Summer1, Summer1Grid)));
            Engine.RegisterScene(Assets.Summer2.SceneName, () => Level<TimeBasedGameController>(Assets.Summer2, Summer2Grid));
            Engine.RegisterScene(Assets.Winter1.SceneName, () => Level<GameController>(Assets.Winter1, Winter1Grid));
            Engine.RegisterScene(Assets.SummerBoss.SceneName, Boss);
        }

        public static readonly string[] Summer1Grid =
        {
            "BBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBB",
            "B................................B",
            "B................................B",
            "B................................B",
            "B.........T......................B",
            "B................................B",
            "B................................B",
            "B...........................S....B",
            "B................................B",
            "B................................B",
            "B...g..X..c...L...s......r......EB",
            "B###########AAA###IIII###########B",
            "B#####V##########################B",
            "BBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBB",
        };

        public static readonly string[] Summer2Grid =
        {
            "BBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBB",
            "B................................B",
            "B................................B",
            "B................................B",
            "B................................B",
            "B................................B",
            "B...GGG..........................B",
            "B................................B",
            "B................................B",
            "B.......K.....F..................B",
            "B...g...........r..........g..E.DB",
            "B####HhHh#########P.....#########B",
            "BBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBBB",
        };

        /// <summary>The flat room with ice, a snowflake and potions on its floor.</summary>
        public static string[] Winter1Grid => FlatGrid.Take(10).Concat(new[]
        {
            "B...g.....*r..f.i...E..B",
            "B###IIII###############B",
            "BBBBBBBBBBBBBBBBBBBBBBBB",
        }).ToArray();

        public static readonly string[] BossGrid =
        {
            ".....................",
            ".....................",
            ".....................",
            ".....................",
            ".....................",
            ".....................",
            ".....................",
            ".....................",
            ".....................",
            "...........#.........",
            "........g............",
            "B###################B",
            "BBBBBBBBBBBBBBBBBBBBB",
        };

        public static readonly string[] FlatGrid =
        {
            "BBBBBBBBBBBBBBBBBBBBBBBB",
            "B......................B",
            "B......................B",
            "B......................B",
            "B......................B",
            "B......................B",
            "B......................B",
            "B......................B",
            "B......................B",
            "B......................B",
            "B.....................EB",
            "B######################B",
            "BBBBBBBBBBBBBBBBBBBBBBBB",
        };

        /// <summary>The first scene: the start and the frame-time overlay, which keep themselves across scenes.</summary>
        public static void Boot()
        {
            Editor.Make("Game").Add<GameManager>().Set("_firstLevelConfig", Assets.Language);
            Editor.Make("FpsCounter").Add<FpsCounter>();
        }

        public static Button SceneButton(string name, Transform parent = null) => Editor.Make(name, parent).Add<Button>();

        private static EmptyGameController Music(string clip)
        {
            var music = Editor.Make("Music").Add<PlaySoundtrack>().Set("_soundtrack", Assets.Clip(clip));
            return Editor.Make("GameController").Add<EmptyGameController>().Set("_playSoundtrack", music);
        }

        public static void ChooseLanguage()
        {
            var hud = Editor.Make("HUD").Add<ChooseLanguageHUDController>().Set("_mainMenuLevelConfig", Assets.MainMenu).Set("_tutorialConfig", Assets.Tutorial);
            foreach (var language in new[] { "English", "Russian", "Klingon" })
            {
                var button = SceneButton(language, hud.transform);
                var setter = button.gameObject.Add<dfSetLanguage>().Set("Language", language);
                button.onClick.AddListener(setter.OnClick);
            }
            SceneButton("Continue", hud.transform).onClick.AddListener(hud.LoadMainMenu);
            Music("main_menu_theme");
        }

        public static void MainMenu()
        {
            var hud = Editor.Make("HUD");
            var panel = Editor.Make("InfoPanel", hud.transform);
            panel.Add<Text>().text = "Dig for diamonds, mind the lava.";
            panel.SetActive(false);
            hud.Add<MainMenuHUDController>().Set("_tutorialConfig", Assets.Tutorial).Set("_infoPanel", panel)
                .Set("_playButton", SceneButton("Play", hud.transform)).Set("_infoButton", SceneButton("Info", hud.transform)).Set("_closeInfoButton", SceneButton("CloseInfo", panel.transform));
            var walker = Object.Instantiate(Assets.MinerView.GetComponent<PlayerView>());
            walker.gameObject.Add<ViewAutoWalk>().Set("_view", walker);
            Music("main_menu_theme");
        }

        /// <summary>Blocks and items from a character grid, the top row first; one character a cell, one unit wide.</summary>
        public static Field BuildField(string[] rows, string name = "LevelField")
        {
            var field = new Field { Root = Editor.Make(name) };
            var platforms = new List<Unit>();
            var tickA = new List<CubeUnit>();
            var tickB = new List<CubeUnit>();
            ToggleCube lever = null;
            for (var row = 0; row < rows.Length; row++)
            {
                for (var x = 0; x < rows[row].Length; x++)
                {
                    var key = rows[row][x];
                    var y = rows.Length - 1 - row;
                    var at = new Vector3(x, y, 0);
                    if (Assets.Blocks.TryGetValue(key, out var prefab))
                    {
                        var block = Object.Instantiate(prefab, at, Quaternion.identity, field.Root.transform);
                        block.name = prefab.name;
                        field.Blocks.Add(block);
                        if (key == 'P') platforms.Add(block.GetComponent<Unit>());
                        if (key == 'H') tickA.Add(block.GetComponent<CubeUnit>());
                        if (key == 'h') tickB.Add(block.GetComponent<CubeUnit>());
                        if (key == 'K') lever = block.GetComponent<ToggleCube>();
                        if (key == 'X') Drop(block, at, field.Root.transform);
                    }
                    else if (key == 'G' && (x == 0 || rows[row][x - 1] != 'G'))
                    {
                        platforms.Add(Group(rows[row].Substring(x).TakeWhile(c => c == 'G').Count(), at, field.Root.transform));
                    }
                    else if (key == 'E')
                    {
                        var gates = Editor.Make("CaveGates", field.Root.transform, x, y);
                        gates.Box(1, 1, true);
                        field.CaveGates = gates.Add<CaveBehaviour>();
                    }
                    else if (Item(key) != null)
                    {
                        Object.Instantiate(Item(key), at, Quaternion.identity, field.Root.transform).name = Item(key).name;
                    }
                }
            }
            lever?.Set("_interactionToggle", platforms);
            if (tickA.Count + tickB.Count > 0)
            {
                field.Root.Add<TickHideUnitGroup>().Set("_firstGroupList", tickA).Set("_secoundGroupList", tickB);
            }
            return field;
        }

        private static GameObject Item(char key)
        {
            switch (key)
            {
                case 'g': return Assets.GreenDiamond;
                case 'r': return Assets.RedDiamond;
                case 's': return Assets.Buffs[EBuffBonus.PotionSlowTime];
                case 'f': return Assets.Buffs[EBuffBonus.PotionFastTime];
                case 'c': return Assets.Buffs[EBuffBonus.PotionConfuse];
                case 'i': return Assets.Buffs[EBuffBonus.PotionInvisibility];
                case '*': return Assets.Buffs[EBuffBonus.Snowflake];
                default: return null;
            }
        }

        /// <summary>A crate that drops a potion, picked by weight, when it is destroyed.</summary>
        private static void Drop(GameObject crate, Vector3 at, Transform parent)
        {
            var drops = new List<SpawnableItem>
            {
                new SpawnableItem(Assets.Buffs[EBuffBonus.PotionFastTime], 3),
                new SpawnableItem(Assets.Buffs[EBuffBonus.PotionInvisibility], 1),
            };
            var drop = Editor.Make("CrateDrop", parent, at.x, at.y).Add<TargetDrop>();
            drop.Set("_target", crate.GetComponent<Target>()).Set("_bonusDrops", drops);
        }

        /// <summary>A row of parts that drifts right until it meets earth; a lever reverses it.</summary>
        private static Unit Group(int length, Vector3 at, Transform parent)
        {
            var group = Editor.Make("ToggleGroup", parent, at.x, at.y);
            for (var i = 0; i < length; i++)
            {
                var part = Editor.Make("Part " + (i + 1), group.transform, i);
                part.Box(1, 1);
                part.Sprite("group_part");
            }
            return group.Add<MovingToggleGroupCube>().Set("_direction", Vector3.right).Set("_partsList", new List<Transform>()).Set("_movementSpeed", 1f);
        }

        /// <summary>A level scene: its camera at the spawn point, pool, HUD, controller, field, cave gates, music and height map.</summary>
        public static T Level<T>(LevelConfig config, string[] grid) where T : GameController
        {
            var camera = Editor.Make("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(config.DiggerSpawnPoint.x, config.DiggerSpawnPoint.y, -10);
            camera.Add<Camera>();
            camera.Add<CameraController>().Set("_cameraSpeed", 1f).Set("_offset", Vector3.zero);
            Editor.Make("SceneResources").Add<SceneResources>();
            Editor.Make("HUD").Add<HUDController>();
            var field = BuildField(grid);
            var music = Editor.Make("Music").Add<PlaySoundtrack>().Set("_soundtrack", Assets.Clip(config.SceneName + "_theme"));
            var controller = Editor.Make("GameController").Add<T>();
            controller.Set("_levelConfig", config).Set("_defaultLevelField", field.Root).Set("_playerCharacter", Assets.Miner.GetComponent<PlayerCharacter>())
                .Set("_playerCharacterView", Assets.MinerView.GetComponent<PlayerView>()).Set("_backgroundBehaviour", Assets.Background.GetComponent<BackgroundBehaviour>())
                .Set("_playSoundtrack", music).Set("_caveGates", field.CaveGates);
            HeightMap(grid[0].Length);
            return controller;
        }

        /// <summary>The ground the effects' pieces land on, calculated as the editor's context menu does.</summary>
        private static void HeightMap(int width)
        {
            var map = Editor.Make("HeightMap", null, width / 2f, 0);
            map.tag = "HeightMap";
            var ground = Editor.Make("Ground", map.transform, 0, 1, Assets.Earth);
            ground.Add<BoxCollider>().size = new Vector3(width, 1, 2);
            var heightMap = map.Add<HeightMap>();
            heightMap.area = new Vector2(width, 1);
            heightMap.layerMask = 1 << Assets.Earth;
            Engine.InvokeContextMenu(heightMap, "Calculate");
        }

        /// <summary>Summer 1 also holds the editor's scorch tool.</summary>
        private static void ScorchTool(GameController controller)
        {
            var piece = Editor.Prefab("ScorchPiece", go => go.Add<SpriteRenderer>());
            piece.SetActive(false);
            Editor.Make("ScorchCreator").Add<ScorchCreator>().Set("_renderer", piece.GetComponent<SpriteRenderer>())
                .Set("_sprites", Enumerable.Range(0, 64).Select(i => new Sprite("scorch_" + i)).ToList());
        }

        public static void Tutorial()
        {
            var controller = Level<TutorialGameController>(Assets.Tutorial, FlatGrid);
            controller.Set("_greenDiamond", new DiamondWithPosition { diamondObject = Assets.GreenDiamond.GetComponent<DiamondBonus>(), position = new Vector3(6, 2, 0) });
            controller.Set("_redDiamond", new DiamondWithPosition { diamondObject = Assets.RedDiamond.GetComponent<DiamondBonus>(), position = new Vector3(12, 2, 0) });
        }

        public static void Map(LevelConfig map, params LevelConfig[] levels)
        {
            // The map's walking row is at y 0 and x 0 lies inside it: the map places the miner at
            // the saved (0, 0) until a position is saved.
            var controller = Level<ChooseLevelGameController>(map, FlatGrid);
            ((GameObject)controller.Get("_defaultLevelField")).transform.position = new Vector3(-3, -2, 0);
            var doors = levels.Select((level, i) =>
            {
                var door = Object.Instantiate(Assets.Door.GetComponent<ChooseLevelDoorUnit>(), new Vector3(4 + 4 * i, 0, 0), Quaternion.identity);
                door.name = "Door " + level.SceneName;
                door.LevelConfig = level;
                return door;
            }).ToList();
            controller.Set("_chooseLevelDoors", doors).Set("_levelPassedState", new Sprite("door_passed")).Set("_timeBasedLevelState", new Sprite("door_time"))
                .Set("_levelLockedDoorState", new Sprite("door_locked")).Set("_bossLevelDoorSprite", new Sprite("door_boss"))
                .Set("_autoMovingObject", Editor.Make("Pacer").Add<AutoMovingObject>()).Set("_chooseLevelMapConfig", map)
                .Set("_pauseButton", SceneButton("Pause")).Set("_moveToLevelButton", SceneButton("QuickTravel")).Set("_caveGates", null);
        }

        public static void Boss()
        {
            var controller = Level<BossGameController>(Assets.SummerBoss, BossGrid);
            var next = Editor.Prefab("BossField", go => BuildField(BossGrid, "Field").Root.transform.SetParent(go.transform, false));
            controller.Set("_levelFieldList", new List<GameObject> { next }).Set("_autoMovingObject", Editor.Make("Pacer").Add<AutoMovingObject>());
        }
    }
}
