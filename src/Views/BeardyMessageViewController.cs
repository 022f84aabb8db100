using System;
using UnityEngine.UI;

/// <summary>
/// The miner's message; its button raises OnButtonClickEvent and removes the view.
/// </summary>
public class BeardyMessageViewController : ViewController
{
    public Action OnButtonClickEvent;

    private Text _message;

    private void Awake()
    {
        _message = AddText("Message");
        AddButton("Ok", () =>
        {
            OnButtonClickEvent.SafeInvoke();
            ViewManager.Instance.RemoveViewController(this);
        });
    }

    internal void Init(BeardyMessageType type)
    {
        _message.text = type.ToString();
    }
}
