/*
 * Keeps a background quad positioned on two followed transforms, one supplying x and one supplying
 * y. It scrolls each layer's texture horizontally in proportion to the followed x position, with a
 * separate speed per layer, for a parallax effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundBehaviour : MonoBehaviour
{
    [SerializeField] private List<Renderer> _backgrounds;
    [SerializeField] private List<float> _backgroundSpeedList;
    
    private Transform XFollowTransform { get; set; }
    private Transform YFollowTransform { get; set; }
    private Limits LevelBorders { get; set; }
        
    internal virtual void Init(Transform xFollowTransform, Transform yFollowTransform)
    {
        XFollowTransform = xFollowTransform;
        YFollowTransform = yFollowTransform;
        // Borders are the main camera's orthographic view widened by one unit on every side; the
        // scale below uses absolute spans, so it comes out positive.
        LevelBorders = new Limits(Camera.main.OrthographicBounds().min.x - 1f, Camera.main.OrthographicBounds().max.x + 1f,Camera.main.OrthographicBounds().max.y + 1f,Camera.main.OrthographicBounds().min.y - 1f);

        Debug.Log(LevelBorders);
        transform.localScale = new Vector3(Math.Abs(LevelBorders.Right - LevelBorders.Left), Math.Abs(LevelBorders.Bottom - LevelBorders.Top), 1);
    }

    protected virtual void Update()
    {
        if(XFollowTransform == null || YFollowTransform == null)
            return;
        // The two-argument Vector3 constructor sets z to zero.
        transform.position = new Vector3(XFollowTransform.position.x,YFollowTransform.position.y);
        
        // _backgroundSpeedList is indexed in step with _backgrounds and needs at least as many
        // entries. Example: x of 10 with speed 0.05 gives a texture offset of 0.5.
        for (var i = 0; i < _backgrounds.Count; i++)
        {
            var xOffset = XFollowTransform.position.x * _backgroundSpeedList[i];
            _backgrounds[i].material.mainTextureOffset = new Vector2(xOffset, 0);
            
        }
    }
}
