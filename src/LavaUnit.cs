/*
 * Lava cube that ignores damage and death and spreads by copying its own GameObject into empty
 * neighbouring cells to the left, right and below, every LavaSpawnTime seconds. Spreading begins
 * from Init, not from Awake.
 */
using System;
using System.Collections;
using UnityEngine;

public class LavaUnit : CubeUnit
{
    public override void GetDamage(float damage)
    {

    }

    internal override void Death(Action onFinished)
    {

    }

    public override void Init(PlayerStats playerStats, View view)
    {
        base.Init(playerStats, view);
        StartCoroutine(Co_SpawnLavaInTime());    
    }

    private void SpawnLavaUnit(Vector3 direction)
    {
        // The start offset is defined for a leftward ray and rotated to the cast direction, so
        // each side gets the same relative nudge.
        var errorValue = Quaternion.FromToRotation(Vector3.left, direction) * Constants.Blocks.LavaRaycastStartingPointError;
        var startingPoint = position +  direction / 2f + errorValue;
        Debug.DrawLine(startingPoint, startingPoint + Constants.Blocks.CheckForNeighbourBlockDistance * direction, Color.yellow);

        var hit = Physics2D.Linecast(startingPoint, startingPoint + Constants.Blocks.CheckForNeighbourBlockDistance * direction, 1 << Constants.Common.EarthLayerMask.value);
        if (!hit)
        {
            // The copy is made from this GameObject, one block away under the same parent, only
            // when the linecast found no earth there.
            Instantiate(gameObject, transform.position + direction, Quaternion.identity, transform.parent);
        }
    }

    private IEnumerator Co_SpawnLavaInTime()
    {
        // The active check runs after each wait, so a deactivated lava cube stops spreading on its
        // next pass.
        while (gameObject.activeSelf)
        {
            yield return new WaitForSeconds(Constants.Blocks.LavaSpawnTime);
            SpawnLavaUnit(Vector3.left);
            SpawnLavaUnit(Vector3.right);
            SpawnLavaUnit(Vector3.down);
        }
    }
}
