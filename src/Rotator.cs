using UnityEngine;

/// <summary>
/// Turns about z every frame; the confusion stars over the miner.
/// </summary>
public class Rotator : AObject
{
    [SerializeField] private float _speed = 180f;

    private void Update()
    {
        goTransform.Rotate(new Vector3(0, 0, _speed * Time.deltaTime));
    }
}
