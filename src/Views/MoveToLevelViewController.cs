using System;
using UnityEngine;

/// <summary>
/// Quick travel: a button for each door, named Door 1, Door 2 and so on.
/// </summary>
public class MoveToLevelViewController : ViewController
{
    internal void Init(Vector3[] positions, Action<Vector3> onChosen)
    {
        for (var i = 0; i < positions.Length; i++)
        {
            var target = positions[i];
            AddButton("Door " + (i + 1), () => onChosen(target));
        }
    }
}
