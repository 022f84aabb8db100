using UnityEngine;

/// <summary>
/// The scene's music; the controllers start it through Init.
/// </summary>
public class PlaySoundtrack : MonoBehaviour
{
    [SerializeField] private AudioClip _soundtrack;

    public void Init()
    {
        SoundManager.Play(_soundtrack);
    }
}
