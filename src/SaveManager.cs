/*
 * Copies the current game state from the other singleton managers into PlayerPrefs under one of
 * two key sets, chosen by the player's faction, and flushes the stored values when asked. SaveGame
 * only stages values and SaveToDisk then calls PlayerPrefs.Save, so callers run the two in that
 * order, as the promotion code in SkillManager does. Instance is assigned in Awake, and the object
 * is kept across scene loads, so later scenes reach the same saver.
 */
using UnityEngine;
using System;

public class SaveManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; if a scene holds a second SaveManager, the last one to wake replaces this
    /// reference.
    /// </summary>
    public static SaveManager Instance;

    // Use this for initialization
    void Awake()
    {

        Instance = this;
        // Keeps this object, and so the object Instance points to, alive when a new scene loads.
        DontDestroyOnLoad(gameObject);

    }

    void Start()
    {

    }

    /// <summary>
    /// Reads the TimeManager, PlayerMotor, PlayerStats, SkillManager and GameManager singletons, so
    /// each of them must already exist when this runs.
    /// </summary>
    public void SaveGame()
    {

        // A false UnionFaction selects the C-prefixed keys and the GameSavedCSA flag, and true
        // selects the U-prefixed keys and GameSavedUSA, so each faction keeps its own slot side by
        // side.
        if (GameManager.Instance.UnionFaction == false)
        {

            // Marks that this faction's slot has been written; this code only ever sets it to 1.
            // The save time written next is month/day/year hour:minute from the local clock, with
            // only the minute zero-padded, so 9:05 in the morning is stored as "9:05" and
            // afternoon hours appear as 13 to 23.
            PlayerPrefs.SetInt("GameSavedCSA", 1);
            // time
            PlayerPrefs.SetString("CSaveTime", System.DateTime.Now.Month.ToString() + "/" + System.DateTime.Now.Day.ToString() + "/" + System.DateTime.Now.Year.ToString() + " " + System.DateTime.Now.Hour.ToString() + ":" + System.DateTime.Now.Minute.ToString("00"));
            // The in-game clock is stored as four separate integers rather than one total, so all
            // four keys together describe the saved time.
            PlayerPrefs.SetInt("CGameMonths", TimeManager.Instance.GameMonths);
            PlayerPrefs.SetInt("CGameDays", TimeManager.Instance.GameDays);
            PlayerPrefs.SetInt("CGameHours", TimeManager.Instance.GameHours);
            PlayerPrefs.SetInt("CGameMinutes", TimeManager.Instance.GameMinutes);
            // player position
            PlayerPrefs.SetFloat("CPlayerPosX", PlayerMotor.Instance.transform.position.x);
            PlayerPrefs.SetFloat("CPlayerPosY", PlayerMotor.Instance.transform.position.y);
            PlayerPrefs.SetFloat("CPlayerPosZ", PlayerMotor.Instance.transform.position.z);
            // Only the yaw is kept; the pitch and roll of the player transform are not saved.
            PlayerPrefs.SetFloat("CPlayerRotY", PlayerMotor.Instance.transform.eulerAngles.y);
            // player stats
            PlayerPrefs.SetInt("CHealth", PlayerStats.Instance.Health);
            // player skills
            PlayerPrefs.SetInt("CRank", SkillManager.Instance.Rank);
            // Xp and the skills are floats in SkillManager and go through SetFloat, while Rank is
            // an int and uses SetInt; a loader must read each key with the matching getter.
            PlayerPrefs.SetFloat("CXp", SkillManager.Instance.Xp);
            PlayerPrefs.SetFloat("CReputation", SkillManager.Instance.Reputation);
            PlayerPrefs.SetFloat("CPatriotism", SkillManager.Instance.Patriotism);
            PlayerPrefs.SetFloat("CLeadership", SkillManager.Instance.Leadership);
            PlayerPrefs.SetFloat("CMusket", SkillManager.Instance.Musket);
            PlayerPrefs.SetFloat("CRevolver", SkillManager.Instance.Revolver);
            PlayerPrefs.SetFloat("CReload", SkillManager.Instance.Reload);
            PlayerPrefs.SetFloat("CSaber", SkillManager.Instance.Saber);
            PlayerPrefs.SetFloat("CArtillery", SkillManager.Instance.Artillery);
            PlayerPrefs.SetFloat("CAim", SkillManager.Instance.Aim);
            // player kill statistics
            PlayerPrefs.SetInt("CKills", PlayerStats.Instance.Kills);
            PlayerPrefs.SetInt("CFriendlyKills", PlayerStats.Instance.FriendlyKills);
            PlayerPrefs.SetInt("CDeaths", PlayerStats.Instance.Deaths);
            // player objective statistics
            PlayerPrefs.SetInt("CStrongholdsConquered", PlayerStats.Instance.StrongholdsConquered);
            PlayerPrefs.SetInt("COrdersCompleted", PlayerStats.Instance.OrdersCompleted);
            // sector availability
            if (GameManager.Instance.UnlockedSectors[3] == true)
            {
                // The flag is written only when the sector is unlocked, so a locked sector leaves
                // whatever value the key already held; only sectors 3 and 4 are recorded.
                PlayerPrefs.SetInt("CSectorUnlocked3", 1);
            }

            if (GameManager.Instance.UnlockedSectors[4] == true)
            {
                PlayerPrefs.SetInt("CSectorUnlocked4", 1);
            }

            // Top stats
            PlayerPrefs.SetInt("TopRank", GameManager.Instance.TopRank);
            PlayerPrefs.SetInt("TotalKills", GameManager.Instance.TotalKills);
            PlayerPrefs.SetInt("TopKillStreak", GameManager.Instance.TopKillStreak);
            PlayerPrefs.SetInt("TotalFriendlyKills", GameManager.Instance.TotalFriendlyKills);
            PlayerPrefs.SetInt("TotalDeaths", GameManager.Instance.TotalDeaths);
            PlayerPrefs.SetInt("TotalPlayTimeDays", GameManager.Instance.TotalPlayTimeDays);
            PlayerPrefs.SetInt("TotalPlayTimeHours", GameManager.Instance.TotalPlayTimeHours);
            PlayerPrefs.SetInt("TotalPlayTimeMinutes", GameManager.Instance.TotalPlayTimeMinutes);

        }
        else
        {

            // Same layout as the branch above with the U prefix; a key added to one branch needs
            // its twin in the other to keep both slots in step.
            PlayerPrefs.SetInt("GameSavedUSA", 1);
            // time
            PlayerPrefs.SetString("USaveTime", System.DateTime.Now.Month.ToString() + "/" + System.DateTime.Now.Day.ToString() + "/" + System.DateTime.Now.Year.ToString() + " " + System.DateTime.Now.Hour.ToString() + ":" + System.DateTime.Now.Minute.ToString("00"));
            PlayerPrefs.SetInt("UGameMonths", TimeManager.Instance.GameMonths);
            PlayerPrefs.SetInt("UGameDays", TimeManager.Instance.GameDays);
            PlayerPrefs.SetInt("UGameHours", TimeManager.Instance.GameHours);
            PlayerPrefs.SetInt("UGameMinutes", TimeManager.Instance.GameMinutes);
            // player position
            PlayerPrefs.SetFloat("UPlayerPosX", PlayerMotor.Instance.transform.position.x);
            PlayerPrefs.SetFloat("UPlayerPosY", PlayerMotor.Instance.transform.position.y);
            PlayerPrefs.SetFloat("UPlayerPosZ", PlayerMotor.Instance.transform.position.z);
            PlayerPrefs.SetFloat("UPlayerRotY", PlayerMotor.Instance.transform.eulerAngles.y);
            // player stats
            PlayerPrefs.SetInt("UHealth", PlayerStats.Instance.Health);
            // player skills
            PlayerPrefs.SetInt("URank", SkillManager.Instance.Rank);
            PlayerPrefs.SetFloat("UXp", SkillManager.Instance.Xp);
            PlayerPrefs.SetFloat("UReputation", SkillManager.Instance.Reputation);
            PlayerPrefs.SetFloat("UPatriotism", SkillManager.Instance.Patriotism);
            PlayerPrefs.SetFloat("ULeadership", SkillManager.Instance.Leadership);
            PlayerPrefs.SetFloat("UMusket", SkillManager.Instance.Musket);
            PlayerPrefs.SetFloat("URevolver", SkillManager.Instance.Revolver);
            PlayerPrefs.SetFloat("UReload", SkillManager.Instance.Reload);
            PlayerPrefs.SetFloat("USaber", SkillManager.Instance.Saber);
            PlayerPrefs.SetFloat("UArtillery", SkillManager.Instance.Artillery);
            PlayerPrefs.SetFloat("UAim", SkillManager.Instance.Aim);
            // player kill statistics
            PlayerPrefs.SetInt("UKills", PlayerStats.Instance.Kills);
            PlayerPrefs.SetInt("UFriendlyKills", PlayerStats.Instance.FriendlyKills);
            PlayerPrefs.SetInt("UDeaths", PlayerStats.Instance.Deaths);
            // player objective statistics
            PlayerPrefs.SetInt("UStrongholdsConquered", PlayerStats.Instance.StrongholdsConquered);
            PlayerPrefs.SetInt("UOrdersCompleted", PlayerStats.Instance.OrdersCompleted);
            // sector availability
            if (GameManager.Instance.UnlockedSectors[3] == true)
            {
                PlayerPrefs.SetInt("USectorUnlocked3", 1);
            }

            if (GameManager.Instance.UnlockedSectors[4] == true)
            {
                PlayerPrefs.SetInt("USectorUnlocked4", 1);
            }

            // Top stats
            PlayerPrefs.SetInt("TopRank", GameManager.Instance.TopRank);
            PlayerPrefs.SetInt("TotalKills", GameManager.Instance.TotalKills);
            PlayerPrefs.SetInt("TopKillStreak", GameManager.Instance.TopKillStreak);
            PlayerPrefs.SetInt("TotalFriendlyKills", GameManager.Instance.TotalFriendlyKills);
            PlayerPrefs.SetInt("TotalDeaths", GameManager.Instance.TotalDeaths);
            PlayerPrefs.SetInt("TotalPlayTimeDays", GameManager.Instance.TotalPlayTimeDays);
            PlayerPrefs.SetInt("TotalPlayTimeHours", GameManager.Instance.TotalPlayTimeHours);
            PlayerPrefs.SetInt("TotalPlayTimeMinutes", GameManager.Instance.TotalPlayTimeMinutes);

        }

    }

    /// <summary>
    /// Writes the staged PlayerPrefs values to persistent storage and then shows a short status
    /// text; it does not call SaveGame itself.
    /// </summary>
    public void SaveToDisk()
    {

        PlayerPrefs.Save();
        QuickTextUI.Instance.SetText("Saving...");

    }

}
