/*
 * Handles the player's land mines from supply crate to placement. LandMineSupplyCrateNear shows
 * the crate prompt. TakeLandMine then removes one mine from the crate, equips the mine tool and
 * hides every other tool. PlaceLandMine spawns the mine ahead of the player and puts the tool
 * away. ActiveLandMineSupply must point at an object with LandMineSupplyCrate before either crate
 * method runs.
 */
using UnityEngine;

public class PlayerTools : MonoBehaviour {

    public static PlayerTools Instance;

    public int ActiveTool;

    public GameObject Hammer;
    public GameObject Lamp;
    public GameObject Saber;
    public GameObject Musket;
    public GameObject RevolverLeMat;
    public GameObject RevolverColt;

    public GameObject ActiveLandMineSupply;

    public GameObject LandMineTool;
    public GameObject LandMinePrefab;
    private GameObject LandMine;

    public void LandMineSupplyCrateNear () {
        // The prompt appears only while at least one mine remains and the cannon UI is closed.
        if (ActiveLandMineSupply.GetComponent<LandMineSupplyCrate>().MinesInCrate >= 1 && !GameMainUI.Instance.CannonOperateUI.activeSelf) {
            GameMainUI.Instance.LandMineSupplyCrateUI.SetActive (true);
        }
    }

    public void PlaceLandMine () {
        // The mine spawns 1.5 units ahead of and 0.1 below the player with no rotation; LandMine
        // keeps only the latest one.
        LandMine = Instantiate (LandMinePrefab, transform.position - transform.up * 0.1f + transform.forward * 1.5f, Quaternion.Euler (0f, 0f, 0f));
        LandMine.GetComponent<LandmineControl>().PlantedByPlayer = true;
        GameMainUI.Instance.LandMineUI.SetActive (false);
        LandMineTool.SetActive (false);
    }

    public void TakeLandMine () {
        
        // There is no count check here; the prompt from LandMineSupplyCrateNear only shows at one
        // or more mines.
        ActiveLandMineSupply.GetComponent<LandMineSupplyCrate> ().MinesInCrate--;
        LandMineTool.SetActive (true);


        GameMainUI.Instance.LandMineUI.SetActive (true);
        GameMainUI.Instance.LandMineSupplyCrateUI.SetActive (false);

        // 6 marks the land mine as the active tool; every other tool object and its UI panel is
        // hidden below.
        ActiveTool = 6;
        Instance.Musket.SetActive (false);
        Instance.Saber.SetActive (false);
        Instance.RevolverLeMat.SetActive (false);
        Instance.RevolverColt.SetActive (false);
        Instance.Hammer.SetActive (false);
        Instance.Lamp.SetActive (false);

        GameMainUI.Instance.MusketUI.SetActive (false);
        GameMainUI.Instance.OfficerUI.SetActive (false);
        GameMainUI.Instance.HammerUI.SetActive (false);
        GameMainUI.Instance.CannonUI.SetActive (false);
    }

    void Awake () {
        Instance = this;
    }

    void Start () {
        
    }
}
