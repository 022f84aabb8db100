/*
 * Base controller for a playable level. Init spawns the player and its view, the diamond counter,
 * camera, soundtrack and background, and starts an Escape-driven pause loop. Play leaves the level
 * only through StartLevelEvent, by three routes: entering the cave gates finishes the level and
 * offers continue or menu, a death trigger opens the death menu, and the pause menu offers exit or
 * restart. Time scale is shared state set by pause, resume and time potions. Subclasses override
 * the virtual steps, and Cleanup unhooks events and removes the views Init created.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace FunnyMiner
{
    public class GameController : AObject
    {
        #region Editor Fields

        [SerializeField] protected LevelConfig _levelConfig;
        [SerializeField] protected GameObject _defaultLevelField;
        [SerializeField] protected Character _playerCharacter;
        [SerializeField] protected View _playerCharacterView;
        [SerializeField] protected BackgroundBehaviour _backgroundBehaviour;
        [SerializeField] protected PlaySoundtrack _playSoundtrack;
        [SerializeField] protected CaveBehaviour _caveGates;

        #endregion


        #region Events

        /// <summary>
        /// Requests a switch to another level config. Callers use Invoke directly, so a subscriber
        /// must be attached before any menu button can raise it.
        /// </summary>
        internal Action<LevelConfig> StartLevelEvent;

        #endregion


        #region Properties

        protected Character PlayerCharacter { get; set; }
        protected View PlayerView { get; set; }
        internal LevelConfig LevelConfig => _levelConfig;
        protected LevelPassedViewController LevelPassedViewController { get; set; }

        protected PadViewController PadViewController { get; set; }

        protected DiamondsCollectedViewController DiamondsCollectedVC { get; set; }
        protected DeathMenuViewController DeathMenuVC { get; set; }
        protected BeardyMessageViewController BeardyMessageVC { get; set; }
        protected PauseMenuViewController PauseVC { get; set; }

        private LevelCollectedDiamonds _levelCollectedDiamonds;
        /// <summary>
        /// Read from the save data on first access and reused afterwards.
        /// </summary>
        protected LevelCollectedDiamonds LevelCollectedDiamonds => _levelCollectedDiamonds ?? (_levelCollectedDiamonds = GameProgress.Data.CompletedLevelsList);

        /// <summary>
        /// Used after a win to find which level follows this one.
        /// </summary>
        protected EpisodeConfig _episodeConfig;

        #endregion


        #region Unity Methods
        
        /// <summary>
        /// Order matters: the character must exist before the diamond counter, which uses its unit,
        /// and before the camera, which follows its transform. The camera is set only when a
        /// default field exists. Ending with OnBuffEnabled(false) for every enum value resets time
        /// scale, audio pitch and the pad's frozen state.
        /// </summary>
        public virtual void Init(PadViewController padViewController, EpisodeConfig config)
        {
            StartCoroutine(TimeScaleHandler());
            PadViewController = padViewController;
            PadViewController.SetButtonsActive(true, true, false);
            InstantiateCharacter();
            InstantiateDiamondsCounter();
            ShowFirstTimeReEnterTutorial();
            if (_caveGates != null) _caveGates.OnDiggerEntersEvent += GameFinish;
            if (_defaultLevelField != null)
            {
                CameraController.Instance.Init(PlayerCharacter.goTransform, PlayerCharacter.goTransform, GetLevelBorders(_defaultLevelField));
            }
                
            _playSoundtrack.Init();
            _episodeConfig = config;
            CreateBackground();
            
            PlayerVariablesController.Instance.LevelDiamondsCount = 0;
            BuffController.OnBuffEnabled += OnBuffEnabled;
            // Every EBuffBonus value must have a case in OnBuffEnabled, or this loop throws.
            foreach (EBuffBonus bonus in Enum.GetValues(typeof(EBuffBonus))) OnBuffEnabled(bonus, false);
        }
        
        #endregion


        #region Utility Functions

        /// <summary>
        /// The pause exit and the level-passed menu button both go to the map linked from this
        /// level's config.
        /// </summary>
        private void LoadChooseLevelMap() => StartLevelEvent.Invoke(_levelConfig.ChooseLevelMapConfig);

        /// <summary>
        /// The counter starts at 0 and follows LevelDiamondsCount updates; Cleanup removes this
        /// subscription.
        /// </summary>
        protected virtual void InstantiateDiamondsCounter()
        {
            PlayerVariablesController.Instance.InitPlayerUnit(PlayerCharacter.unit, PlayerVariablesController.Instance.BeardyStats);
            DiamondsCollectedVC = ViewControllerExtensions.InstantiateViewController<DiamondsCollectedViewController>(null);
            ViewManager.Instance.AddViewController(DiamondsCollectedVC, false);
            DiamondsCollectedVC.Init(0, _levelConfig);
            PlayerVariablesController.Instance.OnLevelDiamondsCountUpdate += DiamondsCollectedVC.UpdateDiamondsCount;
        }
        
        /// <summary>
        /// Player and view spawn at the same point. The prefab must be a PlayerCharacter, because
        /// the cast result is used directly to hook the death trigger.
        /// </summary>
        protected virtual void InstantiateCharacter()
        {
            PlayerCharacter = Instantiate(_playerCharacter, _levelConfig.DiggerSpawnPoint, Quaternion.identity) as PlayerCharacter;
            (PlayerCharacter as PlayerCharacter).OnDeathTriggerEvent += DeathEventHandler;
            PlayerView = Instantiate(_playerCharacterView, _levelConfig.DiggerSpawnPoint, Quaternion.identity);
            PlayerCharacter.Init(PlayerVariablesController.Instance.BeardyStats, PlayerView, PadViewController);
        }
        
        /// <summary>
        /// Shows at most once per save: only when this level was passed before and the flag is
        /// unset, after which the flag is set and saved.
        /// </summary>
        protected virtual void ShowFirstTimeReEnterTutorial()
        {
            if (BeardyMessageVC == null && Utils.IsLevelPassedAlready(_levelConfig) && !GameProgress.Data.ReEnteredLevelAlready)
            {
                BeardyMessageVC = ViewControllerExtensions.InstantiateViewController<BeardyMessageViewController>(null);
                ViewManager.Instance.AddViewController(BeardyMessageVC, false);
                BeardyMessageVC.Init(BeardyMessageType.RE_ENTERS_LEVEL_TUTORIAL);
                
                GameProgress.Data.ReEnteredLevelAlready = true;
                GameProgress.Save();
            }
        }

        /// <summary>
        /// Both background targets follow the main camera. The optional ObjectBackgroundBehaviour
        /// also gets the default field's borders, so that field must be set whenever this component
        /// is present.
        /// </summary>
        protected virtual void CreateBackground()
        {
            if (_backgroundBehaviour != null)
            {
                var background = Instantiate(_backgroundBehaviour);
                background.Init(Camera.main.transform, Camera.main.transform);
                background.GetComponent<ObjectBackgroundBehaviour>()?.Init(Camera.main.transform, Camera.main.transform, GetLevelBorders(_defaultLevelField));
            }
            else
            {
                Debug.LogError("Don't forget to place backgroundBehaviour man");
            }
        }
        
        /// <summary>
        /// Does nothing when no diamonds were collected, so entering the cave empty-handed does not
        /// finish the level. The LevelPassedViewController check makes the finish happen once: it
        /// hides the player, stores the score, shows the result view and plays the win jingle.
        /// </summary>
        protected virtual void GameFinish()
        {
            var score = PlayerVariablesController.Instance.LevelDiamondsCount;
            if (score <= 0) return;
            if (LevelPassedViewController == null)
            {
                PlayerCharacter.gameObject.SetActive(false);
                GameProgress.SetCollectedDiamonds(_levelConfig, score);
                LevelPassedViewController = ViewControllerExtensions.InstantiateViewController<LevelPassedViewController>(null);
                ViewManager.Instance.AddViewController(LevelPassedViewController, true);
                LevelPassedViewController.Init(_levelConfig);
                LevelPassedViewController.OnContinueButtonPressed += ContinueButtonPressedHandler;
                LevelPassedViewController.OnMenuButtonPressed += LoadChooseLevelMap;
                SoundManager.Play(Resources.Load<AudioClip>("Audio/SFX/Jingle/level_win"));
            }
        }

        /// <summary>
        /// Pausing sets the time scale to 0; the view is created only if none is open.
        /// </summary>
        public virtual void ShowPauseScreen()
        {
            if (PauseVC == null)
            {
                SetPauseStateEventHandler(0);
                PauseVC = ViewControllerExtensions.InstantiateViewController<PauseMenuViewController>(null);
                ViewManager.Instance.AddViewController(PauseVC, true);
                PauseVC.Init(_levelConfig);
                PauseVC.OnExitButtonPressedEvent += LoadChooseLevelMap;
                PauseVC.OnRestartButtonPressedEvent += RestartButtonPressedEventHandler;
                PauseVC.OnResumeButtonPressedEvent += HidePauseScreen;
            }
        }

        /// <summary>
        /// Resuming sets the time scale to 1, even if a time potion had set it to 0.5 or 1.5. The
        /// three handlers are removed before the field is cleared.
        /// </summary>
        protected virtual void HidePauseScreen()
        {
            if (PauseVC != null)
            {
                SetPauseStateEventHandler(1f);
                ViewManager.Instance.RemoveViewController(PauseVC, true);
                PauseVC.OnExitButtonPressedEvent -= LoadChooseLevelMap;
                PauseVC.OnRestartButtonPressedEvent -= RestartButtonPressedEventHandler;
                PauseVC.OnResumeButtonPressedEvent -= HidePauseScreen;
                PauseVC = null;
            }
        }

        protected void RestartButtonPressedEventHandler(LevelConfig config)
        {
            // The pause screen is hidden first so the time scale is back to 1 before the level
            // loads.
            HidePauseScreen();
            StartLevelEvent.Invoke(config);
        }
        
        /// <summary>
        /// Finds the current level's index in the episode by scene name and starts the next level,
        /// or NextChooseMapConfig after the last one. With 3 levels, index 1 leads to level 2 and
        /// index 2 leads to the next map. If no level matches, FirstOrDefault gives null, IndexOf
        /// returns -1, and level 0 starts.
        /// </summary>
        private void ContinueButtonPressedHandler()
        {
            LevelPassedViewController.OnContinueButtonPressed -= ContinueButtonPressedHandler;
            LevelPassedViewController.OnMenuButtonPressed -= LoadChooseLevelMap;
            var levelIndex = _episodeConfig.Levels.IndexOf(_episodeConfig.Levels.FirstOrDefault(x => x.SceneName == _levelConfig.SceneName));
            StartLevelEvent.Invoke(levelIndex < _episodeConfig.Levels.Count - 1 ? _episodeConfig.Levels[levelIndex + 1] : _episodeConfig.NextChooseMapConfig);
        }

        /// <summary>
        /// Only one death menu opens. Both its buttons forward the chosen config straight to
        /// StartLevelEvent. The delegate value is captured here, so handlers added to
        /// StartLevelEvent later are not included.
        /// </summary>
        protected void DeathEventHandler()
        {
            if (DeathMenuVC == null)
            {
                DeathMenuVC = ViewControllerExtensions.InstantiateViewController<DeathMenuViewController>(null);
                ViewManager.Instance.AddViewController(DeathMenuVC, true);
                DeathMenuVC.Init(_levelConfig, _levelConfig.ChooseLevelMapConfig);
                DeathMenuVC.OnExitButtonPressed += StartLevelEvent;
                DeathMenuVC.OnRestartButtonPressed += StartLevelEvent;
            }
        }
        
        protected void SetPauseStateEventHandler(float value)
        {
            Time.timeScale = value;
        }

        /// <summary>
        /// Finds a box around the field and all its child transforms, each point pushing an edge
        /// half a unit past it. The limits start at zero, so the box always contains the origin.
        /// For example, children at x = -3 and x = 4 give Left = -3.5 and Right = 4.5.
        /// </summary>
        protected Limits GetLevelBorders(GameObject levelField)
        {
            var positions = levelField.GetComponentsInChildren<Transform>();
            var limits = new Limits(0,0,0,0);
            foreach (var t in positions)
            {
                if (t.position.x <= limits.Left)
                {
                    limits.Left = t.position.x - 0.5f;
                }
                    
                if (t.position.y >= limits.Top)
                {
                    limits.Top = t.position.y + 0.5f;
                }
                    
                if (t.position.x >= limits.Right)
                {
                    limits.Right = t.position.x + 0.5f;
                }
                    
                if (t.position.y <= limits.Bottom)
                {
                    limits.Bottom = t.position.y - 0.5f;
                }
            }

            return limits;
        }

        /// <summary>
        /// Slow and fast potions set both time scale and soundtrack pitch to 0.5 or 1.5, and
        /// switching them off restores 1. Confuse and invisibility do nothing here. Snowflake
        /// freezes the pad. Any other value throws.
        /// </summary>
        private void OnBuffEnabled(EBuffBonus bonus, bool active)
        {
            switch (bonus)
            {
                case EBuffBonus.PotionSlowTime:
                    Time.timeScale = active ? 0.5f : 1;
                    SoundManager.GetCurrentAudioSource().pitch = active ? 0.5f : 1;
                    break;
                case EBuffBonus.PotionFastTime:
                    Time.timeScale = active ? 1.5f : 1;
                    SoundManager.GetCurrentAudioSource().pitch = active ? 1.5f : 1;
                    break;
                case EBuffBonus.PotionConfuse:
                    break;
                case EBuffBonus.PotionInvisibility:
                    break;
                case EBuffBonus.Snowflake:
                    PadViewController.SetFrozenStatus(active);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(bonus), bonus, null);
            }
        }
        
        /// <summary>
        /// Polls Escape once per frame to toggle pause; EmptyGameController is skipped. Because it
        /// yields null, the loop keeps running while the time scale is 0, so Escape can still
        /// resume.
        /// </summary>
        protected virtual IEnumerator TimeScaleHandler()
        {
            while (true)
            {
                if (!(this is EmptyGameController))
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
        /// Reverses Init: it unhooks the player's death event and the gate, counter and buff
        /// handlers, destroys the spawned objects, removes every open view and closes the pause
        /// screen, which restores the time scale to 1.
        /// </summary>
        internal virtual void Cleanup()
        {
            if (PlayerCharacter != null)
            {
                var playerCharacter = PlayerCharacter as PlayerCharacter;
                if (playerCharacter != null)
                {
                    playerCharacter.OnRemoved();
                    playerCharacter.OnDeathTriggerEvent -= DeathEventHandler;
                }

                Destroy(PlayerCharacter);
                PlayerCharacter = null;
            }

            if (PlayerView != null)
            {
                Destroy(PlayerView);
                PlayerView = null;
            }

            // The gate handler is removed before the gate is destroyed, and the field is cleared
            // so a second Cleanup skips this block.
            if (_caveGates != null)
            {
                _caveGates.OnDiggerEntersEvent -= GameFinish;
                Destroy(_caveGates);
                _caveGates = null;
            }
            
            if (PadViewController != null) PadViewController = null;

            if (DiamondsCollectedVC != null)
            {
                PlayerVariablesController.Instance.OnLevelDiamondsCountUpdate -= DiamondsCollectedVC.UpdateDiamondsCount;
                ViewManager.Instance.RemoveViewController(DiamondsCollectedVC, false);
                DiamondsCollectedVC = null;
            }

            if (DeathMenuVC != null)
            {
                ViewManager.Instance.RemoveViewController(DeathMenuVC, false);
                DeathMenuVC = null;
            }

            if (BeardyMessageVC != null)
            {
                ViewManager.Instance.RemoveViewController(BeardyMessageVC, false);
                BeardyMessageVC = null;
            }
            
            if (LevelPassedViewController != null)
            {
                ViewManager.Instance.RemoveViewController(LevelPassedViewController, false);
                LevelPassedViewController = null;
            }

            if (DeathMenuVC != null)
            {
                DeathMenuVC.OnExitButtonPressed += StartLevelEvent;
                DeathMenuVC.OnRestartButtonPressed += StartLevelEvent;
                ViewManager.Instance.RemoveViewController(DeathMenuVC, false);
                DeathMenuVC = null;
            }

            HidePauseScreen();
            BuffController.OnBuffEnabled -= OnBuffEnabled;
        }
        
        #endregion
    }
}
