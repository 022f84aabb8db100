using UnityEngine;

/// <summary>
/// Plays music and sound effects through one audio source that lives across scene loads.
/// </summary>
public static class SoundManager
{
    private static AudioSource _audioSource;

    public static AudioSource GetCurrentAudioSource()
    {
        if (_audioSource == null)
        {
            var go = new GameObject("SoundManager");
            Object.DontDestroyOnLoad(go);
            _audioSource = go.AddComponent<AudioSource>();
        }
        return _audioSource;
    }

    public static void Play(AudioClip clip)
    {
        var source = GetCurrentAudioSource();
        source.clip = clip;
        source.Play();
    }

    public static void PlaySFX(AudioClip clip)
    {
        GetCurrentAudioSource().PlayOneShot(clip);
    }

    /// <summary>
    /// One clip of the group, picked at random from Resources under Audio/Groups/{name}; null when
    /// the group is empty.
    /// </summary>
    public static AudioClip LoadFromGroup(string name)
    {
        var clips = Resources.LoadAll<AudioClip>("Audio/Groups/" + name);
        return clips.Length > 0 ? clips.PickRandom() : null;
    }
}
