/*
 * Holds the player's rank, experience and skill values, and turns gameplay events into XP and
 * random skill changes that can trigger a promotion. Event methods add XP and change at most one
 * skill by comparing fresh Random.value draws with a scaled SkillGainFraction; some then call
 * RankIncreaseCheck, which maps Xp to a rank and on promotion calls UpdateRank to set the rank
 * name and squad size. A promotion starts a timed chain of Invoke calls that shows headlines,
 * saves through SaveManager and, at rank 2, unlocks officer weapons and sector 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillManager : MonoBehaviour
{
    public static SkillManager Instance;

    /// <summary>
    /// Base chance used by the gain methods, scaled by 1.5, 0.5 or 0.25 per event before it is
    /// compared with Random.value.
    /// </summary>
    public float SkillGainFraction;
    /// <summary>
    /// Amount added to or subtracted from a skill on each successful roll.
    /// </summary>
    public float SkillGain;

    public float Reputation;
    public float Patriotism;
    public float Leadership;

    /// <summary>
    /// Index from 0 to 11 into the names in UpdateRank; Xp alone can raise it only as far as 8.
    /// </summary>
    public int Rank;
    public string RankName = "Corporal";
    /// <summary>
    /// Rank derived from Xp by RankIncreaseCheck and compared with Rank to decide on a promotion.
    /// </summary>
    public int NewRank;
    public float Xp;

    public float Musket;
    public float Revolver;
    public float Reload;
    public float Saber;
    public float Artillery;
    public float Aim;

    public float Farming;
    public float Cotton;
    public float Tobacco;
    public float Sugar;
    public float Yams;

    // Use this for initialization
    void Awake()
    {

        Instance = this;

    }

    // Use this for initialization
    void Start()
    {

        // The starting rank comes from GameManager.RankDebug, so a scene can begin at any rank;
        // UpdateRank then applies its name and squad size.
        Rank = GameManager.Instance.RankDebug;
        UpdateRank();

        // A starting rank of 2 or more gets the officer weapons here, since the promotion path
        // unlocks them only when Rank becomes exactly 2.
        if (Rank >= 2)
        {
            UnlockOfficerWeapons();
        }

    }

    /// <summary>
    /// A rank outside 0 to 11 leaves RankName unchanged. Ranks 9 to 11 set no MaxSoldierCommanded,
    /// so the squad size from the earlier rank stays, for example 24 after rank 8.
    /// </summary>
    public void UpdateRank()
    {

        if (Rank == 0)
        {
            RankName = "Corporal";
            SoldierManager.Instance.MaxSoldierCommanded = 0;
        }
        else if (Rank == 1)
        {
            RankName = "Sergeant";
            SoldierManager.Instance.MaxSoldierCommanded = 6;
        }
        else if (Rank == 2)
        {
            RankName = "2. Lieutenant";
            SoldierManager.Instance.MaxSoldierCommanded = 12;
        }
        else if (Rank == 3)
        {
            RankName = "1. Lieutenant";
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }
        else if (Rank == 4)
        {
            RankName = "Captain";
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }
        else if (Rank == 5)
        {
            RankName = "Major";
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }
        else if (Rank == 6)
        {
            RankName = "Lieutenant Colonel";
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }
        else if (Rank == 7)
        {
            RankName = "Colonel";
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }
        else if (Rank == 8)
        {
            RankName = "Brigadier General";
            SoldierManager.Instance.MaxSoldierCommanded = 24;
        }
        else if (Rank == 9)
        {
            RankName = "Major General";
        }
        else if (Rank == 10)
        {
            RankName = "Lieutenant General";
        }
        else if (Rank == 11)
        {
            RankName = "General";
        }
        // Records the best rank ever reached; a lower current rank never reduces it.
        if (Rank > GameManager.Instance.TopRank)
            GameManager.Instance.TopRank = Rank;

    }

    /// <summary>
    /// Derives NewRank from Xp using thresholds that double at each rank from 150, for example 300
    /// to 599 XP gives rank 3, and 9600 or more gives rank 8, the highest reached by Xp.
    /// </summary>
    public void RankIncreaseCheck()
    {

        // rank check
        if (Xp < 50)
        {
            NewRank = 0;
        }
        else if (Xp >= 50 && Xp < 150)
        {
            NewRank = 1;
        }
        else if (Xp >= 150 && Xp < 300)
        {
            NewRank = 2;
        }
        else if (Xp >= 300 && Xp < 600)
        {
            NewRank = 3;
        }
        else if (Xp >= 600 && Xp < 1200)
        {
            NewRank = 4;
        }
        else if (Xp >= 1200 && Xp < 2400)
        {
            NewRank = 5;
        }
        else if (Xp >= 2400 && Xp < 4800)
        {
            NewRank = 6;
        }
        else if (Xp >= 4800 && Xp < 9600)
        {
            NewRank = 7;
        }
        else if (Xp >= 9600)
        {
            NewRank = 8;
        }

        // Only a higher rank promotes; a rank above the one the Xp gives, as a starting rank from
        // RankDebug, is kept.
        if (NewRank > Rank)
        {

            Rank = NewRank;
            UpdateRank();
            QuickTextUI.Instance.SetHeadlineText("Congratulations! \n You've been promoted!");
            SoundSources2D.Instance.PlayBugleSound(SoundClips.Instance.BugleAttention, 0.6f, 1.0f);

            // Invoke finds methods by name, so renaming NewRankNameDelayed or the other delayed
            // methods stops these timers without a compile error. The rank name appears 4 s after
            // the promotion headline.
            Invoke("NewRankNameDelayed", 4.0f);

            // Only a promotion that lands on exactly 2 unlocks here; a jump from rank 1 straight
            // to 3 does not pass through this call.
            if (Rank == 2)
            {
                UnlockOfficerWeapons();
            }

        }

    }

    void UnlockOfficerWeapons()
    {

        GameMainUI.Instance.OfficerWeaponsButton.interactable = true;
        // With the rank-name timer above, a promotion to rank 2 shows headlines at 0, 4, 9 and 13
        // seconds.
        Invoke("DisplayNewWeapons", 9.0f);

    }

    void DisplayNewWeapons()
    {

        QuickTextUI.Instance.SetHeadlineText("Revolver & Saber unlocked!");
        Invoke("SectorUnlockDisplay", 4.0f);

    }

    void SectorUnlockDisplay()
    {

        // The sector flag is set when this message shows, not at promotion; SaveGame stores it as
        // CSectorUnlocked3 or USectorUnlocked3 on a save made after this point.
        GameManager.Instance.UnlockedSectors[3] = true;
        QuickTextUI.Instance.SetHeadlineText("Sector 3 Unlocked!");

    }

    void NewRankNameDelayed()
    {

        QuickTextUI.Instance.SetHeadlineText("New rank: \n " + RankName);

        // Stages the new Rank and Xp through SaveGame, then flushes them with SaveToDisk, in that
        // order.
        SaveManager.Instance.SaveGame();
        SaveManager.Instance.SaveToDisk();

    }

    public void MusketSkillGain()
    {

        // Each call schedules its own delayed gain, so several hits within one second each add XP
        // and a roll.
        Invoke("MusketSkillGainDelayed", 1.0f);

    }

    void MusketSkillGainDelayed()
    {

        // Instance is this same object once Awake has run, so these writes change this component's
        // own fields.
        Instance.Xp += 10;

        // Each branch draws a new Random.value. With SkillGainFraction 0.2 the threshold is 0.3,
        // giving Musket 30%, Aim 0.7 × 0.3 = 21%, Patriotism 0.49 × 0.3 ≈ 14.7% and Reputation the
        // remaining 34.3%; a threshold above 1 makes Musket certain.
        if (Random.value < Instance.SkillGainFraction * 1.5f) // Musket
        {
            Instance.Musket += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Musket skill+");
        }
        else if (Random.value < Instance.SkillGainFraction * 1.5f) // Aim
        {
            Instance.Aim += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Aim skill+");
        }
        else if (Random.value < Instance.SkillGainFraction * 1.5f) // Patriotism
        {

            Instance.Patriotism += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism skill+");

        }
        else // Reputation
        {

            Instance.Reputation += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");

        }

        // Runs after the 10 XP are added, so the gain that crosses a threshold promotes at once.
        RankIncreaseCheck();

    }

    public void MusketNegativeSkillGain()
    {

        Invoke("MusketNegativeSkillGainDelayed", 1.0f);

    }

    /// <summary>
    /// No XP changes here, and with no final else a call may change nothing: with a fraction of
    /// 0.2, Reputation drops 30% of the time, Patriotism 21%, and 49% of calls have no effect.
    /// </summary>
    void MusketNegativeSkillGainDelayed()
    {

        // Reputation
        if (Random.value < Instance.SkillGainFraction * 1.5f)
        {
            Instance.Reputation -= Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation-");
        }
        else if (Random.value < Instance.SkillGainFraction * 1.5f) // Patriotism
        {

            Instance.Patriotism -= Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism-");

        }

    }

    /// <summary>
    /// With a fraction of 0.2, Leadership rises 10% of the time, Reputation 0.9 × 0.05 = 4.5%, and
    /// 85.5% of calls change no skill.
    /// </summary>
    public void MusketCommandSKillGain()
    {

        // These XP gains do not call RankIncreaseCheck, so a threshold crossed here promotes only
        // at the next call that runs the check, such as a musket or cannon gain.
        Xp += 2;

        // Leadership
        if (Random.value < Instance.SkillGainFraction * 0.5f)
        {

            Instance.Leadership += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Leadership+");

        }
        else if (Random.value < Instance.SkillGainFraction * 0.25f) // Reputation
        {

            Instance.Reputation += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");

        }

    }

    /// <summary>
    /// Same rolls as MusketCommandSKillGain, with 4 XP instead of 2 and likewise no rank check.
    /// </summary>
    public void OfficerSaberCommandSkillGain()
    {

        Xp += 4;

        // Leadership
        if (Random.value < Instance.SkillGainFraction * 0.5f)
        {

            Instance.Leadership += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Leadership+");

        }
        else if (Random.value < Instance.SkillGainFraction * 0.25f) // Reputation
        {

            Instance.Reputation += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");

        }

    }

    /// <summary>
    /// Same three-way roll as the musket gain but with Leadership first, and RankIncreaseCheck runs
    /// after the XP is added.
    /// </summary>
    public void CannonCapturedSkillGain()
    {

        // Forty XP can jump a threshold in one call, for example 140 to 180 moves NewRank from 1
        // to 2, and the promotion happens in that single step.
        Instance.Xp += 40.0f;

        // Leadership
        if (Random.value < Instance.SkillGainFraction * 1.5f)
        {

            Instance.Leadership += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Leadership+");

        }
        else if (Random.value < Instance.SkillGainFraction * 1.5f) // Patriotism
        {

            Instance.Patriotism += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Patriotism skill+");

        }
        else // Reputation
        {

            Instance.Reputation += Instance.SkillGain;
            QuickTextUI.Instance.SetText("Reputation+");

        }

        RankIncreaseCheck();

    }

}
