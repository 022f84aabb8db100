/*
 * Platform cube that moves every frame along the vertical or horizontal axis chosen by
 * _upDownDirection, and reverses when a short downward linecast from its start point hits earth.
 * Movement starts from Init and ignores damage; a toggle interaction switches it on and off, and
 * the Gear animator flag mirrors whether it may move.
 */
using System.Collections;
using UnityEngine;

public class MovingPlatformUnit : CubeUnit
{
    [SerializeField]
    private EMovingDirection _upDownDirection;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private bool _ableToMove = true;
    [SerializeField]
    private float _movementSpeed = 0.02f;
   
    private bool LeftDirection { get; set; }
    /// <summary>
    /// Falls back to an Animator on this GameObject when none is assigned in the inspector.
    /// </summary>
    private Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();                
            }
            return _animator;
        }
    }

    private bool PlatformAbleToMove
    {
        get
        {
            return _ableToMove;
        }
        set
        {           
            // The setter keeps the Gear flag in step with the movement flag; Awake runs it once to
            // apply the serialized value.
            Animator.SetBool("Gear", value);
            _ableToMove = value;
        }
    }

    private void Awake()
    {
        PlatformAbleToMove = _ableToMove;
    }

    public override void GetDamage(float damage)
    {
       
    }

    public override void Init(PlayerStats playerStats, View view)
    {
        base.Init(playerStats, view);
        StartCoroutine(Co_MovePlatform());
    }

    private void MovePlatform(Vector3 movementDirection)
    {
        if (!PlatformAbleToMove)
        {
            return;
        }

        // The error offset is mirrored with LeftDirection, times 1 when going left or down and
        // times -1 otherwise.
        var startingPoint = position + movementDirection / 2f + (_upDownDirection == EMovingDirection.UpDown ? Constants.Blocks.MovingPlatformStartingPointErrorUpDown : Constants.Blocks.MovingPlatformStartingPointErrorLeftRight) * (LeftDirection ? 1 : -1);
        var hit = Physics2D.Linecast(startingPoint, startingPoint + Constants.Blocks.CheckForNeighbourBlockDistance * Vector3.down , 1 << Constants.Common.EarthLayerMask.value);
        if (!hit)
        {
            // Speed is scaled by deltaTime, so the default 0.02 moves 0.02 units per second.
            transform.Translate(movementDirection * _movementSpeed * Time.deltaTime);            
        }
        else
        {
            // A hit only flips direction; the platform does not move on that frame.
            LeftDirection = !LeftDirection;            
        }
    }

    private IEnumerator Co_MovePlatform()
    {
        while (gameObject.activeSelf)
        {         
            yield return null;

            // LeftDirection true means down for UpDown platforms and left otherwise; false means
            // up or right.
            MovePlatform((LeftDirection ? 
                (_upDownDirection == EMovingDirection.UpDown ? Vector3.down : Vector3.left) : 
                (_upDownDirection == EMovingDirection.UpDown ? Vector3.up : Vector3.right)));
        }
    }

    internal override void ApplyToggleInteraction()
    {
        PlatformAbleToMove = !PlatformAbleToMove;
    }
}
