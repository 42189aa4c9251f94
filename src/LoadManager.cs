/*
 * Restores saved progress from PlayerPrefs for two save slots, one per faction. Confederate keys
 * start with C and Union keys start with U. UpdateLoadGameMenu shows or hides each slot's summary
 * in the start menu. LoadGameCSA or LoadGameUnion copies a slot's values into PlayerStats,
 * SkillManager, GameManager and TimeManager. Cross-faction totals use unprefixed keys, and both
 * loaders read them the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadManager : MonoBehaviour
{
	public static LoadManager Instance;
	public bool LoadingGame;
	
	// Use this for initialization
	void Awake ()
	{
		Instance = this;
		// Keeps this object when a new scene loads, so LoadingGame and Instance carry over from
		// the menu into play.
		DontDestroyOnLoad(this.gameObject);
    }

	void Start ()
	{

	}

    public void UpdateLoadGameMenu()
    {        
        // GetInt returns 0 for an absent key, so a slot that was never saved falls into the else
        // branch and shows its empty-slot text.
        if (PlayerPrefs.GetInt("GameSavedCSA") == 1)
        {
            StartMenuControl.Instance.NoSavedCSAGamesText.SetActive(false);
            StartMenuControl.Instance.SavedCSAGameName.SetActive(true);
            StartMenuControl.Instance.SavedGameCSAInfo.gameObject.SetActive(true);
            // Builds a one-line summary; for example, rank 3 and 250 Xp give "Rank: 3 Xp: 250
            // Time: " followed by the stored time string.
            StartMenuControl.Instance.SavedGameCSAInfo.text = "Rank: " + PlayerPrefs.GetInt("CRank").ToString() + " Xp: " + PlayerPrefs.GetFloat("CXp").ToString() + " Time: " + PlayerPrefs.GetString("CSaveTime");
        }
        else
        {
            StartMenuControl.Instance.NoSavedCSAGamesText.SetActive(true);
            StartMenuControl.Instance.SavedGameCSAInfo.gameObject.SetActive(false);
            StartMenuControl.Instance.SavedCSAGameName.SetActive(false);
        }

        // The Union slot repeats the same show-or-hide pattern with its own flag and its
        // U-prefixed keys.
        if (PlayerPrefs.GetInt("GameSavedUSA") == 1)
        {
            StartMenuControl.Instance.NoSavedUnionGamesText.SetActive(false);
            StartMenuControl.Instance.SavedUnionGameName.SetActive(true);
            StartMenuControl.Instance.SavedGameUnionInfo.gameObject.SetActive(true);
            StartMenuControl.Instance.SavedGameUnionInfo.text = "Rank: " + PlayerPrefs.GetInt("URank").ToString() + " Xp: " + PlayerPrefs.GetFloat("UXp").ToString() + " Time: " + PlayerPrefs.GetString("USaveTime");
        }
        else
        {
            StartMenuControl.Instance.NoSavedUnionGamesText.SetActive(true);
            StartMenuControl.Instance.SavedGameUnionInfo.gameObject.SetActive(false);
            StartMenuControl.Instance.SavedUnionGameName.SetActive(false);
        }
    }

    public void LoadGameCSA()
    {
        // Missing keys read as 0 or 0f, so loading an empty slot sets health, skills and counters
        // to zero instead of failing.
        PlayerStats.Instance.Health = PlayerPrefs.GetInt("CHealth");

        SkillManager.Instance.Xp = PlayerPrefs.GetFloat("CXp");
        SkillManager.Instance.Rank = PlayerPrefs.GetInt("CRank");
        // UpdateRank runs once Xp and Rank are both assigned, and before the remaining skills are
        // read.
        SkillManager.Instance.UpdateRank();
        SkillManager.Instance.Reputation = PlayerPrefs.GetFloat("CReputation");
        SkillManager.Instance.Patriotism = PlayerPrefs.GetFloat("CPatriotism");
        SkillManager.Instance.Leadership = PlayerPrefs.GetFloat("CLeadership");
        SkillManager.Instance.Musket = PlayerPrefs.GetFloat("CMusket");
        SkillManager.Instance.Revolver = PlayerPrefs.GetFloat("CRevolver");
        SkillManager.Instance.Reload = PlayerPrefs.GetFloat("CReload");
        SkillManager.Instance.Saber = PlayerPrefs.GetFloat("CSaber");
        SkillManager.Instance.Artillery = PlayerPrefs.GetFloat("CArtillery");
        SkillManager.Instance.Aim = PlayerPrefs.GetFloat("CAim");

        PlayerStats.Instance.Kills = PlayerPrefs.GetInt("CKills");
        PlayerStats.Instance.FriendlyKills = PlayerPrefs.GetInt("CFriendlyKills");
        PlayerStats.Instance.Deaths = PlayerPrefs.GetInt("CDeaths");
        PlayerStats.Instance.OrdersCompleted = PlayerPrefs.GetInt("COrdersCompleted");
        PlayerStats.Instance.StrongholdsConquered = PlayerPrefs.GetInt("CStrongholdsConquered");

        // These totals use one key set shared with the Union loader, so either slot restores the
        // same cross-faction values.
        GameManager.Instance.TopRank = PlayerPrefs.GetInt("TopRank");
        GameManager.Instance.TotalKills = PlayerPrefs.GetInt("TotalKills");
        GameManager.Instance.TopKillStreak = PlayerPrefs.GetInt("TopKillStreak");
        GameManager.Instance.TotalFriendlyKills = PlayerPrefs.GetInt("TotalFriendlyKills");
        GameManager.Instance.TotalDeaths = PlayerPrefs.GetInt("TotalDeaths");
        GameManager.Instance.TotalPlayTimeDays = PlayerPrefs.GetInt("TotalPlayTimeDays");
        GameManager.Instance.TotalPlayTimeHours = PlayerPrefs.GetInt("TotalPlayTimeHours");
        GameManager.Instance.TotalPlayTimeMinutes = PlayerPrefs.GetInt("TotalPlayTimeMinutes");

        // The calendar is stored per slot, so each faction resumes at its own in-game month, day,
        // hour and minute.
        TimeManager.Instance.GameMonths = PlayerPrefs.GetInt("CGameMonths");
        TimeManager.Instance.GameDays = PlayerPrefs.GetInt("CGameDays");
        TimeManager.Instance.GameHours = PlayerPrefs.GetInt("CGameHours");
        TimeManager.Instance.GameMinutes = PlayerPrefs.GetInt("CGameMinutes");        
    }

    /// <summary>
    /// Mirrors LoadGameCSA field for field but reads the U-prefixed keys, while the unprefixed
    /// totals stay shared.
    /// </summary>
    public void LoadGameUnion()
    {
        PlayerStats.Instance.Health = PlayerPrefs.GetInt("UHealth");

        SkillManager.Instance.Xp = PlayerPrefs.GetFloat("UXp");
        SkillManager.Instance.Rank = PlayerPrefs.GetInt("URank");
        SkillManager.Instance.UpdateRank();
        SkillManager.Instance.Reputation = PlayerPrefs.GetFloat("UReputation");
        SkillManager.Instance.Patriotism = PlayerPrefs.GetFloat("UPatriotism");
        SkillManager.Instance.Leadership = PlayerPrefs.GetFloat("ULeadership");
        SkillManager.Instance.Musket = PlayerPrefs.GetFloat("UMusket");
        SkillManager.Instance.Revolver = PlayerPrefs.GetFloat("URevolver");
        SkillManager.Instance.Reload = PlayerPrefs.GetFloat("UReload");
        SkillManager.Instance.Saber = PlayerPrefs.GetFloat("USaber");
        SkillManager.Instance.Artillery = PlayerPrefs.GetFloat("UArtillery");
        SkillManager.Instance.Aim = PlayerPrefs.GetFloat("UAim");

        PlayerStats.Instance.Kills = PlayerPrefs.GetInt("UKills");
        PlayerStats.Instance.FriendlyKills = PlayerPrefs.GetInt("UFriendlyKills");
        PlayerStats.Instance.Deaths = PlayerPrefs.GetInt("UDeaths");
        PlayerStats.Instance.OrdersCompleted = PlayerPrefs.GetInt("UOrdersCompleted");
        PlayerStats.Instance.StrongholdsConquered = PlayerPrefs.GetInt("UStrongholdsConquered");

        GameManager.Instance.TopRank = PlayerPrefs.GetInt("TopRank");
        GameManager.Instance.TotalKills = PlayerPrefs.GetInt("TotalKills");
        GameManager.Instance.TopKillStreak = PlayerPrefs.GetInt("TopKillStreak");
        GameManager.Instance.TotalFriendlyKills = PlayerPrefs.GetInt("TotalFriendlyKills");
        GameManager.Instance.TotalDeaths = PlayerPrefs.GetInt("TotalDeaths");
        GameManager.Instance.TotalPlayTimeDays = PlayerPrefs.GetInt("TotalPlayTimeDays");
        GameManager.Instance.TotalPlayTimeHours = PlayerPrefs.GetInt("TotalPlayTimeHours");
        GameManager.Instance.TotalPlayTimeMinutes = PlayerPrefs.GetInt("TotalPlayTimeMinutes");

        TimeManager.Instance.GameMonths = PlayerPrefs.GetInt("UGameMonths");
        TimeManager.Instance.GameDays = PlayerPrefs.GetInt("UGameDays");
        TimeManager.Instance.GameHours = PlayerPrefs.GetInt("UGameHours");
        TimeManager.Instance.GameMinutes = PlayerPrefs.GetInt("UGameMinutes");
    }
}
