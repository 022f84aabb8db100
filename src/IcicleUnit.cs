/*
 * Falling cube that waits until a digger is within ten units below, then falls using CubeUnit's
 * movement.
 */
using UnityEngine;

public class IcicleUnit : CubeUnit
{
    private bool Falling { get; set; }
    internal bool Grounded { get; set; }

    public override void Move(Vector3 movementDirection)
    {
        if (_ableToFall)
        {
            var startingPoint = position + Vector3.down / 2f + new Vector3(0, -0.5f, 0);
            Debug.DrawLine(startingPoint, startingPoint + 10 * Vector3.down, Color.yellow);

            var hit = Physics2D.Linecast(startingPoint, startingPoint + 10 * Vector3.down, 1 << Constants.Common.DiggerLayerMask.value);
            // Grounded is true when earth lies within 0.025 below the ray start; it is only stored
            // here.
            Grounded = Physics2D.Linecast(startingPoint, startingPoint + 0.025f * Vector3.down, 1 << Constants.Common.EarthLayerMask.value);

            if (hit)
            {
                Falling = true;
            }
            // Falling is never reset, so the icicle keeps falling after the digger leaves the ray.
            if (Falling)
            {
                base.Move(movementDirection);
            }
        }
    }
}
