/*
 * Holds the player's progress as one object of anti-cheat obscured fields, and moves it to and
 * from a JSON file in the persistent data folder. Load reads the file or creates a plain
 * GameProgressData, then converts it. Save converts back and rewrites the whole file, and
 * SetCollectedDiamonds updates one level and then saves. The two data classes mirror each other
 * field by field, and the diamond dictionary and cave array are passed by reference, so both forms
 * share them.
 */
using UnityEngine;

using ObscuredBool = CodeStage.AntiCheat.ObscuredTypes.ObscuredBool;
using ObscuredInt = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt;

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
  /// Each obscured field converts to its plain type on assignment. CompletedLevelsList is stored
  /// under the name PassedLevelsList, which is the name written to the file.
  /// </summary>
  public static GameProgressData FromObscuredData(ObscuredGameProgressData obscured) {
    return new GameProgressData() {
      ReEnteredLevelAlready = obscured.ReEnteredLevelAlready,
      ChosenLevelAlready = obscured.ChosenLevelAlready,
      WinterVisitedAlready = obscured.WinterVisitedAlready,
      SmithyVisitedAlready = obscured.SmithyVisitedAlready,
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

  public ObscuredGameProgressData ToObscuredData() {
    return new ObscuredGameProgressData() {
      ReEnteredLevelAlready = ReEnteredLevelAlready,
      ChosenLevelAlready = ChosenLevelAlready,
      WinterVisitedAlready = WinterVisitedAlready,
      SmithyVisitedAlready = SmithyVisitedAlready,
      HitStoneAlready = HitStoneAlready,
      TutorialPassed = TutorialPassed,
      CaveNumber = CaveNumber,
      PageNumber = PageNumber,
      CurrentEpisode = CurrentEpisode,
      CompletedLevelsList = PassedLevelsList,
      OverallDiamondsCount = OverallDiamondsCount,
      CaveEnterPosition = CaveEnterPosition
    };
  }
}

public class ObscuredGameProgressData {
  public ObscuredBool ReEnteredLevelAlready;
  public ObscuredBool ChosenLevelAlready;
  public ObscuredBool WinterVisitedAlready;
  public ObscuredBool SmithyVisitedAlready;
  public ObscuredBool HitStoneAlready;
  public ObscuredBool TutorialPassed;
  public ObscuredInt CaveNumber;
  public ObscuredInt PageNumber;
  public ObscuredInt CurrentEpisode;
  public LevelCollectedDiamonds CompletedLevelsList;
  public ObscuredInt OverallDiamondsCount;
  public Vector2[] CaveEnterPosition;
}

/// <summary>
/// The player's progress: kept obscured in memory, saved and loaded in plain form.
/// </summary>
public static class GameProgress {
  private const string FileName = "progress.json";

  /// <summary>
  /// This stays null until Load runs, so Load must come before any read, Save or
  /// SetCollectedDiamonds.
  /// </summary>
  public static ObscuredGameProgressData Data { get; private set; }

  private static string FilePath => System.IO.Path.Combine(Application.persistentDataPath, FileName);

  /// <summary>
  /// Without a save, starts fresh with an empty list of completed levels.
  /// </summary>
  public static void Load() {
    // A fresh start leaves every flag false, every number zero and CaveEnterPosition null.
    var data = System.IO.File.Exists(FilePath)
      ? JsonUtility.FromJson<GameProgressData>(System.IO.File.ReadAllText(FilePath))
      : new GameProgressData { PassedLevelsList = new LevelCollectedDiamonds() };
    Data = data.ToObscuredData();
  }

  public static void Save() {
    // Creating a folder that already exists does nothing, and the write replaces the file every
    // time.
    System.IO.Directory.CreateDirectory(Application.persistentDataPath);
    System.IO.File.WriteAllText(FilePath, JsonUtility.ToJson(GameProgressData.FromObscuredData(Data)));
  }

  /// <summary>
  /// Keeps the best count for the level's scene, so a worse run never lowers it.
  /// </summary>
  public static void SetCollectedDiamonds(LevelConfig level, int count) {
    // With a stored best of 5, a count of 3 leaves 5 and a count of 7 stores 7; a scene not yet in
    // the list takes any count.
    if (!Data.CompletedLevelsList.TryGetValue(level.SceneName, out var best) || count > best) {
      Data.CompletedLevelsList[level.SceneName] = count;
    }
    // Progress is saved on every call, even when the stored best did not change.
    Save();
  }
}
