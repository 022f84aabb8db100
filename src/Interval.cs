using System;

[Serializable]
public class Interval
{
    public float min;
    public float max;

    public Interval(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// A new random value between min and max on each read.
    /// </summary>
    public float random => UnityEngine.Random.Range(min, max);
}
