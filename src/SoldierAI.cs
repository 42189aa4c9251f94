using System.Collections;
using UnityEngine;

/// <summary>
/// Decisions of an NPC soldier; its SoldierMotor carries them out. Once a second it takes the
/// nearest living enemy (soldier, officer, cavalryman or the player of the other Faction) within
/// the radius of the SoldierDetect sphere as TargetMain and switches the motor to the fight mode,
/// returning to the previous mode once the motor has stopped aiming at nothing. It also sends
/// artillerists to their crew position. StrongholdNear and Stronghold are set by the
/// StrongpointControl whose trigger area the figure is in.
/// </summary>
public class SoldierAI : MonoBehaviour {

    public int Faction; // 1 = Confederate, 2 = Union
    public bool CommandedByPlayer;
    public Vector3 Waypoint;
    public Vector3 RetreatPostion;
    public GameObject TargetMain;
    public GameObject CannonCrewPos;
    public GameObject Stronghold;
    public bool StrongholdNear;

    public GameObject DisplayText;
    public GameObject DisplayStateText;
    public GameObject SoldierDetect;
    public SoldierCTRL FromSoldierCTRL;

    SoldierMotor FromSoldierMotor;
    // 2 while no fight of the AI's own is running (mode 2 may also be a standing order).
    int OpmodeBeforeFight = 2;

    IEnumerator DetectTimer () {
        while (true) {
            yield return new WaitForSeconds (1f);

            float Nearest = SoldierDetect.GetComponent<SphereCollider>().radius;
            TargetMain = null;
            foreach (SoldierMotor Other in FindObjectsOfType<SoldierMotor>()) {
                if (!Other.Dead && Other.GetComponent<SoldierAI>().Faction != Faction && Vector3.Distance(Other.transform.position, transform.position) < Nearest) {
                    Nearest = Vector3.Distance(Other.transform.position, transform.position);
                    TargetMain = Other.gameObject;
                }
            }
            // The player is on side 2 when playing the Union, else on side 1.
            if (!PlayerStats.Instance.PlayerIsDead && (GameManager.Instance.UnionFaction ? 2 : 1) != Faction && Vector3.Distance(PlayerMotor.PlayerPos, transform.position) < Nearest) {
                TargetMain = PlayerMotor.Instance.gameObject;
            }

            if (FromSoldierMotor.Opmode == 4) {
                // Crew keep to their gun, and the crew position moves with it.
                Waypoint = CannonCrewPos.transform.position;
            }
            else if (TargetMain != null) {
                // Panicked figures and bayonet chargers keep their mode.
                if (FromSoldierMotor.Opmode != 2 && FromSoldierMotor.Opmode != 10 && !FromSoldierMotor.BayonetCharge) {
                    OpmodeBeforeFight = FromSoldierMotor.Opmode;
                    FromSoldierMotor.Opmode2();
                }
            }
            else if (FromSoldierMotor.Opmode == 2 && OpmodeBeforeFight != 2 && !FromSoldierMotor.Aiming) {
                // The motor's own tick calls StopAiming first. Mode 5 (holding DefendPosition)
                // is reached again through mode 1.
                if (OpmodeBeforeFight == 1 || OpmodeBeforeFight == 5) { FromSoldierMotor.Opmode1(); }
                else if (OpmodeBeforeFight == 3) { FromSoldierMotor.Opmode3(); }
                else { FromSoldierMotor.Opmode0(); }
                OpmodeBeforeFight = 2;
            }
        }
    }

    /// <summary>
    /// Sends the figure to CannonCrewPos (set by the caller) and keeps it there, facing the way the
    /// gun faces, as motor mode 4 does.
    /// </summary>
    public void ArtilleristOperate () {
        FromSoldierMotor.Artillerist = true;
        Waypoint = CannonCrewPos.transform.position;
        FromSoldierMotor.Opmode4();
    }

    /// <summary>
    /// Ends a bayonet charge (motor mode 3 with BayonetCharge): the bayonet collider is put away
    /// and the figure stands.
    /// </summary>
    public void StopBayonetCharge () {
        FromSoldierMotor.BayonetCharge = false;
        FromSoldierMotor.BayonetDmgCol.SetActive(false);
        FromSoldierMotor.Opmode0();
    }

    void Awake () {
        FromSoldierMotor = GetComponent<SoldierMotor>();
    }

    void Start () {
        StartCoroutine("DetectTimer");
    }
}
