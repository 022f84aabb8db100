using UnityEngine;

/// <summary>
/// A pickup: when the miner enters its trigger it is picked and removed.
/// </summary>
public class Bonus : AObject
{
    protected virtual void OnPicked() { }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.GetComponent<PlayerUnit>() != null)
        {
            OnPicked();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Makes a new bonus from the prefab this is called on.
    /// </summary>
    internal Bonus Instantiate(Vector3 position, Quaternion rotation)
    {
        return Instantiate(this, position, rotation);
    }
}
