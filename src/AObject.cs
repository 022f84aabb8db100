using UnityEngine;

/// <summary>
/// Base of most components: caches its transform and reads and writes the transform's values
/// through it.
/// </summary>
public class AObject : MonoBehaviour
{
    private Transform _goTransform;

    public Transform goTransform => _goTransform ?? (_goTransform = transform);

    public Vector3 position
    {
        get => goTransform.position;
        set => goTransform.position = value;
    }

    public Vector3 localPosition
    {
        get => goTransform.localPosition;
        set => goTransform.localPosition = value;
    }

    public Quaternion rotation
    {
        get => goTransform.rotation;
        set => goTransform.rotation = value;
    }

    public Quaternion localRotation
    {
        get => goTransform.localRotation;
        set => goTransform.localRotation = value;
    }

    public Vector3 localScale
    {
        get => goTransform.localScale;
        set => goTransform.localScale = value;
    }

    /// <summary>
    /// Whether the object is shown, read from and written to its active state.
    /// </summary>
    public bool Show
    {
        get => gameObject.activeSelf;
        set => gameObject.SetActive(value);
    }
}
