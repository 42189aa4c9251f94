/*
 * Runs the main menu by switching whole UI panels on and off with SetActive. Choices are read from
 * and written to the shared GameManager.Instance, and a few settings are also stored in
 * PlayerPrefs. A new game goes from the main menu to faction select, where a saved-game flag picks
 * either an overwrite warning or the new-game menu, then to sector select and finally Play, which
 * loads build index 2. The two saved-game buttons load the same scene but set LoadManager's
 * LoadingGame flag and the faction first. Most settings are up/down steppers: a click changes the
 * value, refreshes its label, hides the button at the range edge and shows the opposite one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// StartMenuControl handles the logic for the game's
/// start menu screen.  This controls all the UI logic
/// for the game's main menu.
/// </summary>
public class StartMenuControl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null until this component has woken; if more than one instance
    /// exists, the last to wake wins.
    /// </summary>
    public static StartMenuControl Instance;

    /// <summary>
    /// Panel references come from the Inspector; navigation works by activating the target panel
    /// and deactivating the one being left.
    /// </summary>
    public GameObject MainMenu;
    public GameObject NewGameMenu;
    public GameObject NewGameMenuMain;
    public GameObject OverwriteWarning;
    public GameObject OverwriteWarningUnion;
    public GameObject LoadGameMenu;
    public GameObject SettingsMenu;
    public GameObject HoFMenu;
    public GameObject LoyaltySelectMenu;
    public GameObject SelectStartSectorMenuCSA;
    public GameObject SelectStartSectorMenuUSA;
    public GameObject LockedIconCSA;
    public GameObject LockedIconUSA;
    public Button GoToFrontCSAButton;
    public Button GoToFrontUnionButton;
    public GameObject LoadingScreenCSA;
    public GameObject LoadingScreenUSA;
    public GameObject NoSavedCSAGamesText;
    public GameObject NoSavedUnionGamesText;
    public GameObject SavedCSAGameName;
    public GameObject SavedUnionGameName;
    public GameObject MenuScreenNorthSouth;
    public GameObject MenuScreenCSA;
    public GameObject MenuScreenUSA;
    public GameObject SettingsMainMenu;
    public GameObject GameSettingsMenu;
    public GameObject ControlsSettingsMenu;
    public GameObject PerformanceSettingsMenu;
    public Text StartYearDisplay;
    public Text StartSectorCSADisplay;
    public Text StartSectorUSADisplay;
    public Text ModeDisplay;
    public Text RankDebugDisplay;
    public Text InvertedControlsDisplay;
    public Text InvertedControlsInSettingsDisplay;
    public Text SensitivityAimDisplay;
    public Text QualityLevelDisplay;
    public Text LoadScreenTipText;
    public Text HoFHighestRank;
    public Text HoFKills;
    public Text HoFKillStreak;
    public Text HoFKillsFriendly;
    public Text HoFHospitalAdmissions;
    public Text HoFTimePlayed;

    public Text SavedGameCSAInfo; 
    public Text SavedGameUnionInfo; 

    public GameObject LoadingIntroScreen;
    public Text LoadingIntroText;

    public Text VersionText;

    public GameObject StartYearUpButton;
    public GameObject StartYearDownButton;
    public GameObject StartSectorUpButton;
    public GameObject StartSectorDownButton;
    public GameObject StartSectorUpUSAButton;
    public GameObject StartSectorDownUSAButton;
    public GameObject DifficultyUpButton;
    public GameObject DifficultyDownButton;
    public GameObject ModeUpButton;
    public GameObject ModeDownButton;
    public GameObject RankUpButton;
    public GameObject RankDownButton;
    public GameObject SensitivityAimUpButton;
    public GameObject SensitivityAimDownButton;
    public GameObject QualityLevelUpButton;
    public GameObject QualityLevelDownButton;
    
    public GameObject CSA;
    public GameObject USA;

    /// <summary>
    /// Indexed by sector number minus one, so sector 5 needs at least five entries; entries 0 and 1
    /// are never hidden by UpdateSectorTexCSA/USA.
    /// </summary>
    public List<GameObject> SectorSelectTexCSA = new List<GameObject>();
    public List<GameObject> SectorSelectTexUSA = new List<GameObject>();

    /// <summary>
    /// Opens faction selection; the faction buttons below then decide which new-game path follows.
    /// </summary>
    public void StartGameButtonClick()
    {
        LoyaltySelectMenu.SetActive(true);
        MainMenu.SetActive(false);
    }
    /// <summary>
    /// Refreshes the sector label, lock icon and preview before showing the panel, and picks the
    /// CSA or USA panel from the UnionFaction flag set by the faction button.
    /// </summary>
    public void JoinArmyButtonClick()
    {
        UpdateStartSectorDisplay();
        if (!GameManager.Instance.UnionFaction)
        {
            SelectStartSectorMenuCSA.SetActive(true);
            NewGameMenuMain.SetActive(false);
        }
        else
        {
            SelectStartSectorMenuUSA.SetActive(true);
            NewGameMenuMain.SetActive(false);
        }
        
    }

    /// <summary>
    /// Clears LoadingGame, the reverse of what the saved-game buttons set, so the scene at build
    /// index 2 is entered as a new game; the overlay shows the intro text instead of a tip.
    /// </summary>
    public void PlayButtonClick()
    {
        LoadManager.Instance.LoadingGame = false;
        LoadingIntroScreen.SetActive(true);
        NewGameMenu.SetActive(false);
        LoadScreenTipText.gameObject.SetActive(false);
        LoadingIntroText.gameObject.SetActive(true);
        // Same build index as the saved-game buttons; only LoadingGame and UnionFaction tell the
        // loads apart.
        SceneManager.LoadScene(2);
    }

    public void LoadGameButtonClick()
    {
        LoadGameMenu.SetActive(true);
        MainMenu.SetActive(false);
        // Called after the panel is activated, so LoadManager can fill the saved-game entries
        // while they are visible.
        LoadManager.Instance.UpdateLoadGameMenu();
    }
    /// <summary>
    /// Sets the faction before the load so the scene opens the CSA save; the tip is picked only on
    /// this path and the USA one.
    /// </summary>
    public void LoadSavedGameCSAButtonClick()
    {
        LoadManager.Instance.LoadingGame = true;
        GameManager.Instance.UnionFaction = false;
        LoadGameMenu.SetActive(false);
        // Random.Range with int arguments excludes the upper bound, so any tip can be drawn. The
        // tip list must hold at least one entry, or the index is out of range.
        LoadScreenTipText.text = "Tip: " + LoadScreenTipsUI.Instance.Tips[Random.Range(0, LoadScreenTipsUI.Instance.Tips.Count)];
        LoadScreenTipText.gameObject.SetActive(true);
        LoadingIntroText.gameObject.SetActive(false);
        LoadingIntroScreen.SetActive(true);
        SceneManager.LoadScene(2);
    }
    /// <summary>
    /// Mirror of the CSA load with UnionFaction set to true.
    /// </summary>
    public void LoadSavedGameUSAButtonClick()
    {
        LoadManager.Instance.LoadingGame = true;
        GameManager.Instance.UnionFaction = true;
        LoadGameMenu.SetActive(false);
        LoadScreenTipText.text = "Tip: " + LoadScreenTipsUI.Instance.Tips[Random.Range(0, LoadScreenTipsUI.Instance.Tips.Count)];
        LoadScreenTipText.gameObject.SetActive(true);
        LoadingIntroText.gameObject.SetActive(false);
        LoadingIntroScreen.SetActive(true);
        SceneManager.LoadScene(2);
    }

    /// <summary>
    /// Returns to the main menu; LoadManager's state is left as UpdateLoadGameMenu set it.
    /// </summary>
    public void LoadGameMenuBackButton()
    {
        MainMenu.SetActive(true);
        LoadGameMenu.SetActive(false);
    }

    public void SettingsButtonClick()
    {
        MainMenu.SetActive(false);
        SettingsMenu.SetActive(true);
    }

    public void HoFButtonClick()
    {
        HoFMenu.SetActive(true);
        MainMenu.SetActive(false);
        UpdateHoFMenu();
    }
    public void HoFBackButtonClick()
    {
        HoFMenu.SetActive(false);
        MainMenu.SetActive(true);
    }

    /// <summary>
    /// Reads lifetime totals from GameManager each time the panel opens, so the figures are
    /// current. Each time part is padded to two digits: 3 days, 5 hours, 7 minutes shows
    /// "03:05:07", and values of 100 or more print in full.
    /// </summary>
    private void UpdateHoFMenu()
    {
        HoFHighestRank.text = "Highest Rank: " + GameManager.Instance.TopRank.ToString();
        HoFKills.text = "Kills: " + GameManager.Instance.TotalKills.ToString();
        HoFKillStreak.text = "Kill Streak: " + GameManager.Instance.TopKillStreak.ToString();
        HoFKillsFriendly.text = "Friendly kills: " + GameManager.Instance.TotalFriendlyKills.ToString();
        HoFHospitalAdmissions.text = "Hospital admissions: " + GameManager.Instance.TotalDeaths.ToString();
        HoFTimePlayed.text = "Play Time: " + GameManager.Instance.TotalPlayTimeDays.ToString("00") + ":" + GameManager.Instance.TotalPlayTimeHours.ToString("00") + ":" + GameManager.Instance.TotalPlayTimeMinutes.ToString("00");
    }

    /// <summary>
    /// UnionFaction is set first because later steps read it (JoinArmyButtonClick picks the sector
    /// panel from it). CheckUnlockedSectors runs here, ahead of sector select, which reads
    /// UnlockedSectors.
    /// </summary>
    public void ConfederacyButtonClick()
    {
        GameManager.Instance.UnionFaction = false;
        LoyaltySelectMenu.SetActive(false);
        CSA.SetActive(true);
        USA.SetActive(false);
        MenuScreenCSA.SetActive(true);
        CheckForSavedGameOverwriteCSA();
        GameManager.Instance.CheckUnlockedSectors();
        UpdateControlsInvert();
    }

    /// <summary>
    /// Same sequence as ConfederacyButtonClick with the USA objects and flag.
    /// </summary>
    public void UnionButtonClick()
    {
        GameManager.Instance.UnionFaction = true;
        LoyaltySelectMenu.SetActive(false);
        CSA.SetActive(false);
        USA.SetActive(true);
        MenuScreenUSA.SetActive(true);
        CheckForSavedGameOverwriteUSA();
        GameManager.Instance.CheckUnlockedSectors();
        UpdateControlsInvert();
    }

    /// <summary>
    /// GetInt returns 0 for a missing key, so on a first run the new-game menu opens directly; only
    /// a stored value of exactly 1 brings up the warning.
    /// </summary>
    private void CheckForSavedGameOverwriteCSA()
    {
        if (PlayerPrefs.GetInt("GameSavedCSA") == 1)
        {
            OverwriteWarning.SetActive(true);
        }
        else
        {
            NewGameMenu.SetActive(true);
            MenuScreenNorthSouth.SetActive(false);
        }
    }
    /// <summary>
    /// Uses its own key, so each faction's save is checked on its own.
    /// </summary>
    private void CheckForSavedGameOverwriteUSA()
    {
        if (PlayerPrefs.GetInt("GameSavedUSA") == 1)
        {
            OverwriteWarningUnion.SetActive(true);
        }
        else
        {
            NewGameMenu.SetActive(true);
            MenuScreenNorthSouth.SetActive(false);
        }
    }

    /// <summary>
    /// Hides both warnings whichever one was shown, then returns to the main menu.
    /// </summary>
    public void OverwriteWarningNoButtonClick()
    {
        OverwriteWarning.SetActive(false);
        OverwriteWarningUnion.SetActive(false);
        MainMenu.SetActive(true);
    }

    /// <summary>
    /// Only moves on to the new-game menu; no PlayerPrefs key is changed here.
    /// </summary>
    public void OverwriteWarningYesButtonClick()
    {
        OverwriteWarning.SetActive(false);
        OverwriteWarningUnion.SetActive(false);
        NewGameMenu.SetActive(true);
    }

    /// <summary>
    /// Used by Start and the year steppers to show GameManager's current start year.
    /// </summary>
    private void UpdateStartYear()
    {
        StartYearDisplay.text = GameManager.Instance.StartYear.ToString();
    }

    /// <summary>
    /// The 1860–1864 range is kept only by hiding the buttons, not by clamping the value. Example:
    /// at 1863 a click gives 1864, which hides Up and shows Down.
    /// </summary>
    public void StartYearUpClick()
    {
        GameManager.Instance.StartYear++;
        UpdateStartYear();

        // Display Update
        StartYearDisplay.text = GameManager.Instance.StartYear.ToString();

        // Last Year Reached.  Disable Up Button
        if (GameManager.Instance.StartYear >= 1864)
        {
            StartYearUpButton.SetActive(false);
        }

        // Enable Down Button
        if (!StartYearDownButton.activeSelf)
        {
            StartYearDownButton.SetActive(true);
        }
    }
    /// <summary>
    /// Mirror of StartYearUpClick; reaching 1860 hides Down, and Up is shown again if it was
    /// hidden.
    /// </summary>
    public void StartYearDownClick()
    {
        GameManager.Instance.StartYear--;
        UpdateStartYear();

        // Display Update
        StartYearDisplay.text = GameManager.Instance.StartYear.ToString();

        // First Year Reached.  Disable Down Button
        if (GameManager.Instance.StartYear <= 1860)
        {
            StartYearDownButton.SetActive(false);
        }

        // Enable Up Button
        if (!StartYearUpButton.activeSelf)
        {
            StartYearUpButton.SetActive(true);
        }
    }

    /// <summary>
    /// Handles only sectors 3, 4 and 5; any other value leaves labels, lock icon and buttons as
    /// they were but still updates the preview. Both faction labels are written whatever the
    /// faction.
    /// </summary>
    private void UpdateStartSectorDisplay()
    {
        // Sector 3 is the lowest, so both Down buttons are hidden; its lock state comes from
        // UnlockedSectors[3].
        if (GameManager.Instance.StartSector == 3)
        {
            StartSectorCSADisplay.text = "Sector 3";
            StartSectorUSADisplay.text = "Sector 3";

            StartSectorDownButton.SetActive(false);
            StartSectorDownUSAButton.SetActive(false);

            if (GameManager.Instance.UnlockedSectors[3])
            {
                GoToFrontCSAButton.gameObject.SetActive(true);
                GoToFrontUnionButton.gameObject.SetActive(true);
                LockedIconCSA.SetActive(false);
                LockedIconUSA.SetActive(false);
            }
            else
            {
                GoToFrontCSAButton.gameObject.SetActive(false);
                GoToFrontUnionButton.gameObject.SetActive(false);
                LockedIconCSA.SetActive(true);
                LockedIconUSA.SetActive(true);
            }
        }
        else if (GameManager.Instance.StartSector == 4)
        {
            StartSectorCSADisplay.text = "Sector 4";
            StartSectorUSADisplay.text = "Sector 4";

            if (GameManager.Instance.UnlockedSectors[4])
            {
                GoToFrontCSAButton.gameObject.SetActive(true);
                GoToFrontUnionButton.gameObject.SetActive(true);
                LockedIconCSA.SetActive(false);
                LockedIconUSA.SetActive(false);
            }
            else
            {
                GoToFrontCSAButton.gameObject.SetActive(false);
                GoToFrontUnionButton.gameObject.SetActive(false);
                LockedIconCSA.SetActive(true);
                LockedIconUSA.SetActive(true);
            }
        }
        else if (GameManager.Instance.StartSector == 5)
        {
            StartSectorCSADisplay.text = "Sector 5";
            StartSectorUSADisplay.text = "Sector 5";

            StartSectorUpButton.SetActive(false);
            StartSectorUpUSAButton.SetActive(false);

            LockedIconCSA.SetActive(false);
            LockedIconUSA.SetActive(false);
            GoToFrontCSAButton.gameObject.SetActive(true);
            GoToFrontUnionButton.gameObject.SetActive(true);
        }

        // Update Tex
        if (!GameManager.Instance.UnionFaction)
        {
            UpdateSectorTexCSA(GameManager.Instance.StartSector);
        }
        else
        {
            UpdateSectorTexUSA(GameManager.Instance.StartSector);
        }
    }

    /// <summary>
    /// Hides every entry from index 2 to the end, then shows index sector-1. Example: sector 4
    /// hides 2..Count-1 and shows index 3. A sector below 1 or above Count throws.
    /// </summary>
    private void UpdateSectorTexCSA(int sector)
    {
        for (int u = 2; u <= SectorSelectTexCSA.Count - 1; u++)
        {
            SectorSelectTexCSA[u].SetActive(false);
        }

        SectorSelectTexCSA[sector-1].SetActive(true);
    }

    private void UpdateSectorTexUSA(int sector)
    {
        for (int u = 2; u <= SectorSelectTexUSA.Count - 1; u++)
        {
            SectorSelectTexUSA[u].SetActive(false);
        }

        SectorSelectTexUSA[sector-1].SetActive(true);
    }

    /// <summary>
    /// The display call already hides Up at sector 5; the check after it repeats that for the value
    /// just set. Whether the Down buttons need showing is judged from the CSA button alone, and
    /// both are set together.
    /// </summary>
    public void StartSectorUpClick()
    {
        GameManager.Instance.StartSector++;
        UpdateStartSectorDisplay();

        // Last Sector Reached.  Disable Up Button
        if (GameManager.Instance.StartSector >= 5)
        {
            StartSectorUpButton.SetActive(false);
            StartSectorUpUSAButton.SetActive(false);
        }

        // Enable Down Button
        if (!StartSectorDownButton.activeSelf)
        {
            StartSectorDownButton.SetActive(true);
            StartSectorDownUSAButton.SetActive(true);
        }
    }
    /// <summary>
    /// Mirror of StartSectorUpClick with a floor of 3.
    /// </summary>
    public void StartSectorDownClick()
    {
        GameManager.Instance.StartSector--;
        UpdateStartSectorDisplay();

        // First Sector Reached.  Disable Down Button
        if (GameManager.Instance.StartSector <= 3)
        {
            StartSectorDownButton.SetActive(false);
            StartSectorDownUSAButton.SetActive(false);
        }

        // Enable Up Button
        if (!StartSectorUpButton.activeSelf)
        {
            StartSectorUpButton.SetActive(true);
            StartSectorUpUSAButton.SetActive(true);
        }
    }

    /// <summary>
    /// Mode runs from 0 to 2; any other value leaves the label unchanged.
    /// </summary>
    private void UpdateModeDisplay()
    {
        if (GameManager.Instance.Mode == 0) // Low
        {
            ModeDisplay.text = "Mode Low";
        }
        else if (GameManager.Instance.Mode == 1) // Epic
        {
            ModeDisplay.text = "Epic";
        }
        else if (GameManager.Instance.Mode == 2) // High
        {
            ModeDisplay.text = "Mode High";
        }
    }

    /// <summary>
    /// Up is hidden once Mode reaches 2, and Down is shown again if needed.
    /// </summary>
    public void ModeUpClick()
    {
        GameManager.Instance.Mode++;
        UpdateModeDisplay();

        // Last Mode Reached.  Disable Up Button
        if (GameManager.Instance.Mode >= 2)
        {
            ModeUpButton.SetActive(false);
        }

        // Enable Down Button
        if (!ModeDownButton.activeSelf)
        {
            ModeDownButton.SetActive(true);
        }
    }
    /// <summary>
    /// Down is hidden at 0, and Up is shown again if it was hidden.
    /// </summary>
    public void ModeDownClick()
    {
        GameManager.Instance.Mode--;
        UpdateModeDisplay();

        // First Mode Reached.  Disable Down Button
        if (GameManager.Instance.Mode <= 0)
        {
            ModeDownButton.SetActive(false);
        }

        // Enable Up Button
        if (!ModeUpButton.activeSelf)
        {
            ModeUpButton.SetActive(true);
        }
    }

    /// <summary>
    /// RankDebug steps between 0 and 12, kept only by hiding the buttons below.
    /// </summary>
    private void UpdateRankDisplay()
    {
        RankDebugDisplay.text = GameManager.Instance.RankDebug.ToString();
    }

    public void RankUpClick()
    {
        GameManager.Instance.RankDebug++;
        UpdateRankDisplay();

        // Last Rank Reached. Disable Up Button
        if (GameManager.Instance.RankDebug >= 12)
        {
            RankUpButton.SetActive(false);
        }

        // Enable Down Button
        if (!RankDownButton.activeSelf)
        {
            RankDownButton.SetActive(true);
        }
    }
    public void RankDownClick()
    {
        GameManager.Instance.RankDebug--;
        UpdateRankDisplay();

        // First Rank Reached.  Disable Down Button
        if (GameManager.Instance.RankDebug <= 0)
        {
            RankDownButton.SetActive(false);
        }

        // Enable Up Button
        if (!RankUpButton.activeSelf)
        {
            RankUpButton.SetActive(true);
        }
    }


    /// <summary>
    /// PlayerPrefs.Save writes the SetInt changes made in the settings panels to disk now, rather
    /// than waiting for Unity's write on a normal quit.
    /// </summary>
    public void SettingsBackButtonClick()
    {
        SettingsMenu.SetActive(false);
        MainMenu.SetActive(true);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Hides all three sub-menus, so the same back button works from any of them.
    /// </summary>
    public void SettingsSubBackButtonClick()
    {
        SettingsMainMenu.SetActive(true);
        GameSettingsMenu.SetActive(false);
        ControlsSettingsMenu.SetActive(false);
        PerformanceSettingsMenu.SetActive(false);
    }

    public void GameSettingsButtonClick()
    {
        SettingsMainMenu.SetActive(false);
        GameSettingsMenu.SetActive(true);
    }
    public void ControlSettingsButtonClick()
    {
        SettingsMainMenu.SetActive(false);
        ControlsSettingsMenu.SetActive(true);
    }
    public void PerformanceSettingsButtonClick()
    {
        SettingsMainMenu.SetActive(false);
        PerformanceSettingsMenu.SetActive(true);
    }

    /// <summary>
    /// Keeps both labels in step with GameManager.InvertedControls; it is also called when a
    /// faction is chosen.
    /// </summary>
    private void UpdateControlsInvert()
    {
        // Update UI display text
        if (!GameManager.Instance.InvertedControls)
        {
            InvertedControlsDisplay.text = "Normal";
            InvertedControlsInSettingsDisplay.text = "Normal";
        }
        else
        {
            InvertedControlsDisplay.text = "Inverted";
            InvertedControlsInSettingsDisplay.text = "Inverted";
        }
    }

    /// <summary>
    /// Flips a two-state value, so the Up and Down buttons do the same thing. The value is stored
    /// as 1 or 0 under "InvertedControls".
    /// </summary>
    public void ControlsInvertUpClick()
    {
        if (!GameManager.Instance.InvertedControls)
        {
            GameManager.Instance.InvertedControls = true;
            PlayerPrefs.SetInt("InvertedControls", 1);
        }
        else
        {
            GameManager.Instance.InvertedControls = false;
            PlayerPrefs.SetInt("InvertedControls", 0);
        }

        UpdateControlsInvert();
    }

    public void ControlsInvertDownClick()
    {
        if (!GameManager.Instance.InvertedControls)
        {
            GameManager.Instance.InvertedControls = true;
            PlayerPrefs.SetInt("InvertedControls", 1);
        }
        else
        {
            GameManager.Instance.InvertedControls = false;
            PlayerPrefs.SetInt("InvertedControls", 0);
        }

        UpdateControlsInvert();
    }

    /// <summary>
    /// SensitivityAim is an integer in tenths: 25 shows as "2.5".
    /// </summary>
    private void UpdateSensitivityAim()
    {
        // Update UI display text
        SensitivityAimDisplay.text = (GameManager.Instance.SensitivityAim * 0.1f).ToString("0.0");
    }

    /// <summary>
    /// The value is saved before the limit check. The range of 5 to 40, shown as "0.5" to "4.0", is
    /// kept only by hiding the buttons; Down is always shown after a step up.
    /// </summary>
    public void ControlsSensitivityAimUpClick()
    {
        GameManager.Instance.SensitivityAim += 1;
        PlayerPrefs.SetInt("SensitivityAim", GameManager.Instance.SensitivityAim);

        if (GameManager.Instance.SensitivityAim >= 40)
        {
            SensitivityAimUpButton.SetActive(false);
        }

        SensitivityAimDownButton.SetActive(true);

        UpdateSensitivityAim();
    }

    /// <summary>
    /// Mirror of the Up click; at 5 the Down button hides, and Up is always shown again.
    /// </summary>
    public void ControlsSensitivityAimDownClick()
    {
        GameManager.Instance.SensitivityAim -= 1;
        PlayerPrefs.SetInt("SensitivityAim", GameManager.Instance.SensitivityAim);

        if (GameManager.Instance.SensitivityAim <= 5)
        {
            SensitivityAimDownButton.SetActive(false);
        }

        SensitivityAimUpButton.SetActive(true);

        UpdateSensitivityAim();
    }

    /// <summary>
    /// Labels are keyed to quality-level indices 2–4 in the project's quality list; any other index
    /// leaves the text unchanged.
    /// </summary>
    private void UpdateQualityLevelSettings()
    {
        int currentQualityLevel = QualitySettings.GetQualityLevel();

        // Update UI display text
        if (currentQualityLevel == 2)
        {
            QualityLevelDisplay.text = "Low";
        }
        else if (currentQualityLevel == 3)
        {
            QualityLevelDisplay.text = "Normal";
        }
        else if (currentQualityLevel == 4)
        {
            QualityLevelDisplay.text = "High";
        }
    }

    /// <summary>
    /// Steps 2→3 or 3→4 and saves the new index, hiding Up only at 4. At any other index nothing
    /// changes, but Down is still shown.
    /// </summary>
    public void QualityLevelUpClick()
    {
        int currentQualityLevel = QualitySettings.GetQualityLevel();

        if (currentQualityLevel == 2)
        {
            QualitySettings.SetQualityLevel(3);
            PlayerPrefs.SetInt("QualityLevel", 3);
        }
        else if (currentQualityLevel == 3)
        {
            QualitySettings.SetQualityLevel(4);
            PlayerPrefs.SetInt("QualityLevel", 4);

            QualityLevelUpButton.SetActive(false);
        }

        QualityLevelDownButton.SetActive(true);

        UpdateQualityLevelSettings();
    }

    /// <summary>
    /// Steps 3→2, hiding Down at 2, or 4→3; Up is always shown again afterwards.
    /// </summary>
    public void QualityLevelDownClick()
    {
        int currentQualityLevel = QualitySettings.GetQualityLevel();

        if (currentQualityLevel == 3)
        {
            QualitySettings.SetQualityLevel(2);
            PlayerPrefs.SetInt("QualityLevel", 2);

            QualityLevelDownButton.SetActive(false);
        }
        else if (currentQualityLevel == 4)
        {
            QualitySettings.SetQualityLevel(3);
            PlayerPrefs.SetInt("QualityLevel", 3);
        }

        QualityLevelUpButton.SetActive(true);
        
        UpdateQualityLevelSettings();
    }

    /// <summary>
    /// DeleteAll removes every PlayerPrefs key: both saved-game flags and the stored settings such
    /// as InvertedControls, SensitivityAim and QualityLevel.
    /// </summary>
    public void DeleteAllSaveGames()
    {
        PlayerPrefs.DeleteAll();
    }

    public void UnUsed()
    {
    }

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        UpdateStartYear();
        UpdateStartSectorDisplay();
        UpdateModeDisplay();
        UpdateRankDisplay();
        UpdateControlsInvert();
        UpdateSensitivityAim();
        UpdateQualityLevelSettings();

        // Version update on main menu and loading screens
        VersionText.text = "Pre-Alpha V" + Application.version;
    }
}
