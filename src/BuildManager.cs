/*
 * Places player-built structures in front of the player, choosing the action by which prefab
 * ActivePrefab holds or, when Dig is set, digging terrain instead. Fence links, gabions and
 * barricades first check wood in ResManager, then spend it or show a message; other structures
 * spawn free one unit ahead, turned to the player's yaw. Fence links chain: a new link snaps 5.5
 * units along the previous build's forward when the player is within 6 units of it.
 * LastBuildObject, ActiveBuildObject and LineRotationY carry the line's state between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BuildManager : MonoBehaviour {

    public static BuildManager Instance;

    public GameObject ActivePrefab; // assigned by the UI buttons
    public GameObject ActiveBuildObject;

    public GameObject SlaveBaracksPrefab;
    public GameObject SlaveCabinPrefab;
    public GameObject BarnPrefab;
    public GameObject BarnTobaccoPrefab;
    public GameObject WindMillPrefab;
    public GameObject WaterTowerPrefab;

    public bool Dig;

    public GameObject FenceRailLink;
    public GameObject FenceT2;
    public GameObject Trench;
    public GameObject RiflePit;
    public GameObject Gabion;
    public GameObject Barricade;
    public GameObject Outpost;

    public GameObject BlockHouse;

    public List<GameObject> Barns = new List<GameObject> ();

    public int ActiveLineNr;
    private GameObject LastBuildObject;
    private float BuildRotationY;
    private float LineRotationY;
    private float SlopeAngle;
    private Vector3 BaseVector;
    private RaycastHit RayHitDown;

    /// <summary>
    /// Costs are checked with &gt;=, so spending exactly the remaining wood is allowed; for
    /// example, 8 wood buys one fence link and leaves 0.
    /// </summary>
    private int GabionWoodCost = 2;
    private int FenceWoodCost = 8;
    private int BarricadeWoodCost = 5;

    public List<GameObject> FenceSections = new List<GameObject> ();
    public List<Vector3> heightpoints = new List<Vector3> ();

    public void Build () {

        // The Trench prefab has no branch.
        if (!Dig) {

            // Prefabs are compared by reference with the assigned fields; an ActivePrefab that
            // matches none of them builds nothing.
            if (ActivePrefab == FenceRailLink) {
                Build1 ();
            } else if (ActivePrefab == FenceT2) {
                Build2 ();
            } else if (ActivePrefab == RiflePit) {
                Build4 ();
            } else if (ActivePrefab == Gabion) {
                Build5 ();
            } else if (ActivePrefab == Barricade) {
                Build6 ();
            } else if (ActivePrefab == Outpost) {
                Build7 ();
            } else if (ActivePrefab == BlockHouse) {
                Build8 ();
            }

        } else {

            // Dig takes priority over whatever ActivePrefab holds.
            Build3 ();

        }

    }

    public void Build1 () {

        if (ResManager.Instance.Wood >= FenceWoodCost) {

            // The link is placed and the wood taken only when the check passes.
            BuildFence ();
            ResManager.Instance.Wood -= FenceWoodCost;

        } else {
            QuickTextUI.Instance.SetText ("No wood left");
        }

    }

    public void Build2 () {

        // Spawns one unit ahead of the player with the player's yaw. The new object becomes
        // ActiveBuildObject, which BuildFence later uses as the link to chain from.
        ActiveBuildObject = Instantiate (ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler (0, PlayerMotor.RotationY, 0));

    }

    public void Build3 () {

        // The dig point is two units ahead, and the same point is passed to the texture conversion
        // so that height and texture change at one spot.
        TerrainModManager.Instance.Dig (PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward * 2, TerrainModManager.Instance.TerrainMain, 1);
        TerrainTextureMod.Instance.ConvertToTerrainInts (PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward * 2, TerrainModManager.Instance.TerrainMain);
        TerrainTextureMod.Instance.DigTextureChange (TerrainModManager.Instance.TerrainMain);

    }

    public void Build4 () {

        ActiveBuildObject = Instantiate (ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler (0, PlayerMotor.RotationY, 0));

    }

    public void Build5 () {

        if (ResManager.Instance.Wood >= GabionWoodCost) {

            ActiveBuildObject = Instantiate (ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler (0, PlayerMotor.RotationY, 0));

            ResManager.Instance.Wood -= GabionWoodCost;

        } else {
            QuickTextUI.Instance.SetText ("No wood left");
        }

    }

    public void Build6 () {

        if (ResManager.Instance.Wood >= BarricadeWoodCost) {

            // The barricade's yaw is 90 degrees less than the player's.
            ActiveBuildObject = Instantiate (ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler (0, PlayerMotor.RotationY - 90, 0));

            ResManager.Instance.Wood -= BarricadeWoodCost;

        } else {
            QuickTextUI.Instance.SetText ("No wood left");
        }

    }

    public void Build7 () {

        ActiveBuildObject = Instantiate (ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler (0, PlayerMotor.RotationY, 0));

    }

    public void Build8 () {

        ActiveBuildObject = Instantiate (ActivePrefab, PlayerMotor.Instance.transform.position + PlayerMotor.Instance.transform.forward, Quaternion.Euler (0, PlayerMotor.RotationY, 0));

    }

    public void BuildFence () {

        // The previous ActiveBuildObject becomes the link to chain from; when there is none, the
        // line direction starts at the player's yaw.
        if (ActiveBuildObject != null) {

            LastBuildObject = ActiveBuildObject;

        } else {

            LineRotationY = PlayerMotor.Instance.transform.eulerAngles.y;
        }

        // The new link spawns at the player, pitched by -(90 - SlopeAngle) from PlayerMotor; a
        // slope angle of 90 gives pitch 0.
        ActiveBuildObject = Instantiate (FenceRailLink, PlayerMotor.PlayerPos, Quaternion.Euler (-(90 - PlayerMotor.Instance.SlopeAngle), PlayerMotor.Instance.transform.eulerAngles.y, 0));

        Debug.Log ("Line RotY: " + LineRotationY);

        Debug.Log ("Player RotY: " + PlayerMotor.RotationY);

        // With no earlier build, the new link becomes its own predecessor and stays where it
        // spawned.
        if (LastBuildObject == null) {

            LastBuildObject = ActiveBuildObject;

        } else if ((PlayerMotor.PlayerPos - LastBuildObject.transform.position).magnitude < 6) {

            // Casts 1.5 units down along the new link's own up axis. On a hit, SlopeAngle is the
            // angle between the ground normal and the link's level forward, so flat ground gives
            // 90; with no hit it keeps its previous value.
            if (Physics.Raycast (ActiveBuildObject.transform.position, -ActiveBuildObject.transform.up, out RayHitDown, 1.5f)) {
                SlopeAngle = Vector3.Angle (RayHitDown.normal, new Vector3 (ActiveBuildObject.transform.forward.x, 0.0f, ActiveBuildObject.transform.forward.z));
            }

            // Snaps 5.5 units along the previous link's forward, so links placed within 6 units of
            // each other join end to end.
            ActiveBuildObject.transform.position = LastBuildObject.transform.position + LastBuildObject.transform.forward * 5.5f;

            // The line follows the player's yaw only for changes under 30 degrees. For example, a
            // line at 350 and a player at 10 differ by 20 through DeltaAngle, so the line turns,
            // while a 45 degree change keeps the old direction.
            if (Mathf.Abs (Mathf.DeltaAngle (LineRotationY, PlayerMotor.Instance.transform.eulerAngles.y)) < 30) {

                LineRotationY = PlayerMotor.Instance.transform.eulerAngles.y;

            } else {

                // keep same rotation
            }

            // Flat ground (90) gives pitch 0 here; only an exact 0, as before any raycast hit,
            // takes the level branch.
            if (SlopeAngle != 0) {

                ActiveBuildObject.transform.rotation = Quaternion.Euler (90 - SlopeAngle, LineRotationY, ActiveBuildObject.transform.rotation.z);

            } else {

                ActiveBuildObject.transform.rotation = Quaternion.Euler (0, LineRotationY, ActiveBuildObject.transform.rotation.z);

            }

        } else { // not close enough to last build

            // When the player is too far from the last link, the new link stays where it spawned
            // and the line restarts from the player's yaw.
            LineRotationY = PlayerMotor.RotationY;
        }

    }

    // Use this for initialization
    void Awake () {

        // Assigned in Awake so other scripts can use Instance from their Start.
        Instance = this;
    }

    void Start () {

    }

}
