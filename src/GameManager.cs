using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton kept across scene loads. Holds the start menu's choices and the lifetime totals of
/// the hall of fame, reads the stored settings and totals back at start and counts play time while
/// a game runs.
/// </summary>
public class GameManager : MonoBehaviour {

    public static GameManager Instance;

    // Start menu choices
    public bool UnionFaction;
    public int StartSector = 5;
    public int StartYear = 1860;
    public int Mode;
    public int RankDebug;
    public bool InvertedControls;
    public int SensitivityAim = 10;
    // Indexed by sector number, so index 0 is unused.
    public bool[] UnlockedSectors = new bool[6];

    // Lifetime totals
    public int TopRank;
    public int TotalKills;
    public int TopKillStreak;
    public int TotalFriendlyKills;
    public int TotalDeaths;
    public int TotalPlayTimeDays;
    public int TotalPlayTimeHours;
    public int TotalPlayTimeMinutes;

    /// <summary>
    /// Sector 5 is always open; sectors 3 and 4 follow the flags SaveManager stored for the chosen
    /// side, so UnionFaction must be set first.
    /// </summary>
    public void CheckUnlockedSectors () {
        string side;
        if (UnionFaction) { side = "U"; }
        else { side = "C"; }
        UnlockedSectors[3] = PlayerPrefs.GetInt(side + "SectorUnlocked3") == 1;
        UnlockedSectors[4] = PlayerPrefs.GetInt(side + "SectorUnlocked4") == 1;
    }

    /// <summary>
    /// A missing key reads as 0, and none of these is ever stored as 0 except a normal (not
    /// inverted) control setting, so 0 keeps the scene's value.
    /// </summary>
    int Stored (string key, int sceneValue) {
        int value = PlayerPrefs.GetInt(key);
        if (value != 0) { return value; }
        else { return sceneValue; }
    }

    /// <summary>
    /// Adds a minute each real minute while the player exists, i.e. while the game scene runs.
    /// </summary>
    IEnumerator PlayTimeTimer () {
        while (true) {
            yield return new WaitForSeconds(60f);

            if (PlayerMotor.Instance != null) {
                TotalPlayTimeMinutes++;
                if (TotalPlayTimeMinutes >= 60) {
                    TotalPlayTimeMinutes = 0;
                    TotalPlayTimeHours++;
                }
                if (TotalPlayTimeHours >= 24) {
                    TotalPlayTimeHours = 0;
                    TotalPlayTimeDays++;
                }
            }
        }
    }

    // Loads in Awake so the menu's Start already shows the stored settings.
    void Awake () {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (InvertedControls) { InvertedControls = Stored("InvertedControls", 1) == 1; }
        else { InvertedControls = Stored("InvertedControls", 0) == 1; }
        SensitivityAim = Stored("SensitivityAim", SensitivityAim);
        QualitySettings.SetQualityLevel(Stored("QualityLevel", QualitySettings.GetQualityLevel()));

        TopRank = Stored("TopRank", TopRank);
        TotalKills = Stored("TotalKills", TotalKills);
        TopKillStreak = Stored("TopKillStreak", TopKillStreak);
        TotalFriendlyKills = Stored("TotalFriendlyKills", TotalFriendlyKills);
        TotalDeaths = Stored("TotalDeaths", TotalDeaths);
        TotalPlayTimeDays = Stored("TotalPlayTimeDays", TotalPlayTimeDays);
        TotalPlayTimeHours = Stored("TotalPlayTimeHours", TotalPlayTimeHours);
        TotalPlayTimeMinutes = Stored("TotalPlayTimeMinutes", TotalPlayTimeMinutes);
    }

    void Start () {
        StartCoroutine("PlayTimeTimer");
    }
}
