/*
 * Keeps one particle shown until the timer its component passes in exceeds its lifeTime.
 */
using UnityEngine;

public class GELifetimeParticle : AObject
{
    public float lifeTime;

    public bool CheckTime(float timer)
    {
        if (Show)
        {
            // The check is strictly greater: with lifeTime 2, a timer of 2 still shows it.
            if (timer > lifeTime)
            {
                Show = false;
                return false;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    public void Init(float time)
    {
        lifeTime = time;
        Show = true;
    }
}
