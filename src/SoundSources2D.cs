using UnityEngine;

/// <summary>
/// Scene singleton playing non-positional sounds: UI and voice sounds on one source, bugle calls
/// and the player's own wounded and death sounds on the other.
/// </summary>
public class SoundSources2D : MonoBehaviour {

    public static SoundSources2D Instance;

    public AudioSource MainAudioSource;
    public AudioSource BugleAudioSource;

    public void PlaySound (AudioClip clip, float volume, float pitch) {
        MainAudioSource.pitch = pitch;
        MainAudioSource.PlayOneShot(clip, volume);
    }

    public void PlayBugleSound (AudioClip clip, float volume = 1f, float pitch = 1f) {
        BugleAudioSource.pitch = pitch;
        BugleAudioSource.PlayOneShot(clip, volume);
    }

    void Awake () {
        Instance = this;
    }
}
