/*
 * Pairs a game object with a chance value; serializable so that lists of it show in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class SpawnableItem
{
    public GameObject Item;
    public float Chance;

    public SpawnableItem(GameObject item, float chance)
    {
        Item = item;
        Chance = chance;
    }
}
