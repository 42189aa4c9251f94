/*
 * Applies an officer's or cavalry rider's saber hits, using whichever of FromOfficerAI and
 * FromCavalryAI is set. A soldier loses a flat 100 health only when the owner's Faction opposes
 * the tag struck: 2 hits SoldierS and 1 hits SoldierN. A soldier at zero or less health is killed
 * once. The player loses 50 health only when the owner's faction is the hostile one for the
 * player's side.
 */
using UnityEngine;

public class SaberDmgColNPC : MonoBehaviour {

	public OfficerAI FromOfficerAI;
	public CavalryAI FromCavalryAI;



	void OnCollisionEnter ( Collision col ) {
		if (col.gameObject.tag == "SoldierS") { //officer kill conf
			if ((FromOfficerAI != null && FromOfficerAI.Faction == 2) || (FromCavalryAI != null && FromCavalryAI.Faction == 2)) {
				col.gameObject.GetComponent<HumanStats>().Health -= 100;
				if (col.gameObject.GetComponent<HumanStats>().Health <= 0) {
					if (!col.gameObject.GetComponent<SoldierMotor>().Dead) {
						col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
						// A kill by a sword the player commands awards the officer saber skill
						// gain.
						if ((FromOfficerAI != null && FromOfficerAI.CommandedByPlayer) || (FromCavalryAI != null && FromCavalryAI.CommandedByPlayer)) {
							SkillManager.Instance.OfficerSaberCommandSkillGain();
						}
					}
				}
			} 
		} else if (col.gameObject.tag == "SoldierN") { //fac1
			if ((FromOfficerAI != null && FromOfficerAI.Faction == 1) || (FromCavalryAI != null && FromCavalryAI.Faction == 1)) {
				col.gameObject.GetComponent<HumanStats>().Health -= 100;
				Debug.Log ("Saber KILL");
				if (col.gameObject.GetComponent<HumanStats>().Health <= 0) {
					if (!col.gameObject.GetComponent<SoldierMotor>().Dead) {
						col.gameObject.GetComponent<SoldierMotor>().SoldierDeath();
						if ((FromOfficerAI != null && FromOfficerAI.CommandedByPlayer) || (FromCavalryAI != null && FromCavalryAI.CommandedByPlayer)) {
							SkillManager.Instance.OfficerSaberCommandSkillGain();
						} 
					}
				}
			}
		} else if (col.gameObject.tag == "Player") {
			
			if (!GameManager.Instance.UnionFaction) {
				if ((FromOfficerAI != null && FromOfficerAI.Faction == 2) || (FromCavalryAI != null && FromCavalryAI.Faction == 2)) {
					PlayerStats.Instance.Health -= 50;
					// This runs the knockdown or wounded handling for the new health before the
					// health bar refresh that follows.
					PlayerStats.Instance.HealthUpdate ();
					GameMainUI.Instance.HealthUpdate ();
				}
			} else if (GameManager.Instance.UnionFaction) {
				if ((FromOfficerAI != null && FromOfficerAI.Faction == 1) || (FromCavalryAI != null && FromCavalryAI.Faction == 1)) {
					PlayerStats.Instance.Health -= 50;
					PlayerStats.Instance.HealthUpdate ();
					GameMainUI.Instance.HealthUpdate ();
				} 
			}
		}
	}
}
