/*
 * Groups a unit's speed, hit distance, damage and cooldown as anti-cheat floats; the constructor's
 * plain floats convert on assignment.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerStats {
  public PlayerStats(float movementSpeed, float hitDistance, float damage, float cooldown) {
    MovementSpeed = movementSpeed;
    HitDistance = hitDistance;
    Damage = damage;
    Cooldown = cooldown;
  }

  public ObscuredFloat MovementSpeed { get; set; }
  public ObscuredFloat HitDistance { get; set; }
  public ObscuredFloat Damage { get; set; }
  public ObscuredFloat Cooldown { get; set; }
}
