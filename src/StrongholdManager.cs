using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton holding the strongholds each side holds per sector 1 to 5, filled in the
/// inspector and updated by StrongpointControl on capture, and the stronghold the player is at.
/// </summary>
public class StrongholdManager : MonoBehaviour {

    public static StrongholdManager Instance;

    /// <summary>
    /// Set by StrongpointControl when the player walks into a stronghold; the fort buttons act on it.
    /// </summary>
    public GameObject ActiveStronghold;

    /// references
    public List<GameObject> ConfederateStrongholdsSector1 = new List<GameObject> ();
    public List<GameObject> ConfederateStrongholdsSector2 = new List<GameObject> ();
    public List<GameObject> ConfederateStrongholdsSector3 = new List<GameObject> ();
    public List<GameObject> ConfederateStrongholdsSector4 = new List<GameObject> ();
    public List<GameObject> ConfederateStrongholdsSector5 = new List<GameObject> ();

    public List<GameObject> UnionStrongholdsSector1 = new List<GameObject> ();
    public List<GameObject> UnionStrongholdsSector2 = new List<GameObject> ();
    public List<GameObject> UnionStrongholdsSector3 = new List<GameObject> ();
    public List<GameObject> UnionStrongholdsSector4 = new List<GameObject> ();
    public List<GameObject> UnionStrongholdsSector5 = new List<GameObject> ();

    /// <summary>
    /// The list of faction 1 (Confederate) or 2 (Union) for a sector numbered from 1.
    /// </summary>
    public List<GameObject> Strongholds (int faction, int sector) {
        if (faction == 1) {
            if (sector == 1) { return ConfederateStrongholdsSector1; }
            else if (sector == 2) { return ConfederateStrongholdsSector2; }
            else if (sector == 3) { return ConfederateStrongholdsSector3; }
            else if (sector == 4) { return ConfederateStrongholdsSector4; }
            else { return ConfederateStrongholdsSector5; }
        }
        if (sector == 1) { return UnionStrongholdsSector1; }
        else if (sector == 2) { return UnionStrongholdsSector2; }
        else if (sector == 3) { return UnionStrongholdsSector3; }
        else if (sector == 4) { return UnionStrongholdsSector4; }
        else { return UnionStrongholdsSector5; }
    }

    public void UpdateStrongholdCountUI () {
        GameMainUI.Instance.StrongholdCountCSA.text = Strongholds (1, WarManager.Instance.ActiveSector).Count.ToString ();
        GameMainUI.Instance.StrongholdCountUSA.text = Strongholds (2, WarManager.Instance.ActiveSector).Count.ToString ();
    }

    void Awake () {
        Instance = this;
    }
}
