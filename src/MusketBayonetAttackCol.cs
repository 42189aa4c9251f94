/*
 * Handles a bayonet hit. When this trigger touches a soldier tagged SoldierS or SoldierN, the
 * soldier loses 100 health and a wounded or killed message is shown. On a kill it runs the
 * soldier's death and blood effect, and it credits the player with a kill or a friendly kill
 * depending on GameManager.Instance.UnionFaction. One second later a delayed SkillGain or
 * NegativeSkillGain adjusts the SkillManager skills. Both tag branches end with a flesh-hit sound
 * and a voice line played from the struck soldier.
 */
using UnityEngine;

public class MusketBayonetAttackCol : MonoBehaviour
{
  /// <summary>
  /// Overwritten with the struck soldier's motor on each hit, before anything in the same hit reads
  /// it.
  /// </summary>
  public SoldierMotor FromSoldierMotor;

  void OnTriggerEnter (Collider target)
  {
    if (target.tag == "SoldierS") { 
      FromSoldierMotor = target.GetComponent<SoldierMotor> ();

      // Each hit removes a flat 100. A soldier at 150 health is wounded down to 50, and the next
      // hit kills at -50.
      target.GetComponent<HumanStats> ().Health -= 100;

      if (target.GetComponent<HumanStats> ().Health > 0) {
        QuickTextUI.Instance.SetText ("Confederate Soldier Wounded!");
      } else {
        // The Dead check stops a body that is hit again, with health already at or below zero,
        // from dying twice or adding a second kill. The sounds below still play.
        if (!FromSoldierMotor.Dead) {
          FromSoldierMotor.SoldierDeath ();

          if (FromSoldierMotor.BloodSplatterParticles != null) {
            // The shared blood effect is moved 0.05 units ahead of this collider and turned to
            // face the same way before it is switched on.
            FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position +
            gameObject.transform.forward * 0.05f;
            FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
            FromSoldierMotor.BloodSplatterParticles.SetActive (true);
          }

          QuickTextUI.Instance.SetText ("Confederate Soldier Killed!");

          // A SoldierS kill counts as friendly when the player is not Union. The SoldierN branch
          // below mirrors this the other way round.
          if (!GameManager.Instance.UnionFaction) {  
            // Invoke finds the method by its name string after one second, so renaming SkillGain
            // or NegativeSkillGain breaks this call.
            Invoke ("NegativeSkillGain", 1);
            PlayerStats.Instance.FriendlyKills ++;
            GameManager.Instance.TotalFriendlyKills ++;
          } else {
            Invoke ("SkillGain", 1);
            PlayerStats.Instance.Kills ++;
            PlayerStats.Instance.KillStreak ++;
            GameManager.Instance.TotalKills ++;
          }
        }
      }

      SoundSources2D.Instance.PlaySound (SoundClips.Instance.SaberFleshHitAlt, 0.8f, Random.Range(0.95f, 1.5f));
      // About 80% of hits play a random wounded or death voice. The rest pick from the first three
      // death screams, so DeathScreamVoices needs at least three clips and WoundedAndDeathVoices
      // at least one.
      if (Random.value > 0.2) {
        int choice = Random.Range (0, SoundClips.Instance.WoundedAndDeathVoices.Count);
        FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.WoundedAndDeathVoices [choice]); 
      } else {
        FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.DeathScreamVoices [Random.Range(0, 3)]); 
      }
    }
    else if (target.tag == "SoldierN") {                    
      FromSoldierMotor = target.GetComponent<SoldierMotor> ();

      target.GetComponent<HumanStats> ().Health -= 100;

      if (target.GetComponent<HumanStats> ().Health > 0) {
        QuickTextUI.Instance.SetText ("Union Soldier Wounded!");
      } else {
        if (!FromSoldierMotor.Dead) {
          FromSoldierMotor.SoldierDeath ();

          if (FromSoldierMotor.BloodSplatterParticles != null) {
            FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position +
            gameObject.transform.forward * 0.05f;
            FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
            FromSoldierMotor.BloodSplatterParticles.SetActive (true);
          }

          QuickTextUI.Instance.SetText ("Union Soldier Killed!");

          if (!GameManager.Instance.UnionFaction) {  
            Invoke ("SkillGain", 1);
            PlayerStats.Instance.Kills ++;
            PlayerStats.Instance.KillStreak ++;
            GameManager.Instance.TotalKills ++;
          } else {
            Invoke ("NegativeSkillGain", 1);
            PlayerStats.Instance.FriendlyKills ++;
            GameManager.Instance.TotalFriendlyKills ++;
          }
        }
      }

      SoundSources2D.Instance.PlaySound (SoundClips.Instance.SaberFleshHitAlt, 0.8f, Random.Range(0.95f, 1.5f));
      if (Random.value > 0.2) {
        int choice = Random.Range (0, SoundClips.Instance.WoundedAndDeathVoices.Count);
        FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.WoundedAndDeathVoices [choice]); 
      } else {
        FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.DeathScreamVoices [Random.Range(0, 3)]); 
      }
    }
  }

  /// <summary>
  /// Adds 10 XP, then raises one skill. The two Random.value draws are independent. With a
  /// SkillGainFraction of 0.1, Musket rises with chance 0.15, Patriotism with 0.85 × 0.3 ≈ 0.26,
  /// and Reputation otherwise, about 0.60.
  /// </summary>
  void SkillGain () {
    SkillManager.Instance.Xp += 10;

    if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f) {
      SkillManager.Instance.Musket += SkillManager.Instance.SkillGain;
      QuickTextUI.Instance.SetText ("Musket skill+");
    } else if (Random.value < SkillManager.Instance.SkillGainFraction * 3) {
      SkillManager.Instance.Patriotism += SkillManager.Instance.SkillGain;
      QuickTextUI.Instance.SetText ("Patriotism skill+");
    } else {
      SkillManager.Instance.Reputation += SkillManager.Instance.SkillGain;
      QuickTextUI.Instance.SetText ("Reputation+");
    }
  }

  /// <summary>
  /// May change nothing. With a SkillGainFraction of 0.1, Reputation falls with chance 0.15 and
  /// Patriotism with 0.85 × 0.15 ≈ 0.13, so about 0.72 of friendly kills cost no skill.
  /// </summary>
  void NegativeSkillGain(){
    if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f) {
      SkillManager.Instance.Reputation -= SkillManager.Instance.SkillGain;
      QuickTextUI.Instance.SetText ("Reputaion-");
    } else if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f) {
      SkillManager.Instance.Patriotism -= SkillManager.Instance.SkillGain;
      QuickTextUI.Instance.SetText ("Patriotism-");
    }
  }

  void Start ()
  {
  }
}
