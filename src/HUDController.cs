/*
 * Base HUD that creates the pad and the loading screen on demand, registers them with the view
 * manager, and removes both when disabled. Subclasses add per-frame input through the
 * UpdateBehaviour hook, which Update calls every frame.
 */
using System;
using UnityEngine;

public class HUDController : AObject {
  internal Action<LevelConfig> StartLevelEvent;

  [SerializeField] private UnityEngine.UI.Button _backButton;

  private LoadingScreenViewController LoadingScreenViewController { get; set; }
  private PadViewController PadVC { get; set; }

  #region Update
  protected virtual void UpdateBehaviour() {}
  private void Update() {
    UpdateBehaviour();
  }
  #endregion

  internal void SetBackButtonState(bool backButtonEnabled) {
    if (_backButton != null) {
      _backButton.gameObject.SetActive(backButtonEnabled);
    }
  }

  #region Pad
  internal PadViewController ShowPad() {
    if (PadVC != null) {
      return PadVC;
    }
    // The pad is created once. Later calls return the same instance until OnDisable clears it.
    PadVC = ViewControllerExtensions.InstantiateViewController<PadViewController>(null, true, null);
    ViewManager.Instance.AddViewController(PadVC, false);
    return PadVC;
  }
  #endregion

  #region LoadingScreen
  internal void ShowLoadingScreen(bool state, Action callback) {
    // While a loading screen exists this call does nothing, so neither the new state nor the
    // callback reaches it; HideLoadingScreen must run first.
    if (LoadingScreenViewController == null) {
      LoadingScreenViewController = ViewControllerExtensions.InstantiateViewController<LoadingScreenViewController>(null, true, null);
      ViewManager.Instance.AddViewController(LoadingScreenViewController, false);
      LoadingScreenViewController.Init(state);
      LoadingScreenViewController.OnImageChangeCompleted += callback;
    }
  }

  internal void HideLoadingScreen() {
    if (LoadingScreenViewController != null) {
      ViewManager.Instance.RemoveViewController(LoadingScreenViewController, false);
      LoadingScreenViewController = null;
    }
  }
  #endregion

  #region If Disable
  private void OnDisable() {
    HideLoadingScreen();
    if (PadVC != null) {
      ViewManager.Instance.RemoveViewController(PadVC, false);
      PadVC = null;
    }
  }
  #endregion
}
