using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the player's formations, the ones near the player and the active one the formation
/// buttons command. Formations are made from the soldiers following the player, sixteen at most
/// each, one soldier per FormationMotor.UnitPositions slot.
/// </summary>
public class FormationManager : MonoBehaviour {

    public static FormationManager Instance;

    public GameObject FormationPrefab;
    public GameObject Formation1Button;
    public GameObject Formation2Button;

    public GameObject ActiveFormation;
    public List<GameObject> Formations = new List<GameObject> ();
    public List<GameObject> FormationsNear = new List<GameObject> ();

    /// <summary>
    /// Followers fill the newest formation; once it holds sixteen a new one is made at the player.
    /// </summary>
    public void AddSoldiersToFormation () {
        foreach (GameObject soldier in SoldierManager.Instance.SoldiersFollowing) {
            if (Formations.Count == 0 || Formations[Formations.Count - 1].GetComponent<FormationStats> ().Soldiers.Count > 15) {
                Formations.Add (Instantiate (FormationPrefab, PlayerMotor.PlayerPos, PlayerMotor.Instance.transform.rotation));
                if (!GameManager.Instance.UnionFaction) { Formations[Formations.Count - 1].tag = "FormationS"; }
                else { Formations[Formations.Count - 1].tag = "FormationN"; }
            }
            ActiveFormation = Formations[Formations.Count - 1];
            FormationMotor formation = ActiveFormation.GetComponent<FormationMotor> ();
            foreach (GameObject slot in formation.UnitPositions) {
                if (slot.GetComponentInChildren<SoldierMotor> () == null) {
                    // SoldierMotor keeps a soldier in formation at its slot's local x and z of 0.
                    soldier.transform.SetParent (slot.transform);
                    soldier.transform.localPosition = Vector3.zero;
                    soldier.GetComponent<SoldierMotor> ().InFormation = true;
                    soldier.GetComponent<SoldierMotor> ().FromFormationMotor = formation;
                    soldier.GetComponent<SoldierMotor> ().Opmode0 ();
                    formation.FromFormationStats.Soldiers.Add (soldier);
                    break;
                }
            }
        }
        SoldierManager.Instance.SoldiersFollowing.Clear ();
        UddateFormationButtons ();
    }

    /// <summary>
    /// The active formation's soldiers follow the player again and the formation is destroyed.
    /// </summary>
    public void BreakFormation () {
        GameObject formation = ActiveFormation;
        ActiveFormation = null;
        foreach (GameObject soldier in formation.GetComponent<FormationStats> ().Soldiers) {
            soldier.transform.parent = null;
            soldier.GetComponent<SoldierMotor> ().InFormation = false;
            soldier.GetComponent<SoldierMotor> ().Opmode1 ();
            SoldierManager.Instance.SoldiersFollowing.Add (soldier);
        }
        formation.GetComponent<FormationMotor> ().DestroyFormation ();
    }

    public void FormationLine () {
        ActiveFormation.GetComponent<FormationMotor> ().Line ();
    }

    public void FormationColoumn () {
        ActiveFormation.GetComponent<FormationMotor> ().Coloumn ();
    }

    /// <summary>
    /// FormationMotor modes: 0 stays, 1 follows the player, 3 moves to TargetWaypoint. Follow and
    /// charge are called with or without a formation, so they check for one.
    /// </summary>
    public void FormationStay () {
        ActiveFormation.GetComponent<FormationMotor> ().Opmode = 0;
    }

    public void FormationFollow () {
        if (ActiveFormation != null) {
            ActiveFormation.GetComponent<FormationMotor> ().Opmode = 1;
        }
    }

    public void FormationChargeForward () {
        if (ActiveFormation != null) {
            // The same point 100 units ahead of the player that SoldierManager charges to.
            ActiveFormation.GetComponent<FormationMotor> ().TargetWaypoint = PlayerMotor.PlayerPos + PlayerMotor.Instance.transform.forward * 100;
            ActiveFormation.GetComponent<FormationMotor> ().Opmode = 3;
        }
    }

    /// <summary>
    /// Join is offered while followers exist and the newest formation has room, create when it has
    /// none; the command panel shows while a formation is active.
    /// </summary>
    public void UddateFormationButtons () {
        bool followers = SoldierManager.Instance.SoldiersFollowing.Count > 0;
        bool room = Formations.Count > 0 && Formations[Formations.Count - 1].GetComponent<FormationStats> ().Soldiers.Count <= 15;
        GameMainUI.Instance.FormationUI.SetActive (followers || FormationsNear.Count > 0);
        GameMainUI.Instance.FormationButton.SetActive (followers && room);
        GameMainUI.Instance.FormationCreateButton.SetActive (followers && !room);
        GameMainUI.Instance.FormationCommandUI.SetActive (ActiveFormation != null);
        Formation1Button.SetActive (Formations.Count > 0);
        Formation2Button.SetActive (Formations.Count > 1);
        if (ActiveFormation != null) {
            // FormationState 2 is column; a formation not yet started reads 0 and counts as line.
            GameMainUI.Instance.FormationLineButton.SetActive (ActiveFormation.GetComponent<FormationMotor> ().FormationState == 2);
            GameMainUI.Instance.FormationColumnButton.SetActive (ActiveFormation.GetComponent<FormationMotor> ().FormationState != 2);
        }
    }

    void Awake () {
        Instance = this;
    }
}
