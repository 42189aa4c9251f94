using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Scene 2's army, played from the start menu: the squad at the start, the enemy officer ahead,
/// the guns, the horse, the strongholds and the formations.
/// </summary>
public class ArmyTests : Play
{
    /// <summary>
    /// Instance is read again on each access, so these properties always reach the singletons of
    /// the game most recently started by Begin.
    /// </summary>
    static SoldierManager Soldiers => SoldierManager.Instance;
    static GameMainUI UI => GameMainUI.Instance;
    static Vector3 Player => PlayerMotor.Instance.transform.position;
    /// <summary>
    /// Begin sets these once per test. Ahead projects onto this first facing, so a point 12 units
    /// along it and 3 to the side gives 12, even after the player has turned.
    /// </summary>
    Vector3 start, forward;

    /// <summary>How far a point lies ahead of the player's start.</summary>
    float Ahead(Vector3 point) => Vector3.Dot(point - start, forward);

    /// <summary>Starts a new game on one side, with the menu clicks given before Play.</summary>
    void Begin(bool union = false, params string[] menu)
    {
        // The menu clicks go to NewGame ahead of Play. The one-second wait lets the scene settle,
        // so start and forward are read after it.
        NewGame(union, menu);
        Do("wait 1");
        start = Player;
        forward = PlayerMotor.Instance.transform.forward;
    }

    /// <summary>Holds the stick until the condition holds (at most the given seconds), then lets go.</summary>
    void Walk(float h, float v, Func<bool> until, float seconds = 60f)
    {
        // Each 0.1-second wait adds 0.1 to t, so the default 60 seconds allows up to 600 polls.
        // The stick is released whether or not the condition came true, and the final assertion
        // then fails the test if it did not.
        Do("stick " + h + " " + v);
        for (float t = 0f; t < seconds && !until(); t += 0.1f) Do("wait 0.1");
        Do("stick 0 0");
        Assert.True(until());
    }

    /// <summary>
    /// With the stick at rest this only waits, polling every 0.1 seconds.
    /// </summary>
    void WaitFor(Func<bool> until, float seconds) => Walk(0, 0, until, seconds);

    /// <summary>Turns the player, his horse or the gun he works with the stick to face a point, at the degrees a second given.</summary>
    void Face(Transform turning, Vector3 point, float speed = 100f)
    {
        // Only the horizontal bearing counts. Atan2(x, z) gives 0 along +z and 90 along +x, the
        // same convention as eulerAngles.y, and DeltaAngle gives the signed shortest turn between
        // -180 and 180.
        Vector3 to = point - turning.position;
        float turn = Mathf.DeltaAngle(turning.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
        // The stick is held for the angle divided by the turn rate. Facing 350 with the target at
        // 10 gives a turn of 20, so the stick is pushed right for 0.2 seconds at 100. The speed is
        // not read from the game, so it must match the turn rate of whatever is being turned.
        // InvariantCulture keeps a dot as the decimal point in the command.
        Do("stick " + (turn < 0 ? -1 : 1) + " 0", "wait " + (Math.Abs(turn) / speed).ToString(CultureInfo.InvariantCulture), "stick 0 0");
    }

    /// <summary>The living soldiers of a tag (SoldierS or SoldierN).</summary>
    static List<SoldierMotor> Troops(string tag = "SoldierS") => UnityEngine.Object.FindObjectsOfType<SoldierMotor>().Where(s => s.tag == tag).ToList();
    /// <summary>The officer nearest the player: the enemy officer ahead of the start.</summary>
    static SoldierMotor Enemy => UnityEngine.Object.FindObjectsOfType<SoldierMotor>().Where(s => s.name.StartsWith("Officer")).OrderBy(s => Vector3.Distance(s.transform.position, Player)).First();
    /// <summary>
    /// Searches every Transform and takes the first with that exact name; First throws when no
    /// object matches.
    /// </summary>
    static GameObject Named(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;

    [Fact]
    public void OwnSoldiersNearFollowStayAndChargeWithBugleAndVoices()
    {
        // The default start: four foot soldiers and one mounted trooper are in reach.
        Begin();
        Assert.Equal(4, Soldiers.SoldiersNear.Count);
        CavalryMotor trooper = Assert.Single(Soldiers.CavalryNear).GetComponent<CavalryMotor>();
        Assert.True(UI.SoldierUI.activeSelf);

        // The text returned by "show" holds what was heard, and either voice line passes.
        string heard = Do("click GameMainUI.SoldiersNearFollowButtonClick", "show");
        Assert.Matches("FollowMe|Go", heard);
        // After walking 12 units ahead, the 4 seconds let the followers close up to within 7 units
        // of the player.
        Walk(0, 1, () => Ahead(Player) > 12f);
        Do("wait 4");
        Assert.Equal(4, Soldiers.SoldiersFollowing.Count);
        Assert.Single(Soldiers.CavalryFollowing);
        Assert.All(Troops().Append(trooper), s => Assert.InRange(Vector3.Distance(s.transform.position, Player), 0f, 7f));

        heard = Do("click GameMainUI.SoldiersStayButtonClick", "show");
        Assert.Contains("BugleHalt", heard);
        Assert.Empty(Soldiers.SoldiersFollowing);
        Assert.Empty(Soldiers.CavalryFollowing);
        // Opmode 0 is the mode the stay order leaves every squad member in, the trooper included.
        Assert.All(Troops().Append(trooper), s => Assert.Equal(0, s.Opmode));

        // The squad is made to follow again so that the charge is given to followers.
        Do("click GameMainUI.SoldiersNearFollowButtonClick");
        // Read before the charge click: the point 100 units along the player's current facing. The
        // charge waypoints must lie within 12 units of it.
        Vector3 ahead = Player + PlayerMotor.Instance.transform.forward * 100f;
        heard = Do("click GameMainUI.SoldiersChargeForward", "show");
        Assert.Contains("BugleChargeShort", heard);
        Assert.Empty(Soldiers.SoldiersFollowing);
        List<SoldierMotor> squad = Troops().Append(trooper).ToList();
        Assert.All(squad, s => Assert.Equal(3, s.Opmode));
        Assert.All(squad, s => Assert.InRange(Vector3.Distance(s.FromSoldierAI.Waypoint, ahead), 0f, 12f));
        // The rearmost soldier must gain more than 3 units along the start facing in 3 seconds, so
        // no one is left standing.
        float before = squad.Min(s => Ahead(s.transform.position));
        Do("wait 3");
        Assert.True(squad.Min(s => Ahead(s.transform.position)) > before + 3f);
    }

    [Fact]
    public void CommandChargeIsAGestureOnly()
    {
        // Two rank-up clicks in the start menu are made before play, which gives the rank these
        // buttons are tested at.
        Begin(false, "click StartMenuControl.RankUpClick", "click StartMenuControl.RankUpClick");
        Do("click GameMainUI.SaberButtonClick", "click GameMainUI.CommandChargeButtonClick");
        Assert.True(SaberToolControl.Instance.SaberAnimator.GetBool("CommandCharge"));
        // The squad's Opmode stays at 2 after the gesture, which shows the command charge orders
        // no one.
        Assert.All(Troops(), s => Assert.Equal(2, s.Opmode));
        Do("wait 1");
        // After one second the animator flag is back to false.
        Assert.False(SaberToolControl.Instance.SaberAnimator.GetBool("CommandCharge"));
    }

    [Fact]
    public void RecruitsFillTheSquadLimitOfTheRankAtCamp()
    {
        // With one rank-up the recruits number 6. The recruits are checked to stand between 0.5
        // and 7 units from the active camp.
        Begin(false, "click StartMenuControl.RankUpClick");
        Do("click SoldierManager.NewRecuitsAtCamp");
        Assert.Equal(6, Soldiers.SoldiersCommanded.Count);
        GameObject camp = CampManager.Instance.ActiveCamp;
        Assert.All(Soldiers.SoldiersCommanded, s =>
        {
            Assert.Equal("SoldierS", s.tag);
            Assert.True(s.GetComponent<SoldierAI>().DisplayText.activeSelf);
            Assert.InRange(Vector3.Distance(s.transform.position, camp.transform.position), 0.5f, 7f);
        });
        // The headline is read after 6 seconds.
        Assert.Contains("headline: 6 new recuits awaiting orders at camp.", Do("wait 6", "show"));
    }

    [Fact]
    public void ArmyTargetIsTheStrongholdAtHandAndTheCavalryCallTheFlagBearer()
    {
        Begin();
        // The squad, its flag bearer too, follows the player to Miller's Farm; the trooper, left out
        // of reach, stays behind.
        SoldierMotor trooper = Assert.Single(Soldiers.CavalryNear).GetComponent<SoldierMotor>();
        // Walking until no cavalry is near leaves the trooper out of reach, so the follow click
        // that comes next takes only the foot soldiers.
        Walk(0, 1, () => Soldiers.CavalryNear.Count == 0);
        Do("click GameMainUI.SoldiersNearFollowButtonClick");
        Walk(0, 1, () => StrongholdManager.Instance.ActiveStronghold.name == "Miller's Farm");
        Do("wait 3", "click GameMainUI.CavalryCall");
        GameObject bearer = ConfederacyStrategyManager.Instance.ObjectiveSecondary;
        Assert.True(bearer.GetComponent<SoldierMotor>().FlagBearer);
        // The trooper starts more than 15 units from the bearer and must come within 8 units of
        // him in 20 seconds.
        Assert.True(Vector3.Distance(trooper.transform.position, bearer.transform.position) > 15f);
        WaitFor(() => Vector3.Distance(trooper.transform.position, bearer.transform.position) < 8f, 20f);
        // The army target is whatever stronghold is at hand when clicked, here Miller's Farm.
        Do("click GameMainUI.SetArmyTarget");
        Assert.Equal("Miller's Farm", ConfederacyStrategyManager.Instance.ObjectivePrimary.name);
    }

    [Fact]
    public void FollowersFormLineAndColumnFollowAndBreakUp()
    {
        Begin();
        // The squad at hand is told to follow, then to form.
        Do("click GameMainUI.SoldiersNearFollowButtonClick", "click GameMainUI.Formation");
        // Only one formation exists, holding the four followers, and it is tagged for the southern
        // side.
        GameObject formation = Assert.Single(FormationManager.Instance.Formations);
        FormationStats stats = formation.GetComponent<FormationStats>();
        Assert.Equal(4, stats.Soldiers.Count);
        Assert.All(stats.Soldiers, s => Assert.True(s.GetComponent<SoldierMotor>().InFormation));
        Assert.Equal("FormationS", formation.tag);
        Do("wait 0.1");
        // A 0.1-second wait comes before the formation shows as the active one with its command
        // panel.
        Assert.Same(formation, FormationManager.Instance.ActiveFormation);
        Assert.True(UI.FormationCommandUI.activeSelf);
        // The formation has 16 slots even though only 4 soldiers fill it; the loop below also
        // walks all 16 slot positions.
        Assert.Equal(16, stats.SoldierHealth.Count);

        FormationMotor motor = formation.GetComponent<FormationMotor>();
        Assert.Contains("BugleByLeftWheel", Do("click GameMainUI.FormationColumn", "wait 3", "show"));
        // FormationState is 2 after the column command and 1 after the line command, each checked
        // once the 3-second wheel has passed.
        Assert.Equal(2, motor.FormationState);
        // Line after column puts every slot, the first too, back in line.
        Assert.Contains("BugleByRightWheel", Do("click GameMainUI.FormationLine", "wait 3", "show"));
        Assert.Equal(1, motor.FormationState);
        // Each of the 16 slots must sit within 0.1 of its stored line position.
        for (int i = 0; i < 16; i++) Assert.True(Vector3.Distance(motor.UnitLinePositions[i], motor.UnitPositions[i].transform.localPosition) < 0.1f);
        Do("click GameMainUI.Formation1Click");
        Assert.Same(formation, FormationManager.Instance.ActiveFormation);

        Do("click GameMainUI.SoldiersNearFollowButtonClick");
        // Following as a formation sets the formation's Opmode to 1. After the walk and the
        // 4-second wait, it must be within 10 units of the player and each soldier within 12 of
        // it.
        Assert.Equal(1, formation.GetComponent<FormationMotor>().Opmode);
        Walk(0, 1, () => Ahead(Player) > 14f);
        Do("wait 4");
        Assert.InRange(Vector3.Distance(formation.transform.position, Player), 0f, 10f);
        Assert.All(stats.Soldiers, s => Assert.InRange(Vector3.Distance(s.transform.position, formation.transform.position), 0f, 12f));

        Do("click GameMainUI.BreakFormation", "wait 0.1");
        // Assert.False uses Unity's bool conversion, which is false for a destroyed object, so
        // this checks that BreakFormation destroyed the formation.
        Assert.False(formation);
        Assert.Empty(FormationManager.Instance.Formations);
        Assert.Equal(4, Soldiers.SoldiersFollowing.Count);
        Assert.All(Soldiers.SoldiersFollowing, s => Assert.False(s.GetComponent<SoldierMotor>().InFormation));
    }

    [Fact]
    public void ClicksAfterAFormationIsWipedOutThrowNothingAndItsButtonsAreGone()
    {
        Begin();
        Do("click GameMainUI.SoldiersNearFollowButtonClick", "click GameMainUI.Formation");
        FormationStats formation = FormationManager.Instance.Formations[0].GetComponent<FormationStats>();
        // Walking more than 12 units off and turning back gives the grenades room. Each grenade is
        // held 1 second and followed by 10 seconds of waiting, three times in all.
        Walk(0, 1, () => Vector3.Distance(Player, formation.transform.position) > 12f);
        Face(PlayerMotor.Instance.transform, formation.transform.position);
        for (int i = 0; i < 3; i++) Do("click GameMainUI.HandGrenadeButtonDown", "wait 1", "click GameMainUI.HandGrenadeButtonUp", "wait 10");
        Assert.False(formation);
        // These clicks target a formation that no longer exists. Any exception they threw would
        // fail the test, and afterwards both the panel and the formation's button must be hidden.
        Do("click GameMainUI.Formation1Click", "click GameMainUI.FormationLine");
        Assert.False(UI.FormationCommandUI.activeSelf);
        Assert.False(FormationManager.Instance.Formation1Button.activeSelf);
    }

    [Fact]
    public void ThePlayerWorksTheFieldGunAndItsShotKillsTheEnemyOfficer()
    {
        Begin();
        Walk(0, 1, () => UI.CannonUI.activeSelf);
        CannonControl gun = ArtilleryManager.Instance.ActiveCannon.GetComponent<CannonControl>();
        // CannonType 0 is the field gun met first on the walk ahead.
        Assert.Equal(0, ArtilleryManager.Instance.CannonType);

        Transform wheels = gun.FromRotatorGeneric.transform;
        // The wheel rotation is recorded at rest, must change while the gun is pushed more than 9
        // units ahead, and must stay unchanged for 0.5 seconds after MoveCannonStop.
        Quaternion still = wheels.localRotation;
        Do("click GameMainUI.MoveCannon");
        Assert.True(gun.PlayerMoving);
        Walk(0, 1, () => Ahead(gun.transform.position) > 9f);
        Assert.NotEqual(still, wheels.localRotation);
        Do("click GameMainUI.MoveCannonStop");
        Quaternion placed = wheels.localRotation;
        Do("wait 0.5");
        Assert.Equal(placed, wheels.localRotation);
        Assert.False(gun.PlayerMoving);

        Do("click GameMainUI.OperateCannon");
        Assert.True(gun.PlayerOperating);
        Assert.True(UI.CannonOperateUI.activeSelf);
        // While operating the gun, the player is parented to it.
        Assert.Same(gun.transform, PlayerMotor.Instance.transform.parent);
        Do("click GameMainUI.CannonChangeProjectile");
        // One click gives projectile type 2, an explosive shell. Four clicks in all bring the text
        // back to solid shot.
        Assert.Equal(2, gun.ProjectileType);
        Assert.Equal("Shell (Expl.)", UI.ProjectileType.text);
        Do("click GameMainUI.CannonChangeProjectile", "click GameMainUI.CannonChangeProjectile", "click GameMainUI.CannonChangeProjectile");
        Assert.Equal("Shot (Solid)", UI.ProjectileType.text);

        SoldierMotor enemy = Enemy;
        // The fire button is held 0.3 seconds. One second later the shot has killed the nearest
        // officer and the button is hidden.
        string heard = Do("click GameMainUI.FireCannonButtonDown", "wait 0.3", "click GameMainUI.FireCannonButtonUp", "wait 1", "show");
        Assert.Contains("CannonFire", heard);
        Assert.False(UI.FireCannonButton.activeSelf);
        Assert.True(enemy.Dead);
        Assert.Equal("Corpse", enemy.tag);
        // Sector counts are indexed from 0, so StartSector - 1 is the start sector's slot.
        Assert.Equal(1, WarManager.Instance.UnionSectorDeaths[GameManager.Instance.StartSector - 1]);
        Assert.Equal(1, PlayerStats.Instance.Kills);
        Do("wait 8");
        // After 8 more seconds the button is back, and the dead officer's capsule collider is
        // disabled.
        Assert.True(UI.FireCannonButton.activeSelf);
        Assert.False(enemy.GetComponent<CapsuleCollider>().enabled);
        Do("click GameMainUI.CannonChangeProjectile");
        // One click from solid shot gives the shell again, and its explosion must be heard within
        // the 2-second wait.
        heard = Do("click GameMainUI.FireCannonButtonDown", "wait 1", "click GameMainUI.FireCannonButtonUp", "wait 2", "show");
        Assert.Contains("CannonShellExplosion", heard);

        Do("click GameMainUI.ExitCannon");
        Assert.Null(PlayerMotor.Instance.transform.parent);
        Assert.False(gun.PlayerOperating);
    }

    [Fact]
    public void ACaseShotRoundBurstsBeforeTheEnemyInFrontOfTheGunAndKillsHim()
    {
        // Seeding Random with 1 fixes the random draws this test meets.
        UnityEngine.Random.InitState(1);
        Begin();
        Walk(0, 1, () => UI.CannonUI.activeSelf);
        Transform gun = ArtilleryManager.Instance.ActiveCannon.transform;
        Do("click GameMainUI.MoveCannon");
        // The gun is pushed backwards until it stands more than 12 units behind the start. Two
        // projectile clicks from the first type give case shot.
        Walk(0, -1, () => Ahead(gun.position) < -12f);
        Do("click GameMainUI.MoveCannonStop", "click GameMainUI.OperateCannon", "click GameMainUI.CannonChangeProjectile", "click GameMainUI.CannonChangeProjectile");
        Assert.Equal("Case Shot (Frag.)", UI.ProjectileType.text);
        // Here the fire button is pressed and released with no wait between.
        Assert.Contains("quick text: Union Soldier Killed!", Do("click GameMainUI.FireCannonButtonDown", "click GameMainUI.FireCannonButtonUp", "wait 1", "show"));
        Assert.True(Enemy.Dead);
    }

    [Fact]
    public void SoldiersCrewACapturedGunThatFiresOnTheEnemyUntilTheLastOfTheUnionForcePanics()
    {
        UnityEngine.Random.InitState(1);
        Begin();
        Gun42PounderControl gun = Named("Gun42Pounder").GetComponent<Gun42PounderControl>();
        // Faction is 2 before the squad mans the gun and 1 afterwards, and manning it grants
        // exactly 40 xp.
        Assert.Equal(2, gun.Faction);
        // The short left turn points the walk toward the captured gun.
        Do("click GameMainUI.SoldiersNearFollowButtonClick", "stick -1 0", "wait 0.6");
        Walk(0, 1, () => UI.CannonUI.activeSelf);
        Do("wait 3");
        float xp = SkillManager.Instance.Xp;
        Do("click GameMainUI.ManCannon");
        Assert.Equal(1, gun.Faction);
        Assert.Equal(xp + 40f, SkillManager.Instance.Xp);
        Assert.NotNull(gun.CrewGunner);
        Assert.NotNull(gun.CrewArtillerist);
        // The gunner's Opmode is 4 while he crews the gun. After 17 seconds the gun must have
        // fired, killed the officer, and the gunner must stand within 1.5 units of his crew
        // position.
        Assert.Equal(4, gun.CrewGunner.GetComponent<SoldierMotor>().Opmode);

        SoldierMotor enemy = Enemy;
        Assert.Contains("CannonFire", Do("wait 17", "show"));
        Assert.True(enemy.Dead);
        Assert.InRange(Vector3.Distance(gun.CrewGunner.transform.position, gun.CrewPosGunner.transform.position), 0f, 1.5f);

        // The Union force falls shot by shot; the last one standing has seen three fall.
        WaitFor(() => Troops("SoldierN").Count == 1, 60f);
        SoldierMotor last = Troops("SoldierN")[0];
        // Opmode 10 goes with the "!" over the last soldier's head.
        WaitFor(() => last.Opmode == 10, 4f);
        Assert.Equal("!", last.FromSoldierAI.DisplayStateText.GetComponent<TextMesh>().text);
        // He runs for his retreat point.
        float far = Vector3.Distance(last.transform.position, last.FromSoldierAI.RetreatPostion);
        Do("wait 3");
        // Running home means closing at least 3 units on RetreatPostion within 3 seconds.
        Assert.True(Vector3.Distance(last.transform.position, last.FromSoldierAI.RetreatPostion) < far - 3f);
    }

    [Fact]
    public void AMarkedTargetAndAMortarBarrage()
    {
        Begin();
        Do("click GameMainUI.MarkTarget");
        Assert.True(ArtilleryManager.Instance.MarkPosActive);
        Do("click GameMainUI.RequestMorterBarrage");
        Assert.True(ArtilleryManager.Instance.BarrageMarker.activeSelf);
        // The wait covers the request delay plus the longest interval between shots plus one
        // second, so the barrage has had time to land a shell; the marker is hidden by then.
        Do("wait " + (ArtilleryManager.Instance.BarrageRequestDelay + ArtilleryManager.Instance.MaxFireInterval + 1));
        Assert.False(ArtilleryManager.Instance.BarrageMarker.activeSelf);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "ArtilleryShellImpact(Clone)");
    }

    [Fact]
    public void ThePlayerMountsRidesAndDismountsTheHorse()
    {
        Begin();
        HorseControl horse = Named("Horse").GetComponent<HorseControl>();
        // The left turn for 0.9 seconds points the walk at the horse, and the walk is allowed only
        // 10 seconds to reach it.
        Do("stick -1 0", "wait 0.9");
        Walk(0, 1, () => UI.HorseUI.activeSelf, 10f);
        Assert.Same(horse.gameObject, HorseManager.Instance.Activehorse);
        Do("click GameMainUI.MountHorse");
        Assert.True(horse.PlayerIsRiding);
        Assert.True(UI.HorseMountedUI.activeSelf);
        Vector3 from = horse.transform.position;
        Do("stick 0 1", "wait 2", "stick 0 0");
        Assert.True(Vector3.Distance(horse.transform.position, from) > 5f);
        // While riding, the player sits exactly one unit above the horse's position.
        Assert.Equal(horse.transform.position + Vector3.up, Player);
        Do("click GameMainUI.DisountHorse");
        Assert.False(horse.PlayerIsRiding);
        Assert.Null(PlayerMotor.Instance.transform.parent);
        // Dismounting puts the player 1.4 to 1.6 units from the horse, with no parent.
        Assert.InRange(Vector3.Distance(Player, horse.transform.position), 1.4f, 1.6f);
    }

    [Fact]
    public void ABallFiredAtThePlayersHorseWoundsIt()
    {
        Begin();
        HorseControl horse = Named("Horse").GetComponent<HorseControl>();
        Walk(0, 1, () => UI.CannonUI.activeSelf);
        Transform gun = ArtilleryManager.Instance.ActiveCannon.transform;
        // The field gun, turned 20 degrees a second, is laid on the wandering horse twice, lowered
        // to its 5 degrees down and fires a solid shot.
        Do("click GameMainUI.OperateCannon");
        Face(gun, horse.transform.position, 20f);
        Face(gun, horse.transform.position, 20f);
        // Pulling the stick back for one second lowers the barrel. Half a second after the shot,
        // the horse's health must be exactly 50.
        Do("stick 0 -1", "wait 1", "stick 0 0", "click GameMainUI.FireCannonButtonDown", "click GameMainUI.FireCannonButtonUp", "wait 0.5");
        Assert.Equal(50f, horse.Health);
    }

    [Fact]
    public void OneRevolverBallKillsOneOfTwoSoldiersInLine()
    {
        Begin(false, "click StartMenuControl.RankUpClick", "click StartMenuControl.RankUpClick");
        // The ball's first step (3.4) runs from the first man's front into the second man.
        List<SoldierMotor> line = Troops().Take(2).ToList();
        line[0].transform.position = Player + forward * 2f;
        line[1].transform.position = Player + forward * 4.8f;
        Do("click GameMainUI.SaberButtonClick", "click GameMainUI.RevolverButtonDown", "click GameMainUI.RevolverButtonUp", "wait 0.5");
        Assert.True(line[0].Dead);
        Assert.False(line[1].Dead);
    }

    [Fact]
    public void ADeathInTheSectorThePlayerLeftIsBookedThereNotInHis()
    {
        Begin();
        // The left turn for 0.9 seconds sets the walk's heading, and the walk is allowed up to 100
        // seconds to reach sector 4.
        Do("stick -1 0", "wait 0.9");
        Walk(0, 1, () => WarManager.Instance.ActiveSector == 4, 100f);
        SoldierMotor enemy = Enemy;
        // The officer is moved 10 units in front of the player and shot with the gun and the space
        // key.
        enemy.transform.position = Player + PlayerMotor.Instance.transform.forward * 10f;
        Do("click GameMainUI.GunButtonClick", "key space", "wait 0.5");
        Assert.True(enemy.Dead);
        Assert.Equal("0/0", UI.Dollars.text);
        // With sector indexes taken as sector - 1, slot 4 is sector 5's Union force, which must
        // still read 4 after the kill made in sector 4.
        Assert.Equal(4, WarManager.Instance.UnionSectorForces[4]);
    }

    [Fact]
    public void ACorpseOutOfViewIsRemovedAfterItsDelay()
    {
        Begin();
        SoldierMotor enemy = Enemy;
        enemy.transform.position = Player + forward * 10f;
        Do("click GameMainUI.GunButtonClick", "key space", "wait 0.5");
        Assert.True(enemy.Dead);
        // The right turn for 1.8 seconds takes the corpse out of view, and the 180-second wait
        // then covers its removal delay; Assert.False is true once it is destroyed.
        Do("stick 1 0", "wait 1.8", "stick 0 0", "wait 180");
        Assert.False(enemy);
    }

    [Fact]
    public void FortButtonsActOnTheStrongholdAtHand()
    {
        Begin();
        StrongpointControl fort = StrongholdManager.Instance.ActiveStronghold.GetComponent<StrongpointControl>();
        Assert.Equal("Cedar Hill", fort.StrongholdName);
        Assert.True(UI.FortUI.activeSelf);
        Do("click GameMainUI.FortButtonClick");
        Assert.True(UI.FortManageUI.activeSelf);
        Do("click GameMainUI.RequestReinforcementsToStronghold", "wait 0.1");
        // After reinforcements the fort counts 13 Confederate soldiers near. Manning the defences
        // marks each of them Defending, gathers each within 8 units in 5 seconds, and standing
        // ground sets Opmode 2.
        Assert.Equal(13, fort.ConfederateSoldiersNear.Count);
        Do("click GameMainUI.ManDefenses");
        Assert.All(fort.ConfederateSoldiersNear, s => Assert.True(s.GetComponent<SoldierMotor>().Defending));
        Do("wait 5");
        Assert.All(fort.ConfederateSoldiersNear, s => Assert.InRange(Vector3.Distance(s.transform.position, fort.transform.position), 0f, 8f));
        Do("click GameMainUI.FortStandGround");
        Assert.All(fort.ConfederateSoldiersNear, s => Assert.Equal(2, s.GetComponent<SoldierMotor>().Opmode));
    }

    [Fact]
    public void TheSquadTakesTheEnemyStrongholdAndTheTransferEndsInSector5WhileItsOwnStand()
    {
        // PlayerPrefs are written before Begin so the new game reads them. With the Union side,
        // joining the army and two sector-down clicks start in sector 3.
        PlayerPrefs.SetInt("BootCampDone", 1);
        PlayerPrefs.SetInt("USectorUnlocked3", 1);
        UnityEngine.Random.InitState(1);
        Begin(true, "click StartMenuControl.JoinArmyButtonClick", "click StartMenuControl.StartSectorDownClick", "click StartMenuControl.StartSectorDownClick");
        GameObject farm = Named("Miller's Farm");
        Assert.Equal(3, WarManager.Instance.ActiveSector);
        Do("click GameMainUI.SoldiersNearFollowButtonClick");
        Walk(0, 1, () => StrongholdManager.Instance.ActiveStronghold == farm);
        Do("click GameMainUI.SetArmyTarget");
        Assert.Same(farm, UnionStrategyManager.Instance.ObjectivePrimary);
        // Strongholds takes a side and a sector; as used here, 2 with the farm taken by the Union
        // and 1 for the Confederate strongholds.
        Walk(0, 1, () => StrongholdManager.Instance.Strongholds(2, 3).Contains(farm), 20f);
        Assert.DoesNotContain(farm, StrongholdManager.Instance.Strongholds(1, 3));
        Assert.Equal(1, PlayerStats.Instance.StrongholdsConquered);
        Assert.Null(UnionStrategyManager.Instance.ObjectivePrimary);
        Assert.Contains("headline: Union assault successful \nMiller's Farm taken!", Do("show"));
        // Taking the farm also clears the Union primary objective and raises the Union stronghold
        // count shown to 2.
        Assert.Equal("2", UI.StrongholdCountUSA.text);

        // One Confederate stronghold of sector 3 is left: the army moves on to sector 5, whose
        // Confederate strongholds stand, and stays there.
        WaitFor(() => WarManager.Instance.ActiveSector == 5, 20f);
        // Xp stays at 100 after the move to sector 5 and for 30 seconds more, so staying there
        // earns nothing.
        Assert.Equal(100f, SkillManager.Instance.Xp);
        Do("wait 30");
        Assert.Equal(5, WarManager.Instance.ActiveSector);
        Assert.Equal(100f, SkillManager.Instance.Xp);
        // Once the ranges close, the Union planner picks one of them, though both are of low priority.
        Do("wait " + (241f - Time.time));
        WaitFor(() => UnionStrategyManager.Instance.ObjectivePlanned != null, 300f);
        Assert.Contains(UnionStrategyManager.Instance.ObjectivePlanned, StrongholdManager.Instance.Strongholds(1, 5));
    }

    [Fact]
    public void AfterFourMinutesTheRangesCloseAndAFailedUnionAttackEndsInARetreatThatEnds()
    {
        UnityEngine.Random.InitState(35);
        Begin();
        // The player keeps to the back of Cedar Hill, beyond the attackers' sight of his squad.
        Walk(0, -1, () => Ahead(Player) < -6f);
        Assert.False(BootCampManager.Instance.ArtilleryRangeCompleted);
        // Both ranges are completed once time reaches 241. The Union then has up to 600 seconds to
        // pick an objective and up to 300 more to fall back.
        Do("wait " + (241f - Time.time));
        Assert.True(BootCampManager.Instance.ShootingRangeCompleted);
        Assert.True(BootCampManager.Instance.ArtilleryRangeCompleted);
        UnionStrategyManager union = UnionStrategyManager.Instance;
        WaitFor(() => union.ObjectivePrimary != null, 600f);
        WaitFor(() => union.InRetreat, 300f);
        Assert.Contains("headline: Defend order completed!", Do("show"));
        // The player stands in Cedar Hill, the stronghold the order marked: the full reward.
        Assert.Equal(100f, SkillManager.Instance.Xp);
        // The Union soldiers left stand at the edge of their sight of him: once he steps back out
        // of it they fall back on their sector's camp.
        List<SoldierMotor> left = Troops("SoldierN");
        Assert.NotEmpty(left);
        Transform camp = CampManager.Instance.UnionCampsSector5[0].transform;
        // Three seconds of walking backwards takes the player out of their sight. Every remaining
        // Union soldier must then come within 8 units of sector 5's first Union camp, and the
        // retreat must end within 600 seconds.
        Do("stick 0 -1", "wait 3", "stick 0 0");
        WaitFor(() => left.All(s => Vector3.Distance(s.transform.position, camp.position) < 8f), 200f);
        WaitFor(() => !union.InRetreat, 600f);
    }

    [Fact]
    public void OrdersAndTheCasualtyReportOpenWithTheirTexts()
    {
        PlayerPrefs.SetInt("BootCampDone", 1);
        UnityEngine.Random.InitState(1);
        Begin(true);
        // Playing the Union side with boot camp marked done, the order may take up to 300 seconds
        // to stand. Reading it opens its panel and shows the marked stronghold's name and marker.
        WaitFor(() => OrdersManager.Instance.OrderStanding, 300f);
        Assert.True(UI.OrdersUI.activeSelf);
        Do("click GameMainUI.OrderButtonClick");
        Assert.True(OrdersManager.Instance.OrderRead);
        Assert.True(UI.OrdersOpenUI.activeSelf);
        string target = OrdersManager.Instance.OrderMarkedStronghold.GetComponent<StrongpointControl>().StrongholdName;
        Assert.Contains(target, OrdersManager.Instance.FromOrdersUI.OrderMainText.text);
        Assert.Equal("Army of the Tennessee, IX Corps, H.Q.", OrdersManager.Instance.FromOrdersUI.OrderLocationText.text);
        Assert.True(OrdersManager.Instance.OrderMarkedStronghold.GetComponent<StrongpointControl>().OrderMarker.activeSelf);

        // The casualty report may take up to 600 seconds to become available.
        WaitFor(() => UI.ReportsUI.activeSelf, 600f);
        Do("click GameMainUI.ReportButtonClick");
        Assert.True(UI.ReportsOpenUI.activeSelf);
        Assert.StartsWith("Union losses:", OrdersManager.Instance.UnionReportText.text);
    }

    [Fact]
    public void TheUnionAttackMeetsTheSquadAndBothSidesFireUntilTheUnionForceHasFallen()
    {
        PlayerPrefs.SetInt("BootCampDone", 1);
        UnityEngine.Random.InitState(1);
        Begin();
        int sector = GameManager.Instance.StartSector;
        // The Dollars text starts at "5/5" here and must end as a single digit from 1 to 4 over
        // "0".
        Assert.Equal("5/5", UI.Dollars.text);
        string heard = "";
        // Polls in 5-second chunks, up to 300 seconds, until the Union force of the start sector
        // reaches 0, and collects everything heard along the way.
        for (float t = 0f; t < 300f && WarManager.Instance.UnionSectorForces[sector - 1] > 0; t += 5f) heard += Do("wait 5", "show");
        Assert.Contains("MusketSpringfieldFire", heard);
        Assert.Equal(5, WarManager.Instance.UnionSectorDeathsInf[sector - 1]);
        Assert.Matches("^[1-4]/0$", UI.Dollars.text);
        // Five Union infantry fall but the player has no kills, so the squad did the shooting.
        Assert.Equal(0, PlayerStats.Instance.Kills);
    }

    [Fact]
    public void RecruitsLedAtTheEnemyOfficerShootHimForTheirCommandersSkill()
    {
        UnityEngine.Random.InitState(3);
        Begin(false, "click StartMenuControl.RankUpClick");
        Do("click SoldierManager.NewRecuitsAtCamp");
        Transform camp = CampManager.Instance.ActiveCamp.transform;
        Face(PlayerMotor.Instance.transform, camp.position);
        // The walk stops once at least 4 of the commanded recruits are in reach. Following then
        // marks each of them CommandedByPlayer.
        Walk(0, 1, () => Soldiers.SoldiersNear.Count(s => Soldiers.SoldiersCommanded.Contains(s)) >= 4);
        Do("click GameMainUI.SoldiersNearFollowButtonClick");
        Assert.All(Soldiers.SoldiersFollowing, s => Assert.True(s.GetComponent<SoldierAI>().CommandedByPlayer));
        SoldierMotor enemy = Enemy;
        float xp = SkillManager.Instance.Xp;
        Face(PlayerMotor.Instance.transform, enemy.transform.position);
        Walk(0, 1, () => enemy.Dead, 90f);
        // The officer must die within 90 seconds of walking toward him. The commander gains
        // exactly 2 xp, and the start sector's Union force reads 4 afterwards.
        Assert.Equal(xp + 2f, SkillManager.Instance.Xp);
        Assert.Equal(4, WarManager.Instance.UnionSectorForces[GameManager.Instance.StartSector - 1]);
    }

    [Fact]
    public void TheSquadShootsAnOfficerBroughtBeforeItAndKeepsFacingWhereHeFell()
    {
        Begin(true);
        SoldierMotor enemy = Enemy;
        // The officer is moved 25 units in front of the player and must fall within 5 seconds.
        enemy.transform.position = Player + forward * 25f;
        WaitFor(() => enemy.Dead, 5f);
        WaitFor(() => Troops("SoldierN").All(s => !s.Aiming), 5f);
        // After they stop aiming, each Union soldier's yaw must lie within 20 degrees of 180, that
        // is, facing along world -z.
        Assert.All(Troops("SoldierN"), s => Assert.InRange(s.transform.eulerAngles.y, 160f, 200f));
    }

    [Fact]
    public void AnEnemyReachedOnHorsebackChargesWithTheBayonetAndHits()
    {
        UnityEngine.Random.InitState(2);
        Begin();
        HorseControl horse = Named("Horse").GetComponent<HorseControl>();
        Do("stick -1 0", "wait 0.9");
        Walk(0, 1, () => UI.HorseUI.activeSelf, 10f);
        Do("click GameMainUI.MountHorse");
        // Round the enemy officer's sight first: his pistol hits within it.
        Face(horse.transform, start + Vector3.right * 45f);
        // Riding 45 units to the right of the start first, then stopping once past 40, keeps the
        // horse out of the officer's pistol range.
        Walk(0, 1, () => horse.transform.position.x > start.x + 40f);
        Face(horse.transform, Troops("SoldierN").First(s => s.name == "UnionSoldier").transform.position);
        Walk(0, 1, () => Troops("SoldierN").Any(s => s.name == "UnionSoldier" && Vector3.Distance(horse.transform.position, s.transform.position) < 7f));
        // The hit must come while a Union soldier is bayonet charging with his damage collider
        // active, and it takes exactly 40 health.
        WaitFor(() => Troops("SoldierN").Any(s => s.BayonetCharge && s.BayonetDmgCol.activeSelf), 5f);
        int health = PlayerStats.Instance.Health;
        WaitFor(() => PlayerStats.Instance.Health < health, 5f);
        Assert.Equal(health - 40, PlayerStats.Instance.Health);
    }

    [Fact]
    public void TheEnemyOfficersSaberWoundsOnlyWhileHeSwingsIt()
    {
        UnityEngine.Random.InitState(1);
        Begin();
        SoldierMotor officer = Enemy;
        Collider blade = officer.Saber.GetComponent<Collider>();
        // The blade's collider is disabled before he swings and again after the player backs off
        // for 2 seconds.
        Assert.False(blade.enabled);
        // Brought within reach, where he swings rather than fires his pistol.
        officer.transform.position = Player + forward * 1f;
        WaitFor(() => PlayerStats.Instance.Health < 100, 2f);
        Assert.True(officer.SaberAttack);
        // One swing takes the player's health to exactly 50, and the wounded text is shown.
        Assert.Equal(50, PlayerStats.Instance.Health);
        Assert.Contains("quick text: You are wounded!", Do("show"));
        Do("stick 0 -1", "wait 2", "stick 0 0");
        Assert.False(blade.enabled);
    }

    [Fact]
    public void AUnionAttackOfTheStrategyTakesAConfederateStrongholdAndTheDefendOrderFails()
    {
        PlayerPrefs.SetInt("BootCampDone", 1);
        UnityEngine.Random.InitState(3);
        Begin();
        UnionStrategyManager union = UnionStrategyManager.Instance;
        WaitFor(() => union.ObjectivePrimary != null, 300f);
        GameObject target = union.ObjectivePrimary;
        // With seed 3 the Union picks Stone Bridge. A type 2 order marks the same stronghold, and
        // the Union must take it within 120 seconds.
        Assert.Equal("Stone Bridge", target.name);
        Assert.True(OrdersManager.Instance.OrderStanding);
        Assert.Equal(2, OrdersManager.Instance.OrderType);
        Assert.Same(target, OrdersManager.Instance.OrderMarkedStronghold);
        WaitFor(() => StrongholdManager.Instance.Strongholds(2, GameManager.Instance.StartSector).Contains(target), 120f);
        Assert.Contains("headline: Union assault successful \nStone Bridge taken!", Do("show"));
        Assert.False(OrdersManager.Instance.OrderStanding);
        // When the stronghold falls the order stops standing and is not counted as completed.
        Assert.Equal(0, PlayerStats.Instance.OrdersCompleted);
    }
}
