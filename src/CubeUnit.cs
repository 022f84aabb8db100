/*
 * Base block of the terrain: it can spawn a background sprite, shakes and plays a digging sound
 * when damaged, can fall while nothing lies below, and tells neighbouring CubeUnits when their
 * support changes. Neighbours are found with short Physics2D linecasts against the earth layer,
 * started half a block out from the centre. A status change is stored in _status and forwarded to
 * the CubeView. On Death the cube above is told FreeFromBelow and the cube below FreeFromAbove
 * before the base Death runs.
 */
using System;
using UnityEngine;

public class CubeUnit : Unit
{
    [SerializeField]
    private Sprite _backgroundSprite;

    [SerializeField]
    protected bool _ableToFall = false;

    [SerializeField]
    protected float _blockFallingSpeed = 0.1f;


    private ECubeUnitStatus _status = ECubeUnitStatus.FreeFromBelow;

    private void Awake()
    {
        if (_backgroundSprite != null)
        {
            // The background is a sibling under the same parent rather than a child, so it does
            // not follow this cube's transform; z = 1 places it behind.
            var backgroundUnit = new GameObject(name + " Background");
            backgroundUnit.transform.SetParent(transform.parent);

            backgroundUnit.transform.position = new Vector3(transform.position.x, transform.position.y, 1);
            var backgroundRenderer = backgroundUnit.AddComponent<SpriteRenderer>();
            backgroundRenderer.sprite = _backgroundSprite;
        }
    }

    public override void GetDamage(float damage)
    {
        _view.Vibration(transform);
        base.GetDamage(damage);
        SoundManager.PlaySFX(SoundManager.LoadFromGroup(Constants.Audio.DiggingGroup));
    }

    public override void Move(Vector3 movementDirection)
    {
        if (_ableToFall)
        {
            var startingPoint = position + movementDirection / 2f + Constants.Blocks.RaycastStartingPointError;
            // Only colliders on the earth layer are hit; if none lies within the check distance
            // below, the cube moves down by the falling speed.
            var hit = Physics2D.Linecast(startingPoint, startingPoint + Constants.Blocks.CheckForNeighbourBlockDistance * Vector3.down, 1 << Constants.Common.EarthLayerMask.value);
            if (!hit)
            {
                transform.Translate(movementDirection * _blockFallingSpeed);
            }
            else
            {
                var unit = hit.transform.GetComponent<CubeUnit>();
                if (unit != null)
                {
                    // Landing on a cube marks that cube Confined; the falling cube's own status is
                    // not changed here.
                    unit.OnNeighbourStatusChange(ECubeUnitStatus.Confined);
                }
            }
        }
    }

    internal void ChangeCubeState(bool hidden)
    {
        _collider.enabled = !hidden;
        (_view as CubeView).ChangeRendererMode(hidden);
    }

    internal void OnNeighbourStatusChange(ECubeUnitStatus status)
    {
        // Repeated equal statuses are ignored, so the view and log update only on a real change.
        if (_status != status)
        {
            _status = status;
            var unitView = _view as CubeView;
            if (unitView != null)
            {
                Debug.Log("Change status on [" + gameObject.name + "] to: " + status);
                unitView.OnNeighbourStatusChange(status);
            }
            else
            {
                Debug.LogWarning("Cube view on CubeUnit [" + gameObject.name + "] is null!");
            }
        }
    }

    internal override void Death(Action onFinished)
    {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup(Constants.Audio.GroundBreakGroup));
        // The 0.05 and -0.05 offsets both push the ray start further out along its direction, up
        // or down.
        NeighbourDeathRaycast(Vector3.up, 0.05f, ECubeUnitStatus.FreeFromBelow);
        NeighbourDeathRaycast(Vector3.down, -0.05f, ECubeUnitStatus.FreeFromAbove);
        
        base.Death(onFinished);
    }

    private void NeighbourDeathRaycast(Vector3 direction, float error, ECubeUnitStatus status)
    {
        var startingPoint = position + direction / 2f + new Vector3(0,error,0);
        var hit = Physics2D.Linecast(startingPoint, startingPoint + Constants.Blocks.CheckForNeighbourBlockDistance * direction, 1 << Constants.Common.EarthLayerMask.value);
        if (hit)
        {
            var unit = hit.transform.GetComponent<CubeUnit>();
            if (unit != null)
            {
                unit.OnNeighbourStatusChange(status);
            }
        }
    }

    public enum ECubeUnitStatus
    {
        FreeFromBelow,
        FreeFromAbove,
        Confined,
    }
}
