/*
 * Flies in a straight line at a fixed speed from Init onward and destroys itself on touching any
 * collider that carries a Unit component.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    private Vector3 DirectionVector = Vector3.zero;
    private float Speed { get; set; }
    
    internal void Init(Vector3 direction, float speed)
    {
        DirectionVector = direction;
        Speed = speed;
        // Turns the object's local up axis to face the travel direction.
        transform.rotation = Quaternion.FromToRotation(Vector3.up, direction);
    }
    
    private void Update ()
    {
        if (DirectionVector != Vector3.zero) {
            // The direction is not normalized here, so the distance per second is its length times
            // Speed.
            transform.position += DirectionVector * Speed * Time.deltaTime;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.GetComponent<Unit>() != null)
        {
            Death();
        }
    }

    private void Death()
    {
        Destroy(gameObject);
    }
}
