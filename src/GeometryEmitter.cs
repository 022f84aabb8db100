/*
 * Runs a set of emitter components. Emit initializes them and starts fixed-step updates, which end
 * once no component reports activity. Stop halts updates and resets the components.
 */
using DG.Tweening;
using UnityEngine;

public class GeometryEmitter : AObject
{
    [SerializeField]
    private GEComponent[] _components;

    [SerializeField]
    private bool _emitOnEnable;

    public bool IsEmitEnabled { get; private set; }

    private void OnEnable()
    {
        if (_emitOnEnable)
        {
            Emit();
        }
    }

    private void FixedUpdate()
    {
        if (IsEmitEnabled)
        {
            // The fixed step ties particle motion to physics time rather than to frame rate.
            var deltaTime = Time.fixedDeltaTime;

            var count = 0;
            for (var i = 0; i < _components.Length; i++)
            {
                if (_components[i].UpdateComponent(deltaTime)) count++;
            }

            // Emission turns itself off when every component returns false on the same step, but
            // the components are not reset then.
            if (count == 0) IsEmitEnabled = false;
        }
    }

    public void Emit()
    {
        IsEmitEnabled = true;

        InitEmitter();
    }

    public void Stop()
    {
        IsEmitEnabled = false;

        // Resetting after clearing the flag means no further FixedUpdate moves the restored
        // particles.
        ResetEmitter();
    }

    private void InitEmitter()
    {
        foreach (var comp in _components)
        {
            comp.InitComponent();
        }
    }

    private void ResetEmitter()
    {
        for (var i = 0; i < _components.Length; i++)
        {
            _components[i].ResetComponent();
        }
    }
}
