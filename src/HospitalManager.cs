/*
 * Handles the player's return after going down. PlayerSentToHospital schedules
 * MovePlayerToHospital five seconds later. That method updates death stats and moves the player to
 * their faction's field hospital for the active sector unless a revive applies. It then saves,
 * resets the fade, splatter and physics, and starts timed healing. Every later step runs through
 * Invoke, so the messages, the fade-off and the heals all hang off that one call.
 */
using System.Collections.Generic;
using UnityEngine;

public class HospitalManager : MonoBehaviour
{
	public static HospitalManager Instance;

	public List<GameObject> ConfederateFieldHospitals = new List<GameObject>();
	public List<GameObject> UnionFieldHospitals = new List<GameObject>();
	
	public void PlayerSentToHospital()
	{
		// Invoke looks the method up by its name string, so renaming MovePlayerToHospital breaks
		// this call without a compile error.
		Invoke("MovePlayerToHospital", 5.0f);
	}

	private void MovePlayerToHospital()
	{
		// Set player stats
		PlayerStats.Instance.Deaths += 1;
		GameManager.Instance.TotalDeaths += 1;
		if (PlayerStats.Instance.KillStreak > GameManager.Instance.TopKillStreak)
			GameManager.Instance.TopKillStreak = PlayerStats.Instance.KillStreak;

		// Stop regeneration
		CancelInvoke("Heal");
		CancelInvoke("HealthRecoveryOff");

		// Move to field hospital if more lives left
		if (!PlayerStats.Instance.PlayerRevive)
		{
			if (!GameManager.Instance.UnionFaction)
			{
				// Sectors count from 1 while the lists index from 0, so sector 1 uses entry 0.
				// With a revive, the position is left unchanged.
				PlayerMotor.Instance.transform.position = ConfederateFieldHospitals[WarManager.Instance.ActiveSector-1].transform.position;
			}
			else
			{
				PlayerMotor.Instance.transform.position = UnionFieldHospitals[WarManager.Instance.ActiveSector-1].transform.position;
			}
		}

		// Start game after hospital
		SaveManager.Instance.SaveGame();
		SaveManager.Instance.SaveToDisk();

		// Turn off screenflash
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().FadeToBlack = false;
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().Reset();
		GameMainUI.Instance.FadeToBlack.SetActive(true);

		// Diable red damage splatter
		GameMainUI.Instance.RedDmgSplatter.SetActive(false);

		// Hospital Pass Text		
		if (!PlayerStats.Instance.PlayerRevive)
		{
			// Both branches show the same first headline; only the follow-up text three seconds
			// later differs.
			QuickTextUI.Instance.SetHeadlineText("You survived!");
			Invoke("DelayedHospitalText", 3.0f);
		}     
		else
		{
			QuickTextUI.Instance.SetHeadlineText("You survived!");
			Invoke("DelayedReviveText", 3.0f);
		}
	    	    
		// The fade panel is switched off one second after the follow-up text appears.
		Invoke("DisableFadeFromBlack", 4.0f);

		// Set player options
		PlayerStats.Instance.PlayerIsDead = false;
		PlayerMotor.Instance.PlayerRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		PlayerMotor.Instance.PlayerRigidbody.angularDrag = 0.50f;
		PlayerMotor.Instance.PlayerRigidbody.drag = 1.0f;
		PlayerMotor.Instance.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);		
		PlayerStats.Instance.Health = 60;
		PlayerStats.Instance.HealthRecovering = true;
		GameMainUI.Instance.HealthUpdate();
		// Starting from 60, each of the four heals at 30, 60, 90 and 120 seconds adds 10, which
		// brings health to 100.
		Invoke("Heal", 30.0f);
		Invoke("Heal", 60.0f);
		Invoke("Heal", 90.0f);
		Invoke("Heal", 120.0f);
		Invoke("HealthRecoveryOff", 120.0f);
	}

	private void DelayedHospitalText()
	{
		QuickTextUI.Instance.SetHeadlineText("...You're discharged from the fieldhospital.");
	}

	private void DelayedReviveText()
	{
		QuickTextUI.Instance.SetHeadlineText("...You're patched up and given morphine by your men.");
	}

	private void Heal()
	{
		// The check caps health at 100: 90 becomes 100, while 95 is left unchanged.
		if (PlayerStats.Instance.Health <= 90)
		{
			PlayerStats.Instance.Health = PlayerStats.Instance.Health + 10;
			GameMainUI.Instance.HealthUpdate();
		}			
	}

	private void HealthRecoveryOff()
	{
		PlayerStats.Instance.HealthRecovering = false;
	}

	private void DisableFadeFromBlack()
	{
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().FadeToBlack = true;
		GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack>().Reset();
		GameMainUI.Instance.FadeToBlack.SetActive(false);
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		
	}
}
