/*
 * Moves one particle each step by a stored impulse that acts as velocity, optionally clamping it
 * to the height map. It restores the pose captured on enable.
 */
using UnityEngine;

public class GEPhysicsParticle : AObject
{
    public bool useHeightMap;

    public float mass = 1f;

    private Vector3 impulse;
    private Vector3 defaultPosition;
    private Quaternion defaultRotation;
    private Vector3 rotateDirection;
    private HeightMap heightMap;

    private void OnEnable()
    {
        // The pose captured on each enable is what ResetParticle, and so OnDisable, restores.
        defaultPosition = localPosition;
        defaultRotation = localRotation;
    }

    private void OnDisable()
    {
        ResetParticle();
    }

    private void Start()
    {
        if (useHeightMap) heightMap = HeightMap.Find();
    }

    public bool UpdatePosition(float deltaTime, Vector3 gravity)
    {
        // With gravity (0,-9.8,0), mass 1 and a step of 0.02, impulse.y drops by 0.196 per update.
        impulse += gravity * mass * deltaTime;

        var newPos = position + impulse * deltaTime;

        if (useHeightMap && heightMap != null)
        {
            var height = heightMap.GetHeight(newPos);
            if (newPos.y < height)
            {
                newPos.y = height;
                // Gravity is re-added and then clamped again every step, so a resting particle has
                // zero impulse when UpdateRotation runs, and it stops turning.
                impulse = Vector3.zero;
            }
        }

        position = newPos;

        return true;
    }

    public void UpdateRotation(float deltaTime, float angle)
    {
        if (impulse != Vector3.zero && angle > 0)
        {
            goTransform.Rotate(rotateDirection * (angle / mass) * deltaTime, Space.World);
        }
    }

    public void ApplyForce(Vector3 force)
    {
        impulse = force;
        // The spin vector is the force turned by a random rotation, so its length, and the spin
        // speed, grow with the force.
        rotateDirection = Random.rotation * force;
    }

    public void ResetParticle()
    {
        localPosition = defaultPosition;
        localRotation = defaultRotation;
    }
}
