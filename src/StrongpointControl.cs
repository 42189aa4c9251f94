using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on each stronghold with its trigger area. Keeps the soldiers of each side inside it, hands
/// the stronghold to a side that holds the area alone, and carries out the fort buttons for the
/// player's side. Faction 1 is the Confederate side and 2 the Union side.
/// </summary>
public class StrongpointControl : MonoBehaviour {

    public string StrongholdName;
    public GameObject OrderMarker;
    public bool LowPriority;

    public List<GameObject> ConfederateSoldiersNear = new List<GameObject> ();
    public List<GameObject> UnionSoldiersNear = new List<GameObject> ();

    bool PlayerNear;

    /// <summary>
    /// A side with soldiers here while the other has none takes the stronghold. Moving it between
    /// the StrongholdManager lists of its sector is what marks the change of holder.
    /// </summary>
    public void UpdateStrongpoint () {
        int holder = 0;
        if (ConfederateSoldiersNear.Count > 0 && UnionSoldiersNear.Count == 0) { holder = 1; }
        else if (UnionSoldiersNear.Count > 0 && ConfederateSoldiersNear.Count == 0) { holder = 2; }
        if (holder == 0) {
            return;
        }
        for (int sector = 1; sector <= 5; sector++) {
            if (StrongholdManager.Instance.Strongholds (3 - holder, sector).Remove (gameObject)) {
                StrongholdManager.Instance.Strongholds (holder, sector).Add (gameObject);
                StrongholdTaken (holder);
            }
        }
    }

    void StrongholdTaken (int holder) {
        OrdersManager orders = OrdersManager.Instance;
        if ((holder == 2) == GameManager.Instance.UnionFaction) {
            PlayerStats.Instance.StrongholdsConquered++;
            if (orders.OrderStanding && orders.OrderType == 1 && orders.OrderMarkedStronghold == gameObject) {
                orders.AttackOrderComplete ();
            }
        }
        else if (orders.OrderStanding && orders.OrderType == 2 && orders.OrderMarkedStronghold == gameObject) {
            orders.DefendOrderFailed ();
        }
        // Runs after the order check, because AttackSuccessful resets a Union attack order on
        // this stronghold without completing it.
        if (holder == 2 && UnionStrategyManager.Instance.ObjectivePrimary == gameObject) {
            UnionStrategyManager.Instance.AttackSuccessful ();
        }
        StrongholdManager.Instance.UpdateStrongholdCountUI ();
    }

    /// <summary>
    /// Sets the soldier's stronghold fields, which SoldierMotor.SoldierDeath reads to leave the
    /// list, and returns the list of its side.
    /// </summary>
    List<GameObject> SoldiersNear (SoldierMotor soldier, bool near) {
        int faction;
        if (!soldier.Officer) {
            soldier.FromSoldierAI.StrongholdNear = near;
            soldier.FromSoldierAI.Stronghold = gameObject;
            faction = soldier.FromSoldierAI.Faction;
        }
        else {
            soldier.FromOfficerAI.StrongholdNear = near;
            soldier.FromOfficerAI.Stronghold = gameObject;
            faction = soldier.FromOfficerAI.Faction;
        }
        if (faction == 1) {
            return ConfederateSoldiersNear;
        }
        return UnionSoldiersNear;
    }

    List<GameObject> PlayerSoldiersNear () {
        if (!GameManager.Instance.UnionFaction) {
            return ConfederateSoldiersNear;
        }
        return UnionSoldiersNear;
    }

    public void RequestReinforcementToStronghold () {
        GameObject prefab = SoldierManager.Instance.ConfederateSoldierPrefab;
        if (GameManager.Instance.UnionFaction) { prefab = SoldierManager.Instance.UnionSoldierPrefab; }
        // Eight soldiers, scattered up to 5 units around the stronghold.
        for (int i = 1; i <= 8; i++) {
            GameObject soldier = Instantiate (prefab, transform.position + new Vector3 (Random.Range (-5f, 5f), 0, Random.Range (-5f, 5f)), Quaternion.Euler (0, 0, 0));
            soldier.GetComponent<SoldierMotor> ().Sector = WarManager.Instance.ActiveSector;
        }
    }

    /// <summary>
    /// Each soldier of the player's side here walks to a point within 4 units of the stronghold
    /// and stays there (SoldierMotor mode 1 while Defending).
    /// </summary>
    public void ManDefenses () {
        foreach (GameObject soldier in PlayerSoldiersNear ()) {
            SoldierMotor motor = soldier.GetComponent<SoldierMotor> ();
            motor.DefendPosition = transform.position + new Vector3 (Random.Range (-4f, 4f), 0, Random.Range (-4f, 4f));
            motor.ManDefenses ();
            motor.Opmode1 ();
        }
    }

    /// <summary>
    /// Mode 2 stands still and only turns to fire at a target.
    /// </summary>
    public void FortStandGround () {
        foreach (GameObject soldier in PlayerSoldiersNear ()) {
            soldier.GetComponent<SoldierMotor> ().Opmode2 ();
        }
    }

    /// <summary>
    /// The stronghold the standing order marks tells OrdersManager whether the player stands in
    /// it, which a defend order's reward reads.
    /// </summary>
    void Update () {
        if (OrdersManager.Instance.OrderMarkedStronghold == gameObject) {
            OrdersManager.Instance.AtDefendStronghold = PlayerNear;
        }
    }

    void OnTriggerEnter (Collider target) {
        if (target.tag == "Player") {
            PlayerNear = true;
            StrongholdManager.Instance.ActiveStronghold = gameObject;
            GameMainUI.Instance.FortUI.SetActive (true);
        }
        else if (target.GetComponent<SoldierMotor> () != null) {
            SoldiersNear (target.GetComponent<SoldierMotor> (), true).Add (target.gameObject);
            UpdateStrongpoint ();
        }
    }

    void OnTriggerExit (Collider target) {
        if (target.tag == "Player") {
            PlayerNear = false;
            GameMainUI.Instance.FortUI.SetActive (false);
        }
        else if (target.GetComponent<SoldierMotor> () != null) {
            SoldiersNear (target.GetComponent<SoldierMotor> (), false).Remove (target.gameObject);
            UpdateStrongpoint ();
        }
    }
}
