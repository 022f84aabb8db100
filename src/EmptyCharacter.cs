/*
 * Initializes itself with the shared empty stats on Awake and moves its unit downward every frame.
 */
using UnityEngine;

public class EmptyCharacter : Character
{
    private void Awake()
    {
        Init(PlayerVariablesController.Instance.EmptyStats);
    }

    internal override void UpdateBehaviour(float deltaTime)
    {
        unit.Move(Vector3.down);
    }
}
