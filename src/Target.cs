/*
 * Base for damageable objects: damage goes to the armor, and when the armor reports death, Death
 * raises OnDestroyed with this target.
 */
using System;
using UnityEngine;

public class Target : AObject
{
    [SerializeField] protected Armor _armor;
    public event Action<Target> OnDestroyed;
    
    /// <summary>
    /// Subclasses must call this to connect the armor; GetDamage needs _armor set.
    /// </summary>
    protected void InitTarget()
    {
        if(_armor != null)
            _armor.Init(() => Death(null));
    }

    public virtual void GetDamage(float damage)
    {
        Debug.Log("Deal " + damage + "damage to " + name);
        _armor.Hit(damage);
    }

    internal virtual void Death(Action onFinished)
    {
        if (OnDestroyed != null)
            OnDestroyed(this); // sends info about an event anyone who has subscribed to it
    }
}
