/*
 * Reacts to the player's trigger collider touching other objects, choosing what to do by the other
 * object's tag. On entry it opens the matching UI panel and stores the object in a singleton
 * manager (SlaveManager, ArtilleryManager, HorseManager, PlayerTools), or records the entered
 * sector in WarManager and refreshes the stronghold count display. On exit it closes panels and
 * mostly clears a stored reference only when it still points at the leaving object, so leaving one
 * object does not wipe another's selection. Field tags are handled only on exit, where
 * FieldManager's field state is reset.
 */
using UnityEngine;

public class PlayerDetect : MonoBehaviour {
	
	private void OnTriggerEnter(Collider target) 
	{
		if (target.gameObject.tag == "Overseer") 
		{
			if (!GameMainUI.Instance.OverseerUI.activeSelf)
			{
				GameMainUI.Instance.OverseerUI.SetActive(true);	
				// An overseer, like a slave, only fills an empty slot, so a slave already selected
				// stays active and its panel closes when the player leaves it.
				if (SlaveManager.Instance.ActiveSlave == null)
				{
					SlaveManager.Instance.ActiveSlave = target.gameObject;
				}
			}
		}
		
		else if (target.gameObject.tag == "Slave") 
		{
			if (!GameMainUI.Instance.SlaveUI.activeSelf)
			{
				GameMainUI.Instance.SlaveUI.SetActive(true);	
				if (SlaveManager.Instance.ActiveSlave == null)
				{
					SlaveManager.Instance.ActiveSlave = target.gameObject;
				}
			}
		}
		else if (target.gameObject.tag == "Cannon") 
		{	
			// The first cannon entered keeps the slot; a second overlapping cannon is not stored,
			// yet the panel below still opens because that check sits outside this block.
			if(ArtilleryManager.Instance.ActiveCannon == null)
			{
				ArtilleryManager.Instance.ActiveCannon = target.gameObject;
				// CannonType is chosen by component: 0 when the cannon carries CannonControl, 1
				// otherwise.
				if (target.gameObject.GetComponent<CannonControl>() != null)
				{
					ArtilleryManager.Instance.CannonType = 0;	
				}
				else ArtilleryManager.Instance.CannonType = 1;	
			}
			
			if (!GameMainUI.Instance.CannonUI.activeSelf)
			{
				GameMainUI.Instance.CannonUI.SetActive(true);	
			}			
		}
		else if (target.gameObject.tag == "Sector") 
		{
            // Sector exit is not handled, so ActiveSector keeps its value until another sector is
            // entered; the stronghold display is refreshed after the sector changes.
            WarManager.Instance.ActiveSector = target.GetComponent<SectorControl>().SectorNr;

			StrongholdManager.Instance.UpdateStrongholdCountUI();
            Debug.Log("New Sector: " + WarManager.Instance.ActiveSector);
		}
		else if (target.gameObject.tag == "Horse") 
		{
			// Unlike slaves and cannons, a horse overwrites any stored horse and the panel is
			// reactivated on every entry.
			HorseManager.Instance.Activehorse = target.gameObject;
			GameMainUI.Instance.HorseUI.SetActive(true);
		}
        else if (target.gameObject.tag == "LandMineSupply")
        {
            // While the crate panel is open, entry does nothing; the crate is stored before
            // LandMineSupplyCrateNear runs so the reference is already set then.
            if (!GameMainUI.Instance.LandMineSupplyCrateUI.activeSelf)
            {
                PlayerTools.Instance.ActiveLandMineSupply = target.gameObject;
                PlayerTools.Instance.LandMineSupplyCrateNear();
            }
        }



    }

    private void OnTriggerExit(Collider target) 
	{
		if (target.gameObject.tag == "Overseer") 
		{
			if (GameMainUI.Instance.OverseerUI.activeSelf)
			{
				GameMainUI.Instance.OverseerUI.SetActive(false);	
				if (SlaveManager.Instance.ActiveSlave == target.gameObject)
				{
					SlaveManager.Instance.ActiveSlave = null;
				}
			}
		}
		
		else if (target.gameObject.tag == "Slave") 
		{
			// Leaving a slave that is not the selected one keeps the panel open and the selection
			// intact.
			if (GameMainUI.Instance.SlaveUI.activeSelf && SlaveManager.Instance.ActiveSlave == target.gameObject)
			{
				GameMainUI.Instance.SlaveUI.SetActive(false);	
				SlaveManager.Instance.ActiveSlave = null;
			}
		}	
		else if (target.gameObject.tag == "Cannon") 
		{
			Debug.Log("Cannon Exit");
			// Only the stored cannon closes the panel, so leaving an unstored overlapping cannon
			// leaves it open.
			if(ArtilleryManager.Instance.ActiveCannon == target.gameObject)
			{
				ArtilleryManager.Instance.ActiveCannon = null;	
				if (GameMainUI.Instance.CannonUI.activeSelf)
				{
					GameMainUI.Instance.CannonUI.SetActive(false);	
				}	
			}
		}
		else if (target.gameObject.tag == "Horse") 
		{
			Debug.Log("Horse Exit");
			if(HorseManager.Instance.Activehorse == target.gameObject)
			{
				HorseManager.Instance.Activehorse = null;
			}
			// The horse panel closes on any horse exit, even when a different horse is still
			// stored.
			if (GameMainUI.Instance.HorseUI.activeSelf)
			{
				GameMainUI.Instance.HorseUI.SetActive(false);	
			}
		}
        else if (target.gameObject.tag == "LandMineSupply")
        {
                // The crate reference is cleared only if the panel was open when the player
                // leaves.
                if (GameMainUI.Instance.LandMineSupplyCrateUI.activeSelf)
                {
                    GameMainUI.Instance.LandMineSupplyCrateUI.SetActive(false);
                    PlayerTools.Instance.ActiveLandMineSupply = null;
                }

        }
        else if (target.gameObject.tag == "CottonField")
        {
            Debug.Log("CottonField Exit");
            // Any field tag's exit clears whichever field is active, not only the one being left.
            if (FieldManager.Instance.PlayerOnAField)
            {
                FieldManager.Instance.ActiveField = null;
                FieldManager.Instance.PlayerOnAField = false;
            }
        }
        else if (target.gameObject.tag == "TobaccoField")
        {
            Debug.Log("Tobacco Field Exit");
            if (FieldManager.Instance.PlayerOnAField)
            {
                FieldManager.Instance.ActiveField = null;
                FieldManager.Instance.PlayerOnAField = false;
            }
        }
        else if (target.gameObject.tag == "SugarField")
        {
            Debug.Log("Sugar Field Exit");
            if (FieldManager.Instance.PlayerOnAField)
            {
                FieldManager.Instance.ActiveField = null;
                FieldManager.Instance.PlayerOnAField = false;
            }
        }
        else if (target.gameObject.tag == "YamsField")
        {
            Debug.Log("Yams Field Exit");
            if (FieldManager.Instance.PlayerOnAField)
            {
                FieldManager.Instance.ActiveField = null;
                FieldManager.Instance.PlayerOnAField = false;
            }
        }
    }


	void Start () {
	
	}
}
