/*
 * Exposes a footsteps audio source through a static Instance set in Awake.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public static SoundManager Instance;
    public AudioSource FootStepsSource;

    void Awake()
    { Instance = this; }
    void Start() { }
}
