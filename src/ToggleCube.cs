/*
 * Acts as a lever that, when hit, flips its animation state and then tells every linked unit to
 * toggle. It ignores further hits while the animation plays.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleCube : Unit
{
    [SerializeField] private List<Unit> _interactionToggle;

    private bool _readyToBeToggled = true;
    
    private bool Toggled { get; set; }

    public override void GetDamage(float damage)
    {
        base.GetDamage(damage);
        
        if (_readyToBeToggled)
        {
            SoundManager.PlaySFX(Resources.Load<AudioClip>("Audio/SFX/Other/lever"));               

            Toggled = !Toggled;
            // Blocks re-toggling until the animation callback runs, so rapid hits count once.
            _readyToBeToggled = false;

            _view.SafeSetBoolAnimation("Toggle", Toggled, 0.6f, () =>
            {
                _readyToBeToggled = true;
                
                // Linked units act only after the animation finishes, e.g. a moving platform
                // reverses then.
                foreach (Unit unitInteraction in _interactionToggle)
                {
                    unitInteraction.ApplyToggleInteraction();
                }
            });
        }
    }

    /// <summary>
    /// Left empty so the lever neither moves nor dies through the base behaviour.
    /// </summary>
    public override void Move(Vector3 movementDirection)
    {
    }

    internal override void Death(System.Action onFinished)
    {
    }
}
