/*
 * Time-limited level. Init shows a countdown view and starts a once-per-second coroutine by name,
 * and GameFinish stops it by the same name. When time runs out, a time-up menu offers exit or
 * restart, and both raise StartLevelEvent. Cleanup removes both views and detaches those handlers.
 */
using System.Collections;
using FunnyMiner;
using UnityEngine;

public class TimeBasedGameController : GameController {
  private TimeLeftViewController TimeLeftVC { get; set; }
  private TimePassedMenuViewController TimePassedVC { get; set; }

  #region Init
  public override void Init(PadViewController padViewController, EpisodeConfig config) {
    base.Init(padViewController, config);
    TimeLeftVC = ViewControllerExtensions.InstantiateViewController<TimeLeftViewController>(null, true, null);
    ViewManager.Instance.AddViewController(TimeLeftVC, false);
    TimeLeftVC.UpdateTime(_levelConfig.AvailableTime);
    // The coroutine is started by string so that StopCoroutine with the same string can end it.
    StartCoroutine("Co_StartTimeLeftCounter");
  }
  #endregion
  protected override void GameFinish() {
    base.GameFinish();
    if (TimeLeftVC != null) {
      StopCoroutine("Co_StartTimeLeftCounter");
    }
  }

  #region Time event handler
  private void TimePassedEventHandler() {
    // No time-up menu appears once the death menu is showing.
    if (DeathMenuVC == null) {
      TimePassedVC = ViewControllerExtensions.InstantiateViewController<TimePassedMenuViewController>(null, true, null);
      ViewManager.Instance.AddViewController(TimePassedVC, true);
      TimePassedVC.Init(_levelConfig, _levelConfig.ChooseLevelMapConfig);
      TimePassedVC.OnExitButtonPressed += StartLevelEvent;
      TimePassedVC.OnRestartButtonPressed += StartLevelEvent;
    }
  }
  #endregion

  internal override void Cleanup() {
    base.Cleanup();
    if (TimeLeftVC != null) {
      ViewManager.Instance.RemoveViewController(TimeLeftVC, false);
      TimeLeftVC = null;
    }
    if (TimePassedVC != null) {
      ViewManager.Instance.RemoveViewController(TimePassedVC, false);
      TimePassedVC.OnExitButtonPressed -= StartLevelEvent;
      TimePassedVC.OnRestartButtonPressed -= StartLevelEvent;
    }
  }

  #region Time Left
  private IEnumerator Co_StartTimeLeftCounter() {
    int maxTimeCount = _levelConfig.AvailableTime;
    bool rotating = false;
    int timePassed = 0;
    // With AvailableTime 60, the view shows 60 down to 1, one value per second. The count only
    // advances while the view exists.
    while (maxTimeCount > timePassed) {
      if (TimeLeftVC != null) {
        TimeLeftVC.UpdateTime(maxTimeCount - timePassed);
        if (maxTimeCount - timePassed < Constants.UI.TimeBasedLevelNotificationLowLimit) {
          // Rotation is switched on only once, while Emit repeats every second below the limit.
          if (!rotating) {
            rotating = true;
            TimeLeftVC.SetRotating(true);
          }
          TimeLeftVC.Emit();
        }
        timePassed++;
      }
      yield return new WaitForSeconds(1f);
    }

    //Double check for appropriate update
    float delta = maxTimeCount - Time.timeSinceLevelLoad;
    // Time-up fires only if more time than the limit has passed since the scene loaded.
    if (delta < 0f) {
      TimeLeftVC.UpdateTime(0);
      TimePassedEventHandler();
    }
  }
  #endregion
}
