/*
 * Drives the player-controlled unit: walking, a timed variable-height jump, digging hits, ladder
 * pass-through, forced sliding on ice and death from hazards. Init must run first, because it
 * stores the parent transform and facing and enables interaction. Jump starts a stopwatch that
 * ApplyJumpVelocity reads to take vertical speed from a curve; it is called from Jump and from
 * every LateUpdate. Icy triggers turn off InteractionAbility, which makes Move and FireInteraction
 * return early, until a non-icy trigger turns it back on. Death and door contact are reported
 * through the two delegate fields.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;


/// <inheritdoc />
/// <summary>
/// A unit controlled by player. Contains behaviour for moving left or right, jumping, digging etc.
/// </summary>
public class PlayerUnit : Unit {
   
	/// <summary>
	/// Raised through SafeInvoke once the death effect finishes.
	/// </summary>
	internal Action OnDeathTriggerEvent;

	/// <summary>
	/// Called without a null check when the player enters or leaves a door trigger, so it must be
	/// assigned before the player reaches a door. The bool carries the door's AvailableForPassing
	/// on entry and is false on exit.
	/// </summary>
	internal Action<ChooseLevelDoorUnit, bool> OnChooseLevelInteractionEvent;

    [SerializeField] internal Rigidbody2D _rigidbody;

    private bool _isJumping;
    /// <summary>
    /// Measures time since the jump started; the curve below is evaluated on that time divided by
    /// MaxJumpDurationMs.
    /// </summary>
    private readonly Stopwatch _jumpTimer = new Stopwatch();
    [SerializeField] private AnimationCurve _jumpVelocityCurve;

    /// <summary>
    /// Starting at -MaxValue lets the first hit pass the cooldown check whatever Time.time is.
    /// </summary>
    private float _lastHitTime = -float.MaxValue;

    private bool IsFacingRight { get; set; }

    private float DefaultRigidbodyScale { get; set; }

    private bool InteractionAbility { get; set; }

    private Vector3 AutoMoveDirection { get; set; }

    /// <summary>
    /// Holds the ladder collider that has been made a trigger, so the same ladder is not processed
    /// twice.
    /// </summary>
    private Collider2D CurrentlyHitLadder { get; set; }

    private Transform DefaultParentTransform { get; set; }

    internal Bounds GetColliderBounds => _collider.bounds;

    protected PlayerView View => _view as PlayerView;

    #region Controlling

    public override void Init(PlayerStats playerStats, View view) {
        base.Init(playerStats, view);
        DefaultRigidbodyScale = _rigidbody.gravityScale;
        IsFacingRight = true;
        DefaultParentTransform = transform.parent;
        AutoMoveDirection = Vector3.right;
        InteractionAbility = true;
    }

    /// <inheritdoc />
    /// <summary>
    /// Move the unit by direction.
    /// </summary>
    /// <param name="movementDirection"></param>
    public override void Move(Vector3 movementDirection) {
        if (!InteractionAbility) {
            return;
        }
        // This ladder probe runs before the zero-input check, so ladder contact is still handled
        // when the input has no x component.
        var hit = Physics2D.Linecast(position, position + CurrentPlayerStats.HitDistance*movementDirection,
            1 << Constants.Common.LadderLayerMask.value);
        TouchTheLadder(hit);

        if (movementDirection.x == 0) {
            Stop();
            return;
        }

        // Only x is replaced; y is kept so that gravity and the jump curve still apply.
        _rigidbody.velocity = new Vector2(movementDirection.x * CurrentPlayerStats.MovementSpeed, _rigidbody.velocity.y);

        //facing
        if (movementDirection.x > 0 && !IsFacingRight || movementDirection.x < 0 && IsFacingRight) {
            Flip(movementDirection);
        }
        //Activate  walk animation
        if (movementDirection.x != 0)
            _view.SafeSetBoolAnimation("Walk", true);
    }


    internal void SetRendererAlpha(float alpha) {
        View.SetRendererAlpha(alpha);
    }

    internal void SetAutoMoveValue(Vector3 value) {
        // Accepts only exact left or right, and ignores changes while interaction is off, so the
        // slide direction stays fixed while on ice.
        if (AutoMoveDirection != value && InteractionAbility) {
            if (value == Vector3.right || value == Vector3.left) {
                AutoMoveDirection = value;
            }
        }
    }

    private void TouchTheLadder(RaycastHit2D hit) {
        if (hit && hit.collider.GetComponent<LadderUnit>() != null &&
            CurrentlyHitLadder != hit.collider) {
            CurrentlyHitLadder = hit.collider;
            // Moving the ladder to layer 0 takes it out of the ladder mask, so later probes and
            // the IsOnGround overlap ignore it. OnTriggerExit2D restores the layer.
            hit.collider.gameObject.layer = 0;
            var ladder = hit.collider.GetComponent<LadderUnit>();
            ladder.SetColliderAsTrigger(true);
        }
    }

    public override void Stop() {
        _rigidbody.velocity = new Vector2(0, _rigidbody.velocity.y);
        _view.SafeSetBoolAnimation("Walk", false);
    }

    private void OnCollisionEnter2D(Collision2D col) {
        // Only an airborne player passes through a ladder it bumps into.
        if (!IsOnGround && col.collider != CurrentlyHitLadder && col.collider.GetComponent<LadderUnit>() != null) {
            CurrentlyHitLadder = col.collider;
            col.collider.GetComponent<LadderUnit>().SetColliderAsTrigger(true);
        }
        // An icicle kills only while it has not landed.
        if (col.gameObject.GetComponent<IcicleUnit>() != null && !col.gameObject.GetComponent<IcicleUnit>().Grounded) {
            Death(null);
        }
    }

	private void OnCollisionStay2D(Collision2D collision) {
		if(collision.gameObject.GetComponent<MovingPlatformUnit>() != null)
		{
			// Parenting to the platform carries the player along with it; OnCollisionExit2D
			// restores the parent saved in Init.
			transform.SetParent(collision.gameObject.transform);
		}
	}
	
	private void OnCollisionExit2D(Collision2D collision) {
		if(collision.gameObject.GetComponent<MovingPlatformUnit>() != null)
		{
			transform.SetParent(DefaultParentTransform);
		}
	}
	
    private void OnTriggerEnter2D(Collider2D collider) {
		// Skips all trigger handling once the view is gone, for example after DeathAnimation has
		// destroyed it.
		if(_view == null)
		{
			return;
		}
		
        if (collider.GetComponent<CubeUnit>() != null && collider.GetComponent<LavaUnit>() == null) {
            // Dust appears only when the player is falling onto a non-lava cube.
            if (_rigidbody.velocity.y < 0)
                View.DustAnimation(_groundCheck.position + new Vector3(0, 0.2f, 0));
        }

        if (collider.GetComponent<LavaUnit>() != null) {
            Death( null);
        }
        
        if (collider.GetComponent<Bullet>() != null) {
            Death(null);
            Destroy(collider.gameObject);
        }
        
		if (collider.GetComponent<AutoDestroyUnit>() != null) {

			collider.GetComponent<AutoDestroyUnit>().AutoDestroy();
		}

		// Any non-icy trigger ends the balancing pose and turns input back on.
		if (collider.GetComponent<IcyUnit>() == null) {
			View.BalanceAnimation(false);
			InteractionAbility = true;
		}

		if (collider.GetComponent<ChooseLevelDoorUnit>() != null) {
			var door = collider.GetComponent<ChooseLevelDoorUnit>();
			OnChooseLevelInteractionEvent(door, door.AvailableForPassing);
		}
    }

    internal void Freeze(bool active) {
        View.FreezeAnimation(this, active);
    }

    /// <summary>
    /// Plays the lose jingle and replaces the caller's onFinished with a callback that raises
    /// OnDeathTriggerEvent.
    /// </summary>
    internal override void Death(Action onFinished) {
        SoundManager.Play(Resources.Load<AudioClip>("Audio/SFX/Jingle/level_lose"));
        base.Death(() => {
            OnDeathTriggerEvent.SafeInvoke();
        });
    }

    private void OnTriggerStay2D(Collider2D collider) {
        if (collider.GetComponent<IcyUnit>() != null && _view != null) {
            // While on ice, x velocity is forced every physics step from AutoMoveDirection,
            // because Move returns early during the slide.
            _rigidbody.velocity = new Vector2(AutoMoveDirection.x * CurrentPlayerStats.MovementSpeed, _rigidbody.velocity.y);
            if (InteractionAbility) {
                InteractionAbility = false;
                View.BalanceAnimation(true);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collider) {
        // The ladder is restored only when the player leaves it in mid-air; leaving while grounded
        // keeps it a trigger and keeps CurrentlyHitLadder set.
        if (collider.GetComponent<LadderUnit>() != null && !IsOnGround) {
            CurrentlyHitLadder = null;
            collider.gameObject.layer = Constants.Common.LadderLayerMask.value;
            collider.GetComponent<LadderUnit>().SetColliderAsTrigger(false);
        }
		if (collider.GetComponent<ChooseLevelDoorUnit>() != null) {
			var door = collider.GetComponent<ChooseLevelDoorUnit>();
			OnChooseLevelInteractionEvent(door,false);
		}
	}

    /// <summary>
    /// Called with true while the jump input is held. The stopwatch restarts only on a fresh press
    /// from the ground, and releasing the input clears _isJumping. After leaving the ground,
    /// LateUpdate keeps applying the curve. Returns whether the player is grounded.
    /// </summary>
    public override bool Jump(bool state) {
        View.JumpAnimation();
        if (state) {
            if (IsOnGround) {
                if (!_isJumping) {
                    _jumpTimer.Reset();
                    _jumpTimer.Start();
                }

                _isJumping = true;
                ApplyJumpVelocity();
                SoundManager.PlaySFX(SoundManager.LoadFromGroup("jump"));
            }
        } else {
            _isJumping = false;
        }

        return IsOnGround;
    }

    private void ApplyJumpVelocity() {
        // Past the maximum duration the jump ends. Before that, for example, with a 300 ms maximum
        // and 150 ms elapsed, the curve is read at 0.5.
        if (_jumpTimer.ElapsedMilliseconds > Constants.Movement.MaxJumpDurationMs) {
            _jumpTimer.Stop();
            _isJumping = false;
        }

        if (_isJumping) {
            _rigidbody.velocity = new Vector2(_rigidbody.velocity.x,
                _jumpVelocityCurve.Evaluate(_jumpTimer.ElapsedMilliseconds / (float)Constants.Movement.MaxJumpDurationMs));
        }
    }

    private void LateUpdate() {
        ApplyJumpVelocity();
    }

    private void Flip(Vector2 movementDirection) {
        IsFacingRight = !IsFacingRight;
        // Negating the x scale mirrors the unit together with all its children, including the
        // view.
        var theScale = localScale;
        theScale.x *= -1;
        localScale = theScale;
    }

    /// <inheritdoc />
    /// <summary>
    /// Fire an event, that author of this method can determine.
    /// </summary>
    public override void FireInteraction(Vector3 direction) {
        if (!InteractionAbility) {
            return;
        }
        // Only colliders on the earth layer that carry a Unit take damage. For example, with a
        // cooldown of 0.5 and the last hit at 10.0, the next damage can land only after 10.5.
        var hit = Physics2D.Linecast(position, position + CurrentPlayerStats.HitDistance*direction,
            1 << Constants.Common.EarthLayerMask.value);
        if (hit && hit.collider.GetComponent<Unit>() != null &&
            Time.time > _lastHitTime + CurrentPlayerStats.Cooldown) {
            _lastHitTime = Time.time;
            var hitUnit = hit.collider.GetComponent<Unit>();
            hitUnit.GetDamage(CurrentPlayerStats.Damage);
        }

        // The dig animation starts even when nothing is hit or the cooldown has not yet run out.
        _view.SafeSetBoolAnimation("Dig", true);
    }

    /// <inheritdoc />
    /// <summary>
    /// Stop fire an event, that author of this method can determine.
    /// </summary>
    public override void FireInteractionStop() {
        _view.SafeSetBoolAnimation("Dig", false);
    }

    #endregion
}
