/*
 * Drives the level-selection map. Doors unlock in sequence, show their saved diamond progress, and
 * open a menu that starts the chosen level through StartLevelEvent. The player's map position is
 * saved per episode when a level is chosen and restored by InstantiateCharacter on the next visit.
 * A move-to-level view lets the player jump to a door while the scroller carries the camera there.
 * The first visits to episode 0 and episode 1 show one-time tutorial messages, and Escape toggles
 * pause only while no level menu is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace FunnyMiner
{
    public class ChooseLevelGameController : GameController
    {    
        [SerializeField] private List<ChooseLevelDoorUnit> _chooseLevelDoors;
        [SerializeField] private Sprite _levelPassedState;
        [SerializeField] private Sprite _timeBasedLevelState;
        [SerializeField] private Sprite _levelLockedDoorState;
        [SerializeField] private Sprite _bossLevelDoorSprite;
        [SerializeField] private AutoMovingObject _autoMovingObject;
        [SerializeField] private LevelConfig _chooseLevelMapConfig;
        [SerializeField] private Button _pauseButton;
        [SerializeField] private Button _moveToLevelButton;

        private MoveToLevelViewController MoveToLevelVc { get; set; }
        private ChooseLevelViewController ChooseLevelVc { get; set; }
        /// <summary>
        /// Filled by InitChooseLevelDoors and read by SetDoorStateSprite, so the doors must be
        /// initialised before any sprite is chosen.
        /// </summary>
        private List<LevelConfig> _availableLevels;
        
        /// <summary>
        /// Positions of every door whose scene name does not contain "Tutorial"; these are the jump
        /// targets handed to the move-to-level view.
        /// </summary>
        private Vector3[] GetLevelDoorsPositions => _chooseLevelDoors.Where(x => !x.LevelConfig.SceneName.Contains("Tutorial")).Select(x => x.position).ToArray();

        #region Constructors

        private void Awake()
        {
            _pauseButton.onClick.AddListener(ShowPauseScreen);
            _moveToLevelButton.onClick.AddListener(() =>            
            {
                // The view is built only while MoveToLevelVc is null, so repeated presses do not
                // stack copies.
                if (MoveToLevelVc == null)
                {
                    MoveToLevelVc = ViewControllerExtensions.InstantiateViewController<MoveToLevelViewController>(null);
                    ViewManager.Instance.AddViewController(MoveToLevelVc);
                    // When a door is picked, the view closes and the player is placed at the door
                    // at once. The camera then follows the scroller, which moves at speed 100 to
                    // the door's x, and the scroller's callback hands the camera back to the
                    // player.
                    MoveToLevelVc.Init(GetLevelDoorsPositions, doorPosition =>
                    {
                        ViewManager.Instance.RemoveViewController(MoveToLevelVc);
                        _autoMovingObject.Init(new Vector3(doorPosition.x, 0, 0), 100f, () => CameraController.Instance.Init(PlayerCharacter.goTransform, PlayerCharacter.goTransform,  GetLevelBorders(_defaultLevelField)));
                        CameraController.Instance.Init(_autoMovingObject.transform, _autoMovingObject.transform, GetLevelBorders(_defaultLevelField));
                        PlayerCharacter.position = doorPosition;
                    });
                }
            });
        }

        #endregion


        #region Abstract Methods Implementation
        
        public override void Init(PadViewController padViewController, EpisodeConfig config)
        {
            // The base Init spawns the player and counter first. The pad then gets its first two
            // buttons off and the third on, and the doors are built.
            base.Init(padViewController, config);
            PadViewController.SetButtonsActive(false, false, true);
            InitChooseLevelDoors();

            // The one-time tutorials are skipped when a message view already exists.
            if (BeardyMessageVC != null) return;
            if (GameProgress.Data.CurrentEpisode == 0 && !GameProgress.Data.ChosenLevelAlready)
            {
                BeardyMessageVC = ViewControllerExtensions.InstantiateViewController<BeardyMessageViewController>(null);
                ViewManager.Instance.AddViewController(BeardyMessageVC, false);
                BeardyMessageVC.Init(BeardyMessageType.CHOOSE_LEVEL_TUTORIAL);

                // The first map visit also resets the saved map positions to four zero vectors
                // before marking the tutorial as seen.
                GameProgress.Data.CaveEnterPosition = new Vector2[] {Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero};
                GameProgress.Data.ChosenLevelAlready = true;
                GameProgress.Save();
            }
            else if (GameProgress.Data.CurrentEpisode == 1 && !GameProgress.Data.WinterVisitedAlready)
            {
                BeardyMessageVC = ViewControllerExtensions.InstantiateViewController<BeardyMessageViewController>(null);
                ViewManager.Instance.AddViewController(BeardyMessageVC, false);
                BeardyMessageVC.Init(BeardyMessageType.WINTER_LEVEL_TUTORIAL);

                GameProgress.Data.WinterVisitedAlready = true;
                GameProgress.Save();
            }
        }

        /// <summary>
        /// Empty so the base re-enter tutorial never shows on the map itself.
        /// </summary>
        protected override void ShowFirstTimeReEnterTutorial() { }

        /// <summary>
        /// Shows the overall diamond total instead of a per-level count, and does not subscribe to
        /// level count updates.
        /// </summary>
        protected override void InstantiateDiamondsCounter()
        {
            PlayerVariablesController.Instance.InitPlayerUnit(PlayerCharacter.unit, PlayerVariablesController.Instance.BeardyStats);
            DiamondsCollectedVC = ViewControllerExtensions.InstantiateViewController<DiamondsCollectedViewController>(null);
            ViewManager.Instance.AddViewController(DiamondsCollectedVC, false);
            DiamondsCollectedVC.Init(PlayerVariablesController.Instance.OverallDiamondsCount, _levelConfig);
        }

        /// <summary>
        /// After the base spawn, the player is moved to the saved map position for the current
        /// episode when that slot exists. For example, CurrentEpisode 2 with four saved slots uses
        /// slot 2, while an array of two slots keeps the spawn point.
        /// </summary>
        protected override void InstantiateCharacter()
        {
            base.InstantiateCharacter();
            if (!PlayerPositions.IsNullOrEmpty())
            {
                for (var i = 0; i < PlayerPositions.Length; i++)
                {
                    if (i == GameProgress.Data.CurrentEpisode)
                    {
                        PlayerCharacter.position = PlayerPositions[i];
                        return;
                    }
                }
            }
        }

        #endregion


        #region Utility Functions
        
        private static Vector2[] PlayerPositions => GameProgress.Data.CaveEnterPosition;
        
        /// <summary>
        /// A door is available when it is the first one or when the previous door's level has been
        /// passed. With doors A, B and C and only A passed, A and B open and C stays locked.
        /// </summary>
        private void InitChooseLevelDoors()
        {
            _availableLevels = new List<LevelConfig>();
            for (var i = 0; i < _chooseLevelDoors.Count; i++)
            {
                if (i == 0 || Utils.IsLevelPassedAlready(_chooseLevelDoors[i - 1].LevelConfig))
                {
                    _availableLevels.Add(_chooseLevelDoors[i].LevelConfig);
                    _chooseLevelDoors[i].AvailableForPassing = true;
                }
            }

            // Every door, locked or not, gets the click handler, a state sprite and a progress
            // value.
            foreach (var door in _chooseLevelDoors)
            {
                door.OnChooseLevelDoorButtonClick += ShowChooseLevelMenu;
                SetDoorStateSprite(door);
                
                try
                {
                    // Any exception from the diamonds lookup falls back to 0 progress.
                    door.SetProgress(LevelCollectedDiamonds[door.LevelConfig.SceneName]);
                }
                catch (Exception)
                {
                    door.SetProgress(0);
                }
            }
        }
        
        /// <summary>
        /// Checks run in priority order: boss, locked, time-limited, plain. A boss door gets its
        /// own door sprite and no state overlay, even when locked. A plain open door gets a null
        /// state sprite.
        /// </summary>
        private void SetDoorStateSprite(ChooseLevelDoorUnit door)
        {
            if (door.LevelConfig.BossLevel)
            {
                door.SetDoorSprite(_bossLevelDoorSprite);
                return;
            }

            if (!_availableLevels.Contains(door.LevelConfig))
            {
                door.SetDoorStateSprite(_levelLockedDoorState);
                return;
            }

            if (door.LevelConfig.AvailableTime > 0)
            {
                door.SetDoorStateSprite(_timeBasedLevelState);
                return;
            }

            door.SetDoorStateSprite(null);
        }
        

        /// <summary>
        /// Only one level menu exists at a time. The choose handler clears itself and the field
        /// before starting the level, so the next door press builds a fresh menu.
        /// </summary>
        private void ShowChooseLevelMenu(LevelConfig config)
        {
            if (ChooseLevelVc == null)
            {
                ChooseLevelVc = ViewControllerExtensions.InstantiateViewController<ChooseLevelViewController>(null);
                ViewManager.Instance.AddViewController(ChooseLevelVc);
                // A level never finished opens with 0 diamonds, as its door shows.
                ChooseLevelVc.Init(config, LevelCollectedDiamonds.GetValueOrDefault(config.SceneName));
                ChooseLevelVc.OnChooseLevelButtonPressed += () =>
                {
                    // The position is saved before the level event so the map reopens where the
                    // player stood.
                    SavePlayerCharacterPosition();
                    ChooseLevelVc.OnChooseLevelButtonPressed = null;
                    ViewManager.Instance.RemoveViewController(ChooseLevelVc);
                    ChooseLevelVc = null;
                    StartLevelEvent.SafeInvoke(config);
                };
            }
        }

        /// <summary>
        /// Writes the current position into the slot for CurrentEpisode and saves it;
        /// CurrentEpisode is expected to be a valid slot index.
        /// </summary>
        private void SavePlayerCharacterPosition()
        {
            if (PlayerPositions.Length > 0)
            {
                var positions = PlayerPositions;
                positions.SetValue((Vector2)PlayerCharacter.position, GameProgress.Data.CurrentEpisode);
                GameProgress.Data.CaveEnterPosition = positions;
                GameProgress.Save();
            }
        }
        
        /// <summary>
        /// Unlike the base version, exit reloads _chooseLevelMapConfig, this map itself, instead of
        /// the level's linked map, and the view is added without the true argument.
        /// </summary>
        public override void ShowPauseScreen()
        {
            if (PauseVC == null)
            {
                SetPauseStateEventHandler(0);
                PauseVC = ViewControllerExtensions.InstantiateViewController<PauseMenuViewController>(null);
                ViewManager.Instance.AddViewController(PauseVC);
                PauseVC.Init(_levelConfig);
                PauseVC.OnExitButtonPressedEvent += () =>
                {
                    StartLevelEvent.Invoke(_chooseLevelMapConfig);
                };
                PauseVC.OnRestartButtonPressedEvent += RestartButtonPressedEventHandler;
                PauseVC.OnResumeButtonPressedEvent += HidePauseScreen;
            }
        }

        /// <summary>
        /// Same Escape toggle as the base, but ignored while a level menu is open, so pause cannot
        /// open on top of it.
        /// </summary>
        protected override IEnumerator TimeScaleHandler() {
            while (true)
            {
                if (ChooseLevelVc == null)
                {
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        if (PauseVC == null)
                        {
                            ShowPauseScreen();
                        }
                        else
                        {
                            HidePauseScreen();
                        }
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Door click subscriptions are removed after the base cleanup.
        /// </summary>
        internal override void Cleanup()
        {
            base.Cleanup();
            foreach (var door in _chooseLevelDoors)
            {
                door.OnChooseLevelDoorButtonClick -= ShowChooseLevelMenu;
            }
        }
        
        #endregion
    }
}
