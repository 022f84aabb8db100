/*
 * Tutorial level. Init places a green and a red diamond, turns off every pad button and shows the
 * first message. Each message's button leads to the next step or re-enables pad buttons, and
 * picking the green diamond shows step 2 while the red one shows step 3. Closing step 3 marks the
 * tutorial passed and saves progress.
 */
using System;
using FunnyMiner;
using UnityEngine;

public class TutorialGameController : GameController {
  [SerializeField] private DiamondWithPosition _greenDiamond;
  [SerializeField] private DiamondWithPosition _redDiamond;

  #region Init
  public override void Init(PadViewController padViewController, EpisodeConfig config) {
    base.Init(padViewController, config);
    InstantiateTutorialDiamonds();
    PadViewController.SetButtonsActive(false, false, false);
    ShowTutorialStep(0);
  }
  #endregion

  private void InstantiateTutorialDiamonds() {
    DiamondBonus greenDiamond = Instantiate(_greenDiamond.diamondObject, _greenDiamond.position,Quaternion.identity);
    greenDiamond.OnBonusPickedEvent += () => {
      // Clearing the event makes each pickup advance the tutorial only once.
      greenDiamond.OnBonusPickedEvent = null;
      ShowTutorialStep(2);
    };
    DiamondBonus redDiamond = Instantiate(_redDiamond.diamondObject, _redDiamond.position, Quaternion.identity);
    redDiamond.OnBonusPickedEvent += () => {
      redDiamond.OnBonusPickedEvent = null;
      ShowTutorialStep(3);
    };
  }

  protected override void ShowFirstTimeReEnterTutorial() {/*not needed*/}

  #region Tutorial Step Messages
  private void ShowTutorialStep(int tutorialStep) {
    // Each step's handler nulls BeardyMessageVC, so the next step builds a fresh message view.
    if (BeardyMessageVC == null) {
      BeardyMessageVC = ViewControllerExtensions.InstantiateViewController<BeardyMessageViewController>(null, true, null);
      ViewManager.Instance.AddViewController(BeardyMessageVC, false);
    }
    switch (tutorialStep) {
      case 0:
        BeardyMessageVC.Init(BeardyMessageType.TUTORIAL_STEP_ONE);
        BeardyMessageVC.OnButtonClickEvent += () => {
          BeardyMessageVC = null;
          ShowTutorialStep(1);
        };
        break;
      case 1:
        BeardyMessageVC.Init(BeardyMessageType.TUTORIAL_STEP_TWO);
        BeardyMessageVC.OnButtonClickEvent += () => {
          BeardyMessageVC = null;
          PadViewController.SetButtonsActive(false, false, false);
        };
        break;
      case 2:
        BeardyMessageVC.Init(BeardyMessageType.TUTORIAL_STEP_THREE);
        BeardyMessageVC.OnButtonClickEvent += () => {
          BeardyMessageVC = null;
          // Only the first of the three pad flags is set true here; step 3 adds the second.
          PadViewController.SetButtonsActive(true, false, false);
        };
        break;
      case 3:
        BeardyMessageVC.Init(BeardyMessageType.TUTORIAL_STEP_FOUR);
        BeardyMessageVC.OnButtonClickEvent += () => {
          BeardyMessageVC = null;
          PadViewController.SetButtonsActive(true, true, false);
          // Saved at once, so the main menu stops rerouting choices to the tutorial.
          GameProgress.Data.TutorialPassed = true;
          GameProgress.Save();
        };
        break;
      default:
        Debug.LogError("Unknown tutorial step!");
        break;
    }
  }
  #endregion
}

[Serializable]
public class DiamondWithPosition {
  public DiamondBonus diamondObject;
  public Vector3 position;
  public int tutorialStep;
}
