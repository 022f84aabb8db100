using UnityEngine;

using ObscuredBool = CodeStage.AntiCheat.ObscuredTypes.ObscuredBool;
using ObscuredInt = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt;

/// <summary>
/// Plain save data, converted to and from the obscured form that holds the values encrypted in
/// memory.
/// </summary>
public class GameProgressData {
  public bool ReEnteredLevelAlready = false;
  public bool ChosenLevelAlready = false;
  public bool WinterVisitedAlready = false;
  public bool SmithyVisitedAlready = false;
  public bool HitStoneAlready = false;
  public bool TutorialPassed = false;
  public int CaveNumber;
  public int PageNumber = 0;
  public int CurrentEpisode = 0;
  public LevelCollectedDiamonds PassedLevelsList;
  public int OverallDiamondsCount = 0;
  public Vector2[] CaveEnterPosition;

  /// <summary>
  /// Smithy visits are not copied, so that flag is always false after this conversion.
  /// </summary>
  public static GameProgressData FromObscuredData(ObscuredGameProgressData obscured) {
    return new GameProgressData() {
      ReEnteredLevelAlready = obscured.ReEnteredLevelAlready,
      ChosenLevelAlready = obscured.ChosenLevelAlready,
      WinterVisitedAlready = obscured.WinterVisitedAlready,
      HitStoneAlready = obscured.HitStoneAlready,
      TutorialPassed = obscured.TutorialPassed,
      CaveNumber = obscured.CaveNumber,
      PageNumber = obscured.PageNumber,
      CurrentEpisode = obscured.CurrentEpisode,
      PassedLevelsList = obscured.CompletedLevelsList,
      OverallDiamondsCount = obscured.OverallDiamondsCount,
      CaveEnterPosition = obscured.CaveEnterPosition
    };
  }

  /// <summary>
  /// The overall gem count and smithy flag are not carried into the obscured form.
  /// </summary>
  public ObscuredGameProgressData ToObscuredData() {
    return new ObscuredGameProgressData() {
      ReEnteredLevelAlready = ReEnteredLevelAlready,
      ChosenLevelAlready = ChosenLevelAlready,
      WinterVisitedAlready = WinterVisitedAlready,
      HitStoneAlready = HitStoneAlready,
      TutorialPassed = TutorialPassed,
      CaveNumber = CaveNumber,
      PageNumber = PageNumber,
      CurrentEpisode = CurrentEpisode,
      CompletedLevelsList = PassedLevelsList,
      CaveEnterPosition = CaveEnterPosition
    };
  }
}

public class ObscuredGameProgressData {
  public ObscuredBool ReEnteredLevelAlready;
  public ObscuredBool ChosenLevelAlready;
  public ObscuredBool WinterVisitedAlready;
  public ObscuredBool HitStoneAlready;
  public ObscuredBool TutorialPassed;
  public ObscuredInt CaveNumber;
  public ObscuredInt PageNumber;
  public ObscuredInt CurrentEpisode;
  public LevelCollectedDiamonds CompletedLevelsList;
  public ObscuredInt OverallDiamondsCount;
  public Vector2[] CaveEnterPosition;
}
