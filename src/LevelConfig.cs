using UnityEngine;


/// <summary>
/// Config of level. Contains level name for translates and SceneName for loading. 
/// </summary>
public class LevelConfig : ScriptableObject {
    /// <summary>
    /// Translation term for the level name.
    /// </summary>
    public string LevelNameTerm;
    public string SceneName;
    public string LocalizationTerm;
    public LevelConfig ChooseLevelMapConfig;
    public CaveBehaviour CaveGates;
    public Vector2 DiggerSpawnPoint;
    public int AvailableTime;
    public bool BossLevel;
}
