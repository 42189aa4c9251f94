/*
 * Charges and plays the player's saber attacks. Pressing resets StrikingForce to 0.5 and randomly
 * raises the blade one of two ways. Update grows the force while the button is held. Releasing
 * switches on the damage collider for one second and plays the strike matching the raised pose,
 * with the force as animation speed.
 */
using UnityEngine;

public class SaberToolControl : MonoBehaviour {

	public static SaberToolControl Instance;

	public Animator SaberAnimator;

	bool SaberButtonIsDown;
	public float StrikingForce;
	public GameObject SaberDmgCol;

	public void SaberButtonDownClick () {
		StrikingForce = 0.5f;
		SaberButtonIsDown = true;
		if (Random.value > 0.5) {
			AttackRaise ();
		} else {
			AttackRaiseAlt ();
		}
	}

	public void SaberButtonUpClick () {
		SaberDmgCol.SetActive (true);
		// A new strike gets its whole second, whatever an earlier one left pending.
		CancelInvoke ("DmgColOff");
		Invoke ("DmgColOff", 1f);
		Debug.Log ("StrikingForce :" + StrikingForce);
		SaberButtonIsDown = false;
		SaberAnimator.SetFloat ("AttackSpeed", StrikingForce);
		// If AttackRaise is still true, the first raise was chosen; otherwise the alternate strike
		// follows.
		if (SaberAnimator.GetBool ("AttackRaise")) {
			AttackStrike ();
		} else {
			AttackStrikeAlt ();
		}
	}

	void DmgColOff () {
		SaberDmgCol.SetActive (false);
	}

	public void AttackRaise () {
		SaberAnimator.SetBool ("AttackRaise", true);
	}

	public void AttackRaiseAlt () {
		SaberAnimator.SetBool ("AttackRaiseAlt", true);
	}

	public void AttackStrike () {
		SaberAnimator.SetBool ("AttackStrike", true);
		SaberAnimator.SetBool ("AttackRaise", false);
		Invoke ("ResetAttackStrike", 0.5f);
	}

	public void AttackStrikeAlt () {
		SaberAnimator.SetBool ("AttackStrikeAlt", true);
		SaberAnimator.SetBool ("AttackRaiseAlt", false);
		Invoke ("ResetAttackStrikeAlt", 0.5f);
	}

	/// <summary>
	/// Parry has no timed reset; ResetParry must be called to clear it.
	/// </summary>
	public void Parry () {
		SaberAnimator.SetBool ("Parry", true);
	}

	public void CommandCharge () {
		SaberAnimator.SetBool ("CommandCharge", true);
		Invoke ("ResetCommandCharge", 1f);
	}

	void ResetAttackStrike () {
		SaberAnimator.SetBool ("AttackStrike", false);
	}
	void ResetAttackStrikeAlt () {
		SaberAnimator.SetBool ("AttackStrikeAlt", false);
	}
	public void ResetParry () {
		SaberAnimator.SetBool ("Parry", false);
	}

	public void ResetCommandCharge () {
		SaberAnimator.SetBool ("CommandCharge", false);
	}

	void Awake () {
		Instance = this;
	}

	void Start () {
	
	}



	void Update () {
		if (SaberButtonIsDown) {
			// The force reaches its 1.5 cap after one second held; a 0.4 s hold gives 0.9, which
			// deals 63 damage in SaberDmgCol.
			StrikingForce += Time.deltaTime;
			StrikingForce = Mathf.Clamp (StrikingForce, 0.5f, 1.5f);
		}
	}
}
