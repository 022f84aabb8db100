/*
 * Raises OnDiggerEntersEvent when a collider with a PlayerCharacter component enters this object's
 * 2D trigger.
 */
using UnityEngine;

public class CaveBehaviour : AObject
{
    internal event System.Action OnDiggerEntersEvent;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.GetComponent<PlayerCharacter>() != null)
        {
            OnDiggerEntersEvent.SafeInvoke();
        }
    }
}
