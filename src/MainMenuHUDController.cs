/*
 * Main-menu HUD that wires the play and info buttons in Awake and opens the episode chooser when
 * play is pressed. It forwards the chosen level through the inherited StartLevelEvent. Until the
 * tutorial is passed, any choice starts the tutorial level instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuHUDController : HUDController {
  [SerializeField] private LevelConfig _tutorialConfig;

  [SerializeField] private Button _playButton;
  [SerializeField] private Button _infoButton;
  [SerializeField] private Button _closeInfoButton;

  [SerializeField] private GameObject _infoPanel;

  private ChooseEpisodeViewController ChooseEpisodeViewController { get; set; }

  #region Init
  private void Awake() {
    _playButton.onClick.AddListener(PlayButtonPressed);

    _infoButton.onClick.AddListener(() => { _infoPanel.SetActive(true); });

    _closeInfoButton.onClick.AddListener(() => { _infoPanel.SetActive(false); });
  }
  #endregion

  #region Episode event handlers
  private void PlayButtonPressed() {
    // Only one chooser is opened. Presses while it exists do nothing, and its handler is attached
    // once.
    if (ChooseEpisodeViewController == null) {
      ChooseEpisodeViewController = ViewControllerExtensions.InstantiateViewController<ChooseEpisodeViewController>(null, true, null);
      ViewManager.Instance.AddViewController(ChooseEpisodeViewController, false);
      ChooseEpisodeViewController.OnEpisodeChosenEvent += StartLevelEventHandler;
    }
  }

  private void StartLevelEventHandler(LevelConfig config) {
    // StartLevelEvent must be assigned by the owner before a choice, or Invoke throws.
    // GameProgress must already be loaded.
    StartLevelEvent.Invoke(GameProgress.Data.TutorialPassed ? config : _tutorialConfig);
  }
  #endregion

  #region Update
  protected override void UpdateBehaviour() {
    // GetKey stays true while the key is held, so the quit request repeats each frame;
    // Application.Quit has no effect in the editor.
    if (Input.GetKey(KeyCode.Escape)) {
      Application.Quit();
    }
  }
  #endregion

  #region If Destroy
  /// <summary>
  /// Released when the menu goes away, so the chooser still starts a level after the menu is
  /// disabled and enabled again; the base OnDisable removes the pad and loading screen.
  /// </summary>
  private void OnDestroy() {
    if (ChooseEpisodeViewController != null) {
      ChooseEpisodeViewController.OnEpisodeChosenEvent -= StartLevelEventHandler;
    }
  }
  #endregion
}
