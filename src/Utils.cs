using System;

public static class Utils
{
    /// <summary>
    /// A level counts as passed once diamonds collected there are saved in the progress.
    /// </summary>
    public static bool IsLevelPassedAlready(LevelConfig level)
    {
        return GameProgress.Data.CompletedLevelsList.TryGetValue(level.SceneName, out var diamonds) && diamonds > 0;
    }

    /// <summary>
    /// Rounds halves up, e.g. 2.5 gives 3 and -2.5 gives -2.
    /// </summary>
    public static int RoundToInt(float value)
    {
        return (int)Math.Floor(value + 0.5f);
    }
}
