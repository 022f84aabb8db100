/*
 * Awake builds the pad's buttons and turns pointer presses into events. Each move button sends its
 * direction on press and Vector3.zero on release. Jump and Dig send true on press and false on
 * release, and ChooseLevel fires on click. One _frozen flag, set by SetFrozenStatus, silences all
 * of them without hiding them, while SetButtonsActive shows or hides Jump, Dig and ChooseLevel.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen pad: move buttons report their direction while pressed, jump and dig report press and
/// release. A frozen pad's buttons do nothing.
/// </summary>
public class PadViewController : ViewController
{
    public Action<Vector3> OnMoveButtonClickedEvent;
    public Action<bool> OnJumpButtonClickedEvent;
    public Action<bool> OnDigButtonClickedEvent;
    public Action OnLevelSelectedEvent;

    private GameObject _jumpButton;
    private GameObject _digButton;
    private GameObject _chooseLevelButton;
    private bool _frozen;

    private void Awake()
    {
        // Any release sends zero. So pressing Left, then Right, then letting go of Left sends
        // left, right, then zero, even though Right is still held.
        AddPadButton("Left", pressed => OnMoveButtonClickedEvent.SafeInvoke(pressed ? Vector3.left : Vector3.zero));
        AddPadButton("Right", pressed => OnMoveButtonClickedEvent.SafeInvoke(pressed ? Vector3.right : Vector3.zero));
        AddPadButton("Up", pressed => OnMoveButtonClickedEvent.SafeInvoke(pressed ? Vector3.up : Vector3.zero));
        AddPadButton("Down", pressed => OnMoveButtonClickedEvent.SafeInvoke(pressed ? Vector3.down : Vector3.zero));
        _jumpButton = AddPadButton("Jump", pressed => OnJumpButtonClickedEvent.SafeInvoke(pressed));
        _digButton = AddPadButton("Dig", pressed => OnDigButtonClickedEvent.SafeInvoke(pressed));
        _chooseLevelButton = AddButton("ChooseLevel", () =>
        {
            if (!_frozen) OnLevelSelectedEvent.SafeInvoke();
        }).gameObject;
    }

    /// <summary>
    /// The Button gets an empty click listener, and the PadButton added beside it reports pointer
    /// down and up, which a click alone does not give.
    /// </summary>
    private GameObject AddPadButton(string buttonName, Action<bool> onPressed)
    {
        var button = AddButton(buttonName, () => { }).gameObject;
        button.AddComponent<PadButton>().Pressed = pressed =>
        {
            // _frozen is read when each event arrives, so SetFrozenStatus also affects buttons
            // already built.
            if (!_frozen) onPressed(pressed);
        };
        return button;
    }

    internal void SetButtonsActive(bool jump, bool dig, bool chooseLevel)
    {
        _jumpButton.SetActive(jump);
        _digButton.SetActive(dig);
        _chooseLevelButton.SetActive(chooseLevel);
    }

    internal void SetChooseLevelButtonActive(bool active)
    {
        _chooseLevelButton.SetActive(active);
    }

    internal void SetFrozenStatus(bool frozen)
    {
        _frozen = frozen;
    }

    /// <summary>
    /// Reports press and release of the button it sits on.
    /// </summary>
    private class PadButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        internal Action<bool> Pressed;

        /// <summary>
        /// Pressed is assigned right after AddComponent in AddPadButton, before any pointer event
        /// can reach it.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) => Pressed(true);

        public void OnPointerUp(PointerEventData eventData) => Pressed(false);
    }
}
