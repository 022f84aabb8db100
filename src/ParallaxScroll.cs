/*
 * Scrolls the background and foreground textures horizontally at constant speeds, driven only by
 * time since the level loaded and not by movement.
 */
using UnityEngine;

public class ParallaxScroll : MonoBehaviour
{
    [SerializeField] private Renderer background;
    [SerializeField] private Renderer foreground;
    [SerializeField] private float backgroundSpeed = 0.01f;
    [SerializeField] private float foregroundSpeed = 0.01f;

    private void Update()
    {
        // Example: after 100 seconds at speed 0.01 the offset reaches 1, one full texture width.
        var xOffset = Time.timeSinceLevelLoad * backgroundSpeed;
        background.material.mainTextureOffset = new Vector2(xOffset, 0);//Move Left, Right
        var foregroundXOffset = Time.timeSinceLevelLoad * foregroundSpeed;
        foreground.material.mainTextureOffset = new Vector2(foregroundXOffset, 0);//Move Left, Right
    }
}
