/*
 * Plays a short game, quits to the menu so it saves, and then checks the summary the menu shows,
 * the play time, and a reload after a restart. PlayAndQuit fixes known values for rank, xp, kills
 * and health and returns the position and facing at the quit, so the loaded player can be compared
 * against them.
 */
using UnityEngine;
using Xunit;

/// <summary>A game saved on quitting, seen from the menu after a restart and loaded again.</summary>
public class SavedGameTests : Play
{
    /// <summary>
    /// The getter reads PlayerMotor.Instance on each access, so after a load it reports the player
    /// in the new scene.
    /// </summary>
    static Transform Player => PlayerMotor.Instance.transform;

    /// <summary>Plays a new game on that side: turns and walks a little, then quits to the menu, which saves.</summary>
    (Vector3 position, float facing) PlayAndQuit(bool union)
    {
        // Two rank-up clicks before the start give the rank 2 that the summary and the load
        // expect.
        NewGame(union, "click StartMenuControl.RankUpClick", "click StartMenuControl.RankUpClick");
        Do("wait 0.5", "stick 1 0", "wait 0.5", "stick 0 1", "wait 1", "stick 0 0", "wait 1");
        // These are set directly so that the save holds exact numbers for the later asserts.
        SkillManager.Instance.Xp = 12.5f;
        PlayerStats.Instance.Kills = 3;
        PlayerStats.Instance.Health = 60;
        // The position and facing are captured before the quit that saves them.
        var quit = (Player.position, Player.eulerAngles.y);
        Do("click GameMainUI.MenuButtonClick", "click GameMainUI.QuitToMenuButtonClick", "wait 1.1");
        return quit;
    }

    [Fact]
    public void TheMenuSummarisesTheSavedGameAfterARestart()
    {
        PlayAndQuit(false);
        Restart();
        Do("click StartMenuControl.LoadGameButtonClick");
        Assert.True(StartMenuControl.Instance.SavedCSAGameName.activeSelf);
        Assert.True(StartMenuControl.Instance.NoSavedUnionGamesText.activeSelf);
        // The summary reads rank 2 and xp 12.5, followed by a date and a time of day.
        Assert.Matches(@"^Rank: 2 Xp: 12\.5 Time: \d+/\d+/\d{4} \d+:\d+$", StartMenuControl.Instance.SavedGameCSAInfo.text);
    }

    [Fact]
    public void PlayTimeIsCountedInTheGameAndShownInTheHallOfFame()
    {
        NewGame(false);
        // 61 seconds of play count as one minute, which shows in the last field as 00:00:01.
        Do("wait 61", "click GameMainUI.MenuButtonClick", "click GameMainUI.QuitToMenuButtonClick", "wait 1.1");
        Do("click StartMenuControl.HoFButtonClick");
        Assert.Equal("Play Time: 00:00:01", StartMenuControl.Instance.HoFTimePlayed.text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LoadingASavedGameBringsThePlayerBackAsHeWas(bool union)
    {
        (Vector3 position, float facing) = PlayAndQuit(union);
        // The facing must differ by 20 to 160 degrees from 0 on the Confederate side or 180 on the
        // Union side, which proves the stick really turned the player.
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(union ? 180f : 0f, facing)), 20f, 160f);
        Restart();
        Do("click StartMenuControl.LoadGameButtonClick", "click StartMenuControl.LoadSavedGame" + (union ? "USA" : "CSA") + "ButtonClick", "wait 0.1");
        Assert.Equal(2, Engine.Scene);
        Assert.Equal(union, GameManager.Instance.UnionFaction);
        Assert.True(Vector3.Distance(position, Player.position) < 0.1f);
        // The facing is compared to one decimal place.
        Assert.Equal(facing, Player.eulerAngles.y, 1);
        Assert.Equal(2, SkillManager.Instance.Rank);
        Assert.Equal(12.5f, SkillManager.Instance.Xp);
        Assert.Equal(3, PlayerStats.Instance.Kills);
        Assert.Equal(60, PlayerStats.Instance.Health);
        // Health 60 is shown as "Lightly Injured".
        Assert.Equal("Lightly Injured", GameMainUI.Instance.Health.text);
    }

    [Fact]
    public void ANewGameAfterALoadedOneStartsAtTheStart()
    {
        PlayAndQuit(false);
        Do("click StartMenuControl.LoadGameButtonClick", "click StartMenuControl.LoadSavedGameCSAButtonClick", "wait 0.1",
            "click GameMainUI.MenuButtonClick", "click GameMainUI.QuitToMenuButtonClick", "wait 1.1");
        // The save from the first game triggers the overwrite warning, so Yes is clicked before
        // Join Army. The new game must then begin at (800, 0, -100) with no xp, with nothing
        // carried over from the loaded game.
        NewGame(false, "click StartMenuControl.OverwriteWarningYesButtonClick");
        Assert.Equal(new Vector3(800f, 0f, -100f), Player.position);
        Assert.Equal(0f, SkillManager.Instance.Xp);
    }
}
