/*
 * Holds audio clips for the music themes and a group of ground-breaking sounds.
 */
using UnityEngine;


public class SoundConfig : ScriptableObject {
    public AudioClip SummerThemeBoss;
    public AudioClip SummerThemeOne;
    public AudioClip WinterThemeOne;
    public AudioClip MainMenuTheme;
    public AudioClip ChooseLevelWinter;

    public AudioClip[] BreakGroundGroup;
}
