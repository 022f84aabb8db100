/*
 * Moves a group of child blocks as one platform each frame, and reverses it when a toggle hits it.
 * Awake fills the parts list from the direct children and starts a coroutine that calls
 * MovePlatform every frame in CurrentDirection. MovePlatform sorts the parts by X and by Y to
 * choose a layout branch, then line-casts against the earth layer ahead of the platform. A hit
 * skips that frame's translation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MovingToggleGroupCube : StoneUnit
{
    [SerializeField] private Vector3 _direction;
    [SerializeField] private List<Transform> _partsList;

    [SerializeField] private float _movementSpeed = 0.02f;

    private Vector3 CurrentDirection { get; set; }

    /// <summary>
    /// The coroutine starts before the list is refilled, but its first step yields a frame, so
    /// MovePlatform only runs once the children are collected.
    /// </summary>
    private void Awake()
    {
        CurrentDirection = _direction;
        StartCoroutine(Co_MovePlatform());

        // Inspector entries are discarded; only the direct children of this transform count as
        // parts.
        _partsList.Clear();
        foreach (Transform part in transform)
        {
            _partsList.Add(part);
        }
    }

    /// <summary>
    /// Flips the heading, e.g. (1,0,0) becomes (-1,0,0), so the coroutine moves the other way from
    /// the next frame.
    /// </summary>
    internal override void ApplyToggleInteraction()
    {
        CurrentDirection *= -1;
    }

    private void MovePlatform(Vector3 movementDirection)
    {
        bool horizontal = false, vertical = false;

        List<Transform> partsByX = _partsList.OrderBy(x => x.position.x).ToList();
        // Each flag ends up holding only the comparison of the last sorted pair; a group of one
        // part leaves both false and moves without any cast.
        for (int i = 0; i < partsByX.Count; i++)
        {
            if (i == 0)
                continue;

            horizontal = partsByX[i].position.x > partsByX[i - 1].position.x;
        }

        List<Transform> partsByY = _partsList.OrderBy(x => x.position.y).ToList();
        for (int i = 0; i < partsByY.Count; i++)
        {
            if (i == 0)
                continue;

            vertical = partsByY[i].position.y > partsByY[i - 1].position.y;
        }

        if (horizontal)
        {
            foreach (Transform part in partsByY)
            {
                // Nudges the cast start 0.005 up when moving up and down otherwise.
                Vector3 offset = movementDirection == Vector3.up ? new Vector3(0, 0.005f, 0) : new Vector3(0, -0.005f, 0);

                Vector3 from = part.position + offset +
                               movementDirection / 2;

                Debug.DrawLine(part.position, from, Color.red);
                RaycastHit2D raycast = Physics2D.Linecast(from,
                    from + Constants.Blocks.CheckForNeighbourBlockDistance * Vector3.down,
                    1 << Constants.Common.EarthLayerMask.value);

                if (raycast)
                    return;
            }
        }
        else if (vertical)
        {
            // Index 0 is the lowest part, used unless moving up, when the highest part leads
            // instead.
            int endIndex = 0;

            Vector3 offset = new Vector3(0, -0.005f, 0);

            if (movementDirection == Vector3.up)
            {
                endIndex = partsByY.Count - 1;
                offset = new Vector3(0, 0.005f, 0);
            }

            Vector3 from = partsByY[endIndex].position + offset +
                           movementDirection / 2;

            Debug.DrawLine(partsByY[endIndex].position, from, Color.red);
            // The cast points the way the platform moves, away from its end part.
            RaycastHit2D raycast = Physics2D.Linecast(from,
                from + Constants.Blocks.CheckForNeighbourBlockDistance * movementDirection,
                1 << Constants.Common.EarthLayerMask.value);

            if (raycast)
                return;
        }

        // Scaled by deltaTime; with the default speed 0.02 at 60 fps this is about 0.00033 units
        // per frame.
        transform.Translate(movementDirection * _movementSpeed * Time.deltaTime);
    }

    private IEnumerator Co_MovePlatform()
    {
        while (gameObject.activeSelf)
        {
            yield return null;
            MovePlatform(CurrentDirection);
        }
    }
}
