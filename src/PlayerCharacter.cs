/*
 * Turns keyboard input, read each frame, and button events from an optional pad controller into a
 * movement direction, jump presses and a held dig flag, then applies them to its PlayerUnit. Buff
 * notifications from BuffController switch on confusion, which inverts directions and swaps the
 * Jump and Fire1 buttons, invisibility, which fades the renderer, and the snowflake freeze, which
 * blocks moving and firing. Init subscribes to the pad, unit and buff events and OnRemoved undoes
 * those same subscriptions, so the two must be paired. The last instance to wake is exposed
 * through Instance.
 */
using System;
using UnityEngine;

public class PlayerCharacter : Character
{
    /// <summary>
    /// True while the dig or fire button is held, whether it came from the pad or the keyboard.
    /// </summary>
    private bool CurrentFireInteraction { get; set; }
  
    private ChooseLevelDoorUnit _selectedDoorUnit;
    /// <summary>
    /// Last keyboard state, kept so only changes are forwarded; an idle keyboard therefore does not
    /// overwrite pad input every frame.
    /// </summary>
    private Vector3 _keyboardMovementDirection;
    private bool _keyboardFireInteraction;
    private Rotator _confuseStars;
    private bool _confuse;
    private bool _canMove;
    private bool _canFire;
    /// <summary>
    /// Last non-zero movement direction, so firing while standing still aims where the player last
    /// moved.
    /// </summary>
    private Vector3 _actionDirection;
    private Vector3 _movementDirection;
    private PadViewController _padVc;
    
    /// <summary>
    /// Requires unit to be a PlayerUnit, as do the other casts in this class.
    /// </summary>
    internal Bounds GetUnitColliderBounds => (unit as PlayerUnit).GetColliderBounds;
    
    internal event System.Action OnDeathTriggerEvent;
    
    private void Awake()
    {
        Instance = this;
        _canMove = true;
        _canFire = true;
        CurrentFireInteraction = false;
    }

    internal override void Init(PlayerStats playerStats, View view = null, PadViewController padVc = null)
    {
        base.Init(playerStats, view);
        if (padVc != null)
        {
            _padVc = padVc;
            _padVc.OnMoveButtonClickedEvent += SetMovementDirection;
            _padVc.OnJumpButtonClickedEvent += JumpButtonClickedEventHandler;
            _padVc.OnDigButtonClickedEvent += DigButtonClickedEventHandler;
            _padVc.OnLevelSelectedEvent += OnLevelSelectedEventHandler;
        }

        (unit as PlayerUnit).OnDeathTriggerEvent += OnDeathTriggerEventHandler;
        (unit as PlayerUnit).OnChooseLevelInteractionEvent += OnChooseLevelInteractionHandler;
        BuffController.OnBuffEnabled += OnBuffEnabled;
        // Calls the handler with false for every buff type so the character starts with no buff
        // effect; an enum value without a case below throws.
        foreach (EBuffBonus type in Enum.GetValues(typeof(EBuffBonus)))
        {
            OnBuffEnabled(type, false);
        }
    }

    internal void OnRemoved()
    {
        if (_padVc != null)
        {
            _padVc.OnMoveButtonClickedEvent -= SetMovementDirection;
            _padVc.OnJumpButtonClickedEvent -= JumpButtonClickedEventHandler;
            _padVc.OnDigButtonClickedEvent -= DigButtonClickedEventHandler;
            _padVc.OnLevelSelectedEvent -= OnLevelSelectedEventHandler;
        }
        (unit as PlayerUnit).OnDeathTriggerEvent -= OnDeathTriggerEventHandler;
        (unit as PlayerUnit).OnChooseLevelInteractionEvent -= OnChooseLevelInteractionHandler;
        BuffController.OnBuffEnabled -= OnBuffEnabled;
    }

    private void OnBuffEnabled(EBuffBonus type, bool status)
    {
        switch (type)
        {
            case EBuffBonus.PotionConfuse:
                _confuse = status;
                if (status)
                {
                    // The star rotator is loaded from Resources, parented to the unit with its
                    // local transform reset, then raised 0.65 units above the unit.
                    _confuseStars = Instantiate(Resources.Load<Rotator>("ConfuseRotator"));
                    _confuseStars.transform.SetParent(unit.transform);
                    _confuseStars.transform.ResetLocalTransform(true);
                    _confuseStars.transform.position += new Vector3(0f, 0.65f, 0f);
                }
                else
                {
                    if(_confuseStars != null)
                        Destroy(_confuseStars.gameObject);
                }
                break;
            case EBuffBonus.PotionInvisibility:
                (unit as PlayerUnit).SetRendererAlpha(status ? 0.05f : 1f);
                break;
            case EBuffBonus.PotionSlowTime:
                break;
            case EBuffBonus.PotionFastTime:
                break;
            case EBuffBonus.Snowflake:
                (unit as PlayerUnit).Freeze(status);
                SetMoveState(!status);
                SetFireStatus(!status);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    internal override void UpdateBehaviour(float deltaTime)
    {
        // Input is read first so that Move and Fire use it in the same frame.
        KeyboardControl();
        Move();
        Fire();
    }

    private void Move()
    {
        if (_canMove)
            unit.Move(_movementDirection);
    }

    internal void Stop()
    {
        unit.Stop();
    }

    private void Fire()
    {
        if(!_canFire)
            return;
        if (_movementDirection != Vector3.zero)
        {
            _actionDirection = _movementDirection;
        }

        // Either start or stop is sent every frame, so releasing the button ends the interaction
        // on the next update.
        if(CurrentFireInteraction)
            unit.FireInteraction(_actionDirection);
        else 
            unit.FireInteractionStop();
    }

    private void JumpButtonClickedEventHandler(bool state)
    {
        unit.Jump(state);
    }

    private void DigButtonClickedEventHandler(bool state)
    {
        CurrentFireInteraction = state;
    }

    private void OnLevelSelectedEventHandler()
    {
        if (_selectedDoorUnit != null)
            _selectedDoorUnit.LevelChosen();
    }

    internal void SetMoveState(bool state)
    {
        _canMove = state;
        if (!state)
        {
            Stop();
        }
    }

    private void SetFireStatus(bool state)
    {
        _canFire = state;
        if (!state)
        {
            unit.FireInteractionStop();
        }
    }

    /// <summary>
    /// Pad and keyboard input both end here, which keeps the unit's auto-move value and the stored
    /// direction in step.
    /// </summary>
    private void SetMovementDirection(Vector3 movementDirection)
    {
        (unit as PlayerUnit).SetAutoMoveValue(movementDirection);
        _movementDirection = movementDirection;
    }

    private void OnDeathTriggerEventHandler()
    {
        OnDeathTriggerEvent.SafeInvoke();
    }

    public static PlayerCharacter Instance { get; set; }
    
    private void OnChooseLevelInteractionHandler(ChooseLevelDoorUnit doorUnit,bool value)
    {
        // The door is kept only while the unit reports being at it, so a level can be chosen only
        // then.
        _selectedDoorUnit = value ? doorUnit : null;
        if (_padVc != null)
            _padVc.SetChooseLevelButtonActive(value);
    }
    
    
    private void UpdateMovementDirection(Vector3 newDirection)
    {
        if(_keyboardMovementDirection != newDirection)
        {
            _keyboardMovementDirection = newDirection;
            SetMovementDirection(newDirection);
        }
    }

    private void UpdateFireInteraction(bool value)
    {
        if(_keyboardFireInteraction != value)
        {
            _keyboardFireInteraction = value;
            CurrentFireInteraction= value;
        }
    }
    
    /// <summary>
    /// The stronger axis wins, and a tie goes to the vertical axis. Example: horizontal -0.8 and
    /// vertical 0.3 give left, or right when confused; 0.6 and 0.6 give up.
    /// </summary>
    private void KeyboardControl()
    {
        var horizontalValue = Input.GetAxis("Horizontal");
        var verticalValue = Input.GetAxis("Vertical");
        
        float horizontalStrength = Mathf.Abs (horizontalValue);
        float verticalStrength = Mathf.Abs (verticalValue);
        
        if (horizontalStrength > 0 || verticalStrength > 0) {

            if (horizontalStrength > verticalStrength) {

                if (!_confuse)
                {
                    UpdateMovementDirection(horizontalValue > 0f ? Vector3.right : Vector3.left);
                }
                else
                {
                    UpdateMovementDirection(horizontalValue > 0f ? Vector3.left : Vector3.right);
                }

            }
            else {
                if (!_confuse)
                {
                    UpdateMovementDirection(verticalValue > 0f ? Vector3.up : Vector3.down);
                }
                else
                {
                    UpdateMovementDirection(verticalValue > 0f ? Vector3.down : Vector3.up);
                }
            
            }

        }
        else
        {
            UpdateMovementDirection(Vector3.zero);
        }

        // Confusion swaps the jump and fire buttons.
        if (Input.GetButtonDown(_confuse ? "Fire1" : "Jump"))
        {
            JumpButtonClickedEventHandler(true);
        }

        if (Input.GetButtonUp(_confuse ? "Fire1" : "Jump"))
        {
            JumpButtonClickedEventHandler(false);
        }

        if (Input.GetButtonDown("Choose Level"))
        {
            OnLevelSelectedEventHandler();
        }

        UpdateFireInteraction(Input.GetButton(_confuse ? "Jump" : "Fire1"));
    }
}
