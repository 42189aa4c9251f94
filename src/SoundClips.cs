/*
 * Holds clip references assigned in the scene and publishes itself as the static Instance in
 * Awake, so other scripts reach every clip through SoundClips.Instance; it plays nothing itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton holding the game's sound clips, filled in the scene. The lists are picked from
/// at random; DeathScreamVoices needs at least four clips, the others at least one.
/// </summary>
public class SoundClips : MonoBehaviour {

    /// <summary>
    /// Set in Awake and never cleared, so it is null until then, and if two of these components
    /// exist the last one to wake wins.
    /// </summary>
    public static SoundClips Instance;

    // Bugle calls
    public AudioClip BugleAttention;
    public AudioClip BugleByLeftWheel;
    public AudioClip BugleByRightWheel;
    public AudioClip BugleCeaseFiring;
    public AudioClip BugleChargeShort;
    public AudioClip BugleHalt;
    public AudioClip BugleInRetreat;
    public AudioClip BugleRetreat;
    public AudioClip BugleTheRecall;
    public AudioClip DrumsMarch;

    // Weapons
    public AudioClip CannonFire;
    public AudioClip CannonShellExplosion;
    public AudioClip MusketReload;
    public AudioClip MusketSpringfieldFire;
    public AudioClip SaberDraw;
    public AudioClip SaberFleshHit;
    public AudioClip SaberFleshHitAlt;
    public AudioClip SaberSheath;
    public AudioClip SaberSwing;
    public AudioClip SaberSwingAlt;

    // Voices
    public AudioClip ChargeThemBoysChargeThem;
    public AudioClip FollowMe;
    public AudioClip Go;
    public AudioClip GoGoGo;
    public AudioClip HeyFollowMe;
    public AudioClip LetsGo;
    public AudioClip NoProblem;
    public AudioClip Ok;
    public AudioClip RebelYell1;
    public AudioClip RebelYell2;
    public AudioClip RebelYell3;
    public AudioClip TheyAreEveryWhere;
    public AudioClip ThisWayFollowMe;
    public AudioClip WatchOurFlanks;
    public AudioClip YesSir;
    /// <summary>
    /// Starts as an empty list rather than null, so code reading it before the scene fills it sees
    /// zero clips.
    /// </summary>
    public List<AudioClip> DeathScreamVoices = new List<AudioClip>();
    public List<AudioClip> WoundedAndDeathVoices = new List<AudioClip>();
    public List<AudioClip> PlayerWoundedSounds = new List<AudioClip>();
    public List<AudioClip> PlayerDeathSounds = new List<AudioClip>();

    /// <summary>
    /// Unity runs Awake before any Start in the scene, so scripts reading Instance in Start find it
    /// set; from another script's Awake the order is not guaranteed.
    /// </summary>
    void Awake () {
        Instance = this;
    }
}
