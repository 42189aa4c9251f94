/*
 * A musket ball that kills NPC soldiers and cavalry outright, hurts the player and horses, and
 * scores training targets. On an NPC hit it calls SoldierDeath, places that motor's blood
 * particles at the impact and updates player stats and skills when ShotByPlayer is set, or command
 * skill when ShotBySoldierUnderCommand is set. It then plays a voice, hides itself and is
 * destroyed 0.2 s later. Any other collision destroys it at once, and Start schedules a 6 s
 * self-destruct for shots that hit nothing. The shooter sets the flags after Instantiate, and the
 * motor fields are filled from whatever the ball hits.
 */
using UnityEngine;

public class MusketProjectile : MonoBehaviour
{
    /// <summary>
    /// Gates the kill messages, kill counters, faction skill changes and target-range scoring.
    /// </summary>
    public bool ShotByPlayer;
    /// <summary>
    /// This is checked only when ShotByPlayer is false. Then any NPC kill grants the command skill
    /// gain, whichever side was hit.
    /// </summary>
    public bool ShotBySoldierUnderCommand;
    /// <summary>
    /// Filled from the soldier the ball hits; the voice step reads it afterwards.
    /// </summary>
    public SoldierMotor FromSoldierMotor;
    /// <summary>
    /// Filled only on a cavalry hit. The soldier branches also read it for the scream voice, though
    /// nothing in those branches sets it.
    /// </summary>
    public CavalryMotor FromCavalryMotor;
    public HorseControl FromHorseControl;
    /// <summary>
    /// Renderer, trail and rigidbody are switched off on an NPC hit, so the ball vanishes while its
    /// object lives on for 0.2 s.
    /// </summary>
    public MeshRenderer Renderer;
    public TrailRenderer TrailRenderer;
    public Rigidbody ProjectileRigidbody;

    private void Start()
    {
        // Lifetime cap: a ball that never collides is destroyed after 6 seconds.
        Invoke("SelfDestruct", 6);
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "SoldierS")
        {
            // Without a SoldierMotor the hit still counts for score and sound below, but nothing
            // dies and no blood is shown.
            if (col.gameObject.GetComponent<SoldierMotor>() != null)
            {
                FromSoldierMotor = col.gameObject.GetComponent<SoldierMotor>();
                // Any soldier hit is a kill. No health is checked or reduced, and SoldierDeath is
                // called even on a motor already marked Dead.
                FromSoldierMotor.SoldierDeath();

                if(FromSoldierMotor.BloodSplatterParticles != null)
                {
                    // The blood sits 0.05 units ahead of the ball along its forward axis and takes
                    // the ball's rotation, so it faces along the shot's path.
                    FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + gameObject.transform.forward * 0.05f;
                    FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
                    FromSoldierMotor.BloodSplatterParticles.SetActive(true);
                }
            }
            // ConfederateSoldiersKilled rises for every player kill on an S-tagged unit, friendly
            // or not.
            if (ShotByPlayer)
            {
                QuickTextUI.Instance.SetText("Confederate Soldier Killed!");
                PlayerStats.Instance.ConfederateSoldiersKilled += 1;

                // When UnionFaction is false, S-tagged units are the player's own side, so the
                // kill counts as friendly and costs musket skill. Otherwise it adds to Kills,
                // KillStreak and TotalKills.
                if (!GameManager.Instance.UnionFaction)
                {
                    SkillManager.Instance.MusketNegativeSkillGain();
                    PlayerStats.Instance.FriendlyKills += 1;
                    GameManager.Instance.TotalFriendlyKills += 1;
                }
                else
                {
                    SkillManager.Instance.MusketSkillGain();
                    PlayerStats.Instance.Kills += 1;
                    PlayerStats.Instance.KillStreak += 1;
                    GameManager.Instance.TotalKills += 1;
                }
            }
            else if (ShotBySoldierUnderCommand)
            {
                // Command kills change only the skill manager, not the PlayerStats or GameManager
                // counters.
                SkillManager.Instance.MusketCommandSKillGain();
            }
            // Voice choice uses only motors cached on this projectile. Here the wounded voice needs
            // FromSoldierMotor and the scream needs FromCavalryMotor, so some hits play no sound.
            if (Random.value > 0.3f)
            {
                // This index covers the whole WoundedAndDeathVoices list. About 70% of hits take
                // this path, since Random.value must exceed 0.3.
                int randomIndex = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                if (FromSoldierMotor != null)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomIndex]);
                }
            }
            else if (FromCavalryMotor != null)
            {
                // Range(0, 4) yields 0 to 3, one more index than the bayonet scream choice uses.
                FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 4)]);
            }
            // The ball is hidden and frozen rather than destroyed at once. Sleep stops the
            // rigidbody moving until something wakes it, and SelfDestruct follows 0.2 s later.
            Renderer.enabled = false;
            TrailRenderer.enabled = false;
            ProjectileRigidbody.Sleep();
            Invoke("SelfDestruct", 0.2f);
        }
        else if(col.gameObject.tag == "CavalryS")
        {
            if (col.gameObject.GetComponent<CavalryMotor>() != null)
            {
                // This mirrors the soldier branch with a CavalryMotor, so both voice choices can
                // play here.
                FromCavalryMotor = col.gameObject.GetComponent<CavalryMotor>();
                FromCavalryMotor.SoldierDeath();

                if (FromCavalryMotor.BloodSplatterParticles != null)
                {
                    FromCavalryMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + gameObject.transform.forward * 0.05f;
                    FromCavalryMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
                    FromCavalryMotor.BloodSplatterParticles.SetActive(true);
                }
            }
            if (ShotByPlayer)
            {
                QuickTextUI.Instance.SetText("Confederate Cavalry Killed!");
                PlayerStats.Instance.ConfederateSoldiersKilled += 1;

                // Same faction rule as for S-tagged soldiers: with UnionFaction false, this
                // cavalry kill is friendly.
                if (!GameManager.Instance.UnionFaction)
                {
                    SkillManager.Instance.MusketNegativeSkillGain();
                    PlayerStats.Instance.FriendlyKills += 1;
                    GameManager.Instance.TotalFriendlyKills += 1;
                }
                else
                {
                    SkillManager.Instance.MusketSkillGain();
                    PlayerStats.Instance.Kills += 1;
                    PlayerStats.Instance.KillStreak += 1;
                    GameManager.Instance.TotalKills += 1;
                }
            }
            else if (ShotBySoldierUnderCommand)
            {
                SkillManager.Instance.MusketCommandSKillGain();
            }
            if (Random.value > 0.3f)
            {
                int randomIndex = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                if (FromCavalryMotor != null)
                {
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomIndex]);
                }
            }
            else if (FromCavalryMotor != null)
            {
                FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 4)]);
            }
            Renderer.enabled = false;
            TrailRenderer.enabled = false;
            ProjectileRigidbody.Sleep();
            Invoke("SelfDestruct", 0.2f);
        }
        else if (col.gameObject.tag == "SoldierN")
        {
            if (col.gameObject.GetComponent<SoldierMotor>() != null)
            {
                FromSoldierMotor = col.gameObject.GetComponent<SoldierMotor>();
                FromSoldierMotor.SoldierDeath();

                if (FromSoldierMotor.BloodSplatterParticles != null)
                {
                    FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + gameObject.transform.forward * 0.05f;
                    FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
                    FromSoldierMotor.BloodSplatterParticles.SetActive(true);
                }
            }
            if (ShotByPlayer)
            {
                QuickTextUI.Instance.SetText("Union Soldier Killed!");
                PlayerStats.Instance.UnionSoldiersKilled += 1;

                // N-tagged units are friendly when UnionFaction is true, the mirror of the
                // S-tagged rule. UnionSoldiersKilled rises either way.
                if (GameManager.Instance.UnionFaction)
                {
                    SkillManager.Instance.MusketNegativeSkillGain();
                    PlayerStats.Instance.FriendlyKills += 1;
                    GameManager.Instance.TotalFriendlyKills += 1;
                }
                else
                {
                    SkillManager.Instance.MusketSkillGain();
                    PlayerStats.Instance.Kills += 1;
                    PlayerStats.Instance.KillStreak += 1;
                    GameManager.Instance.TotalKills += 1;
                }
            }
            else if(ShotBySoldierUnderCommand)
            {
                SkillManager.Instance.MusketCommandSKillGain();
            }
            // As in the S-tagged soldier branch, the scream plays only when FromCavalryMotor holds
            // a motor.
            if (Random.value > 0.3f)
            {
                int randomIndex = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                if (FromSoldierMotor != null)
                {
                    FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomIndex]);
                }
            }
            else if (FromCavalryMotor != null)
            {
                FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 4)]);
            }
            Renderer.enabled = false;
            TrailRenderer.enabled = false;
            ProjectileRigidbody.Sleep();
            Invoke("SelfDestruct", 0.2f);
        }
        else if (col.gameObject.tag == "CavalryN")
        {
            if (col.gameObject.GetComponent<CavalryMotor>() != null)
            {
                FromCavalryMotor = col.gameObject.GetComponent<CavalryMotor>();
                FromCavalryMotor.SoldierDeath();

                if (FromCavalryMotor.BloodSplatterParticles != null)
                {
                    // transform here is the same Transform that gameObject.transform names in the
                    // other branches.
                    FromCavalryMotor.BloodSplatterParticles.transform.position = transform.position + transform.forward * 0.05f;
                    FromCavalryMotor.BloodSplatterParticles.transform.rotation = transform.rotation;
                    FromCavalryMotor.BloodSplatterParticles.SetActive(true);
                }
            }
            if (ShotByPlayer)
            {
                QuickTextUI.Instance.SetText("Union Cavalry Killed!");
                PlayerStats.Instance.UnionSoldiersKilled += 1;

                if(GameManager.Instance.UnionFaction)
                {
                    SkillManager.Instance.MusketNegativeSkillGain();
                    PlayerStats.Instance.FriendlyKills += 1;
                    GameManager.Instance.TotalFriendlyKills += 1;
                }
                else
                {
                    SkillManager.Instance.MusketSkillGain();
                    PlayerStats.Instance.Kills += 1;
                    PlayerStats.Instance.KillStreak += 1;
                    GameManager.Instance.TotalKills += 1;
                }
            }
            else if (ShotBySoldierUnderCommand)
            {
                SkillManager.Instance.MusketCommandSKillGain();
            }
            if (Random.value > 0.3f)
            {
                int randomIndex = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                if (FromCavalryMotor != null)
                {
                    FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomIndex]);
                }
            }
            else if (FromCavalryMotor != null)
            {
                FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 4)]);
            }
            Renderer.enabled = false;
            TrailRenderer.enabled = false;
            ProjectileRigidbody.Sleep();
            Invoke("SelfDestruct", 0.2f);
        }
        else if(col.gameObject.tag == "Player")
        {
            // The player loses 25 per ball, so from 100 health the fourth ball takes health to 0
            // and plays the death sound.
            PlayerStats.Instance.Health -= 25;
            PlayerStats.Instance.HealthUpdate();
            GameMainUI.Instance.HealthUpdate();
            if(PlayerStats.Instance.Health>0)
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerWoundedSounds[Random.Range(0, SoundClips.Instance.PlayerWoundedSounds.Count)]);
            }
            else
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerDeathSounds[Random.Range(0, SoundClips.Instance.PlayerDeathSounds.Count)]);
            }
            // The ball is destroyed at once, with no hide-and-delay step.
            SelfDestruct();
        }
        else if (col.gameObject.tag == "Horse")
        {
            // The HorseControl is looked for on the hit object first, then up its parent chain, so
            // a ball striking a child collider of a horse still finds it.
            if (col.gameObject.GetComponent<HorseControl>() != null)
            {
                FromHorseControl = col.gameObject.GetComponent<HorseControl>();
                // Horses take 50 per hit, and HorseDeath runs only when health reaches zero or
                // below.
                col.gameObject.GetComponent<HorseControl>().Health -= 50;

                if (col.gameObject.GetComponent<HorseControl>().Health <= 0)
                {
                    col.gameObject.GetComponent<HorseControl>().HorseDeath();
                }
                
            }
            else if (col.gameObject.GetComponentInParent<HorseControl>() != null)
            {
                FromHorseControl = col.gameObject.GetComponentInParent<HorseControl>();
                col.gameObject.GetComponentInParent<HorseControl>().Health -= 50;

                if (col.gameObject.GetComponentInParent<HorseControl>().Health <= 0)
                {
                    col.gameObject.GetComponentInParent<HorseControl>().HorseDeath();
                }
            }

            // FromHorseControl is read whichever lookup filled it, so one of the two must have
            // found a HorseControl.
            if (FromHorseControl.BloodSplatterParticles != null)
            {
                FromHorseControl.BloodSplatterParticles.transform.position = transform.position + transform.forward * 0.05f;
                FromHorseControl.BloodSplatterParticles.transform.rotation = transform.rotation;
                FromHorseControl.BloodSplatterParticles.SetActive(true);
            }
            SelfDestruct();
        }
        else if (col.gameObject.tag == "TargetDummy")
        {
            // GetComponentInChildren searches the dummy and its children and plays the first
            // ParticleSystem found, whoever fired.
            col.gameObject.GetComponentInChildren<ParticleSystem>().Play();
            if (ShotByPlayer)
            {
                QuickTextUI.Instance.SetText("Target Hit");
                // Progress is checked after each counted hit, so the increment must come first.
                BootCampManager.Instance.ShootingRangeTargetsHit++;
                BootCampManager.Instance.CheckBootCampProgress();
            }
            SelfDestruct();
        }
        else
        {
            // Objects with any other tag end the ball at once, with no effects.
            SelfDestruct();
        }
    }
    /// <summary>
    /// Called through Invoke from Start and the NPC branches, and directly from the others. Destroy
    /// removes the whole ball object at the end of the frame.
    /// </summary>
    void SelfDestruct()
    {
        Destroy(gameObject);
    }
}
