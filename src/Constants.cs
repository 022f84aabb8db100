using UnityEngine;

/// <summary>
/// Tuning values. Blocks are one unit wide and sit at whole coordinates, so casts start just past a
/// block's own edge and stay inside the neighbouring cell.
/// </summary>
public static class Constants
{
    public static class Common
    {
        /// <summary>
        /// Layer numbers, not bit masks: the callers shift 1 by them.
        /// </summary>
        public static readonly LayerMask EarthLayerMask = 8;
        public static readonly LayerMask LadderLayerMask = 9;
        public static readonly LayerMask DiggerLayerMask = 10;

        public static class Camera
        {
            public const float CameraShakeMaximumInterval = 4f;
            public const float CameraShakeMaximumDuration = 0.5f;
            public const float CameraShakeMaximumMagnitude = 0.1f;
        }
    }

    public static class Movement
    {
        public const int MaxJumpDurationMs = 300;
        public const float GroundcheckOverlapRadius = 0.1f;
        public const float DiggerJumpAnimationTime = 0.3f;
    }

    public static class Blocks
    {
        /// <summary>
        /// Nudges a downward cast past the block's bottom edge.
        /// </summary>
        public static readonly Vector3 RaycastStartingPointError = new Vector3(0, -0.05f, 0);
        /// <summary>
        /// From 0.55 past a block's centre a cast this long ends at 0.6, inside the neighbour; so a
        /// falling block stops within one falling step (0.1) of the block below.
        /// </summary>
        public const float CheckForNeighbourBlockDistance = 0.05f;
        /// <summary>
        /// Moves the cast of a vertical platform into the next cell, so it never meets the platform itself.
        /// </summary>
        public static readonly Vector3 MovingPlatformStartingPointErrorUpDown = new Vector3(0, -0.5f, 0);
        public static readonly Vector3 MovingPlatformStartingPointErrorLeftRight = new Vector3(-0.05f, 0, 0);
        /// <summary>
        /// Given for the left side; the lava turns it toward each direction it spreads in. A quarter
        /// unit into the neighbour cell, so a block shaking there by up to 0.08 (View.Vibration) is
        /// still found.
        /// </summary>
        public static readonly Vector3 LavaRaycastStartingPointError = new Vector3(-0.25f, 0, 0);
        public const float LavaSpawnTime = 3f;
        public const float MaximumAutoFallTime = 1f;
        public const float AutoDestroyBlockTime = 1f;
    }

    public static class Audio
    {
        public const string DiggingGroup = "digging";
        public const string GroundBreakGroup = "ground_break";
        public const string StoneDiggingGroup = "stone_digging";
    }

    public static class UI
    {
        public const int TimeBasedLevelNotificationLowLimit = 10;
    }
}
