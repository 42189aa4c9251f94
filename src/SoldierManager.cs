/*
 * Commands the player's troops: it tops up the player's recruits at a camp, has nearby infantry
 * and cavalry follow the player, halts or sends forward those following, and crews a cannon with
 * nearby soldiers. Nothing here adds to the near lists; SoldiersNearFollowCommand moves units from
 * them into the following lists, which the stay and charge commands then empty. Faction checks
 * read GameManager.Instance.UnionFaction, and cannon ownership uses Faction 1 for the non-Union
 * side and 2 for the Union side. Other components reach it through the static Instance set in
 * Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoldierManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; with more than one SoldierManager in a scene, the last one to wake holds it.
    /// </summary>
    public static SoldierManager Instance;
    /// <summary>
    /// Scratch references reused by each loop iteration; they hold only the last unit handled and
    /// carry no meaning between calls.
    /// </summary>
    SoldierMotor RefSoldierMotor;
    CavalryMotor RefCavalryMotor;
    /// <summary>
    /// Upper bound for the player's commanded soldiers; NewRecuitsAtCamp spawns only the shortfall
    /// against SoldiersCommanded.Count.
    /// </summary>
    public int MaxSoldierCommanded;
    /// <summary>
    /// Written by NewRecuitsAtCamp and read again by DelayNewRecuitsText when the delayed message
    /// fires.
    /// </summary>
    int SoldiersToSpawn;

    public GameObject ConfederateSoldierPrefab;
    public GameObject ConfederateSoldierAltPrefab;
    public GameObject UnionSoldierPrefab;
    public GameObject OfficerSouthPrefab;
    public GameObject OfficerNorthPrefab;
    public GameObject FlagbearerSouthPrefab;
    public GameObject FlagbearerNorthPrefab;
    public GameObject ArtilleryPrivateSouthPrefab;
    public GameObject ArtilleryPrivateNorthPrefab;
    public GameObject ArtilleryOfficerSouthPrefab;
    public GameObject ArtilleryOfficerNorthPrefab;
    public GameObject CavalrySouthPrefab;
    public GameObject CavalryNorthPrefab;
    /// <summary>
    /// Overwritten with the faction's infantry prefab on every NewRecuitsAtCamp call, so a value
    /// assigned in the Inspector does not last past the first call.
    /// </summary>
    public GameObject SoldierPrefab;
    GameObject Soldier;

    /// <summary>
    /// Candidates for the follow and cannon commands; entries may be null or lack the expected
    /// motor, and the loops skip those.
    /// </summary>
    public List<GameObject> SoldiersNear = new List<GameObject>();
    public List<GameObject> CavalryNear = new List<GameObject>();
    /// <summary>
    /// Filled by SoldiersNearFollowCommand and emptied by SoldiersStayCommand or
    /// SoldiersChargeForward.
    /// </summary>
    public List<GameObject> SoldiersFollowing = new List<GameObject>();
    public List<GameObject> CavalryFollowing = new List<GameObject>();
    /// <summary>
    /// Every soldier spawned by NewRecuitsAtCamp is added here, and its Count is what the recruit
    /// top-up measures against.
    /// </summary>
    public List<GameObject> SoldiersCommanded = new List<GameObject>();

    public List<GameObject> CSASoldierFolders = new List<GameObject>();
    public List<GameObject> USASoldierFolders = new List<GameObject>();
    public int RecruitTimerCount;

    /// <summary>
    /// Points the player's faction strategy manager at the active stronghold as its primary
    /// objective; the other faction's objective is left unchanged.
    /// </summary>
    public void SetArmyTarget()
    {
        if (!GameManager.Instance.UnionFaction)
        {
            ConfederacyStrategyManager.Instance.ObjectivePrimary = StrongholdManager.Instance.ActiveStronghold;
        }
        else
        {
            UnionStrategyManager.Instance.ObjectivePrimary = StrongholdManager.Instance.ActiveStronghold;
        }
    }
    /// <summary>
    /// Spawns enough player-commanded infantry at the active camp to bring SoldiersCommanded up to
    /// MaxSoldierCommanded, adds them to the sector's spawn tally and schedules a headline.
    /// </summary>
    public void NewRecuitsAtCamp()
    {
        // For example, a cap of 20 with 14 commanded gives 6 recruits; at or above the cap the
        // result is zero or negative and nothing spawns.
        SoldiersToSpawn = MaxSoldierCommanded - SoldiersCommanded.Count;
        if (!GameManager.Instance.UnionFaction) { SoldierPrefab = ConfederateSoldierPrefab; }
        else { SoldierPrefab = UnionSoldierPrefab; }

        // With no active camp, the first camp listed for the player's faction in the active sector
        // is chosen; a sector outside 1 to 5 leaves it null.
        if (CampManager.Instance.ActiveCamp == null)
        {
            if (!GameManager.Instance.UnionFaction)
            {
                // Each branch takes element 0, so the sector's camp list must not be empty.
                if (WarManager.Instance.ActiveSector == 1) { CampManager.Instance.ActiveCamp = CampManager.Instance.ConfederateCampsSector1[0]; }
                else if (WarManager.Instance.ActiveSector == 2) { CampManager.Instance.ActiveCamp = CampManager.Instance.ConfederateCampsSector2[0]; }
                else if (WarManager.Instance.ActiveSector == 3) { CampManager.Instance.ActiveCamp = CampManager.Instance.ConfederateCampsSector3[0]; }
                else if (WarManager.Instance.ActiveSector == 4) { CampManager.Instance.ActiveCamp = CampManager.Instance.ConfederateCampsSector4[0]; }
                else if (WarManager.Instance.ActiveSector == 5) { CampManager.Instance.ActiveCamp = CampManager.Instance.ConfederateCampsSector5[0]; }
            }
            else
            {
                if (WarManager.Instance.ActiveSector == 1) { CampManager.Instance.ActiveCamp = CampManager.Instance.UnionCampsSector1[0]; }
                else if (WarManager.Instance.ActiveSector == 2) { CampManager.Instance.ActiveCamp = CampManager.Instance.UnionCampsSector2[0]; }
                else if (WarManager.Instance.ActiveSector == 3) { CampManager.Instance.ActiveCamp = CampManager.Instance.UnionCampsSector3[0]; }
                else if (WarManager.Instance.ActiveSector == 4) { CampManager.Instance.ActiveCamp = CampManager.Instance.UnionCampsSector4[0]; }
                else if (WarManager.Instance.ActiveSector == 5) { CampManager.Instance.ActiveCamp = CampManager.Instance.UnionCampsSector5[0]; }
            }
        }
        
        if (SoldiersToSpawn > 0)
        {
            for (int i = 1; i <= SoldiersToSpawn; i++)
            {
                // Recruits line up along +x, one unit apart. i / 12 is integer division, so z
                // moves back one unit per 12 recruits: i = 1 to 11 gives z + 0, and i = 12 to 23
                // gives z + 1.
                Soldier = Instantiate(SoldierPrefab, new Vector3(CampManager.Instance.ActiveCamp.transform.position.x + i, CampManager.Instance.ActiveCamp.transform.position.y, CampManager.Instance.ActiveCamp.transform.position.z + i / 12), Quaternion.Euler(0, 0, 0));
                // Recruits are marked as the player's and show their display text; their sector is
                // stamped from the war's active sector at spawn time.
                Soldier.GetComponent<SoldierAI>().CommandedByPlayer = true;
                Soldier.GetComponent<SoldierAI>().DisplayText.SetActive(true);
                Soldier.GetComponent<SoldierMotor>().Sector = WarManager.Instance.ActiveSector;
                SoldiersCommanded.Add(Soldier);
            }
            // Sector tallies are zero-based, so sector 1 is index 0; the whole batch is added at
            // once.
            if (!GameManager.Instance.UnionFaction)
            {
                WarManager.Instance.ConfederateSectorSpawns[WarManager.Instance.ActiveSector - 1] = WarManager.Instance.ConfederateSectorSpawns[WarManager.Instance.ActiveSector - 1] + SoldiersToSpawn;
            }
            else
            {
                WarManager.Instance.UnionSectorSpawns[WarManager.Instance.ActiveSector - 1] = WarManager.Instance.UnionSectorSpawns[WarManager.Instance.ActiveSector - 1] + SoldiersToSpawn;
            }
            // Invoke finds the method by its name string, so renaming DelayNewRecuitsText without
            // updating this stops the message; it fires six seconds later.
            Invoke("DelayNewRecuitsText", 6);
        }
    }
    /// <summary>
    /// Reads SoldiersToSpawn when it fires, so a second top-up within the six seconds changes the
    /// number shown.
    /// </summary>
    void DelayNewRecuitsText() { QuickTextUI.Instance.SetHeadlineText(SoldiersToSpawn + " new recuits awaiting orders at camp."); }
    /// <summary>
    /// Switches each nearby infantry and cavalry unit that is not in formation to Opmode1, appends
    /// it to the matching following list, and may play a spoken reply.
    /// </summary>
    public void SoldiersNearFollowCommand()
    {
        for (int i = 0; i <= SoldiersNear.Count - 1; i++)
        {
            if (SoldiersNear [i] != null && SoldiersNear [i].GetComponent<SoldierMotor>() != null)
            {
                RefSoldierMotor = SoldiersNear[i].GetComponent<SoldierMotor>();
                // Units in formation are skipped and stay out of the following list.
                if (RefSoldierMotor.InFormation == false)
                {
                    RefSoldierMotor.Opmode1();
                    SoldiersFollowing.Add(SoldiersNear[i]);
                    // Random.value lies in 0 to 1, so about 60% of units reply; of those, half say
                    // YesSir, a quarter NoProblem and a quarter Ok, which is 30%, 15% and 15%
                    // overall.
                    if (Random.value > 0.4f)
                    {
                        if (Random.value > 0.5) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir); }
                        else if (Random.value > 0.5f) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.NoProblem); }
                        else { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Ok); }
                    }
                }
            }
        }
        // Same pass for cavalry, using CavalryMotor and the cavalry lists.
        for (int i = 0; i <= CavalryNear.Count - 1; i++)
        {
            if (CavalryNear[i] != null && CavalryNear[i].GetComponent<CavalryMotor>() != null)
            {
                RefCavalryMotor = CavalryNear[i].GetComponent<CavalryMotor>();
                if (RefCavalryMotor.InFormation == false)
                {
                    RefCavalryMotor.Opmode1();
                    CavalryFollowing.Add(CavalryNear[i]);
                    if (Random.value > 0.4f)
                    {
                        if (Random.value > 0.5) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir); }
                        else if (Random.value > 0.5f) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.NoProblem); }
                        else { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Ok); }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns each following unit to Opmode0 with an occasional acknowledgement and removes it
    /// from its following list.
    /// </summary>
    public void SoldiersStayCommand()
    {
       
        for (int i = 0; i <= SoldiersFollowing.Count - 1; i++)
        {
            if(SoldiersFollowing[i] != null)
            {
                if (SoldiersFollowing[i].GetComponent<SoldierMotor>() != null)
                {
                    RefSoldierMotor = SoldiersFollowing[i].GetComponent<SoldierMotor>();
                    // About 60% of units reply, split evenly between YesSir and Ok, so 30% each
                    // overall.
                    if (Random.value > 0.4f)
                    {
                        if (Random.value > 0.5) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir); }
                        else { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Ok); }
                    }
                    RefSoldierMotor.Opmode0();
                }
                // Removing shifts the next unit into slot i, and i-- cancels the loop's increment
                // so that unit is not skipped; a null entry is neither removed nor counted back,
                // so it stays in the list.
                SoldiersFollowing.Remove(SoldiersFollowing[i]);
                i--;
            }
            
        }
        for (int i = 0; i <= CavalryFollowing.Count - 1; i++)
        {
            if (CavalryFollowing[i] != null && CavalryFollowing[i].GetComponent<CavalryMotor>() != null)
            {
                RefCavalryMotor = CavalryFollowing[i].GetComponent<CavalryMotor>();
                if (Random.value > 0.4f)
                {
                    if (Random.value > 0.5) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir); }
                    else { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.Ok); }
                }
                RefCavalryMotor.Opmode0();
            }
            // Every cavalry entry is removed, null or not, so this loop always leaves
            // CavalryFollowing empty.
            CavalryFollowing.Remove(CavalryFollowing[i]);
            i--;
        }
    }
    /// <summary>
    /// Sends each following unit toward a point 100 units ahead of the player with random spread,
    /// switches it to Opmode3 with aiming off, plays a faction-dependent battle cry, then empties
    /// both following lists.
    /// </summary>
    public void SoldiersChargeForward()
    {
        for (int i = 0; i <= SoldiersFollowing.Count - 1; i++)
        {
            // Spread is drawn per unit, uniform in -8 to 8 on x and z, so units fan out over a 16
            // by 16 area instead of converging on one point.
            Vector3 SpreadOffset = new Vector3(Random.Range(-8f, 8f), 0, Random.Range(-8f, 8f));
            if (SoldiersFollowing [i] != null && SoldiersFollowing[i].GetComponent<SoldierMotor>() != null)
            {
                RefSoldierMotor = SoldiersFollowing[i].GetComponent<SoldierMotor>();
                // Officers carry OfficerAI rather than SoldierAI, so the waypoint goes to
                // whichever component the Officer flag selects.
                if (!RefSoldierMotor.Officer) { SoldiersFollowing[i].GetComponent<SoldierAI>().Waypoint = PlayerMotor.PlayerPos + SpreadOffset + PlayerMotor.Instance.transform.forward * 100; }
                else { SoldiersFollowing[i].GetComponent<OfficerAI>().Waypoint = PlayerMotor.PlayerPos + SpreadOffset + PlayerMotor.Instance.transform.forward * 100; }
                RefSoldierMotor.Opmode3();
                RefSoldierMotor.Aiming = false;

                if (!GameManager.Instance.UnionFaction) 
                {
                    // Integer Random.Range excludes its maximum, giving 0 to 7; each of the seven
                    // cries has a one-in-eight chance, and 7 plays nothing.
                    int ChargeAudioSelector = Random.Range(0, 8);
                    if (ChargeAudioSelector == 0) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.GoGoGo); }
                    else if (ChargeAudioSelector == 1) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir); }
                    else if (ChargeAudioSelector == 2) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WatchOurFlanks); }
                    else if (ChargeAudioSelector == 3) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell1); }
                    else if (ChargeAudioSelector == 4) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell2); }
                    else if (ChargeAudioSelector == 5) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell3); }
                    else if (ChargeAudioSelector == 6) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.ChargeThemBoysChargeThem); }
                    else if (ChargeAudioSelector == 7) { }
                }
                else
                {
                    // Union units draw 0 to 2, so one of three cries always plays.
                    int ChargeAudioSelector = Random.Range(0, 3);
                    if (ChargeAudioSelector == 0) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.GoGoGo); }
                    else if (ChargeAudioSelector == 1) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir); }
                    else if (ChargeAudioSelector == 2) { RefSoldierMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WatchOurFlanks); }
                }
            }
        }
        // Cleared after the loop, so charging units stop following; entries skipped as null or
        // motorless are dropped too.
        SoldiersFollowing.Clear();
        // Cavalry get the same spread waypoint through CavalryAI, with no officer case.
        for (int i = 0; i <= CavalryFollowing.Count - 1; i++)
        {
            Vector3 SpreadOffset = new Vector3(Random.Range(-8f, 8f), 0, Random.Range(-8f, 8f));
            if (CavalryFollowing[i] != null && CavalryFollowing[i].GetComponent<CavalryMotor>() != null)
            {
                RefCavalryMotor = CavalryFollowing[i].GetComponent<CavalryMotor>();
                CavalryFollowing[i].GetComponent<CavalryAI>().Waypoint = PlayerMotor.PlayerPos + SpreadOffset + PlayerMotor.Instance.transform.forward * 100;
                RefCavalryMotor.Opmode3();
                RefCavalryMotor.Aiming = false;

                if (!GameManager.Instance.UnionFaction)
                {
                    int CavalryChargeAudioSelector = Random.Range(0, 8);
                    if (CavalryChargeAudioSelector == 0) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.GoGoGo); }
                    else if (CavalryChargeAudioSelector == 1) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir); }
                    else if (CavalryChargeAudioSelector == 2) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WatchOurFlanks); }
                    else if (CavalryChargeAudioSelector == 3) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell1); }
                    else if (CavalryChargeAudioSelector == 4) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell2); }
                    else if (CavalryChargeAudioSelector == 5) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.RebelYell3); }
                    else if (CavalryChargeAudioSelector == 6) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.ChargeThemBoysChargeThem); }
                    else if (CavalryChargeAudioSelector == 7) { }
                }
                else
                {
                    int CavalryChargeAudioSelector = Random.Range(0, 3);
                    if (CavalryChargeAudioSelector == 0) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.GoGoGo); }
                    else if (CavalryChargeAudioSelector == 1) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.YesSir); }
                    else if (CavalryChargeAudioSelector == 2) { RefCavalryMotor.MainAudioSource.PlayOneShot(SoundClips.Instance.WatchOurFlanks); }
                }
            }
        }
        CavalryFollowing.Clear();
    }
    /// <summary>
    /// Crews the active cannon when it already belongs to the player's faction, or captures it when
    /// both crew slots are empty, awarding capture skill only in that case; an enemy cannon with
    /// any crew present is left alone.
    /// </summary>
    public void ManCannon()
    {
        // CannonType 0 is handled through CannonControl, any other value through
        // Gun42PounderControl, with otherwise identical logic.
        if (ArtilleryManager.Instance.CannonType == 0)
        {
            // && binds tighter than ||, so this reads (Faction 1 and not Union) or (Faction 2 and
            // Union): the cannon already belongs to the player.
            if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().Faction == 1 && !GameManager.Instance.UnionFaction ||
            ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().Faction == 2 && GameManager.Instance.UnionFaction)
            {
                ManCannonImplement();
            }
            else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewArtillerist == null && ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewGunner == null)
            {
                ManCannonImplement();
                SkillManager.Instance.CannonCapturedSkillGain();
            }
        }
        else
        {
            if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().Faction == 1 && !GameManager.Instance.UnionFaction ||
            ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().Faction == 2 && GameManager.Instance.UnionFaction)
            {
                ManCannonImplement();
            }
            else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewArtillerist == null && ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewGunner == null)
            {
                ManCannonImplement();
                SkillManager.Instance.CannonCapturedSkillGain();
            }
        }
    }
    /// <summary>
    /// Assigns the first two nearby soldiers to the cannon's empty crew slots, then sets the cannon
    /// to the player's faction and clears its target list.
    /// </summary>
    void ManCannonImplement()
    {
        // With fewer than two nearby soldiers nobody is assigned, yet the faction change below
        // still runs.
        if (Instance.SoldiersNear.Count >= 2)
        {
            if (ArtilleryManager.Instance.CannonType == 0)
            {
                if (Instance.SoldiersNear[0] != null && Instance.SoldiersNear[0].GetComponent<SoldierAI>() != null)
                {
                    // Each soldier takes the gunner slot if free, else the artillerist slot, else
                    // nothing; with both free, entry 0 becomes gunner and entry 1 artillerist.
                    // CannonCrewPos is set before ArtilleristOperate so the soldier has its post
                    // when it starts.
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewGunner = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewArtillerist = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }
                if (Instance.SoldiersNear[1] != null && Instance.SoldiersNear[1].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewGunner = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().CrewArtillerist = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }
            }
            else
            {
                // Same assignment for the 42-pounder component.
                if (Instance.SoldiersNear[0] != null && Instance.SoldiersNear[0].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewGunner = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewArtillerist = Instance.SoldiersNear[0];
                        Instance.SoldiersNear[0].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }
                if (Instance.SoldiersNear[1] != null && Instance.SoldiersNear[1].GetComponent<SoldierAI>() != null)
                {
                    if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewGunner == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewPosGunner;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewGunner = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                    else if (ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewArtillerist == null)
                    {
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().CannonCrewPos = ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewPosArtillerist;
                        ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().CrewArtillerist = Instance.SoldiersNear[1];
                        Instance.SoldiersNear[1].GetComponent<SoldierAI>().ArtilleristOperate();
                    }
                }
            }
        }
        if (ArtilleryManager.Instance.CannonType == 0)
        {
            if (!GameManager.Instance.UnionFaction) { ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().Faction = 1; }
            else { ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>().Faction = 2; }
            // Targets gathered before the change of faction are dropped.
            ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonAI>().Targets.Clear();
        }
        else
        {
            if (!GameManager.Instance.UnionFaction) { ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().Faction = 1; }
            else { ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderControl>().Faction = 2; }
            ArtilleryManager.Instance.ActiveCannon.GetComponent<Gun42PounderAI>().Targets.Clear();
        }
    }

    /// <summary>
    /// Loops for as long as the coroutine runs, resuming once per second; it ends only when stopped
    /// or when the object is deactivated or destroyed.
    /// </summary>
    IEnumerator MainTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
        }
    }
    /// <summary>
    /// Setting Instance in Awake makes it available to other components' Start methods.
    /// </summary>
    void Awake()
    { Instance = this; }
    /// <summary>
    /// Started by name, so StopCoroutine("MainTimer") can stop it.
    /// </summary>
    void Start()
    { StartCoroutine("MainTimer"); }
}
