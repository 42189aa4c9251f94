/*
 * Plays scene 2 from the start menu without the army. Each test first calls Begin to start a new
 * game. It then drives the game through the base class's Do commands ("click", "stick", "key",
 * "wait", "show") and checks singleton state and the screen text that "show" returns. Player and
 * UI read singletons of the loaded scene, so they are only valid after Begin. Some tests change a
 * field such as SkillGainFraction or Xp, or seed Random, just before the action whose outcome it
 * decides.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Scene 2 without the army: the start, the HUD and the in-game menu, walking, the hand tools,
/// building and the plantation, the hospital, skills and promotion, boot camp and the clock, played
/// from the start menu.
/// </summary>
public class BattlefieldTests : Play
{
    /// <summary>
    /// Read anew on each access, so after a quit and a new game it points at the instance in the
    /// newly loaded scene.
    /// </summary>
    static GameMainUI UI => GameMainUI.Instance;
    /// <summary>
    /// Matches only objects copied at run time, which Unity names with a "(Clone)" suffix, so
    /// scene-placed objects of the same name are not counted. FindObjectsOfType skips inactive
    /// objects.
    /// </summary>
    static Transform[] Built(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").ToArray();
    static Transform Player => PlayerMotor.Instance.transform;

    /// <summary>The menu clicks that start a game at rank 2, where the officer weapons are unlocked.</summary>
    static readonly string[] Lieutenant = { "click StartMenuControl.RankUpClick", "click StartMenuControl.RankUpClick" };

    /// <summary>Starts a new game on one side, with the menu clicks given before Play.</summary>
    void Begin(bool union = false, params string[] menu)
    {
        // The half-second wait lets the scene finish its start-up before a test reads positions or
        // UI.
        NewGame(union, menu);
        Do("wait 0.5");
    }

    [Fact]
    public void ANewGamePlacesThePlayerAtTheStartOfTheChosenSideAndSector()
    {
        // Set before the game starts, so the start menu can read it when the sector is chosen for
        // the second game below.
        PlayerPrefs.SetInt("USectorUnlocked4", 1);
        Begin();
        Assert.Equal(new Vector3(800f, 0f, -100f), Player.position);
        Assert.Equal(0f, Player.eulerAngles.y, 1);

        // The 1.1 second wait covers the time the game stays in scene 2 after quitting, so Begin
        // runs from the start menu again.
        Do("click GameMainUI.MenuButtonClick", "click GameMainUI.QuitToMenuButtonClick", "wait 1.1");
        // A Union game started one sector step down places the player at (400, 0, 100), facing 180
        // degrees. That is the reverse of the Confederate start, which faces 0.
        Begin(true, "click StartMenuControl.JoinArmyButtonClick", "click StartMenuControl.StartSectorDownClick");
        Assert.Equal(new Vector3(400f, 0f, 100f), Player.position);
        Assert.Equal(180f, Player.eulerAngles.y, 1);
    }

    [Fact]
    public void TheHudShowsRankXpForcesOfTheSectorAndHealth()
    {
        // One rank click gives Sergeant, which is still too low for the officer weapons.
        // Lieutenant takes two clicks.
        Begin(false, "click StartMenuControl.RankUpClick");
        string screen = Do("show");
        Assert.Contains("text Rank: Sergeant", screen);
        Assert.Contains("text Xp: Xp: 0", screen);
        Assert.Contains("text Health: Healthy", screen);
        Assert.Contains("OfficerWeaponsButton (not interactable)", screen);
        WarManager war = WarManager.Instance;
        // Checked as positive so the "Dollars" line below is compared against real sector 4
        // forces, shown as Confederate/Union.
        Assert.True(war.ConfederateSectorForces[4] > 0);
        Assert.Contains("text Dollars: " + war.ConfederateSectorForces[4] + "/" + war.UnionSectorForces[4], screen);
        // On the Confederate side only the CSA grenade button is shown.
        Assert.True(UI.GrenadeThrowCSAButton.activeSelf);
        Assert.False(UI.GrenadeThrowUnionButton.activeSelf);
    }

    [Fact]
    public void TheMenuOpensOverTheStatsAndClosesAgain()
    {
        Begin();
        Do("click GameMainUI.StatsButtonClick");
        Assert.True(UI.StatsUI.activeSelf);
        Assert.StartsWith("Kills: 0\nFriendly kills : 0\nAdmissions to fieldhospitals: 0", UI.StatsText.text);
        Assert.Contains("Musket: 0, Revolver: 0", UI.StatsSkills.text);
        // Opening the menu hides the stats panel, and a second menu click closes the menu.
        Do("click GameMainUI.MenuButtonClick");
        Assert.True(UI.MenuUI.activeSelf);
        Assert.False(UI.StatsUI.activeSelf);
        Do("click GameMainUI.MenuButtonClick");
        Assert.False(UI.MenuUI.activeSelf);
        Do("click GameMainUI.StatsButtonClick", "click GameMainUI.StatsBackButton");
        Assert.False(UI.StatsUI.activeSelf);
    }

    [Fact]
    public void QuittingSavesTheGameToDiskAndReturnsToTheMenu()
    {
        Begin();
        // "show" in the same Do call still sees scene 2 with the saving message. Prefs is the file
        // the base class gives for PlayerPrefs.
        string screen = Do("click GameMainUI.MenuButtonClick", "click GameMainUI.QuitToMenuButtonClick", "show");
        Assert.Contains("quick text: Saving...", screen);
        Assert.Contains("GameSavedCSA", File.ReadAllText(Prefs));
        // The switch back to the menu scene takes under a second: scene 2 right after quitting,
        // scene 1 one second later.
        Assert.Equal(2, Engine.Scene);
        Do("wait 1");
        Assert.Equal(1, Engine.Scene);
        // The saved x position equals the Confederate start x of 800.
        Assert.Equal(800f, PlayerPrefs.GetFloat("CPlayerPosX"));
    }

    [Fact]
    public void TheStickWalksTurnsAndJumpsWithFootsteps()
    {
        Begin();
        // Within 0.1 s of pushing forward the player is already above 0.1, which is the jump this
        // test checks.
        Do("stick 0 1", "wait 0.1");
        Assert.True(Player.position.y > 0.1f);
        // Footsteps sound while walking. Half a second after the stick is released the footstep
        // source has stopped.
        string heard = Do("wait 2", "stick 0 0", "wait 1", "show");
        Assert.Contains("FootSteps", heard);
        Do("wait 0.5");
        Assert.False(SoundManager.Instance.FootStepsSource.isPlaying);
        // About two seconds of walking from z = -100 ends between 3 and 10 units further on, back
        // on the ground at y = 0.
        Assert.InRange(Player.position.z, -97f, -90f);
        Assert.Equal(0f, Player.position.y, 2);
        // Full right stick for 0.9 s turns 0.9 × 100 = 90 degrees.
        Do("stick 1 0", "wait 0.9", "stick 0 0", "wait 0.5");
        Assert.Equal(90f, Player.eulerAngles.y, 1);
    }

    [Fact]
    public void SeatedOrLyingThePlayerStaysPutUntilHeStandsUp()
    {
        Begin();
        Vector3 at = Player.position;
        // While seated the stick does nothing, and the head drops to 0.9.
        Do("click PlayerMotor.SitDown", "stick 0 1", "wait 1", "stick 0 0");
        Assert.Equal(at, Player.position);
        Assert.Equal(0.9f, PlayerMotor.Instance.Head.transform.localPosition.y, 2);
        // StandUp comes first so LieDown starts from standing. Lying pitches the body to 270 on x.
        Do("click PlayerMotor.StandUp", "click PlayerMotor.LieDown");
        Assert.Equal(270f, Player.eulerAngles.x, 1);
        Do("stick 1 1", "wait 1", "stick 0 0");
        Assert.Equal(at, Player.position);
        // Standing restores pitch 0 and head height 1.7, and only then does the stick move the
        // player again.
        Do("click PlayerMotor.StandUp");
        Assert.Equal(0f, Player.eulerAngles.x, 1);
        Assert.Equal(1.7f, PlayerMotor.Instance.Head.transform.localPosition.y, 2);
        Do("stick 0 1", "wait 1", "stick 0 0");
        Assert.True(Vector3.Distance(at, Player.position) > 1f);
    }

    [Fact]
    public void TheTerrainUnderThePlayerIsFoundOnceASecond()
    {
        Begin();
        // The terrain is not known right after the start. It is found by about 1.1 s into the
        // game, 0.5 s in Begin plus 0.6 s here.
        Assert.Null(TerrainModManager.Instance.TerrainMain);
        Do("wait 0.6");
        Assert.Equal(One<Terrain>(), TerrainModManager.Instance.TerrainMain);
    }

    [Fact]
    public void TheToolMenuHammerAndLampSwitchTheActiveTool()
    {
        Begin();
        // In these tests ActiveTool 0 is no tool, 1 hammer, 2 lamp, 3 saber, 4 musket, 5
        // binoculars, 6 land mine and 10 the map. The tool menu hides the stats button while it is
        // open.
        Do("click GameMainUI.ToolsButtonClick");
        Assert.True(UI.ToolMenuUI.activeSelf);
        Assert.False(UI.StatsButton.activeSelf);
        Do("click GameMainUI.HammerButtonClick");
        Assert.Equal(1, PlayerTools.Instance.ActiveTool);
        Assert.True(PlayerTools.Instance.Hammer.activeSelf);
        Assert.True(UI.HammerUI.activeSelf);
        // The hammer button toggles: a second click puts the hammer away and returns to tool 0.
        Do("click GameMainUI.HammerButtonClick");
        Assert.Equal(0, PlayerTools.Instance.ActiveTool);
        Assert.False(PlayerTools.Instance.Hammer.activeSelf);
        Assert.False(UI.HammerUI.activeSelf);
        Do("click GameMainUI.LampButtonClick");
        Assert.Equal(2, PlayerTools.Instance.ActiveTool);
        Do("click GameMainUI.ToolsButtonClick");
        Assert.False(UI.ToolMenuUI.activeSelf);
        Assert.True(UI.StatsButton.activeSelf);
    }

    [Fact]
    public void TheMapSwapsTheCameraAndZoomsWithinItsStops()
    {
        Begin();
        CameraManager cameras = CameraManager.Instance;
        // The map swaps cameras: the main camera is disabled, the map camera activated and fog
        // switched off. Closing the map undoes all three.
        Do("click GameMainUI.MapButtonClick");
        Assert.Equal(10, PlayerTools.Instance.ActiveTool);
        Assert.True(UI.MapUI.activeSelf);
        Assert.False(cameras.CameraMain.enabled);
        Assert.True(cameras.CameraMap.gameObject.activeSelf);
        Assert.False(RenderSettings.fog);
        // Three zoom-ins reach the 30 degree stop, where the zoom-in button hides. One zoom-out
        // from there gives 40 and shows the button again.
        Do("click GameMainUI.MapZoomIn", "click GameMainUI.MapZoomIn", "click GameMainUI.MapZoomIn");
        Assert.Equal(30f, cameras.CameraMap.fieldOfView);
        Assert.False(UI.MapZoomInButton.activeSelf);
        Do("click GameMainUI.MapZoomOut");
        Assert.Equal(40f, cameras.CameraMap.fieldOfView);
        Assert.True(UI.MapZoomInButton.activeSelf);
        Do("click GameMainUI.MapButtonClick");
        Assert.Equal(0, PlayerTools.Instance.ActiveTool);
        Assert.True(cameras.CameraMain.enabled);
        Assert.False(cameras.CameraMap.gameObject.activeSelf);
        Assert.True(RenderSettings.fog);
    }

    [Fact]
    public void BinocularsZoomFarAndBack()
    {
        Begin();
        Camera eye = CameraManager.Instance.CameraMain;
        // The binoculars narrow the view to 15 degrees and push the far clip to 3000. Pressing
        // again returns to 60 and 1000.
        Do("click GameMainUI.BinocularsButtonClick");
        Assert.Equal(5, PlayerTools.Instance.ActiveTool);
        Assert.Equal(15f, eye.fieldOfView);
        Assert.Equal(3000f, eye.farClipPlane);
        Assert.True(PlayerMotor.Instance.Aiming);
        Do("click GameMainUI.BinocularsButtonClick");
        Assert.Equal(0, PlayerTools.Instance.ActiveTool);
        Assert.Equal(60f, eye.fieldOfView);
        Assert.Equal(1000f, eye.farClipPlane);
        Assert.False(PlayerMotor.Instance.Aiming);
    }

    /// <summary>Turns the player about on the spot: at full stick he turns 100 degrees a second.</summary>
    void TurnAround() => Do("stick 1 0", "wait 1.8", "stick 0 0");

    /// <summary>
    /// Counts live MusketProjectile objects. The revolver's shot counts here too.
    /// </summary>
    static int Balls => UnityEngine.Object.FindObjectsOfType<MusketProjectile>().Length;

    [Fact]
    public void TheMusketAimsOnPressFiresOnReleaseAndReloads()
    {
        Begin();
        TurnAround();
        Do("click GameMainUI.GunButtonClick");
        Assert.Equal(4, PlayerTools.Instance.ActiveTool);
        Assert.True(UI.MusketUI.activeSelf);
        // Pressing aims and narrows the view to 40 degrees. The shot comes on release.
        Do("click GameMainUI.FireMusketButtonDownClick");
        Assert.True(PlayerMotor.Instance.Aiming);
        Assert.Equal(40f, CameraManager.Instance.CameraMain.fieldOfView);

        // A gain fraction of 1 makes the skill roll succeed on this shot, so Musket goes from 0 to
        // 1.
        SkillManager.Instance.SkillGainFraction = 1f;
        string screen = Do("click GameMainUI.FireMusketButtonUpClick", "show");
        Assert.Contains("quick text: Musket skill+", screen);
        Assert.Contains("MusketSpringfieldFire", screen);
        Assert.Equal(1f, SkillManager.Instance.Musket);
        Assert.Equal(1, Balls);
        // The fire button stays hidden until the gun is reloaded. A second later the view is back
        // at 60 and the reload button shows.
        Assert.False(UI.MusketFireButton.gameObject.activeSelf);
        Do("wait 1");
        Assert.Equal(60f, CameraManager.Instance.CameraMain.fieldOfView);
        Assert.True(UI.MusketReloadButton.gameObject.activeSelf);
        // Fired unloaded, space makes no ball, and the first ball is already gone, so the count is
        // 0.
        Do("key space");
        Assert.Equal(0, Balls);
        // A reload skill chance of one each second: the reload skill gains only while reloading.
        SkillManager.Instance.SkillGainFraction = 5f;
        Do("wait 1");
        Assert.Equal(0f, SkillManager.Instance.Reload);

        // R starts the reload, which hides the reload button at once. The ramrod shows within half
        // a second and hides again when the fire button returns, six seconds in all.
        screen = Do("key r", "show");
        Assert.Contains("MusketReload", screen);
        Assert.False(UI.MusketReloadButton.gameObject.activeSelf);
        Do("wait 0.5");
        Assert.True(MusketToolControl.Instance.RamRod.activeSelf);
        Do("wait 5.5");
        Assert.True(UI.MusketFireButton.gameObject.activeSelf);
        Assert.False(MusketToolControl.Instance.RamRod.activeSelf);
        // With a gain fraction of 5 the reload skill gains roughly once a second over the reload,
        // so it ends between 4 and 6.
        Assert.InRange(SkillManager.Instance.Reload, 4f, 6f);
        Do("key space");
        Assert.Equal(1, Balls);
    }

    [Fact]
    public void FourHitsOnTheTargetDummyAndFourShellBurstsAtTheArtilleryTargetUnlockSector4()
    {
        Begin();
        TurnAround();
        Do("click GameMainUI.GunButtonClick");
        for (int shot = 1; shot <= 4; shot++)
        {
            // Each round fires, waits a second for the hit, then reloads and waits the 6 s a
            // reload takes.
            string screen = Do("key space", "wait 1", "show");
            Assert.Contains("quick text: Target Hit", screen);
            Assert.Equal(shot, BootCampManager.Instance.ShootingRangeTargetsHit);
            Do("key r", "wait 6");
        }
        Assert.True(BootCampManager.Instance.ShootingRangeCompleted);
        // Completing the shooting range gives 5 Xp. Its marker, text and panel are hidden, and so
        // is the Union boot camp.
        Assert.Equal(5f, SkillManager.Instance.Xp);
        Assert.False(BootCampManager.Instance.CSAShootingRangeMarker.activeSelf);
        Assert.False(BootCampManager.Instance.ShootingRangeText.activeInHierarchy);
        Assert.False(UI.ShootingRangeUI.activeSelf);
        Assert.False(BootCampManager.Instance.BootCampUSA.activeSelf);

        // The field gun 7 ahead, turned a quarter left onto the target 150 left of the start and
        // raised 2 degrees, fires shells, each released when the fuse timer shows 1 second.
        TurnAround();
        Do("stick 0 1", "wait 2.5", "stick 0 0", "click GameMainUI.OperateCannon", "stick -1 0", "wait 4.6", "stick 0 1", "wait 0.4", "stick 0 0",
            "click GameMainUI.CannonChangeProjectile");
        string seen = "";
        for (int shot = 1; shot <= 4; shot++)
        {
            // The first shell fires at once and each later one waits 7 s for the gun. Pressing
            // fire starts the fuse timer counting.
            Do("wait " + (shot == 1 ? 0 : 7), "click GameMainUI.FireCannonButtonDown", "wait 0.5");
            // Polls every 0.02 s for up to 5 s until the timer reads 1.0, so the release lands on
            // that reading within a frame.
            for (float t = 0f; t < 5f && UI.ProjectileFuseTime.text != "Fuse Timer: 1.0"; t += 0.02f) Do("wait 0.02");
            Assert.Equal("Fuse Timer: 1.0", UI.ProjectileFuseTime.text);
            seen = Do("click GameMainUI.FireCannonButtonUp", "wait 1.2", "show");
            // On the fourth hit the saving message replaces "Target Hit" in the quick text.
            Assert.Contains(shot < 4 ? "text QuickText: Target Hit" : "text QuickText: Saving...", seen);
            Assert.Equal(shot, BootCampManager.Instance.ArtilleryRangeTargetsHit);
        }
        Assert.True(BootCampManager.Instance.ArtilleryRangeCompleted);
        Assert.Contains("text HeadlineText: Sector 4 Unlocked!", seen);
        Assert.True(GameManager.Instance.UnlockedSectors[4]);
        Assert.Equal(1, PlayerPrefs.GetInt("BootCampDone"));
        // The unlock is written to the prefs file as well as kept in memory. Three seconds later
        // the artillery panel is gone.
        Assert.Contains("CSectorUnlocked4", File.ReadAllText(Prefs));
        Do("wait 3");
        Assert.False(UI.ArtilleryRangeUI.activeSelf);
    }

    /// <summary>The enemy soldier (the first of the tag), brought up to stand that far before the player.</summary>
    static SoldierMotor EnemyAhead(float distance, string tag = "SoldierN")
    {
        // First throws if no soldier has the tag. The enemy is moved once, so its own movement
        // afterwards can change the distance.
        SoldierMotor enemy = UnityEngine.Object.FindObjectsOfType<SoldierMotor>().First(s => s.tag == tag);
        enemy.transform.position = Player.position + Player.forward * distance;
        return enemy;
    }

    [Fact]
    public void TwoStockStrikesWoundAndKillAnEnemy()
    {
        Begin();
        Do("click GameMainUI.GunButtonClick");
        // At 1.2 ahead the enemy is within stock reach. The first strike leaves health at 50.
        SoldierMotor enemy = EnemyAhead(1.2f);
        Assert.Contains("quick text: Union Soldier Wounded!", Do("click GameMainUI.MusketMeleeAttackButtonClick", "show"));
        Assert.Equal(50f, enemy.GetComponent<HumanStats>().Health);
        // The second strike comes a second later, once the melee collider is off again.
        Do("wait 1");
        Assert.False(MusketToolControl.Instance.MusketMeleeAttackCol.activeSelf);
        Assert.Contains("quick text: Union Soldier Killed!", Do("click GameMainUI.MusketMeleeAttackButtonClick", "show"));
        Assert.True(enemy.Dead);
        Do("wait 1.2");
        // A kill adds 10 Xp, shown about 1.2 s later.
        Assert.Equal(10f, SkillManager.Instance.Xp);
    }

    [Fact]
    public void AUnionPlayersStockKillOfTheConfederateOfficerBringsXp()
    {
        Begin(true);
        Do("click GameMainUI.GunButtonClick");
        // On the Union side the enemy soldiers carry the "SoldierS" tag.
        SoldierMotor enemy = EnemyAhead(1.2f, "SoldierS");
        Do("click GameMainUI.MusketMeleeAttackButtonClick", "wait 1", "click GameMainUI.MusketMeleeAttackButtonClick");
        Assert.True(enemy.Dead);
        Do("wait 1.2");
        Assert.Equal(10f, SkillManager.Instance.Xp);
    }

    [Fact]
    public void ABayonetThrustKillsAnEnemyAndCountsTheKill()
    {
        Begin();
        Do("click GameMainUI.GunButtonClick");
        // The bayonet reaches 1.6, beyond the 1.2 used for the stock. One thrust kills and counts
        // in both the player's and the game's totals.
        SoldierMotor enemy = EnemyAhead(1.6f);
        string screen = Do("click GameMainUI.MusketBayonetAttackButtonClick", "wait 0.6", "show");
        Assert.Contains("quick text: Union Soldier Killed!", screen);
        Assert.Contains("SaberFleshHitAlt", screen);
        Assert.Contains("SaberSwingAlt", screen);
        Assert.True(enemy.Dead);
        Assert.Equal(1, PlayerStats.Instance.Kills);
        Assert.Equal(1, GameManager.Instance.TotalKills);
        Do("wait 0.6");
        Assert.Equal(10f, SkillManager.Instance.Xp);
    }

    [Fact]
    public void TheSaberIsDrawnAndSheathedWithTheRevolver()
    {
        // Two rank-ups allow the officer weapons. Drawing the saber also shows the revolver and
        // the officer panel, as tool 3.
        Begin(false, Lieutenant);
        string heard = Do("click GameMainUI.SaberButtonClick", "show");
        Assert.Contains("SaberDraw", heard);
        Assert.Equal(3, PlayerTools.Instance.ActiveTool);
        Assert.True(PlayerTools.Instance.Saber.activeSelf);
        Assert.True(PlayerTools.Instance.RevolverLeMat.activeSelf);
        Assert.True(UI.OfficerUI.activeSelf);
        heard = Do("click GameMainUI.SaberButtonClick", "show");
        Assert.Contains("SaberSheath", heard);
        Assert.Equal(0, PlayerTools.Instance.ActiveTool);
        Assert.False(PlayerTools.Instance.Saber.activeSelf);
        Assert.False(UI.OfficerUI.activeSelf);
    }

    [Fact]
    public void ASaberStrikeHeldASecondKillsAndAParryIsHeldWhileTheButtonIs()
    {
        Begin(false, Lieutenant);
        Do("click GameMainUI.SaberButtonClick");
        SoldierMotor enemy = EnemyAhead(1f);
        // Holding the strike for a second builds a striking force of 1.5. That kills the enemy 1
        // ahead on release.
        Do("click GameMainUI.SaberButtonDownClick", "wait 1");
        Assert.Equal(1.5f, SaberToolControl.Instance.StrikingForce);
        string screen = Do("click GameMainUI.SaberButtonUpClick", "show");
        Assert.Contains("quick text: Union Soldier Killed!", screen);
        // The pattern has no regex symbols, so Matches acts here as a plain contains check.
        Assert.Matches("SaberSwing", screen);
        Assert.True(enemy.Dead);
        Assert.Equal(1, PlayerStats.Instance.Kills);
        Do("wait 1");
        Assert.False(SaberToolControl.Instance.SaberDmgCol.activeSelf);

        // The parry lasts exactly as long as the button is held down.
        Do("click GameMainUI.SaberParryButtonDownClick");
        Assert.True(SaberToolControl.Instance.SaberAnimator.GetBool("Parry"));
        Do("click GameMainUI.SaberParryButtonUpClick");
        Assert.False(SaberToolControl.Instance.SaberAnimator.GetBool("Parry"));
    }

    [Fact]
    public void TheRevolverFiresOnReleaseAndIsReadyAgainASecondLater()
    {
        Begin(false, Lieutenant);
        TurnAround();
        // Pressing the revolver button aims, and releasing it fires.
        Do("click GameMainUI.SaberButtonClick", "click GameMainUI.RevolverButtonDown");
        Assert.True(PlayerMotor.Instance.Aiming);
        SkillManager.Instance.SkillGainFraction = 1f;
        string screen = Do("click GameMainUI.RevolverButtonUp", "show");
        Assert.Contains("quick text: Revolver skill+", screen);
        Assert.Contains("MusketSpringfieldFire", screen);
        Assert.Equal(1, Balls);
        Assert.False(UI.RevolverFireButton.gameObject.activeSelf);
        // The revolver is not ready for one second after a shot, and its fire button stays hidden
        // for that time.
        Assert.False(RevolverToolControl.Instance.ReadyToFire);
        Do("wait 1");
        Assert.True(UI.RevolverFireButton.gameObject.activeSelf);
        Assert.True(RevolverToolControl.Instance.ReadyToFire);
        // After the turn, the revolver ball counts a hit on the shooting range.
        Assert.Equal(1, BootCampManager.Instance.ShootingRangeTargetsHit);
        Do("key r", "key space");
        Assert.Equal(1, Balls);
    }

    [Fact]
    public void AThrownGrenadeBurstsOnTheGroundAndHurtsTheEnemyThere()
    {
        Begin();
        // At 12 ahead the enemy is within the grenade's throw. Holding for a second brings up the
        // grenade tool.
        SoldierMotor enemy = EnemyAhead(12f);
        Do("click GameMainUI.HandGrenadeButtonDown", "wait 1");
        Assert.True(HandGrenadeToolControl.Instance.RainsGrenadeTool.activeSelf);
        Do("click GameMainUI.HandGrenadeButtonUp");
        // Releasing throws one grenade and hides the throw button. The button is back about ten
        // seconds later.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<HandGrenade>());
        Assert.False(UI.GrenadeThrowCSAButton.activeSelf);
        string screen = Do("wait 2", "show");
        Assert.Contains("CannonShellExplosion", screen);
        Assert.Matches("quick text: Union Soldier (Wounded|Killed)!", screen);
        // The burst must take health down to at most 100 - 41.67 = 58.33.
        Assert.True(enemy.GetComponent<HumanStats>().Health <= 100f - 125f / 3f);
        Do("wait 8");
        Assert.True(UI.GrenadeThrowCSAButton.activeSelf);
    }

    [Fact]
    public void ALandMineIsTakenFromTheCrateAndPlacedAhead()
    {
        Begin();
        // With the hammer out, backing up 2.5 s reaches the land mine crate, whose panel then
        // shows.
        Do("click GameMainUI.HammerButtonClick", "stick 0 -1", "wait 2.5", "stick 0 0", "wait 0.5");
        Assert.True(UI.LandMineSupplyCrateUI.activeSelf);
        // Taking a mine puts the hammer away, leaves 4 in the crate and makes the mine tool 6.
        Do("click GameMainUI.TakeLandMineFromSupplyCrate");
        Assert.False(PlayerTools.Instance.Hammer.activeSelf);
        Assert.Equal(4, PlayerTools.Instance.ActiveLandMineSupply.GetComponent<LandMineSupplyCrate>().MinesInCrate);
        Assert.Equal(6, PlayerTools.Instance.ActiveTool);
        Assert.True(PlayerTools.Instance.LandMineTool.activeSelf);
        Assert.True(UI.LandMineUI.activeSelf);
        Assert.False(UI.LandMineSupplyCrateUI.activeSelf);
        Do("click GameMainUI.PlaceLandMine");
        LandmineControl mine = One<LandmineControl>();
        Assert.True(mine.PlantedByPlayer);
        // The mine is laid 1.5 from a point 0.1 below the player, and the tool and its panel are
        // put away.
        Assert.Equal(1.5f, Vector3.Distance(mine.transform.position, Player.position - Player.up * 0.1f), 1);
        Assert.False(PlayerTools.Instance.LandMineTool.activeSelf);
        Assert.False(UI.LandMineUI.activeSelf);
    }

    /// <summary>Steers toward the target with the stick, as a player would, until the condition holds.</summary>
    void WalkTo(Transform target, Func<bool> until)
    {
        // Tries for up to 20 s of game time in 0.1 s steps, so a target that is never reached ends
        // in the failed assert below.
        for (float t = 0f; t < 20f && !until(); t += 0.1f)
        {
            Vector3 way = target.position - Player.position;
            // Atan2(x, z) gives the bearing as a Unity yaw, which is zero along +z. DeltaAngle
            // gives the signed turn from -180 to 180.
            float turn = Mathf.DeltaAngle(Player.eulerAngles.y, Mathf.Atan2(way.x, way.z) * Mathf.Rad2Deg);
            // Turn input is the angle divided by 20 and clamped, so turns beyond 20 degrees go at
            // full rate. The player walks forward only within 30 degrees. For example, 90 degrees
            // off gives 1 and 0, turning on the spot, while 10 degrees off gives 0.5 and 1.
            Do("stick " + Mathf.Clamp(turn / 20f, -1f, 1f) + " " + (Mathf.Abs(turn) < 30f ? 1 : 0), "wait 0.1");
        }
        Do("stick 0 0");
        Assert.True(until());
    }

    [Fact]
    public void EachStructureIsBuiltAheadForItsWoodUntilNoWoodIsLeft()
    {
        Begin();
        // Choosing a structure closes the build panel and sets the prefab, and the main button
        // builds it.
        Do("click GameMainUI.HammerButtonClick", "click GameMainUI.BuildTypeButtonClick");
        Assert.True(UI.BuildUI.activeSelf);
        Do("click GameMainUI.BuildButton1Click");
        Assert.False(UI.BuildUI.activeSelf);
        Assert.Equal(BuildManager.Instance.FenceRailLink, BuildManager.Instance.ActivePrefab);
        Do("click GameMainUI.BuildMainButtonClick");
        Assert.Single(Built("FenceRailLink"));
        // After the first fence, 12 wood is left.
        Assert.Equal(12f, ResManager.Instance.Wood);
        // Each entry is button, structure and the wood left after building it. The gabion costs 2
        // (12 to 10), the rifle pit nothing, the barricade 5, and the fence T2, outpost and
        // blockhouse nothing.
        foreach ((string button, string structure, float wood) in new[] { ("5", "Gabion", 10f), ("4", "RiflePit", 10f), ("6", "Barricade", 5f), ("2", "FenceT2", 5f), ("7", "Outpost", 5f), ("8", "BlockHouse", 5f) })
        {
            Do("click GameMainUI.BuildTypeButtonClick", "click GameMainUI.BuildButton" + button + "Click", "click GameMainUI.BuildMainButtonClick");
            // Every structure is placed 1 from the player.
            Assert.Equal(1f, Vector3.Distance(Assert.Single(Built(structure)).position, Player.position), 1);
            Assert.Equal(wood, ResManager.Instance.Wood);
        }
        Assert.Equal(270f, Built("Barricade")[0].eulerAngles.y, 1);
        // With 5 wood left a fence is refused, so no second fence appears and the wood is
        // unchanged.
        string screen = Do("click GameMainUI.BuildTypeButtonClick", "click GameMainUI.BuildButton1Click", "click GameMainUI.BuildMainButtonClick", "show");
        Assert.Contains("quick text: No wood left", screen);
        Assert.Single(Built("FenceRailLink"));
        Assert.Equal(5f, ResManager.Instance.Wood);
    }

    [Fact]
    public void DiggingLowersAndRepaintsTheGroundAhead()
    {
        Begin();
        // The one-second wait lets the terrain under the player be found before digging. Button 3
        // switches the build into digging.
        Do("wait 1", "click GameMainUI.HammerButtonClick", "click GameMainUI.BuildTypeButtonClick", "click GameMainUI.BuildButton3Click");
        Assert.True(BuildManager.Instance.Dig);
        Vector3 spot = Player.position + Player.forward * 2f;
        Terrain terrain = One<Terrain>();
        Do("click GameMainUI.BuildMainButtonClick");
        // Digging lowers the ground 2 ahead to world height -1.
        Assert.Equal(-1f, terrain.transform.position.y + terrain.SampleHeight(spot), 2);
        // DigPosY is compared with x and DigPosX with z, as the code names them.
        int x = TerrainTextureMod.Instance.DigPosY, z = TerrainTextureMod.Instance.DigPosX;
        // x of 800 maps to (800 + 1000) / 2000 × 512 = 460.8, so the dig index rounds to 461.
        Assert.Equal((800f + 1000f) / 2000f * 512f, x, 0);
        // Layer 1 of the texture mix at the dig cell ends between 0.6 and 0.8.
        Assert.InRange(terrain.terrainData.GetAlphamaps(x, z, 1, 1)[0, 0, 1], 0.6f, 0.8f);
        Do("wait 1");
        // A second later the player has sunk into the hole, to y = -1.
        Assert.Equal(-1f, Player.position.y, 2);

        // At the very edge of the terrain, the cells within it are repainted.
        Do("stick 1 0", "wait 0.9", "stick 0 1", "wait 84", "stick 0 0", "wait 1", "click GameMainUI.BuildMainButtonClick");
        // The long walk after turning 90 degrees pushes the dig to the terrain edge, where the
        // index is 512. The check reads the cell at x - 1.
        x = TerrainTextureMod.Instance.DigPosY;
        z = TerrainTextureMod.Instance.DigPosX;
        Assert.Equal(512, x);
        Assert.InRange(terrain.terrainData.GetAlphamaps(x - 1, z, 1, 1)[0, 0, 1], 0.6f, 0.8f);
    }

    [Fact]
    public void TheRiflePitChosenAfterDiggingIsBuilt()
    {
        Begin();
        // Digging is chosen first and then the rifle pit, and the later choice is the one that
        // gets built.
        Do("wait 1", "click GameMainUI.HammerButtonClick", "click GameMainUI.BuildTypeButtonClick", "click GameMainUI.BuildButton3Click",
            "click GameMainUI.BuildTypeButtonClick", "click GameMainUI.BuildButton4Click", "click GameMainUI.BuildMainButtonClick");
        Assert.Single(Built("RiflePit"));
    }

    [Fact]
    public void AFieldOfEachCropIsLaidOutWhereThePlayerStands()
    {
        Begin();
        FieldManager fields = FieldManager.Instance;
        // Each field button lays one field, numbered 1 to 4 in the order pressed, at the player's
        // x.
        Do("click GameMainUI.BuildFieldButton1Click", "click GameMainUI.BuildFieldButton2Click", "click GameMainUI.BuildFieldButton3Click", "click GameMainUI.BuildFieldButton4Click");
        var lists = new[] { fields.CottonFields, fields.TobaccoFields, fields.SugarFields, fields.YamsFields };
        string[] crops = { "CottonField", "TobaccoField", "SugarField", "YamsField" };
        for (int i = 0; i < 4; i++)
        {
            GameObject field = Assert.Single(lists[i]);
            Assert.Equal(crops[i], field.tag);
            Assert.Equal(i + 1, field.GetComponent<FieldControl>().FieldIdNr);
            Assert.Equal(Player.position.x, field.transform.position.x, 1);
        }
    }

    [Fact]
    public void TheOverseerSetsTheCoercionThatDrainsTheWorkers()
    {
        Begin();
        GameObject overseer = One<OverseerControl>().gameObject;
        // Walks up to the overseer until his panel opens, which makes him the active one.
        WalkTo(overseer.transform, () => UI.OverseerUI.activeSelf);
        Assert.Equal(overseer, SlaveManager.Instance.ActiveSlave);
        Assert.True(UI.OverseerMainUI.activeInHierarchy);
        Do("click GameMainUI.OverseerButtonClick", "click GameMainUI.OverseerCoersionButtonClick");
        Assert.True(UI.OverseerCoercionUI.activeInHierarchy);
        Assert.False(UI.OverseerMainUI.activeSelf);
        HumanStats worker = UnityEngine.Object.FindObjectsOfType<HumanStats>().Single(h => h.tag == "Slave");
        float energy = worker.Energy, loyalty = worker.Loyalty;
        // The third coercion button sets level 2 and returns to the overseer's main panel.
        Do("click GameMainUI.OverseerCoercion3ButtonClick");
        Assert.Equal(2, OverseerManager.Instance.CoercionLevel);
        Assert.True(UI.OverseerMainUI.activeSelf);
        Assert.False(UI.OverseerCoercionUI.activeSelf);
        // Thirty seconds at that level take 8 energy and 1 loyalty from the single worker.
        Do("wait 30");
        Assert.Equal(energy - 8f, worker.Energy);
        Assert.Equal(loyalty - 1f, worker.Loyalty);
    }

    [Fact]
    public void TheWorkersPanelClosesAsThePlayerLeavesHimAfterTheOverseerCameUp()
    {
        Begin();
        GameObject worker = UnityEngine.Object.FindObjectsOfType<HumanMotor>().Single(h => h.tag == "Slave").gameObject;
        WalkTo(worker.transform, () => UI.SlaveUI.activeSelf);
        // Putting the overseer on the player opens his panel while the worker stays the active
        // one.
        One<OverseerControl>().transform.position = Player.position;
        Do("wait 0.1");
        Assert.True(UI.OverseerUI.activeSelf);
        Assert.Equal(worker, SlaveManager.Instance.ActiveSlave);
        // Backing away 3 s closes both panels and clears the active one to null.
        Do("stick 0 -1", "wait 3", "stick 0 0");
        Assert.False(UI.SlaveUI.activeSelf);
        Assert.False(UI.OverseerUI.activeSelf);
        Assert.Null(SlaveManager.Instance.ActiveSlave);
    }

    [Fact]
    public void AWorkerFollowsThePlayerUntilToldToStayAndWork()
    {
        Begin();
        HumanMotor worker = UnityEngine.Object.FindObjectsOfType<HumanMotor>().Single(h => h.tag == "Slave");
        WalkTo(worker.transform, () => UI.SlaveUI.activeSelf);
        Assert.Equal(worker.gameObject, SlaveManager.Instance.ActiveSlave);
        // Opmode 1 follows and 0 stays. Following adds the worker to the list, and staying removes
        // him.
        Do("click GameMainUI.FollowButtonClick");
        Assert.Equal(1, worker.Opmode);
        Assert.Single(SlaveManager.Instance.SlavesFollowing);
        Do("stick 0 1", "wait 4", "stick 0 0", "wait 6");
        // After 4 s of walking and 6 s of waiting the worker is within 4 of the player.
        Assert.InRange(Vector3.Distance(worker.transform.position, Player.position), 0f, 4f);
        Do("click GameMainUI.StayWorkButtonClick");
        Assert.Equal(0, worker.Opmode);
        Assert.Empty(SlaveManager.Instance.SlavesFollowing);
        // Text is set first so the check shows that the negative talk reply empties the quick
        // text.
        QuickTextUI.Instance.SetText("Yes, Massa?");
        Do("click GameMainUI.SlaveTalkNegButtonClick");
        Assert.Equal("", QuickTextUI.Instance.QuickText.text);
    }

    [Fact]
    public void WorkersAndCiviliansWanderAboutOnTheirOwn()
    {
        // Seeding before Begin makes the wandering repeatable. The scene holds exactly one
        // civilian and one worker.
        UnityEngine.Random.InitState(3);
        Begin();
        HumanMotor[] people = UnityEngine.Object.FindObjectsOfType<HumanMotor>();
        Assert.Equal(new[] { "Civilian", "Slave" }, people.Select(p => p.tag).OrderBy(t => t));
        Vector3[] from = people.Select(p => p.transform.position).ToArray();
        float[] facing = people.Select(p => p.transform.eulerAngles.y).ToArray();
        Do("wait 20");
        for (int i = 0; i < people.Length; i++)
        {
            // After 20 s each one has moved over 1, turned, and stayed on the ground.
            Assert.True(Vector3.Distance(from[i], people[i].transform.position) > 1f, people[i].name + " stood still");
            Assert.NotEqual(facing[i], people[i].transform.eulerAngles.y);
            Assert.Equal(0f, people[i].transform.position.y, 2);
        }
    }

    [Fact]
    public void AFallenPlayerWakesInTheFieldHospitalAndHeals()
    {
        Begin();
        // Seeded after Begin, before the fall. Taking 100 health and updating makes the player
        // unconscious within one frame.
        UnityEngine.Random.InitState(18);
        PlayerStats.Instance.Health -= 100;
        PlayerStats.Instance.HealthUpdate();
        string screen = Do("wait 0.02", "show");
        Assert.Contains("quick text: You are unconscious!", screen);
        Assert.Contains("text Health: Unconscious", screen);
        Assert.True(UI.FadeToBlack.activeSelf);
        Assert.False(PlayerStats.Instance.PlayerRevive);
        Do("wait 2");
        // Two seconds in, the fade to black is fully opaque.
        Assert.Equal(1f, UI.FadeToBlack.GetComponent<UnityEngine.UI.Image>().color.a, 2);

        // About five seconds after falling the player wakes lightly injured at the sector 4
        // Confederate field hospital, with the death counted.
        screen = Do("wait 3", "show");
        Assert.Contains("headline: You survived!", screen);
        Assert.Contains("text Health: Lightly Injured", screen);
        Assert.Equal(1, PlayerStats.Instance.Deaths);
        Assert.Equal(1, GameManager.Instance.TotalDeaths);
        Assert.Equal(HospitalManager.Instance.ConfederateFieldHospitals[4].transform.position.x, Player.position.x, 1);
        Assert.Equal(HospitalManager.Instance.ConfederateFieldHospitals[4].transform.position.z, Player.position.z, 1);
        Assert.True(UI.FadeToBlack.activeSelf);
        // The discharge comes 3 s later and lifts the fade. Health reaches 70 after 27.2 s more.
        Assert.Contains("headline: ...You're discharged from the fieldhospital.", Do("wait 3", "show"));
        Assert.False(UI.FadeToBlack.activeSelf);
        Do("wait 27.2");
        Assert.Equal(70, PlayerStats.Instance.Health);
    }

    [Fact]
    public void AMusketKillBringsXpASkillAndAPromotionThatUnlocksTheOfficerWeapons()
    {
        Begin();
        Assert.False(UI.OfficerWeaponsButton.interactable);
        // 145 Xp plus 10 for the kill gives 155, which crosses into rank 2.
        SkillManager.Instance.Xp = 145f;
        EnemyAhead(20f);
        Do("click GameMainUI.GunButtonClick", "key space");
        Assert.Contains("quick text: Union Soldier Killed!", Do("wait 0.1", "show"));
        // Skill and promotion messages come after the kill message, about 1.2 s after the shot.
        string screen = Do("wait 1.1", "show");
        Assert.Equal(155f, SkillManager.Instance.Xp);
        Assert.Matches("quick text: (Musket skill|Aim skill|Patriotism skill|Reputation)\\+", screen);
        Assert.Contains("headline: Congratulations! \n You've been promoted!", screen);
        Assert.Contains("BugleAttention", screen);
        Assert.Contains("text Rank: 2. Lieutenant", screen);
        Assert.Equal(2, GameManager.Instance.TopRank);
        Assert.True(UI.OfficerWeaponsButton.interactable);
        // The follow-up headlines come 4, 5 and 4 s apart, and the new rank is saved to disk.
        Assert.Contains("headline: New rank: \n 2. Lieutenant", Do("wait 4", "show"));
        Assert.Equal(2, PlayerPrefs.GetInt("CRank"));
        Assert.Contains("CRank", File.ReadAllText(Prefs));
        Assert.Contains("headline: Revolver & Saber unlocked!", Do("wait 5", "show"));
        Assert.Contains("headline: Sector 3 Unlocked!", Do("wait 4", "show"));
        Assert.True(GameManager.Instance.UnlockedSectors[3]);
        // Past twice the Xp of rank 6, a kill promotes to rank 7.
        Do("key r", "wait 6.5");
        // 4795 plus 10 for the kill gives 4805.
        SkillManager.Instance.Xp = 4795f;
        EnemyAhead(20f);
        Do("key space");
        Assert.Contains("text Rank: Colonel", Do("wait 1.2", "show"));
    }

    [Fact]
    public void TheClockRunsAMinuteOfGameTimeEachSecondFromSixInTheMorning()
    {
        Begin();
        TimeManager time = TimeManager.Instance;
        // The clock starts at 6 hours. Ten seconds add ten game minutes.
        Assert.Equal(6, time.GameHours);
        int minutes = time.GameMinutes;
        Do("wait 10");
        Assert.Equal(minutes + 10, time.GameMinutes);
        // The formula holds while the hour is still 6. For example, 10 minutes gives (360 + 10) /
        // 1440 ≈ 0.257, and LightOfDay is twice that, ≈ 0.514.
        Assert.Equal((6f * 60f + time.GameMinutes) / 1440f, time.TimeOfDay, 2);
        Assert.Equal(time.TimeOfDay * 2f, time.LightOfDay, 3);
    }

    [Fact]
    public void TheMenuMusicFadesOutOnceTheGameStarts()
    {
        Begin();
        // The menu music still plays at the start, is down to 0.3–0.4 after 5 s and has stopped by
        // 33.5 s.
        AudioSource music = MusicManager.Instance.MusicAudioSource;
        Assert.True(music.isPlaying);
        Do("wait 5");
        Assert.InRange(music.volume, 0.3f, 0.4f);
        Do("wait 28.5");
        Assert.False(music.isPlaying);
    }
}
