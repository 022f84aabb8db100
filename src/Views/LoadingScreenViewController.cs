using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the loading image in or out in real time, so a paused game still loads, then raises
/// OnImageChangeCompleted.
/// </summary>
public class LoadingScreenViewController : ViewController
{
    [SerializeField] private float _fadeTime = 0.25f;

    public Action OnImageChangeCompleted;

    private CanvasRenderer _image;

    private void Awake()
    {
        _image = AddChild("LoadingImage").AddComponent<CanvasRenderer>();
    }

    internal void Init(bool state)
    {
        StartCoroutine(Co_Fade(state ? 0f : 1f, state ? 1f : 0f));
    }

    private IEnumerator Co_Fade(float from, float to)
    {
        for (var t = 0f; t < _fadeTime; t += Time.unscaledDeltaTime)
        {
            _image.SetColor(new Color(0, 0, 0, Mathf.Lerp(from, to, t / _fadeTime)));
            yield return null;
        }
        _image.SetColor(new Color(0, 0, 0, to));
        OnImageChangeCompleted.SafeInvoke();
    }
}
