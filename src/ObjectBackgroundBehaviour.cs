/*
 * Shifts a set of background objects horizontally according to a followed transform's x and its
 * distance from the centre of the borders given to Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectBackgroundBehaviour : MonoBehaviour
{
    [SerializeField] private List<GameObject> _backgrounds;
    private Vector2 _center;
    
    private Transform XFollowTransform { get; set; }
    private Transform YFollowTransform { get; set; }
        
    internal virtual void Init(Transform xFollowTransform, Transform yFollowTransform, Limits border)
    {
        XFollowTransform = xFollowTransform;
        YFollowTransform = yFollowTransform;
        // The centre is computed once, so later border changes are not picked up.
        _center = new Vector2((border.Left + border.Right) /2, (border.Bottom + border.Top)/2);
    }

    protected virtual void Update()
    {
        if(XFollowTransform == null || YFollowTransform == null)
            return;

        foreach (var background in _backgrounds)
        {
            // Example: follow at (4, 3, 0) and centre (0, 0) give distance 5, so x becomes (4 - 5)
            // * 0.05 = -0.05. Every object gets the same position, with z at 1.
            var backgroundX = (XFollowTransform.position.x - Vector3.Distance(XFollowTransform.position, _center)) * 0.05f;
            background.transform.position  = new Vector3(backgroundX, 0f, 1f);
        }
    }
}
