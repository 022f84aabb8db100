/*
 * On init, pushes each child physics particle away from a point offset from the emitter. Each
 * update then moves the particles under gravity and spins them. Reset returns them to their stored
 * pose.
 */
using UnityEngine;

public class GEPhysicsComponent : GEComponent
{
    [SerializeField]
    private Vector3 gravity = Vector3.down * 9.8f;

    [SerializeField]
    private Vector3 center = Vector3.down;

    [SerializeField]
    private Interval force = new Interval(1f, 5f);

    [SerializeField]
    private float rotateAngle = 180f;

    public float randomRate = 1f;

    public GEPhysicsParticle[] particlesCache;


    private GEPhysicsParticle[] particles
    {
        get
        {
            // An empty serialized array triggers the child lookup, so particles assigned in the
            // inspector skip it.
            if (particlesCache.Length == 0) particlesCache = GetComponentsInChildren<GEPhysicsParticle>();
            return particlesCache;
        }
    }


    public override void InitComponent()
    {
        var initPos = position + center;
        for (var i = 0; i < particles.Length; i++)
        {
            var particle = particles[i];
            // Random.value lies in 0..1, so a randomRate of 1 pushes nearly every particle and 0
            // pushes none. Unpushed particles start with zero impulse and only fall.
            particle.ApplyForce(Random.value < randomRate ? (particle.position - initPos).normalized * force.random : Vector3.zero);
        }
    }

    public override void ResetComponent()
    {
        for (var i = 0; i < particles.Length; i++)
        {
            particles[i].ResetParticle();
        }
    }

    public override bool UpdateComponent(float deltaTime)
    {
        var count = 0;

        for (var i = 0; i < particles.Length; i++)
        {
            var particle = particles[i];
            // UpdatePosition returns true in every case, so this reports active whenever there is
            // at least one particle.
            if (particle.UpdatePosition(deltaTime, gravity)) count++;
            particle.UpdateRotation(deltaTime, rotateAngle);
        }

        return count > 0;
    }
}
