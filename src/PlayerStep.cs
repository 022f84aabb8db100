/*
 * Plays a sound from the "player_step" group each time Step is called.
 */
using UnityEngine;

public class PlayerStep : MonoBehaviour {
    public void Step() {
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("player_step"));
    }
}
