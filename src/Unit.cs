using System;
using UnityEngine;

/// <inheritdoc />
/// <summary>
/// Basic class for players and enemies. Controllers can handle it.
/// </summary>
public class Unit : Target {

	[SerializeField] protected Collider2D _collider;

    [SerializeField] protected View _view;

    [SerializeField] protected Transform _groundCheck;

    protected PlayerStats CurrentPlayerStats { get; set; }

    /// <summary>
    /// Init basic variables and anim View.
    /// </summary>
    public virtual void Init(PlayerStats playerStats, View view) {
        // Stats are set before the view is attached so overrides can read them right away.
        InitTarget();
        UpdateVariables(playerStats);
		if(view != null)
		{
			view.goTransform.SetParent(goTransform);
			_view = view;
		}
    }

    /// <summary>
    /// Earth and ladder layers both count as ground, so a ladder top can be stood on.
    /// </summary>
    protected bool IsOnGround =>
        Physics2D.OverlapCircle(_groundCheck.position, Constants.Movement.GroundcheckOverlapRadius,
            1 << Constants.Common.EarthLayerMask.value | 1 << Constants.Common.LadderLayerMask) != null;

    public void UpdateVariables(PlayerStats playerStats) {
        CurrentPlayerStats = playerStats;
    }

    /// <summary>
    /// Move the unit by direction.
    /// </summary>
    /// <param name="movementDirection"></param>
    public virtual void Move(Vector3 movementDirection) { }

    public virtual void Stop() { }

    public virtual bool Jump(bool state) { return false; }

    /// <summary>
    /// Fire an event, that author of this method can determine.
    /// </summary>
    public virtual void FireInteraction(Vector3 direction) { }

    /// <summary>
    /// Stop fire an event, that author of this method can determine.
    /// </summary>
    public virtual void FireInteractionStop() { }

    /// <summary>
    /// Deactivates and returns the object to the pool; the view plays the scorch and then destroys
    /// itself.
    /// </summary>
    internal override void Death(Action onFinished) {
        base.Death(null);
        _view.DeathAnimation(onFinished);
        gameObject.SetActive(false);
        SceneResources.Push(gameObject);
    }

    internal virtual void ApplyToggleInteraction() { }

    public void SetViewActive(bool active) {
        _view.gameObject.SetActive(active);
    }
}
