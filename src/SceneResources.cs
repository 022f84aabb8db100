/*
 * Pools scene objects by name so they can be reused instead of instantiated again. Push files an
 * object under its name, Pop hands back the oldest queued one moved to the requested pose, and
 * Buffer pre-creates objects straight into the pool. Nothing is activated or deactivated here, so
 * callers handle that themselves.
 */
using System.Collections.Generic;
using UnityEngine;


public class SceneResources : MonoBehaviour
{
    static SceneResources instance;

    Dictionary<string, Queue<GameObject>> resources;

    void Awake()
    {
        // The most recently awakened component becomes the shared pool.
        instance = this;
        resources = new Dictionary<string, Queue<GameObject>>();
    }

    public static GameObject Pop(GameObject item, Vector3 position, Quaternion rotation)
    {
        // With no live pool component, Pop returns null and creates nothing.
        if (instance != null && instance.resources != null)
        {
            var itemName = item.name;
            var resources = instance.resources;

            if (resources.ContainsKey(itemName))
            {
                var queue = resources[itemName];

                if (queue.Count > 0)
                {
                    var result = queue.Dequeue();

                    // An entry destroyed while queued compares equal to null. It is dropped, and a
                    // fresh copy is made instead.
                    if (result != null)
                    {
                        var t = result.transform;
                        t.position = position;
                        t.rotation = rotation;
                        return result;
                    }
                }
            }

            return InstantiateItem(item, position, rotation);
        }

        return null;
    }

    public static void Push(GameObject item)
    {
        if (instance != null && instance.resources != null)
        {
            var itemName = item.name;
            var resources = instance.resources;

            if (resources.ContainsKey(itemName))
            {
                var queue = resources[itemName];
                queue.Enqueue(item);
            }
            else
            {
                var queue = new Queue<GameObject>();
                queue.Enqueue(item);
                resources.Add(itemName, queue);
            }
        }
    }

    public static GameObject Buffer(GameObject item, Vector3 position, Quaternion rotation)
    {
        // The object is still created when no pool exists, but then it is not queued.
        var result = InstantiateItem(item, position, rotation);
        Push(result);
        return result;
    }

    public static GameObject InstantiateItem(GameObject item, Vector3 position, Quaternion rotation)
    {
        if (item != null)
        {
            var go = Instantiate(item, position, rotation);
            // Removes Unity's "(Clone)" suffix so the copy's name matches the prefab's pool key.
            go.name = item.name;
            return go;
        }
        return null;
    }

    [ContextMenu("PrintPool")]
    void PrintPool()
    {
        foreach (var key in resources.Keys)
        {
            Debug.Log(key + " = " + resources[key].Count);
        }
    }
}
