/*
 * Gives each child lifetime particle a deadline on init, then advances a shared timer each update
 * and hides particles whose deadline has passed. The update reports true while any particle is
 * still shown.
 */
using UnityEngine;

public class GELifetimeComponent : GEComponent
{
    public Interval lifeTime;

    private float timer;

    private GELifetimeParticle[] particlesCache;

    private GELifetimeParticle[] particles
    {
        get
        {
            // The child lookup runs once, on first use, so particles added later are not picked
            // up.
            if (particlesCache == null) particlesCache = GetComponentsInChildren<GELifetimeParticle>();
            return particlesCache;
        }
    }

    public override void InitComponent()
    {
        timer = 0f;
        for (var i = 0; i < particles.Length; i++) particles[i].Init(lifeTime.random);
    }

    public override void ResetComponent()
    {
        timer = 0f;
    }

    public override bool UpdateComponent(float deltaTime)
    {
        timer += deltaTime;
        var count = 0;

        for (var i = 0; i < particles.Length; i++)
        {
            if (particles[i].CheckTime(timer)) count++;
        }

        return count > 0;
    }
}
