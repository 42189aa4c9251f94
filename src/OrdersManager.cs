/*
 * Builds and tracks the player's single current order. Each Issue method resets the order state,
 * stamps the date and headquarters text, assembles the order sentence from fixed phrases and a
 * stronghold name, and shows the orders panel. The Complete, Retreat or Failed handlers call
 * ResetOrder, which clears the state and the map marker; several also grant Xp or play a bugle
 * call. OrderRead and ReportRead are flipped by UI buttons. MainTimer, started in Start, raises a
 * daily casualty report. Every Issue call overwrites the shared text fields and counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrdersManager : MonoBehaviour
{
	public static OrdersManager Instance;
	public OrdersUI FromOrdersUI;
	public GameObject OrderMarkedStronghold;

    /// <summary>
    /// Zeroed by every Issue method and by ResetOrder; nothing in this class advances it.
    /// </summary>
    public int OrderTimeCounter;
    /// <summary>
    /// Set per order kind: 240 for attack, counter attack and defend; 180 for same-sector transfer
    /// and report to headquarters; 360 for new-sector transfer.
    /// </summary>
    private int MaxOrderRuntime;
    public bool OrderRead;
    public bool ReportRead;

    /// <summary>
    /// Starts empty and is overwritten by each order that names a stronghold; the report-to-HQ
    /// order overwrites it only for division 1.
    /// </summary>
    private string TargetName = string.Empty;
    private string IntroText;
    private string MidText;
    private string RiskText;
    private string EndText;
    private string PostText;

    /// <summary>
    /// Sentences are joined as intro, target name, risk clause, end text and post text.
    /// </summary>
    private string DefendOrderTextIntro1a = "Strengthen the defenses of ";
    private string DefendOrderTextIntro1b = "Fortify your position at ";
    private string DefendOrderTextIntro1c = "Defend ";
    private string DefendOrderTextRiskMax = ", and hold it at all cost.";
    private string DefendOrderTextRiskMed = ", and await further orders.";
    private string DefendOrderTextLow = ", but fall back if needed.";
    /// <summary>
    /// Defend orders warn of the opposing side: a CSA player gets the Union line, and a Union
    /// player gets the CSA line.
    /// </summary>
    private string DefendOrderCSATextEnd = " Union attack imminent!";
    private string DefendOrderUnionTextEnd = " CSA attack imminent!";

    private string AttackOrderText1a = "Attack the enemy forces at ";
    private string AttackOrderText1b = "Lead your forces in the assault on ";
    private string AttackOrderText1c = "Charge the enemy lines at ";
    private string AttackOrderTextRiskMax = ", and capture it at all cost.";
    private string AttackOrderTextRiskMed = " to test the enemy defenses.";
    private string AttackOrderTextLow = ", but retreat if facing strong opposition.";

    private string CounterAttackOrderText1a = "Launch a counter attack at ";
    private string CounterAttackOrderText1b = "Rally your forces and retake ";
    private string CounterAttackOrderText1c = "Mount a counter attack to retake ";

    private string ReinforcementsOrderPositiveText = "Reinforcements available if needed.";
    private string ReinforcementsOrderNegativeText = "Don't expect reinforcements.";

    /// <summary>
    /// Attack orders end with the standby line, and counter attacks end with the execute-now line.
    /// </summary>
    private string PlannedAttackText = " Standby for signal to launch assault.";
    private string AttackNowText = " Execute at once!";

    private string SectorTransferOrderText1a = "You have been transferred to ";
    private string SectorTransferOrderText1b = "Redeploy your men to ";
    private string SectorTransferOrderText1c = "Lead your forces to ";

    private string NewSectorTransferOrderText1a = "New sector transfer to ";
    private string NewSectorTransferOrderText1b = "March to new sector, ";
    private string NewSectorTransferOrderText1c = "New sector redeplyment to ";

    private string ReportToHqOrderText1a = "Report to the ";
    
    /// <summary>
    /// True from any Issue call until ResetOrder runs.
    /// </summary>
    public bool OrderStanding;    
    /// <summary>
    /// 1 means attack or counter attack, 2 defend, 3 either kind of transfer, 5 report to
    /// headquarters, and 0 no order.
    /// </summary>
    public int OrderType;
    public GameObject TransferStronghold;

    /// <summary>
    /// Read by DefendOrderComplete to choose between 100 and 25 Xp; this class never sets it.
    /// </summary>
    public bool AtDefendStronghold;

    /// <summary>
    /// Lets MainTimer show the report only once while the in-game hour is 7.
    /// </summary>
    public bool CasualtyReportSet;
    public Text ConfederateReportText;
    public Text UnionReportText;

    // Accessed from external buttons
    public void OrderButtonClicked()
    {
        // Cleared again by every Issue method and by ResetOrder, so each new order starts out
        // unread.
        OrderRead = true;
    }

    public void ReportButtonClicked()
    {
        // Nothing in this class clears ReportRead.
        ReportRead = true;        
    }

    /// <summary>
    /// Only one stronghold shows the marker at a time: the previous holder's marker is hidden
    /// before the new one is shown and remembered.
    /// </summary>
    public void NewOrderMarker(GameObject stronghold)
    {
        // Clear old map marker
        if (OrderMarkedStronghold != null)
            OrderMarkedStronghold.GetComponent<StrongpointControl>().OrderMarker.SetActive(false);

        // Set new map marker
        stronghold.GetComponent<StrongpointControl>().OrderMarker.SetActive(true);
        Instance.OrderMarkedStronghold = stronghold;
    }

	// Public functions
	public void ResetOrder()
    {
        OrderStanding = false;
        OrderRead = false;
        OrderType = 0;
        OrderTimeCounter = 0;
        TransferStronghold = null;
        // The remembered stronghold is forgotten only when its OrderMarker exists; otherwise
        // OrderMarkedStronghold keeps its value.
        if (OrderMarkedStronghold != null)
        {
            if (OrderMarkedStronghold.GetComponent<StrongpointControl>().OrderMarker != null)
            {
                OrderMarkedStronghold.GetComponent<StrongpointControl>().OrderMarker.SetActive(false);
                OrderMarkedStronghold = null;
            }
        }
        GameMainUI.Instance.OrdersUI.SetActive(false);
    }

    private void SetOrderPlaceTime()
    {
        // Month is 5 plus GameMonths and day is 1 plus GameDays, with a fixed year; GameMonths 1
        // and GameDays 14 give "6.15.1863.".
        FromOrdersUI.OrderDateText.text = (5 + TimeManager.Instance.GameMonths).ToString() + "." + (1 + TimeManager.Instance.GameDays).ToString() + ".1863.";
        
        // The header names the headquarters of the player's own faction.
        if (!GameManager.Instance.UnionFaction)
            FromOrdersUI.OrderLocationText.text = "Army of Mississippi, 1st Division, H.Q.";
        else
            FromOrdersUI.OrderLocationText.text = "Army of the Tennessee, IX Corps, H.Q.";
    }

    public void IssueAttackOrder(GameObject target)
    {
        // Every Issue method opens with this same reset of read flag, counter and runtime, which
        // replaces any order still standing.
        OrderRead = false;
        OrderStanding = true;
        OrderType = 1;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 240;
        SetOrderPlaceTime();

        TargetName = target.GetComponent<StrongpointControl>().StrongholdName;
        // Random.Range with ints excludes the upper bound, so IntroChoice is 0, 1 or 2 and always
        // selects one of the three intros.
        int IntroChoice = Random.Range(0, 3);
        int rnd2 = Random.Range(0, 3);

        if (IntroChoice == 0) IntroText = AttackOrderText1a;
        else if (IntroChoice == 1) IntroText = AttackOrderText1b;
        else if (IntroChoice == 2) IntroText = AttackOrderText1c;

        // Attack orders always use the at-all-cost clause and leave the end and post text empty.
        MidText = AttackOrderTextRiskMax;
        EndText = string.Empty;
        PostText = string.Empty;

        // With intro choice 1 and a stronghold named Ridge, this reads "Lead your forces in the
        // assault on Ridge, and capture it at all cost. Standby for signal to launch assault."
        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + PlannedAttackText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    public void IssueCounterAttackOrder(GameObject target)
    {
        OrderRead = false;
        OrderStanding = true;
        // Shares OrderType 1 with IssueAttackOrder, so anything that checks OrderType treats a
        // counter attack as an attack.
        OrderType = 1;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 240;
        SetOrderPlaceTime();

        TargetName = target.GetComponent<StrongpointControl>().StrongholdName;
        int IntroChoice = Random.Range(0, 3);
        int rnd2 = Random.Range(0, 3);

        if (IntroChoice == 0) IntroText = CounterAttackOrderText1a;
        else if (IntroChoice == 1) IntroText = CounterAttackOrderText1b;
        else if (IntroChoice == 2) IntroText = CounterAttackOrderText1c;

        MidText = AttackOrderTextRiskMax;
        EndText = string.Empty;
        PostText = string.Empty;

        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + AttackNowText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    public void AttackOrderComplete()
    {
        // ResetOrder runs before the reward, so the marker and state are already cleared;
        // UpdateRank follows each Xp change.
        ResetOrder();
        SkillManager.Instance.Xp += 100.0f;
        SkillManager.Instance.UpdateRank();
        QuickTextUI.Instance.SetHeadlineText("Attack order completed!");
        GameMainUI.Instance.OrdersUI.SetActive(false);
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleTheRecall, 0.4f, 1.0f);
    }

    /// <summary>
    /// Gives no Xp; the headline names the player's own faction as the one retreating.
    /// </summary>
    public void AttackStopRetreatOrder()
    {
        ResetOrder();
        if (!GameManager.Instance.UnionFaction)
            QuickTextUI.Instance.SetHeadlineText("CSA forces in retreat!");
        else
            QuickTextUI.Instance.SetHeadlineText("Union forces in retreat!");
        GameMainUI.Instance.OrdersUI.SetActive(false);
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleRetreat, 0.35f, 1.0f);
    }

    public void IssueDefendOrder(GameObject target)
    {
        OrderRead = false;
        OrderStanding = true;
        OrderType = 2;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 240;
        SetOrderPlaceTime();

        TargetName = target.GetComponent<StrongpointControl>().StrongholdName;
        int IntroChoice = Random.Range(0, 3);

        if (IntroChoice == 0) IntroText = DefendOrderTextIntro1a;
        else if (IntroChoice == 1) IntroText = DefendOrderTextIntro1b;
        else if (IntroChoice == 2) IntroText = DefendOrderTextIntro1c;

        MidText = DefendOrderTextRiskMax;
        EndText = string.Empty;

        if (!GameManager.Instance.UnionFaction)
            PostText = DefendOrderCSATextEnd;
        else
            PostText = DefendOrderUnionTextEnd;

        // For a CSA player, choice 2 and Ridge, this reads "Defend Ridge, and hold it at all cost.
        // Union attack imminent!"
        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + PostText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    public void DefendOrderComplete()
    {
        // Counted before ResetOrder; of the completion handlers here, only this one increments
        // OrdersCompleted.
        PlayerStats.Instance.OrdersCompleted++;
        ResetOrder();
        // Being at the defended stronghold earns 100 Xp, and anywhere else earns 25.
        if (AtDefendStronghold)
        {
            SkillManager.Instance.Xp += 100.0f;
            SkillManager.Instance.UpdateRank();
        }
        else
        {
            SkillManager.Instance.Xp += 25.0f;
            SkillManager.Instance.UpdateRank();
        }
        QuickTextUI.Instance.SetHeadlineText("Defend order completed!");
        GameMainUI.Instance.OrdersUI.SetActive(false);
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleTheRecall, 0.4f, 1.0f);
    }

    /// <summary>
    /// Clears the order with no Xp change, message or sound.
    /// </summary>
    public void DefendOrderFailed()
    {
        ResetOrder();
    }

    public void IssueTransferOrderSameSector(GameObject target)
    {
        OrderRead = false;
        OrderStanding = true;
        OrderType = 3;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 180;
        SetOrderPlaceTime();

        TargetName = target.GetComponent<StrongpointControl>().StrongholdName;
        int IntroChoice = Random.Range(0, 3);
        int rnd2 = Random.Range(0, 3);
        int rnd3 = Random.Range(0, 3);

        if (IntroChoice == 0) IntroText = SectorTransferOrderText1a;
        else if (IntroChoice == 1) IntroText = SectorTransferOrderText1b;
        else if (IntroChoice == 2) IntroText = SectorTransferOrderText1c;

        // With choice 1 and Ridge, the text reads "Redeploy your men to Ridge. Further orders will
        // be issued on arrival."
        MidText = string.Empty;
        
        EndText = ". ";
        PostText = "Further orders will be issued on arrival.";

        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + PostText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    public void TransferOrderSameSectorComplete()
    {        
        GameMainUI.Instance.OrdersUI.SetActive(false);
        ResetOrder();
        QuickTextUI.Instance.SetHeadlineText("Redeployment completed.");
        // A same-sector transfer is worth 50 Xp and plays the recall bugle.
        SkillManager.Instance.Xp += 50.0f;
        SkillManager.Instance.UpdateRank();
        SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleTheRecall, 0.4f, 1.0f);
    }

    public void IssueTransferOrderNewSector(GameObject target)
    {        
        OrderRead = false;
        OrderStanding = true;
        OrderType = 3;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 360;
        SetOrderPlaceTime();

        TargetName = target.GetComponent<StrongpointControl>().StrongholdName;
        int IntroChoice = Random.Range(0, 3);
        int rnd2 = Random.Range(0, 3);
        int rnd3 = Random.Range(0, 3);

        if (IntroChoice == 0) IntroText = NewSectorTransferOrderText1a;
        else if (IntroChoice == 1) IntroText = NewSectorTransferOrderText1b;
        else if (IntroChoice == 2) IntroText = NewSectorTransferOrderText1c;        

        MidText = string.Empty;

        EndText = ". ";
        PostText = "Further orders will be given at the new sector.";

        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + PostText;
        GameMainUI.Instance.OrdersUI.SetActive(true);
    }

    public void TransferOrderNewSectorComplete()
    {
        GameMainUI.Instance.OrdersUI.SetActive(false);
        ResetOrder();        
        QuickTextUI.Instance.SetHeadlineText("Sector transfer completed.");
        // A new-sector transfer is worth 100 Xp and plays no bugle.
        SkillManager.Instance.Xp += 100.0f;
        SkillManager.Instance.UpdateRank();
    }

    public void IssueReportToHqOrder(int divisionnr)
    {
        OrderRead = false;
        OrderStanding = true;
        OrderType = 5;
        OrderTimeCounter = 0;
        MaxOrderRuntime = 180;
        SetOrderPlaceTime();

        // Only division 1 sets a target name; any other number keeps the name left by the previous
        // order.
        if (divisionnr == 1)
        {
            if (!GameManager.Instance.UnionFaction)
                TargetName = "H.Q. of Division 1";
            else
                TargetName = "H.Q. of IX Corps";
        }
                
        IntroText = ReportToHqOrderText1a;
        MidText = " immediately";
        EndText = ". ";
        PostText = string.Empty;
        
        // For division 1 on the CSA side, this reads "Report to the H.Q. of Division 1
        // immediately. ".
        FromOrdersUI.OrderMainText.text = IntroText + TargetName + MidText + EndText + PostText;
        GameMainUI.Instance.OrdersUI.SetActive(true);       
    }

    public void CasualtyReport()
    {
        // Sector numbers start at 1, so ActiveSector 2 reads index 1 of each per-sector loss
        // array.
        ConfederateReportText.text = "Confederate losses: \n \n Inf.: " + WarManager.Instance.ConfederateSectorDeathsInf[WarManager.Instance.ActiveSector-1] + ", Cav.: " + WarManager.Instance.ConfederateSectorDeathsCav[WarManager.Instance.ActiveSector-1] + ", Art.: " + WarManager.Instance.ConfederateSectorDeathsArt[WarManager.Instance.ActiveSector-1];
        UnionReportText.text = "Union losses: \n \n Inf.: " + WarManager.Instance.UnionSectorDeathsInf[WarManager.Instance.ActiveSector-1] + ", Cav.: " + WarManager.Instance.UnionSectorDeathsCav[WarManager.Instance.ActiveSector-1] + ", Art.: " + WarManager.Instance.UnionSectorDeathsArt[WarManager.Instance.ActiveSector-1];
        CasualtyReportSet = true;

        // Shows the report panel and its button; ReportButtonClicked later sets ReportRead.
        GameMainUI.Instance.ReportsUI.SetActive(true);
        GameMainUI.Instance.ReportButton.gameObject.SetActive(true);
    }

    // Coroutines
    IEnumerator MainTimer()
    {
        // Polls once per real second. At GameHours 7 the report appears once and the flag blocks
        // repeats for the rest of that hour; at hour 6 the flag clears, so the next day's hour 7
        // shows a new report.
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
             
            if (TimeManager.Instance.GameHours == 7)
            {
                if (!CasualtyReportSet)
                    CasualtyReport();
            }
            if (TimeManager.Instance.GameHours == 6)
            {
                CasualtyReportSet = false;
            }
        }
    }

    // START & AWAKE
    void Awake()
    {
        Instance = this;
    }

	void Start ()
    {
		// Started by its name string, so the coroutine must keep the name MainTimer.
		StartCoroutine("MainTimer");
	}
}
