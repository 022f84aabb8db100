/*
 * Starts the tutorial level until the saved progress marks it as passed, and from then on starts
 * the main menu level.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseLanguageHUDController : HUDController {
	[SerializeField] private LevelConfig _mainMenuLevelConfig;

	[SerializeField] private LevelConfig _tutorialConfig;

	public void LoadMainMenu() {
		StartLevelEvent(GameProgress.Data.TutorialPassed ? _mainMenuLevelConfig : _tutorialConfig);
	}
}
