/*
 * Runs the boss level as an endless side-scroller. An auto-moving object pulls the camera to the
 * right, random level fields are spawned ahead of it, and the player dies when left behind off
 * screen. Init does its own setup and does not call the base Init, so the Escape pause loop, buff
 * handling and cave-gate finish are not wired here. Collecting three diamonds stops the scroll and
 * calls GameFinish. A coroutine keeps shaking the camera and speeding up the scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FunnyMiner
{
    public class BossGameController : GameController
    {
        /// <summary>
        /// The field whose right border triggers the next spawn; it starts as the default field.
        /// </summary>
        private GameObject CurrentLevelField { get; set; }
        /// <summary>
        /// Kept one step behind so it can be destroyed at the next spawn, which leaves only the two
        /// newest fields alive.
        /// </summary>
        private GameObject PreviousLevelField { get; set; }

        [SerializeField] private List<GameObject> _levelFieldList;
        [SerializeField] private AutoMovingObject _autoMovingObject;

        /// <summary>
        /// Set once on death so FixedUpdate stops checking and the death menu is requested only
        /// once.
        /// </summary>
        private bool PlayerDead { get; set; }

        #region Abstract methods implementation

        public override void Init(PadViewController padViewController, EpisodeConfig config)
        {
            CurrentLevelField = _defaultLevelField;
            _episodeConfig = config;
            PadViewController = padViewController;
            PadViewController.SetButtonsActive(true, true, false);
            InstantiateCharacter();
            InstantiateDiamondsCounter();
            ShowFirstTimeReEnterTutorial();
            // The scroller starts at the camera's x and heads for x = int.MaxValue at speed 1, so
            // it never arrives during play.
            _autoMovingObject.transform.position = new Vector3(CameraController.Instance.position.x, 0, 0);
            _autoMovingObject.Init(new Vector3(int.MaxValue, 0, 0), 1f, null);
            // The camera follows the scroller, not the player, so the player has to keep up with
            // it.
            CameraController.Instance.Init(_autoMovingObject.transform, PlayerCharacter.goTransform, GetLevelBorders(_defaultLevelField));
            _playSoundtrack.Init();
            CreateBackground();
            StartCoroutine(Co_CameraShake());

            // The level count is reset before subscribing, so the three-diamond check starts from
            // zero.
            PlayerVariablesController.Instance.LevelDiamondsCount = 0;
            PlayerVariablesController.Instance.OnLevelDiamondsCountUpdate += OnLevelDiamondsCountUpdateEventHandler;
        }

        internal override void Cleanup()
        {
            base.Cleanup();
            PlayerVariablesController.Instance.OnLevelDiamondsCountUpdate -= OnLevelDiamondsCountUpdateEventHandler;
        }

        #endregion


        #region UnityMethods
        
        /// <summary>
        /// Unsubscribes before finishing so later diamond updates cannot call GameFinish a second
        /// time.
        /// </summary>
        private void OnLevelDiamondsCountUpdateEventHandler(int count)
        {
            if (count >= 3)
            {
                PlayerVariablesController.Instance.OnLevelDiamondsCountUpdate -= OnLevelDiamondsCountUpdateEventHandler;
                _autoMovingObject.SetAutoMovingValue(false);
                GameFinish();
            }
        }

        /// <summary>
        /// Same as the base version, except the background layers track the scroller instead of the
        /// camera.
        /// </summary>
        protected override void CreateBackground()
        {
            if (_backgroundBehaviour != null)
            {
                var background = Instantiate(_backgroundBehaviour);
                background.Init(_autoMovingObject.transform, Camera.main.transform);
                background.GetComponent<ObjectBackgroundBehaviour>()?.Init(_autoMovingObject.transform, Camera.main.transform, GetLevelBorders(_defaultLevelField));
            }
            else
            {
                Debug.LogError("Don't forget to place backgroundBehaviour man");
            }
        }
        
        private void FixedUpdate()
        {
            if (PlayerCharacter == null || CurrentLevelField == null || PlayerDead) return;
            
            // Spawns when the scroller is within 10 units of the current field's right edge. The
            // new field is placed at its own width plus the current field's x: a width of 20 with
            // the current field at x = 40 puts it at x = 60.
            if (_autoMovingObject.transform.position.x + 10 > GetLevelBorders(CurrentLevelField).Right)
            {
                if (PreviousLevelField != null)
                {
                    Destroy(PreviousLevelField);
                }
                var newLevel = Instantiate(_levelFieldList.PickRandom());
                newLevel.transform.position = new Vector3(Mathf.Abs(GetLevelBorders(newLevel).Left - GetLevelBorders(newLevel).Right) + CurrentLevelField.transform.position.x, 0, 0);
                PreviousLevelField = CurrentLevelField;
                CurrentLevelField = newLevel;
                CameraController.Instance.UpdateLevelBorders(GetLevelBorders(CurrentLevelField));
            }

            // Death needs both conditions. The player's collider bounds must be outside the camera
            // frustum, and the player must be behind the scroller by more than the orthographic
            // size: with the scroller at 30 and size 5, that means x below 25. Being off screen
            // while not that far behind is not fatal.
            Plane[] cameraPlaneArray = GeometryUtility.CalculateFrustumPlanes(Camera.main);
            if (!GeometryUtility.TestPlanesAABB(cameraPlaneArray, (PlayerCharacter as PlayerCharacter).GetUnitColliderBounds))
            {
                if (PlayerCharacter.position.x < _autoMovingObject.transform.position.x - Camera.main.orthographicSize)
                {
                    _autoMovingObject.SetAutoMovingValue(false);
                    PlayerDead = true;
                    DeathEventHandler();
                }
            }
        }
        
        #endregion


        #region Utility Functions

        private IEnumerator Co_CameraShake()
        {
            // One generator for all draws, so duration and magnitude vary apart.
            var random = new System.Random();
            while (true)
            {
                float timeUntilShake = RandomExtensions.GetRandomFloat(random, 0, Constants.Common.Camera.CameraShakeMaximumInterval);
                yield return new WaitForSeconds(timeUntilShake);
            
                CameraController.Instance.ShakeCamera(RandomExtensions.GetRandomFloat(random, 0, Constants.Common.Camera.CameraShakeMaximumDuration), RandomExtensions.GetRandomFloat(random, 0, Constants.Common.Camera.CameraShakeMaximumMagnitude));
                // Each shake also raises the scroll speed by 0.01, so the pace climbs the longer
                // the level lasts.
                _autoMovingObject.AddAutoMoveSpeed(0.01f);
            }
        }

        #endregion

    }
}
