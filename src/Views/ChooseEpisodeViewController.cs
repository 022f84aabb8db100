/*
 * Builds the episode menu once, in Awake, from GameConfig. Each episode gets a state text and a
 * button. Choosing an open episode makes it the current one and hands on its first level's map.
 */
using System;

/// <summary>
/// A button for each episode; an episode is open once the overall diamonds reach its UnlockCost.
/// </summary>
public class ChooseEpisodeViewController : ViewController
{
    public Action<LevelConfig> OnEpisodeChosenEvent;

    private void Awake()
    {
        var episodes = GameConfig.Instance.Episodes;
        for (var i = 0; i < episodes.Length; i++)
        {
            // Copied on each pass, because a for loop's variable is shared by every closure.
            var index = i;
            var episode = episodes[i];
            var open = PlayerVariablesController.Instance.OverallDiamondsCount >= episode.UnlockCost;
            AddText("Episode " + (i + 1) + " State", open ? "open" : "locked: " + episode.UnlockCost + " diamonds");
            AddButton("Episode " + (i + 1), () =>
            {
                // Checked again on click, because the state text is set only once, in Awake.
                if (PlayerVariablesController.Instance.OverallDiamondsCount < episode.UnlockCost) return;
                GameProgress.Data.CurrentEpisode = index;
                OnEpisodeChosenEvent.SafeInvoke(episode.Levels[0].ChooseLevelMapConfig);
            });
        }
    }
}
