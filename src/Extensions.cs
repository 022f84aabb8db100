using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ActionExtensions
{
    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    public static void SafeInvoke(this Action action)
    {
        action?.Invoke();
    }

    public static void SafeInvoke<T>(this Action<T> action, T value)
    {
        action?.Invoke(value);
    }
}

public static class UnityExtensions
{
    public static void SafeSetBool(this Animator animator, string name, bool value)
    {
        if (animator != null)
        {
            animator.SetBool(name, value);
        }
    }

    /// <summary>
    /// The area an orthographic camera sees, centred on the camera.
    /// </summary>
    public static Bounds OrthographicBounds(this Camera camera)
    {
        var height = camera.orthographicSize * 2;
        return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0));
    }

    public static void ResetLocalTransform(this Transform transform, bool resetScale)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        if (resetScale)
        {
            transform.localScale = Vector3.one;
        }
    }
}

public static class EnumerableExtensions
{
    /// <summary>
    /// Picks one item by its Chance weight: chances 1 and 3 pick the second three times in four.
    /// </summary>
    public static GameObject SpawnWithRate(IEnumerable<SpawnableItem> items)
    {
        var list = items.ToList();
        var roll = UnityEngine.Random.value * list.Sum(x => x.Chance);
        foreach (var item in list)
        {
            roll -= item.Chance;
            if (roll < 0)
            {
                return item.Item;
            }
        }
        return list.Last().Item;
    }

    public static T PickRandom<T>(this IList<T> items)
    {
        return items[Math.Min((int)(UnityEngine.Random.value * items.Count), items.Count - 1)];
    }

    /// <summary>
    /// A null sequence counts as empty.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
    {
        return items == null || !items.Any();
    }
}

public static class RandomExtensions
{
    public static float GetRandomFloat(this System.Random random, float min, float max)
    {
        return (float)(min + random.NextDouble() * (max - min));
    }
}
