/*
 * Drives the splash and start menu with text commands through Do, then checks the menu's fields on
 * StartMenuControl.Instance and the game state on GameManager.Instance. Each test begins on its
 * own fresh settings file, so the PlayerPrefs a test sets first are the only stored state the menu
 * sees when it reads them. Restart boots the program again. With a quit, it brings back what was
 * saved to disk. With quit: false, only what was saved while playing comes back, which shows
 * whether the menu itself saved.
 */
using UnityEngine;
using Xunit;

/// <summary>The splash and the start menu (scenes 0 and 1), played through the start program.</summary>
public class MenuTests : Play
{
    /// <summary>
    /// The getter reads StartMenuControl.Instance on every access, so after a Restart it returns
    /// the menu the program booted most recently.
    /// </summary>
    static StartMenuControl Menu => StartMenuControl.Instance;

    [Fact]
    public void SplashOpensTheMenuWithItsLabelsAndVersion()
    {
        // By the time boot returns, the splash has already handed over to the menu scene.
        Assert.Equal(1, Engine.Scene);
        // "show" returns a text dump of what is on screen; the version line is matched inside that
        // dump.
        Assert.Contains("text VersionText: Pre-Alpha V" + Application.version, Do("show"));
        Assert.Equal("Sector 5", Menu.StartSectorCSADisplay.text);
        Assert.Equal("Mode Low", Menu.ModeDisplay.text);
        Assert.Equal("Low", Menu.QualityLevelDisplay.text);
    }

    [Fact]
    public void StartYearButtonsStepTheYearWithinItsRange()
    {
        Do("click StartMenuControl.StartGameButtonClick", "click StartMenuControl.ConfederacyButtonClick");
        Assert.Equal(1860, GameManager.Instance.StartYear);
        // Starting from 1860, four up clicks reach 1864, the top of the range. That hides the up
        // button, and one down click brings it back.
        for (int i = 0; i < 4; i++) Do("click StartMenuControl.StartYearUpClick");
        Assert.Equal(1864, GameManager.Instance.StartYear);
        Assert.Equal("1864", Menu.StartYearDisplay.text);
        Assert.False(Menu.StartYearUpButton.activeSelf);
        Do("click StartMenuControl.StartYearDownClick");
        Assert.Equal("1863", Menu.StartYearDisplay.text);
        Assert.True(Menu.StartYearUpButton.activeSelf);
    }

    [Fact]
    public void ChoosingASideOpensTheNewGameMenuWithThatSidesUnlockedSectors()
    {
        // This is set before the side is chosen because choosing a side is when the menu reads the
        // unlocked sectors.
        PlayerPrefs.SetInt("USectorUnlocked4", 1);
        Do("click StartMenuControl.StartGameButtonClick", "click StartMenuControl.UnionButtonClick");
        Assert.True(GameManager.Instance.UnionFaction);
        Assert.True(Menu.NewGameMenu.activeSelf);
        Assert.True(GameManager.Instance.UnlockedSectors[4]);
        Assert.False(GameManager.Instance.UnlockedSectors[3]);

        // The first down click lands on Sector 4, which is unlocked, so the button to go to the
        // front is shown.
        Do("click StartMenuControl.JoinArmyButtonClick", "click StartMenuControl.StartSectorDownClick");
        Assert.True(Menu.SelectStartSectorMenuUSA.activeSelf);
        Assert.Equal("Sector 4", Menu.StartSectorUSADisplay.text);
        Assert.True(Menu.GoToFrontUnionButton.gameObject.activeSelf);
        Do("click StartMenuControl.StartSectorDownClick");
        Assert.Equal("Sector 3", Menu.StartSectorUSADisplay.text);
        // Sector 3 is not unlocked, so it shows the lock and hides the button to go to the front.
        Assert.True(Menu.LockedIconUSA.activeSelf);
        Assert.False(Menu.GoToFrontUnionButton.gameObject.activeSelf);
        // The highlight list counts from zero: Sector 3 lights entry 2, and entry 3 for Sector 4
        // goes dark.
        Assert.True(Menu.SectorSelectTexUSA[2].activeSelf);
        Assert.False(Menu.SectorSelectTexUSA[3].activeSelf);
    }

    [Fact]
    public void TheUnionSideAfterAConfederateGameInSector3CantPlaySector3()
    {
        // Two down clicks take the Confederate side to Sector 3, which this flag unlocks, so Play
        // opens the game scene.
        PlayerPrefs.SetInt("CSectorUnlocked3", 1);
        NewGame(false, "click StartMenuControl.JoinArmyButtonClick", "click StartMenuControl.StartSectorDownClick", "click StartMenuControl.StartSectorDownClick");
        Assert.Equal(2, Engine.Scene);
        // The wait lets the quit to the menu finish before the next clicks.
        Do("click GameMainUI.MenuButtonClick", "click GameMainUI.QuitToMenuButtonClick", "wait 1.1");
        // On the Union side the selected sector is locked, so Play leaves the program in the menu
        // scene.
        NewGame(true);
        Assert.Equal(1, Engine.Scene);
        Assert.True(Menu.LockedIconUSA.activeSelf);
    }

    [Fact]
    public void AnExistingSaveAsksBeforeItIsOverwritten()
    {
        // This flag marks a Confederate save, so choosing that side must stop at the warning
        // first.
        PlayerPrefs.SetInt("GameSavedCSA", 1);
        Do("click StartMenuControl.StartGameButtonClick", "click StartMenuControl.ConfederacyButtonClick");
        Assert.True(Menu.OverwriteWarning.activeSelf);
        Assert.False(Menu.NewGameMenu.activeSelf);
        Do("click StartMenuControl.OverwriteWarningNoButtonClick");
        Assert.True(Menu.MainMenu.activeSelf);

        Do("click StartMenuControl.StartGameButtonClick", "click StartMenuControl.ConfederacyButtonClick",
            "click StartMenuControl.OverwriteWarningYesButtonClick");
        Assert.False(Menu.OverwriteWarning.activeSelf);
        Assert.True(Menu.NewGameMenu.activeSelf);
    }

    [Fact]
    public void ModeAndDebugRankStepThroughTheirValues()
    {
        Do("click StartMenuControl.StartGameButtonClick", "click StartMenuControl.ConfederacyButtonClick");
        // Each up click moves one step, from "Mode Low" to "Epic" and then to "Mode High". The
        // last step hides the up button.
        Do("click StartMenuControl.ModeUpClick");
        Assert.Equal("Epic", Menu.ModeDisplay.text);
        Do("click StartMenuControl.ModeUpClick");
        Assert.Equal("Mode High", Menu.ModeDisplay.text);
        Assert.False(Menu.ModeUpButton.activeSelf);

        // Two steps up and one step down leave a net rank of 1 on both the manager and the
        // display.
        Do("click StartMenuControl.RankUpClick", "click StartMenuControl.RankUpClick", "click StartMenuControl.RankDownClick");
        Assert.Equal(1, GameManager.Instance.RankDebug);
        Assert.Equal("1", Menu.RankDebugDisplay.text);
    }

    [Fact]
    public void BrowsingSavedGamesWithNoneSaysSo()
    {
        // On a fresh settings file neither side has a save, so both "no saved games" texts show
        // and the save summary stays hidden.
        Do("click StartMenuControl.LoadGameButtonClick");
        Assert.True(Menu.LoadGameMenu.activeSelf);
        Assert.True(Menu.NoSavedCSAGamesText.activeSelf);
        Assert.True(Menu.NoSavedUnionGamesText.activeSelf);
        Assert.False(Menu.SavedGameCSAInfo.gameObject.activeSelf);
        Do("click StartMenuControl.LoadGameMenuBackButton");
        Assert.True(Menu.MainMenu.activeSelf);
    }

    [Fact]
    public void TheLoadOfASaveNotShownDoesNothing()
    {
        Do("click StartMenuControl.LoadGameButtonClick");
        // The command output reports the hidden button, and the click does not change the scene.
        Assert.Contains("SavedCSAGameName is hidden", Do("click StartMenuControl.LoadSavedGameCSAButtonClick", "wait 0.1"));
        Assert.Equal(1, Engine.Scene);
        Assert.True(Menu.LoadGameMenu.activeSelf);
    }

    [Fact]
    public void HallOfFameShowsTheStoredTotalsAfterARestart()
    {
        // These totals are written to disk before Restart so that the booted menu reads them. 5
        // hours and 7 minutes appear as 00:05:07.
        PlayerPrefs.SetInt("TopRank", 4);
        PlayerPrefs.SetInt("TotalKills", 12);
        PlayerPrefs.SetInt("TotalPlayTimeHours", 5);
        PlayerPrefs.SetInt("TotalPlayTimeMinutes", 7);
        PlayerPrefs.Save();
        Restart();
        Do("click StartMenuControl.HoFButtonClick");
        Assert.True(Menu.HoFMenu.activeSelf);
        Assert.Equal("Highest Rank: 4", Menu.HoFHighestRank.text);
        Assert.Equal("Kills: 12", Menu.HoFKills.text);
        Assert.Equal("Play Time: 00:05:07", Menu.HoFTimePlayed.text);
        Do("click StartMenuControl.HoFBackButtonClick");
        Assert.True(Menu.MainMenu.activeSelf);
        // Once the hall of fame is closed, its texts drop out of the screen dump.
        Assert.DoesNotContain("text HoFKills", Do("show"));
    }

    [Fact]
    public void SettingsAreNavigatedAndSurviveARestartOnceSaved()
    {
        Do("click StartMenuControl.SettingsButtonClick");
        // The settings root is checked in the hierarchy, which requires its parents to be active
        // as well.
        Assert.True(Menu.SettingsMainMenu.activeInHierarchy);
        Do("click StartMenuControl.ControlSettingsButtonClick");
        Assert.True(Menu.ControlsSettingsMenu.activeSelf);
        // One click each turns the controls to inverted, raises aim sensitivity to 1.1, and lifts
        // quality from Low to Normal.
        Do("click StartMenuControl.ControlsInvertUpClick", "click StartMenuControl.ControlsSensitivityAimUpClick",
            "click StartMenuControl.SettingsSubBackButtonClick", "click StartMenuControl.PerformanceSettingsButtonClick",
            "click StartMenuControl.QualityLevelUpClick");
        Assert.True(Menu.PerformanceSettingsMenu.activeSelf);
        Assert.Equal("Inverted", Menu.InvertedControlsDisplay.text);
        Assert.Equal("1.1", Menu.SensitivityAimDisplay.text);
        Assert.Equal("Normal", Menu.QualityLevelDisplay.text);

        Do("click StartMenuControl.SettingsSubBackButtonClick", "click StartMenuControl.SettingsBackButtonClick");
        Assert.True(Menu.MainMenu.activeSelf);
        // With no quit, these values come back only if the back buttons saved them.
        Restart(quit: false);
        Assert.True(GameManager.Instance.InvertedControls);
        Assert.Equal("Inverted", Menu.InvertedControlsDisplay.text);
        Assert.Equal("1.1", Menu.SensitivityAimDisplay.text);
        Assert.Equal("Normal", Menu.QualityLevelDisplay.text);
    }

    [Fact]
    public void DeletingAllSavesForgetsTheSavedGamesAfterAQuitToo()
    {
        // The save flag reaches disk before the restart, so it exists when Delete All is clicked.
        PlayerPrefs.SetInt("GameSavedCSA", 1);
        PlayerPrefs.Save();
        Restart();
        Do("click StartMenuControl.DeleteAllSaveGames");
        // A real quit and boot confirm that the deletion was written to disk as well.
        Restart();
        Do("click StartMenuControl.LoadGameButtonClick");
        Assert.True(Menu.NoSavedCSAGamesText.activeSelf);
    }
}
