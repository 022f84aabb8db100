using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Base of the views: each creates its own child buttons and texts, named after what they are.
/// </summary>
public class ViewController : AObject
{
    protected Button AddButton(string buttonName, UnityAction onClick)
    {
        var button = AddChild(buttonName).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    protected Text AddText(string textName, string text = "")
    {
        var label = AddChild(textName).AddComponent<Text>();
        label.text = text;
        return label;
    }

    protected GameObject AddChild(string childName)
    {
        var child = new GameObject(childName);
        child.transform.SetParent(goTransform, false);
        return child;
    }
}

public static class ViewControllerExtensions
{
    /// <summary>
    /// Creates the view's object, named after the view unless a name is given.
    /// </summary>
    public static T InstantiateViewController<T>(Transform parent = null, bool worldPositionStays = true, string name = null) where T : ViewController
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null)
        {
            go.transform.SetParent(parent, worldPositionStays);
        }
        return go.AddComponent<T>();
    }
}
