/*
 * Applies the player's saber hits to soldiers the blade collides with. Damage scales with the
 * strike force charged in SaberToolControl. Each hit plays a flesh sound and a voice on the
 * victim. A soldier at zero or less health is killed once, blood is shown, and the kill is counted
 * as friendly or enemy by the player's faction. One second later SkillGain or NegativeSkillGain
 * adjusts the player's skills.
 */
using UnityEngine;

public class SaberDmgCol : MonoBehaviour {

	public SaberToolControl FromSaberToolControl;
	public SoldierMotor FromSoldierMotor;



	void OnCollisionEnter ( Collision col ) {
		if (col.gameObject.tag == "SoldierS") { //player hits confederate
			FromSoldierMotor = col.gameObject.GetComponent<SoldierMotor> ();
			// Force 0.5 to 1.5 gives 35 to 105 damage; a full one-second charge deals 105.
			col.gameObject.GetComponent<HumanStats> ().Health -= FromSaberToolControl.StrikingForce * 70f;
			if (Random.value > 0.6f) {
				// The volume is the force clamped to 0.5–1, and the pitch is a random 0.95–1.5.
				SoundSources2D.Instance.PlaySound (SoundClips.Instance.SaberFleshHit , Mathf.Clamp (SaberToolControl.Instance.StrikingForce, 0.5f, 1f), Random.Range (0.95f, 1.5f));
			} else {
				SoundSources2D.Instance.PlaySound (SoundClips.Instance.SaberFleshHitAlt, Mathf.Clamp (SaberToolControl.Instance.StrikingForce, 0.5f, 1f), Random.Range (0.95f, 1.5f));
			}

			if (Random.value > 0.4f) {
				// WoundedAndDeathVoices needs at least one clip for this index to be valid.
				int Voice = Random.Range (0, SoundClips.Instance.WoundedAndDeathVoices.Count);
				FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.WoundedAndDeathVoices [Voice]);
			} else {
				// The integer upper bound is exclusive, so indices 0 to 3 are used and at least
				// four clips are needed.
				FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.DeathScreamVoices [Random.Range (0, 4)]);
			}

			if (col.gameObject.GetComponent<HumanStats>().Health > 0) {
				QuickTextUI.Instance.SetText ("Confederate Soldier Wounded!");
			} else {
				
				// The Dead check stops a later hit on a fallen soldier from counting the kill
				// again.
				if (!FromSoldierMotor.Dead) {
					FromSoldierMotor.SoldierDeath ();
					if (FromSoldierMotor.BloodSplatterParticles != null) {
						// The blood effect is moved 0.05 units ahead of the blade and turned to
						// match it.
						FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + gameObject.transform.forward * 0.05f;
						FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
						FromSoldierMotor.BloodSplatterParticles.SetActive (true);
					}
					QuickTextUI.Instance.SetText ("Confederate Soldier Killed!");

					// Without the Union faction this kill is friendly, so the friendly counters
					// rise and reputation or patriotism may drop.
					if (!GameManager.Instance.UnionFaction) {
						Invoke ("NegativeSkillGain", 1.0f);
						PlayerStats.Instance.FriendlyKills++;
						GameManager.Instance.TotalFriendlyKills++;
					} else {
						Invoke ("SkillGain", 1.0f);
						PlayerStats.Instance.Kills++;
						PlayerStats.Instance.KillStreak++;
						GameManager.Instance.TotalKills++;
					}

				}
			}
		} else if (col.gameObject.tag == "SoldierN") {// player hits union
			FromSoldierMotor = col.gameObject.GetComponent<SoldierMotor> ();
			col.gameObject.GetComponent<HumanStats> ().Health -= FromSaberToolControl.StrikingForce * 70f;
			if (Random.value > 0.6f) {
				// The force is scaled by 0.7 here: force 1.0 gives volume 0.7, and force 1.5 gives
				// 1.05, which is clamped to 1.
				SoundSources2D.Instance.PlaySound (SoundClips.Instance.SaberFleshHit , Mathf.Clamp (SaberToolControl.Instance.StrikingForce * 0.7f, 0.5f, 1f), Random.Range (0.95f, 1.5f));
			} else {
				SoundSources2D.Instance.PlaySound (SoundClips.Instance.SaberFleshHitAlt, Mathf.Clamp (SaberToolControl.Instance.StrikingForce * 0.7f, 0.5f, 1f), Random.Range (0.95f, 1.5f));
			}

			if (Random.value > 0.4f) {
				int Voice = Random.Range (0, SoundClips.Instance.WoundedAndDeathVoices.Count);
				FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.WoundedAndDeathVoices [Voice]);
			} else {
				FromSoldierMotor.MainAudioSource.PlayOneShot (SoundClips.Instance.DeathScreamVoices [Random.Range (0, 4)]);
			}

			if (col.gameObject.GetComponent<HumanStats>().Health > 0) {
				QuickTextUI.Instance.SetText ("Union Soldier Wounded!");
			} else {

				if (!FromSoldierMotor.Dead) {
					FromSoldierMotor.SoldierDeath (); 


					if (FromSoldierMotor.BloodSplatterParticles != null) {
						FromSoldierMotor.BloodSplatterParticles.transform.position = gameObject.transform.position + gameObject.transform.forward * 0.05f;
						FromSoldierMotor.BloodSplatterParticles.transform.rotation = gameObject.transform.rotation;
						FromSoldierMotor.BloodSplatterParticles.SetActive (true);
					}
					QuickTextUI.Instance.SetText ("Union Soldier Killed!");
					// This mirrors the other branch: for a Union player this kill is the friendly
					// one.
					if (GameManager.Instance.UnionFaction) {
						Invoke ("NegativeSkillGain", 1.0f);
						PlayerStats.Instance.FriendlyKills++;
						GameManager.Instance.TotalFriendlyKills++;
					} else {
						Invoke ("SkillGain", 1.0f);
						PlayerStats.Instance.Kills++;
						PlayerStats.Instance.KillStreak++;
						GameManager.Instance.TotalKills++;
					}
				}
			}
		}
	}


	void SkillGain () {
		// Xp grows by 10 on every enemy kill, then one skill rises. With SkillGainFraction 0.1,
		// Saber rises 15% of the time, Patriotism 0.85 × 0.3 = 25.5%, and Reputation the remaining
		// 59.5%.
		SkillManager.Instance.Xp += 10;
		if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f) {
			SkillManager.Instance.Saber += SkillManager.Instance.SkillGain;
			QuickTextUI.Instance.SetText ("Saber skill+");
		} else if (Random.value < SkillManager.Instance.SkillGainFraction*3f){
			SkillManager.Instance.Patriotism += SkillManager.Instance.SkillGain;
			QuickTextUI.Instance.SetText ("Patriotism skill+");
		} else {
			SkillManager.Instance.Reputation += SkillManager.Instance.SkillGain;
			QuickTextUI.Instance.SetText ("Reputation+");
		}
	}

	void NegativeSkillGain () {
		// Each branch rolls anew. With SkillGainFraction 0.1, reputation drops 15% of the time,
		// patriotism 12.75%, and 72.25% of friendly kills change nothing.
		if (Random.value < SkillManager.Instance.SkillGainFraction * 1.5f) {
			SkillManager.Instance.Reputation -= SkillManager.Instance.SkillGain;
			QuickTextUI.Instance.SetText ("Reputaion-");
		} else if (Random.value < SkillManager.Instance.SkillGainFraction*1.5f){
			SkillManager.Instance.Patriotism -= SkillManager.Instance.SkillGain;
			QuickTextUI.Instance.SetText ("Patriotism-");
		}
	}


	void Start () {
	
	}
}
