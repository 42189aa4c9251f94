/*
 * Drives the Union army's attack cycle and sector moves. Once both boot camp ranges are completed,
 * MainTimer wakes every 6 to 8 seconds and may plan an attack. SelectStronghold puts a target in
 * ObjectivePlanned, and SetNewObjective promotes it to ObjectivePrimary 60 seconds later. The
 * attack ends through AttackSuccessful or StopAttackAndRetreat, and both clear the two objectives.
 * Depending on GameManager.Instance.UnionFaction, the player gets attack or defend orders through
 * OrdersManager, and the same timer moves the player to another sector when the active one is
 * nearly cleared.
 */
using UnityEngine;
using System.Collections;

public class UnionStrategyManager : MonoBehaviour {
	public static UnionStrategyManager Instance;

  public GameObject ObjectivePrimary;
  public GameObject ObjectiveSecondary;
  /// <summary>
  /// Holds a target that is chosen but not yet attacked. While it or ObjectivePrimary is set,
  /// MainTimer plans no new attack.
  /// </summary>
  public GameObject ObjectivePlanned;

  public GameObject TransferToNewSectorStronghold;

  /// <summary>
  /// Must be set before ArmyCounterAttack runs, since that method logs its name and makes it the
  /// new objective.
  /// </summary>
  public GameObject StrongholdLost;

  /// <summary>
  /// Set when an attack fails and cleared later by RetreatTimer.
  /// </summary>
  public bool InRetreat;

  int strongholdnr;
  
	float AttackDuration;
  float RetreatDuration;

  float ArmyAttackChanceFactor = 0.1f;
  float SectorTransferChanceFactor = 0.01f;
  float ReportToHqChanceFactor = 0.0025f;

	IEnumerator MainTimer() {
		while (true) {
			// The int overload of Random.Range excludes 9, so the wait is 6, 7 or 8 seconds.
			yield return new WaitForSeconds(Random.Range(6, 9));

      if (BootCampManager.Instance.ShootingRangeCompleted && BootCampManager.Instance.ArtilleryRangeCompleted) {
        // At a 0.1 chance per tick, an idle army starts a plan after about ten ticks, roughly 70
        // seconds, on average.
        if (ObjectivePrimary == null && ObjectivePlanned == null && Random.value < ArmyAttackChanceFactor) {
          ArmyAttackPlan();
        }

        if (!OrdersManager.Instance.OrderStanding && ObjectivePlanned == null) {
          TransferNewSectorConditionCheck();
        }
      }
    }
	}

  void ArmyAttackPlan(){
    SelectStronghold ();

    // Cancelling first keeps at most one pending SetNewObjective, so a fresh plan restarts its
    // 60-second delay.
    CancelInvoke("SetNewObjective");
    Invoke("SetNewObjective", 60);

    if (GameManager.Instance.UnionFaction) {
      if (!OrdersManager.Instance.OrderStanding) {
        OrdersManager.Instance.IssueAttackOrder(ObjectivePlanned);

        OrdersManager.Instance.NewOrderMarker (ObjectivePlanned);
        // AttackTimer counts from the order, not from the attack start 60 seconds later, so its
        // 180-second mark falls 120 seconds into the attack itself.
        StartCoroutine("AttackTimer");
      }
    }
    else if (GameManager.Instance.UnionFaction == false && ConfederacyStrategyManager.Instance.ObjectivePlanned == null && OrdersManager.Instance.OrderStanding == false) {
      OrdersManager.Instance.IssueDefendOrder(ObjectivePlanned);

      OrdersManager.Instance.NewOrderMarker (ObjectivePlanned);
    }
  }

  public void ArmyCounterAttackPlan(){
    // The delay is 20 to 30 whole seconds, because the int overload of Random.Range excludes 31.
    Invoke("ArmyCounterAttack", Random.Range(20, 31));
  }

  void ArmyCounterAttack(){
    // Runs only while a plan exists and no attack is under way. Unity's bool test on
    // ObjectivePlanned is false for null or destroyed objects.
    if (ObjectivePlanned && ObjectivePrimary == null) {
      Debug.Log("Army Counter Attack: " + StrongholdLost.name);

      ObjectivePrimary = StrongholdLost;
      if (GameManager.Instance.UnionFaction) {
        QuickTextUI.Instance.SetHeadlineText("Union counter attack has begun!");
        SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleChargeShort, 0.4f, 1f); 
      } else {
        QuickTextUI.Instance.SetHeadlineText("Enemy counter attack!");
        SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleAttention, 0.35f, 1f); 
      }

      CancelInvoke ("StopAttackAndRetreat");
      // 150 + Random.Range(30, 61) sets the time limit to 180–210 seconds, and cancelling first
      // replaces any limit already pending.
      Invoke("StopAttackAndRetreat", 150 + Random.Range(30, 61));

      if (GameManager.Instance.UnionFaction && (!OrdersManager.Instance.OrderStanding)) {
        OrdersManager.Instance.IssueCounterAttackOrder (StrongholdLost);
        OrdersManager.Instance.NewOrderMarker (StrongholdLost);
        StartCoroutine ("AttackTimer");
      }
    }
  }


  /// <summary>
  /// Picks a random Confederate stronghold in the active sector and redraws while it is
  /// LowPriority, unless all of them are; an empty list throws.
  /// </summary>
  void SelectStronghold(){
    if (WarManager.Instance.ActiveSector == 1) {
      ObjectivePlanned = StrongholdManager.Instance.ConfederateStrongholdsSector1 [Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector1.Count)];
    }
    else if (WarManager.Instance.ActiveSector == 2) {
      ObjectivePlanned = StrongholdManager.Instance.ConfederateStrongholdsSector2 [Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector2.Count)];
    }
    else if (WarManager.Instance.ActiveSector == 3) {
      ObjectivePlanned = StrongholdManager.Instance.ConfederateStrongholdsSector3 [Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector3.Count)];
    }
    else if (WarManager.Instance.ActiveSector == 4) {
      ObjectivePlanned = StrongholdManager.Instance.ConfederateStrongholdsSector4 [Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector4.Count)];
    }
    else if (WarManager.Instance.ActiveSector == 5) {
      ObjectivePlanned = StrongholdManager.Instance.ConfederateStrongholdsSector5 [Random.Range (0, StrongholdManager.Instance.ConfederateStrongholdsSector5.Count)];
    }

    // With a sector outside 1..5 ObjectivePlanned keeps its previous value, which may be null.
    // A LowPriority pick is redrawn only while the sector has a stronghold that is not.
    if (ObjectivePlanned.GetComponent<StrongpointControl> ().LowPriority) {
      foreach (GameObject stronghold in StrongholdManager.Instance.Strongholds (1, WarManager.Instance.ActiveSector)) {
        if (!stronghold.GetComponent<StrongpointControl> ().LowPriority) {
          // Each redraw is a fresh pick from the whole sector list, so the recursion depth depends
          // on chance. If one pick in four is acceptable, four draws are needed on average.
          SelectStronghold ();
          return;
        }
      }
    }
  }
    
  /// <summary>
  /// Sends a Union player to a random Union stronghold of the active sector. The sector list must
  /// be non-empty, or the index throws.
  /// </summary>
  void TransferOrder(){
    if (GameManager.Instance.UnionFaction) {
      if (WarManager.Instance.ActiveSector == 1) {
        strongholdnr = Random.Range (0, (StrongholdManager.Instance.UnionStrongholdsSector1.Count));
        ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector1 [strongholdnr];
      } else if (WarManager.Instance.ActiveSector == 2) {
        strongholdnr = Random.Range (0, (StrongholdManager.Instance.UnionStrongholdsSector2.Count));
        ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector2 [strongholdnr];
      } else if (WarManager.Instance.ActiveSector == 3) {
        strongholdnr = Random.Range (0, (StrongholdManager.Instance.UnionStrongholdsSector3.Count));
        ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector3 [strongholdnr];
      } else if (WarManager.Instance.ActiveSector == 4) {
        strongholdnr = Random.Range (0, (StrongholdManager.Instance.UnionStrongholdsSector4.Count));
        ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector4 [strongholdnr];
      } else if (WarManager.Instance.ActiveSector == 5) {
        strongholdnr = Random.Range (0, (StrongholdManager.Instance.UnionStrongholdsSector5.Count));
        ObjectivePlanned = StrongholdManager.Instance.UnionStrongholdsSector5 [strongholdnr];
      }

      OrdersManager.Instance.IssueTransferOrderSameSector (ObjectivePlanned);
      OrdersManager.Instance.NewOrderMarker (ObjectivePlanned);
      OrdersManager.Instance.TransferStronghold = ObjectivePlanned;
    }
    else if (Random.value < ReportToHqChanceFactor && GameManager.Instance.UnionFaction == true) {
      
    }
  }

  /// <summary>
  /// A sector counts as cleared when at most one Confederate stronghold remains. Sector 3 leads to
  /// sector 5, 4 to 3 and 5 to 4, each after a 5-second delay with FadeToBlack shown.
  /// </summary>
  void TransferNewSectorConditionCheck(){
    if (WarManager.Instance.ActiveSector == 1) {
      if (StrongholdManager.Instance.ConfederateStrongholdsSector1.Count <= 1) {
      }
    }
    else if (WarManager.Instance.ActiveSector == 2) {
      if (StrongholdManager.Instance.ConfederateStrongholdsSector2.Count <= 1) {
      }
    }
    else if (WarManager.Instance.ActiveSector == 3) {
      if (StrongholdManager.Instance.ConfederateStrongholdsSector3.Count <= 1) {
        GameMainUI.Instance.TransferToSectorUnion5UI.SetActive (true);
        Invoke ("TransferSector5", 5);
        GameMainUI.Instance.FadeToBlack.SetActive (true);
      }
    }
    else if (WarManager.Instance.ActiveSector == 4) {
      if (StrongholdManager.Instance.ConfederateStrongholdsSector4.Count <= 1) {
        GameMainUI.Instance.TransferToSectorUnion3UI.SetActive (true);
        Invoke ("TransferSector3", 5);
        GameMainUI.Instance.FadeToBlack.SetActive (true);
        SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleAttention, 0.4f, 1f); 
      }
    }
    else if (WarManager.Instance.ActiveSector == 5) {
      if (StrongholdManager.Instance.ConfederateStrongholdsSector5.Count <= 1) {
        GameMainUI.Instance.TransferToSectorUnion4UI.SetActive (true);
        Invoke ("TransferSector4", 5);
        GameMainUI.Instance.FadeToBlack.SetActive (true); 
        SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleAttention, 0.4f, 1f); 
      }
    }
  }

  void TransferSector3() {
    // Clears the FadeBlack flag and resets the same fade object that
    // TransferNewSectorConditionCheck switched on, then activates it again.
    GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().FadeToBlack = false;
    GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().Reset ();
    GameMainUI.Instance.FadeToBlack.SetActive (true);
    GameMainUI.Instance.TransferToSectorUnion3UI.SetActive (false);

    TransformPlayerToSector3 ();

    // Each transfer awards 100 XP and then calls UpdateRank.
    SkillManager.Instance.Xp += 100;
    SkillManager.Instance.UpdateRank ();

    // Sector 3 refreshes the stronghold count here at once; sectors 4 and 5 do it one second later
    // through UpdateStrongholdsCount.
    StrongholdManager.Instance.UpdateStrongholdCountUI ();
  }
  void TransferSector4() {
    GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().FadeToBlack = false;
    GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().Reset ();
    GameMainUI.Instance.FadeToBlack.SetActive (true);
    GameMainUI.Instance.TransferToSectorUnion4UI.SetActive (false);

    TransformPlayerToSector4 ();

    SkillManager.Instance.Xp += 100;
    SkillManager.Instance.UpdateRank ();
  }
  void TransferSector5() {
    GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().FadeToBlack = false;
    GameMainUI.Instance.FadeToBlack.GetComponent<FadeBlack> ().Reset ();
    GameMainUI.Instance.FadeToBlack.SetActive (true);
    GameMainUI.Instance.TransferToSectorUnion5UI.SetActive (false);

    TransformPlayerToSector5 ();

    SkillManager.Instance.Xp += 100;
    SkillManager.Instance.UpdateRank ();
  }

  void TransformPlayerToSector3() {
    // The player lands 2 units along x and z from the sector's first Union camp, so the camp list
    // must not be empty.
    PlayerMotor.Instance.transform.position = CampManager.Instance.UnionCampsSector3 [0].transform.position + new Vector3 (2, 0, 2);
  }
  void TransformPlayerToSector4() {
    PlayerMotor.Instance.transform.position = CampManager.Instance.UnionCampsSector4[0].transform.position + new Vector3(2, 0, 2);

    Invoke("UpdateStrongholdsCount", 1);
  }
  void TransformPlayerToSector5() {
    PlayerMotor.Instance.transform.position = CampManager.Instance.UnionCampsSector5 [0].transform.position + new Vector3 (2, 0, 2);

    Invoke ("UpdateStrongholdsCount", 1);
  }

  void UpdateStrongholdsCount(){
    StrongholdManager.Instance.UpdateStrongholdCountUI ();
  }

  void TransferNewSectorOrder(){
    // Only sector 5 picks a new stronghold, taken from the sector 4 Union list. In any other
    // sector the field keeps whatever it already holds.
    if (WarManager.Instance.ActiveSector == 5) {
      strongholdnr = Random.Range (0, (StrongholdManager.Instance.UnionStrongholdsSector4.Count));
      TransferToNewSectorStronghold = StrongholdManager.Instance.UnionStrongholdsSector4 [strongholdnr];
    }

    OrdersManager.Instance.NewOrderMarker (TransferToNewSectorStronghold);
    OrdersManager.Instance.TransferStronghold = TransferToNewSectorStronghold;
  }

  void SetNewObjective() {
    // Promotes the plan that ArmyAttackPlan made 60 seconds earlier.
    ObjectivePrimary = ObjectivePlanned;

    if (GameManager.Instance.UnionFaction) {
      QuickTextUI.Instance.SetHeadlineText("Union attack has begun!");
      SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleChargeShort, 0.4f, 1f); 
    } else {
      QuickTextUI.Instance.SetHeadlineText("Large enemy attack reported!");
      SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleAttention, 0.35f, 1f); 
    }

    CancelInvoke("StopAttackAndRetreat");
    Invoke("StopAttackAndRetreat", 150 + Random.Range(30, 61));
  }


  public void AttackSuccessful(){
    // Reads ObjectivePrimary before clearing it, so it must be set when this is called.
    QuickTextUI.Instance.SetHeadlineText("Union assault successful \n" + ObjectivePrimary.GetComponent<StrongpointControl>().StrongholdName + " taken!");

    // Clears the player's order only when it is a standing type-1 order aimed at this same
    // stronghold and the player is Union.
    if (OrdersManager.Instance.OrderStanding && OrdersManager.Instance.OrderType == 1 && OrdersManager.Instance.OrderMarkedStronghold == ObjectivePrimary && GameManager.Instance.UnionFaction) {
      OrdersManager.Instance.ResetOrder ();
    }

    ObjectivePrimary = null;
    ObjectivePlanned = null;
    // Zeroing AttackDuration lets the next AttackTimer start its count from nought.
    AttackDuration = 0;    

    // StopCoroutine with a name only stops coroutines that were started by that name, which is how
    // AttackTimer is started here.
    StopCoroutine("AttackTimer");
    CancelInvoke ("StopAttackAndRetreat");

    SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleCeaseFiring, 0.35f, 1f); 
  }

  void StopAttackAndRetreat(){
    ObjectivePrimary = null;
    ObjectivePlanned = null;
    InRetreat = true;
    StartCoroutine("RetreatTimer");
    AttackDuration = 0;

    StopCoroutine("AttackTimer");
    // When AttackTimer triggers this, the invoked time limit is still pending. Cancelling it keeps
    // the retreat from running a second time.
    CancelInvoke ("StopAttackAndRetreat");

    QuickTextUI.Instance.SetHeadlineText("Union attack failed");
    SoundSources2D.Instance.PlayBugleSound (SoundClips.Instance.BugleInRetreat, 0.35f, 1f); 

    if (GameManager.Instance.UnionFaction) { 
      // Only an order of type 1 for a Union player, or of type 2 otherwise, is closed here.
      if (OrdersManager.Instance.OrderType == 1) {
        OrdersManager.Instance.AttackStopRetreatOrder ();
      }
    } else {            
      if (OrdersManager.Instance.OrderType == 2) {
        OrdersManager.Instance.DefendOrderComplete (); 
      }
    }
  }


  IEnumerator AttackTimer() {
    while (true) {
      yield return new WaitForSeconds(1f);

      AttackDuration += 1;
      // Past 180 seconds, each tick ends the attack with chance 0.05, about 20 more seconds on
      // average. Either this or the invoked limit ends the attack, whichever comes first.
      if (AttackDuration > 180 && Random.value < 0.05) {
        StopAttackAndRetreat();
      }
    }
  }

  IEnumerator RetreatTimer() {
    while (true) {
      yield return new WaitForSeconds(1f);

      RetreatDuration += 1;
      // Uses the same 0.05 chance per second once past 180 seconds, and the coroutine stops itself
      // after clearing InRetreat.
      if (RetreatDuration > 180 && Random.value < 0.05) {
        InRetreat = false;
        StopCoroutine("RetreatTimer");
      }
    }
  }

  void Awake () {
    Instance = this;
  }

	// Use this for initialization
	void Start () {
		// The first tick comes 6 to 8 seconds after Start.
		StartCoroutine("MainTimer");
	}
}
