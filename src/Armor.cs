/*
 * Tracks accumulated injury against a serialized maximum health and keeps current health in step.
 * It calls the callback given to Init whenever injury is set while current health is at or below
 * zero.
 */
using UnityEngine;

public class Armor : AObject
{
    [SerializeField] private float _currentHealth;
    [SerializeField] private float _health;
    
    private float injury;
    private System.Action _onUnitDeath;

    public float Injury
    {
        get => injury;
        // Hit and Restore both go through this setter, so each change recomputes _currentHealth
        // and rechecks death.
        private set
        {
            injury = value;
            _currentHealth = _health - injury;
            if (_onUnitDeath != null && _currentHealth <= 0)
                _onUnitDeath();
        }
    }

    /// <summary>
    /// Example: _health 100 and injury 25 give 0.75.
    /// </summary>
    public float Rate => Mathf.Clamp(1f - injury / _health, 0f, 1); // returns 1-0 mean how strong equipment 

    public void Init(System.Action onUnitDeath)
    {
        _onUnitDeath = onUnitDeath;
        _currentHealth = _health;
    }

    public void Hit(float damage)
    {
        Injury += damage;
    }

    public void Restore(float value)
    {
        // Clamped so healing never takes injury below zero or above _health.
        Injury = Mathf.Clamp(injury - value, 0, _health);
    }
}
