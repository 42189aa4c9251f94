/*
 * Drives the player's musket. FireMusket spawns a ball only when ReadyToFire is set, then clears
 * the flag. MusketReload runs a 5 to 6 second reload that ends in MusketReloadTimer, which sets
 * ReadyToFire again and re-enables the fire button. The melee and bayonet calls switch their
 * collider objects on briefly, and Update scales the walk animation by player speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusketToolControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one kept.
    /// </summary>
    public static MusketToolControl Instance;
    public Animator MusketAnimator;
    public Animator RamRodAnimator;

    public GameObject BulletPrefab;
    private GameObject Bullet;

    public GameObject MusketSmokeParticles;
    public GameObject MusketSmokeLingerParticles;
    public GameObject MusketFireParticles;

    public bool ReadyToFire;

    public GameObject MusketMeleeAttackCol;
    public GameObject MusketBayonetAttackCol;

    public GameObject RamRod;

    private void Awake()
    {
        Instance = this;
        ReadyToFire = true;
    }

    public void FireMusket()
    {
        if (ReadyToFire)
        {
            PlayerMotor.Instance.MusketAudioSource.PlayOneShot(SoundClips.Instance.MusketSpringfieldFire);

            // The ball spawns 2 units ahead of the musket and is pushed with 1000 along its
            // forward axis. ShotByPlayer must be set here so the ball scores for the player.
            Bullet = Instantiate(BulletPrefab, transform.position + transform.forward * 2, transform.rotation);
            Bullet.GetComponent<Rigidbody>().AddForce(Bullet.transform.forward * 1000f);
            Bullet.GetComponent<MusketProjectile>().ShotByPlayer = true;
            if (!GameManager.Instance.UnionFaction)
            {
                Bullet.layer = 17;
            }
            else
            {
                Bullet.layer = 18;
            }

            MusketSmokeParticles.SetActive(true);
            MusketSmokeLingerParticles.SetActive(true);
            MusketFireParticles.SetActive(true);
            // The fire flash goes after 1 s and the lingering smoke after 5 s; the reload button
            // appears after 1 s.
            Invoke("InvokeMusketFireParticlesOff", 1f);
            Invoke("InvokeMusketSmokeLingerParticlesOff", 5f);
            Invoke("ReloadButtonEnable", 1f);
            // The flag stays false through the reload, and only MusketReloadTimer sets it back.
            ReadyToFire = false;
        }
    }

    void ReloadButtonEnable()
    {
        GameMainUI.Instance.MusketReloadButton.gameObject.SetActive(true);
    }

    public void MusketReload()
    {
        PlayerMotor.Instance.ReloadingMusket = true;

        // This is the float overload, since 6f is a float, so any time from 5 to 6 seconds.
        // ReloadSpeed is its inverse: 5 s gives 0.2, so a longer reload gives a slower
        // ReloadSpeed.
        float timer = Random.Range(5, 6f);

        MusketAnimator.SetFloat("ReloadSpeed", 1 / timer);
        RamRodAnimator.SetFloat("ReloadSpeed", 1 / timer);

        Invoke("MusketReloadTimer", timer);
        // The reload skill gains while reloading; MusketReloadTimer stops it.
        StartCoroutine("ReloadSkillGainTimer");
    }

    void MusketReloadTimer()
    {
        PlayerMotor.Instance.ReloadingMusket = false;
        GameMainUI.Instance.MusketFireButton.gameObject.SetActive(true);
        Instance.ReadyToFire = true;
        // Stopping by string stops only coroutines started by that same string, which is how
        // MusketReload starts it.
        StopCoroutine("ReloadSkillGainTimer");
    }

    void InvokeMusketFireParticlesOff()
    {
        MusketFireParticles.SetActive(false);
    }

    void InvokeMusketSmokeLingerParticlesOff()
    {
        MusketSmokeLingerParticles.SetActive(false);
    }

    public void MusketMeleeAttack()
    {
        MusketMeleeAttackCol.SetActive(true);
        // The melee collider stays live for 0.5 s, the bayonet one below for 0.8 s.
        Invoke("MusketMeleeAttackColDisable", 0.5f);
    }

    void MusketMeleeAttackColDisable()
    {
        MusketMeleeAttackCol.SetActive(false);
    }

    public void MusketBayonetAttack()
    {
        MusketBayonetAttackCol.SetActive(true);
        Invoke("MusketBayonetAttackColDisable", 0.8f);
    }

    void MusketBayonetAttackColDisable()
    {
        MusketBayonetAttackCol.SetActive(false);
    }

    IEnumerator ReloadSkillGainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // The roll runs once a second. With SkillGainFraction 0.1 the chance is 0.02 per roll,
            // and at most five rolls fit in a reload, giving roughly a 10% chance of a gain.
            if(Random.value < SkillManager.Instance.SkillGainFraction * 0.2f)
            {
                SkillManager.Instance.Reload += SkillManager.Instance.SkillGain;
                QuickTextUI.Instance.SetText("Reload skill+");
            }
        }
    }

    void Start()
    {
       
    }

    void Update()
    {
        if (!PlayerMotor.Instance.Aiming)
        {
            // Walk animation speed is a fifth of player speed, kept within 0.4 to 10: speed 5
            // gives 1 and a standing player 0.4. While aiming, the last value is left in place.
            MusketAnimator.SetFloat("Speed", Mathf.Clamp(PlayerMotor.Instance.Speed * 0.2f, 0.4f, 10));
        }
    }
}
