/*
 * Fires the player's revolver and runs its reload and effects on Invoke timers. FireRevolver
 * spawns a bullet only when ReadyToFire is true and restarts the muzzle effects. It then clears
 * ReadyToFire and calls RevolverReload, whose one-second timer sets it back and re-shows the fire
 * button, so at most one shot leaves per second. Update ties the idle animation speed to walking
 * speed while not aiming.
 */
using UnityEngine;
using System.Collections;

public class RevolverToolControl : MonoBehaviour {

    public static RevolverToolControl Instance;

    public Animator RevolverAnimator;

    public GameObject BulletPrefab;
    private GameObject Bullet;

    public GameObject RevolverSmokeParticles;
    public GameObject RevolverSmokeLingerParticles;
    public GameObject RevolverFireParticles;


    public bool ReadyToFire;


    public void FireRevolver ( ) {
        // The sound plays on every call, even when nothing is fired.
        PlayerMotor.Instance.MusketAudioSource.PlayOneShot (SoundClips.Instance.MusketSpringfieldFire);
        if (ReadyToFire) {
            // The bullet starts 1 unit ahead and 0.08 below, pushed by a force of 850 along its
            // forward axis; its layer then depends on the player's faction.
            Bullet = Instantiate (BulletPrefab, transform.position + transform.forward * 1f  - transform.up * 0.08f, transform.rotation);
            Bullet.GetComponent<Rigidbody> ().AddForce (Bullet.transform.forward * 850f);
            Bullet.GetComponent<MusketProjectile> ().ShotByPlayer = true;
            if (!GameManager.Instance.UnionFaction) {
                Bullet.layer = 17;
            } else {
                Bullet.layer = 18;
            }
            // Switching the effects off before on restarts any still running from an earlier shot.
            RevolverSmokeParticles.SetActive (false);
            RevolverSmokeLingerParticles.SetActive (false);
            RevolverFireParticles.SetActive (false);
            RevolverSmokeParticles.SetActive (true);
            RevolverSmokeLingerParticles.SetActive (true);
            RevolverFireParticles.SetActive (true);
            // The flash ends at 0.8 s, the lingering smoke at 5 s, and the reload button returns
            // at 1 s.
            Invoke ("InvokeRevolverFireParticlesOff", 0.8f);
            Invoke ("InvokeRevolverSmokeLingerParticlesOff", 5f);
            Invoke ("ReloadButtonEnable", 1f);
            ReadyToFire = false;
            RevolverReload ();
        }
    }

    void ReloadButtonEnable () {
        GameMainUI.Instance.MusketReloadButton.gameObject.SetActive (true);
    }

    void RevolverNextRoundReady () {
        
    }
    public void RevolverReload () {
        PlayerMotor.Instance.ReloadingRevolver = true;
        Invoke ("RevolverReloadTimer", 1f);
    }
    
    void RevolverReloadTimer () {
        PlayerMotor.Instance.ReloadingRevolver = false;
        GameMainUI.Instance.RevolverFireButton.gameObject.SetActive (true);
        ReadyToFire = true;
    }



    public void ReloadAllShots () {
        
    }

    void InvokeRevolverFireParticlesOff () {
        RevolverFireParticles.SetActive (false);
    }

    void InvokeRevolverSmokeLingerParticlesOff () {
        RevolverSmokeLingerParticles.SetActive (false);
    }



    IEnumerator ReloadSkillGainTimer () {
        while (true) {
            yield return new WaitForSeconds (1f);
            // With SkillGainFraction 0.5 the chance is 0.1 each second; the loop runs until the
            // coroutine is stopped.
            if (Random.value < SkillManager.Instance.SkillGainFraction*0.2f) {
                SkillManager.Instance.Reload += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText ("Reload skill+");
            }
        }
    }



    void Awake () {
        Instance = this;

        // The revolver starts loaded, so the first shot needs no reload.
        ReadyToFire = true;
    }


    void Start () {
        
    }


    void Update () { //pistol idle animation slow
        if (!PlayerMotor.Instance.Aiming) {
            // Speed 1 gives 0.2, which is clamped up to 0.4; speed 10 gives 2. While aiming, the
            // last value is kept.
            RevolverAnimator.SetFloat ("WalkSpeed", Mathf.Clamp (PlayerMotor.Instance.Speed * 0.2f, 0.4f, 10f));
        }
    }
}
