/*
 * Shared player state: the current unit and its stats, stat presets, and the diamonds gathered in
 * the current level, announced through a callback.
 */
using System;
using System.Linq;

public class PlayerVariablesController {
  private static readonly PlayerVariablesController _instance = new PlayerVariablesController();
  private Unit PlayerUnit { get; set; }
  internal PlayerStats CurrentStats { get; set; }
  public int LevelDiamondsCount;

  public Action<int> OnLevelDiamondsCountUpdate { get; set; }

  protected PlayerVariablesController() {}

  public static PlayerVariablesController Instance {
    get { return _instance; }
  }

  public PlayerStats BeardyStats {
    // Each read builds a new object, so changing one copy never alters later presets.
    get { return new PlayerStats(movementSpeed: 3f, hitDistance: 0.7f, damage: 5f, cooldown: 0.6f); }
  }

  public PlayerStats EmptyStats {
    get { return new PlayerStats(movementSpeed: 0f, hitDistance: 0f, damage: 0f, cooldown: 0f); }
  }

  public int OverallDiamondsCount {
    get {
      // Skips entries that are not positive, so {a:3, b:0, c:5} gives 8. GameProgress must be
      // loaded first.
      return
        GameProgress.Data.CompletedLevelsList
          .Where(x => x.Value > 0)
          .Sum(x => x.Value);
    }
  }

  internal void InitPlayerUnit(Unit playerUnit, PlayerStats playerStats) {
    PlayerUnit = playerUnit;
    CurrentStats = playerStats;

    PlayerUnit.UpdateVariables(playerStats);
  }

  internal void UpdateLevelDiamondsCount(int count) {
    // The argument is added as a delta, not a total. The callback must be set, or Invoke throws.
    LevelDiamondsCount += count;
    OnLevelDiamondsCountUpdate.Invoke(LevelDiamondsCount);
  }
}
