using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shows views on the scene's canvas. A full-screen view hides the views under it, but the
/// loading screen, until it is removed.
/// </summary>
public class ViewManager
{
    public static ViewManager Instance { get; } = new ViewManager();

    private readonly List<ViewController> _views = new List<ViewController>();
    private GameObject _canvas;

    /// <summary>
    /// The views shown in the current scene, in the order they were added.
    /// </summary>
    public IEnumerable<ViewController> Views => _views.Where(x => x != null);

    public void AddViewController(ViewController view, bool fullScreen = false)
    {
        if (_canvas == null)
        {
            _canvas = new GameObject("Canvas");
        }
        _views.RemoveAll(x => x == null);
        if (fullScreen)
        {
            // The loading screen stays up, so that its fade completes and raises its callback.
            _views.Where(x => !(x is LoadingScreenViewController)).ToList().ForEach(x => x.gameObject.SetActive(false));
        }
        view.goTransform.SetParent(_canvas.transform, false);
        view.gameObject.SetActive(true);
        _views.Add(view);
    }

    public void RemoveViewController(ViewController view, bool fullScreen = false)
    {
        _views.Remove(view);
        if (view != null)
        {
            Object.Destroy(view.gameObject);
        }
        if (fullScreen)
        {
            foreach (var shown in Views)
            {
                shown.gameObject.SetActive(true);
            }
        }
    }
}
