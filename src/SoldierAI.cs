using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Decisions of an NPC soldier; its SoldierMotor carries them out. Once a second it takes the
/// nearest living enemy (soldier, officer, cavalryman or the player of the other Faction) within
/// the radius of the SoldierDetect sphere as TargetMain and switches the motor to the fight mode,
/// returning to the previous mode once the motor has stopped aiming at nothing. In the fight it
/// fires its loaded musket (an officer his pistol), charges a target within a few paces with the
/// bayonet and, as officer or trooper, strikes one within reach with the saber. With no fight on
/// hand it carries out its side's orders (UnionStrategyManager, ConfederacyStrategyManager). It
/// sees its comrades fall (morale) and a flag bearer of its side near. It also sends artillerists
/// to their crew position. StrongholdNear and Stronghold are set by the StrongpointControl whose
/// trigger area the figure is in.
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
    // The ball of the musket or pistol (MusketProjectile), as MusketToolControl's.
    public GameObject BulletPrefab;

    SoldierMotor FromSoldierMotor;
    // A target nearer than this is charged with the bayonet.
    float ChargeDistance = 6f;
    // 2 while no fight of the AI's own is running (mode 2 may also be a standing order).
    int OpmodeBeforeFight = 2;
    // Living comrades within sight at the last look; one fallen since costs morale.
    List<SoldierMotor> ComradesNear = new List<SoldierMotor>();

    IEnumerator DetectTimer () {
        while (true) {
            yield return new WaitForSeconds (1f);

            Look();
            FlagBearerNearPlayer();
            // The player is on side 2 when playing the Union, else on side 1.
            if (!PlayerStats.Instance.PlayerIsDead && PlayerSide() != Faction && Vector3.Distance(PlayerMotor.PlayerPos, transform.position) < Nearest()) {
                TargetMain = PlayerMotor.Instance.gameObject;
            }

            if (FromSoldierMotor.Opmode == 4) {
                // Crew keep to their gun, and the crew position moves with it.
                Waypoint = CannonCrewPos.transform.position;
            }
            else if (TargetMain != null) {
                Fight();
            }
            else if (FromSoldierMotor.BayonetCharge) {
                // The charged target is gone.
                StopBayonetCharge();
            }
            else if (FromSoldierMotor.Opmode == 2 && OpmodeBeforeFight != 2 && !FromSoldierMotor.Aiming) {
                // The motor's own tick calls StopAiming first. Mode 5 (holding DefendPosition)
                // is reached again through mode 1.
                if (OpmodeBeforeFight == 1 || OpmodeBeforeFight == 5) { FromSoldierMotor.Opmode1(); }
                else if (OpmodeBeforeFight == 3) { FromSoldierMotor.Opmode3(); }
                else { FromSoldierMotor.Opmode0(); }
                OpmodeBeforeFight = 2;
            }
            else {
                MarchOnSideGoal();
            }
        }
    }

    float Nearest () {
        if (TargetMain == null) { return SightRange(); }
        else { return Vector3.Distance(TargetMain.transform.position, transform.position); }
    }

    float SightRange () {
        return SoldierDetect.GetComponent<SphereCollider>().radius;
    }

    int PlayerSide () {
        if (GameManager.Instance.UnionFaction) { return 2; }
        else { return 1; }
    }

    /// <summary>
    /// One look round within sight: the nearest living enemy becomes TargetMain, a living flag
    /// bearer of the side the motor's FlagBearerNear (morale +4 a tick), and each comrade seen
    /// alive at the last look that has fallen since costs 30 morale, so that three fallen bring a
    /// soldier at full morale to the motor's panic (25 or below after its tick's +1 or +4).
    /// </summary>
    void Look () {
        foreach (SoldierMotor Comrade in ComradesNear) {
            if (Comrade.Dead) { FromSoldierMotor.Morale -= 30f; }
        }
        ComradesNear.Clear();
        TargetMain = null;
        FromSoldierMotor.FlagBearerNear = null;
        foreach (SoldierMotor Other in FindObjectsOfType<SoldierMotor>()) {
            if (Other.Dead || Other == FromSoldierMotor || Vector3.Distance(Other.transform.position, transform.position) >= SightRange()) {
                continue;
            }
            if (Other.GetComponent<SoldierAI>().Faction != Faction) {
                if (Vector3.Distance(Other.transform.position, transform.position) < Nearest()) { TargetMain = Other.gameObject; }
            }
            else {
                ComradesNear.Add(Other);
                if (Other.FlagBearer) { FromSoldierMotor.FlagBearerNear = Other.gameObject; }
            }
        }
    }

    /// <summary>
    /// A flag bearer of the player's side within its sight of the player is the player's
    /// FlagBearerNear (which the cavalry call sends); one out of sight or fallen is taken away.
    /// </summary>
    void FlagBearerNearPlayer () {
        GameObject Bearer = PlayerStats.Instance.FlagBearerNear;
        if (FromSoldierMotor.FlagBearer && PlayerSide() == Faction && Vector3.Distance(PlayerMotor.PlayerPos, transform.position) < SightRange()) {
            PlayerStats.Instance.FlagBearerNear = gameObject;
        }
        else if (Bearer == gameObject || Bearer != null && Bearer.GetComponent<SoldierMotor>().Dead) {
            PlayerStats.Instance.FlagBearerNear = null;
        }
    }

    /// <summary>
    /// The fight with TargetMain: the motor is switched to mode 2, which aims; a charge follows
    /// its target. In mode 2 a soldier charges a target within a few paces, an officer or trooper
    /// strikes one within reach, else a loaded weapon aimed at it is fired.
    /// </summary>
    void Fight () {
        float Distance = Vector3.Distance(TargetMain.transform.position, transform.position);
        if (FromSoldierMotor.BayonetCharge) {
            // A charge follows its target while it is within a few paces.
            if (Distance < ChargeDistance) { Waypoint = TargetMain.transform.position; }
            else { StopBayonetCharge(); }
        }
        else if (FromSoldierMotor.Opmode == 10) {
            // Panicked figures keep their mode.
        }
        else if (FromSoldierMotor.Opmode != 2) {
            OpmodeBeforeFight = FromSoldierMotor.Opmode;
            FromSoldierMotor.Opmode2();
        }
        else if (!FromSoldierMotor.Officer && !FromSoldierMotor.InFormation && Distance < ChargeDistance) {
            StartBayonetCharge();
        }
        else if (FromSoldierMotor.Officer && Distance < 2f && !FromSoldierMotor.SaberAttack) {
            SaberSwing();
        }
        else if (FromSoldierMotor.Aiming && FromSoldierMotor.MusketLoaded && !FromSoldierMotor.Artillerist) {
            Fire();
        }
    }

    /// <summary>
    /// Fires the musket (an officer's pistol) as MusketToolControl does for the player: the ball
    /// leaves two units ahead along the aimed barrel on the physics layer of the side, with the
    /// shot sound and a moment of fire and smoke, and the weapon loads again in 5 to 6 seconds.
    /// </summary>
    void Fire () {
        Transform Barrel;
        if (FromSoldierMotor.Officer) { Barrel = FromSoldierMotor.Pistol.transform; }
        else { Barrel = FromSoldierMotor.Musket.transform; }
        FromSoldierMotor.MusketAudioSource.PlayOneShot(SoundClips.Instance.MusketSpringfieldFire);
        GameObject Bullet = Instantiate(BulletPrefab, Barrel.position + Barrel.forward * 2, Barrel.rotation);
        Bullet.GetComponent<Rigidbody>().AddForce(Bullet.transform.forward * 1000f);
        // Kills by a soldier of the player's own command earn him skill.
        Bullet.GetComponent<MusketProjectile>().ShotBySoldierUnderCommand = CommandedByPlayer;
        if (Faction == 1) { Bullet.layer = 17; }
        else { Bullet.layer = 18; }
        FromSoldierMotor.MusketLoaded = false;
        FromSoldierMotor.MusketFireSmoke.SetActive(true);
        FromSoldierMotor.MusketFireParticles.SetActive(true);
        FromSoldierMotor.MusketSmokeCloudParticles.SetActive(true);
        Invoke("FireParticlesOff", 1f);
        Invoke("SmokeCloudOff", 5f);
        Invoke("Reloaded", Random.Range(5, 6f));
    }

    void FireParticlesOff () {
        FromSoldierMotor.MusketFireSmoke.SetActive(false);
        FromSoldierMotor.MusketFireParticles.SetActive(false);
    }

    void SmokeCloudOff () {
        FromSoldierMotor.MusketSmokeCloudParticles.SetActive(false);
    }

    void Reloaded () {
        FromSoldierMotor.MusketLoaded = true;
    }

    /// <summary>
    /// Runs at the target with the bayonet out (motor mode 3 with BayonetCharge; Fight keeps the
    /// Waypoint on the target). MusketBayonetAttackColNPC ends it on a hit, DetectTimer once the
    /// target is gone.
    /// </summary>
    void StartBayonetCharge () {
        FromSoldierMotor.StopAiming();
        FromSoldierMotor.BayonetCharge = true;
        FromSoldierMotor.BayonetDmgCol.SetActive(true);
        Waypoint = TargetMain.transform.position;
        FromSoldierMotor.Opmode3();
    }

    /// <summary>
    /// One stroke of the saber: its collider (SaberDmgColNPC) is on for half a second, put away
    /// by an Invoke, or at once by the wielder's death (SoldierMotor.SoldierDeath).
    /// </summary>
    void SaberSwing () {
        FromSoldierMotor.SaberAttack = true;
        FromSoldierMotor.Saber.GetComponent<Collider>().enabled = true;
        FromSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.SaberSwing);
        Invoke("SaberSwingEnd", 0.5f);
    }

    void SaberSwingEnd () {
        FromSoldierMotor.Saber.GetComponent<Collider>().enabled = false;
        FromSoldierMotor.SaberAttack = false;
    }

    /// <summary>
    /// Where the side's strategy sends a figure that the player does not command: a trooper to
    /// the side's ObjectiveSecondary (the flag bearer that called the cavalry), a Union figure to
    /// its side's camp of its sector while the Union side retreats, else to the side's
    /// ObjectivePrimary. Null when there is no such order.
    /// </summary>
    GameObject SideGoal () {
        GameObject Secondary;
        if (Faction == 1) { Secondary = ConfederacyStrategyManager.Instance.ObjectiveSecondary; }
        else { Secondary = UnionStrategyManager.Instance.ObjectiveSecondary; }
        if (CommandedByPlayer) {
            return null;
        }
        if ((tag == "CavalryS" || tag == "CavalryN") && Secondary != null && !Secondary.GetComponent<SoldierMotor>().Dead) {
            return Secondary;
        }
        if (Faction == 2 && UnionStrategyManager.Instance.InRetreat) {
            if (FromSoldierMotor.Sector == 1) { return CampManager.Instance.UnionCampsSector1[0]; }
            else if (FromSoldierMotor.Sector == 2) { return CampManager.Instance.UnionCampsSector2[0]; }
            else if (FromSoldierMotor.Sector == 3) { return CampManager.Instance.UnionCampsSector3[0]; }
            else if (FromSoldierMotor.Sector == 4) { return CampManager.Instance.UnionCampsSector4[0]; }
            else { return CampManager.Instance.UnionCampsSector5[0]; }
        }
        if (Faction == 1) { return ConfederacyStrategyManager.Instance.ObjectivePrimary; }
        else { return UnionStrategyManager.Instance.ObjectivePrimary; }
    }

    /// <summary>
    /// Marches a figure with no fight on hand on its side's goal (motor mode 3) while it is more
    /// than the 6 units off where the motor's march ends. Followers and defenders (modes 1 and 5),
    /// gun crews, the panicked and figures in formation keep to what they do.
    /// </summary>
    void MarchOnSideGoal () {
        GameObject Goal = SideGoal();
        int Mode = FromSoldierMotor.Opmode;
        if (Goal == null || FromSoldierMotor.InFormation || FromSoldierMotor.Aiming || Mode != 0 && Mode != 2 && Mode != 3) {
            return;
        }
        if (Vector3.Distance(Goal.transform.position, transform.position) > 6f) {
            Waypoint = Goal.transform.position;
            FromSoldierMotor.Opmode3();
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
    /// and the figure stands in the fight mode, from which DetectTimer returns it to its mode
    /// before the fight once no target is left.
    /// </summary>
    public void StopBayonetCharge () {
        FromSoldierMotor.BayonetCharge = false;
        FromSoldierMotor.BayonetDmgCol.SetActive(false);
        FromSoldierMotor.Opmode2();
    }

    void Awake () {
        FromSoldierMotor = GetComponent<SoldierMotor>();
    }

    void Start () {
        StartCoroutine("DetectTimer");
    }
}
