/*
 * Handles hits from an NPC bayonet collider. OnCollisionEnter picks a branch by the hit object's
 * tag and takes health from that target: 100 from soldiers and cavalry, 40 from the player and 50
 * from horses. On a kill it calls the target's SoldierDeath or HorseDeath and plays a voice
 * through the target's audio source. The motor and stats fields are not cleared between
 * collisions, so each hit starts from whatever the previous hit cached. Every branch except the
 * player one calls StopBayonetCharge on FromSoldierAI, so that field must be assigned before any
 * such hit.
 */
using UnityEngine;
public class MusketBayonetAttackColNPC : MonoBehaviour
{
    public SoldierAI FromSoldierAI;
    /// <summary>
    /// The target fields below are overwritten on each matching hit, and otherwise keep the values
    /// from an earlier collision.
    /// </summary>
    public SoldierMotor FromSoldierMotor;
    public CavalryMotor FromCavalryMotor;
    public HumanStats FromHumanStats;
    private void OnCollisionEnter(Collision target)
    {
        // Under this tag the object may carry either a SoldierMotor or a CavalryMotor, and the
        // SoldierMotor is checked first.
        if(target.gameObject.tag == "SoldierS")
        {
            if(target.gameObject.GetComponent<SoldierMotor>() != null)
            {
                FromSoldierMotor = target.gameObject.GetComponent<SoldierMotor>();
                FromHumanStats = target.gameObject.GetComponent<HumanStats>();

                // One bayonet hit removes 100 health, so a target at 100 or less dies on the first
                // hit.
                FromHumanStats.Health -= 100;
            }
            else if(target.gameObject.GetComponent<CavalryMotor>() != null)
            {
                FromCavalryMotor = target.gameObject.GetComponent<CavalryMotor>();
                FromHumanStats = target.gameObject.GetComponent<HumanStats>();

                FromHumanStats.Health -= 100;
            }

            // The charge ends on contact whether or not the target survives or has a motor.
            FromSoldierAI.StopBayonetCharge();
            if (FromHumanStats.Health <= 0)
            {
                // The Dead check keeps a second hit on a body from calling SoldierDeath again. The
                // soldier motor is tried before the cavalry motor, using whichever cached field is
                // set.
                if (FromSoldierMotor != null && !FromSoldierMotor.Dead)
                {
                    FromSoldierMotor.SoldierDeath();
                    // Random.value above 0.2 gives about an 80% chance of a voice drawn from the
                    // whole WoundedAndDeathVoices list; the other 20% uses DeathScreamVoices.
                    if (Random.value > 0.2f)
                    {
                        int randomIndex = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                        FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomIndex]);
                    }
                    else
                    {
                        // The int overload of Random.Range excludes its upper bound, so Range(0,
                        // 3) yields index 0, 1 or 2.
                        FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
                    }
                }
                else if (FromCavalryMotor != null && !FromCavalryMotor.Dead)
                {
                    FromCavalryMotor.SoldierDeath();
                    if (Random.value > 0.2f)
                    {
                        int randomIndex = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                        FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomIndex]);
                    }
                    else
                    {
                        FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
                    }
                }
            }
        }
        else if(target.gameObject.tag == "CavalryS")
        {
            // Only a CavalryMotor is looked for under this tag, and only that motor can be killed
            // in this branch.
            if (target.gameObject.GetComponent<CavalryMotor>() != null)
            {
                FromCavalryMotor = target.gameObject.GetComponent<CavalryMotor>();
                FromHumanStats = target.gameObject.GetComponent<HumanStats>();

                FromHumanStats.Health -= 100;
            }

            FromSoldierAI.StopBayonetCharge();
            if (FromHumanStats.Health <= 0)
            {
                if (FromCavalryMotor != null && !FromCavalryMotor.Dead)
                {
                    FromCavalryMotor.SoldierDeath();
                    if (Random.value > 0.2f)
                    {
                        int randomIndex = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                        FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomIndex]);
                    }
                    else
                    {
                        FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
                    }
                }
            }
        }
        else if (target.gameObject.tag == "SoldierN")
        {
            // Same flow as the S-tagged soldier branch, except that only a SoldierMotor is looked
            // for.
            if (target.gameObject.GetComponent<SoldierMotor>() != null)
            {
                FromSoldierMotor = target.gameObject.GetComponent<SoldierMotor>();
                FromHumanStats = target.gameObject.GetComponent<HumanStats>();

                FromHumanStats.Health -= 100;
            }

            FromSoldierAI.StopBayonetCharge();
            if (FromHumanStats.Health <= 0)
            {
                if (FromSoldierMotor != null && !FromSoldierMotor.Dead)
                {
                    FromSoldierMotor.SoldierDeath();
                    if (Random.value > 0.2f)
                    {
                        int randomIndex = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                        FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomIndex]);
                    }
                    else
                    {
                        FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
                    }
                }
            }
        }
        else if (target.gameObject.tag == "CavalryN")
        {
            if (target.gameObject.GetComponent<CavalryMotor>() != null)
            {
                FromCavalryMotor = target.gameObject.GetComponent<CavalryMotor>();
                FromHumanStats = target.gameObject.GetComponent<HumanStats>();

                FromHumanStats.Health -= 100;
            }

            FromSoldierAI.StopBayonetCharge();
            if (FromHumanStats.Health <= 0)
            {
                if (FromCavalryMotor != null && !FromCavalryMotor.Dead)
                {
                    FromCavalryMotor.SoldierDeath();
                    if (Random.value > 0.2f)
                    {
                        int randomIndex = Random.Range(0, SoundClips.Instance.WoundedAndDeathVoices.Count);
                        FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WoundedAndDeathVoices[randomIndex]);
                    }
                    else
                    {
                        FromCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.DeathScreamVoices[Random.Range(0, 3)]);
                    }
                }
            }
        }
        else if (target.gameObject.tag == "Player")
        {
            // Player hit: 40 damage goes to the PlayerStats on the hit object. Both HealthUpdate
            // calls run before the sound choice reads the remaining health. This branch does not
            // call StopBayonetCharge, so the charge goes on after hitting the player.
            target.gameObject.GetComponent<PlayerStats>().Health -= 40;

            GameMainUI.Instance.HealthUpdate();
            PlayerStats.Instance.HealthUpdate();
            // Above zero plays a random wounded sound, and zero or below a random death sound,
            // both through the 2D bugle source.
            if (PlayerStats.Instance.Health > 0)
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerWoundedSounds[Random.Range(0, SoundClips.Instance.PlayerWoundedSounds.Count)]);
            }
            else
            {
                SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.PlayerDeathSounds[Random.Range(0, SoundClips.Instance.PlayerDeathSounds.Count)]);
            }
        }
        else if (target.gameObject.tag == "Horse")
        {
            if (target.gameObject.GetComponent<HorseControl>() != null)
            {
                Debug.Log("horse bayonet hit");
                // Horses take 50 per hit, so a horse with 100 health dies on the second hit.
                target.gameObject.GetComponent<HorseControl>().Health -= 50;

                if(target.gameObject.GetComponent<HorseControl>().Health <= 0)
                {
                    target.gameObject.GetComponent<HorseControl>().HorseDeath();
                }
            }

            // This runs even when the object tagged Horse has no HorseControl.
            FromSoldierAI.StopBayonetCharge();
        }
    }
}
