using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 2, the battlefield, built in code with blank placeholders for art and UI: a flat terrain
/// of five sectors side by side (west to east, 400 wide), the start markers of both sides (the
/// Confederates 100 south of a sector's middle facing north, the Union 100 north facing south),
/// camps and field hospitals, the player with his tools, the cameras, the HUD, the managers and,
/// around the start, the boot camp, a land-mine crate, an overseer, a worker and a civilian. The
/// army comes from Army.Build.
/// </summary>
public static class Battlefield
{
    static Transform start;

    /// <summary>
    /// State fields that the scene leaves empty: the blanks Scenes.FillAll gives them are taken
    /// away again.
    /// </summary>
    static readonly string[] States = {
        "ActiveCannon", "ActivePrefab", "ActiveBuildObject", "ActiveCamp", "ActiveField", "Activehorse", "ActiveLandMineSupply",
        "ActiveSlave", "ActiveStronghold", "OrderMarkedStronghold", "TransferStronghold", "ObjectivePrimary", "ObjectiveSecondary",
        "ObjectivePlanned", "TransferToNewSectorStronghold", "StrongholdLost", "TerrainMain", "FlagBearerNear" };

    static float SectorX(int sector) => -1000f + 400f * (sector - 0.5f);

    public static void Build()
    {
        bool union = GameManager.Instance.UnionFaction;
        int sector = GameManager.Instance.StartSector;

        // The ground lies at y 0: a 2000 x 2000 terrain, 2 units a heightmap sample, raised 20
        // out of 100 so that digging has room.
        GameObject ground = new GameObject("Terrain") { tag = "Terrain" };
        ground.transform.position = new Vector3(-1000f, -20f, -1000f);
        Terrain terrain = ground.AddComponent<Terrain>();
        terrain.terrainData.size = new Vector3(2000f, 100f, 2000f);
        terrain.terrainData.heightmapResolution = 1025;
        terrain.terrainData.alphamapWidth = terrain.terrainData.alphamapHeight = 512;
        var heights = new float[1025, 1025];
        for (int z = 0; z < 1025; z++)
            for (int x = 0; x < 1025; x++) heights[z, x] = 0.2f;
        terrain.terrainData.SetHeights(0, 0, heights);

        CampManager camps = Scenes.Add<CampManager>("CampManager");
        HospitalManager hospitals = Scenes.Add<HospitalManager>("HospitalManager");
        List<GameObject>[] csaCamps = { camps.ConfederateCampsSector1, camps.ConfederateCampsSector2, camps.ConfederateCampsSector3, camps.ConfederateCampsSector4, camps.ConfederateCampsSector5 };
        List<GameObject>[] unionCamps = { camps.UnionCampsSector1, camps.UnionCampsSector2, camps.UnionCampsSector3, camps.UnionCampsSector4, camps.UnionCampsSector5 };
        for (int n = 1; n <= 5; n++)
        {
            GameObject area = At(new GameObject("Sector" + n) { tag = "Sector" }, SectorX(n), 0f, 0f);
            area.AddComponent<SectorControl>().SectorNr = n;
            Trigger(area.AddComponent<BoxCollider>()).size = new Vector3(400f, 200f, 2000f);
            csaCamps[n - 1].Add(At(new GameObject("ConfederateCamp" + n), SectorX(n) + 30f, 0f, -150f));
            unionCamps[n - 1].Add(At(new GameObject("UnionCamp" + n), SectorX(n) - 30f, 0f, 150f));
            hospitals.ConfederateFieldHospitals.Add(At(new GameObject("ConfederateFieldHospital" + n), SectorX(n) - 30f, 0f, -150f));
            hospitals.UnionFieldHospitals.Add(At(new GameObject("UnionFieldHospital" + n), SectorX(n) + 30f, 0f, 150f));
        }
        // StartSector indexes these lists directly, so entry 0 is a spare copy of sector 1.
        var csaStarts = new List<GameObject>();
        var unionStarts = new List<GameObject>();
        for (int i = 0; i <= 5; i++)
        {
            int n = System.Math.Max(i, 1);
            csaStarts.Add(At(new GameObject("ConfederateStart" + i), SectorX(n), 0f, -100f));
            GameObject north = At(new GameObject("UnionStart" + i), SectorX(n), 0f, 100f);
            north.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            unionStarts.Add(north);
        }
        start = (union ? unionStarts : csaStarts)[sector].transform;

        // The player stands in the middle of the map until StartManager moves him to the start. His
        // drag makes full stick a walk of 2.3 a second that stops within a pace; the ground has no
        // friction here.
        GameObject player = new GameObject("Player") { tag = "Player" };
        Rigidbody body = player.AddComponent<Rigidbody>();
        body.mass = 80f;
        body.drag = 3f;
        body.angularDrag = 0.5f;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
        capsule.radius = 0.4f;
        capsule.height = 1.8f;
        capsule.center = new Vector3(0f, 0.9f, 0f);
        player.AddComponent<Animator>();
        PlayerMotor motor = player.AddComponent<PlayerMotor>();
        PlayerStats stats = player.AddComponent<PlayerStats>();
        PlayerTools tools = player.AddComponent<PlayerTools>();
        player.AddComponent<PlayerDetect>();
        motor.FromPlayerStats = stats;
        stats.FromPlayerMotor = motor;
        stats.Health = 100;
        stats.Energy = 100;
        motor.PlayerRigidbody = body;
        motor.SpeedMultiplier = 1f;
        motor.MusketAudioSource = player.AddComponent<AudioSource>();
        motor.Head = Child(player, "Head", 0f, 1.7f, 0f);
        motor.HeadAnimator = motor.Head.AddComponent<Animator>();
        motor.FrontPos2m5Rigidbody = Child(player, "FrontPos2m5", 0f, 1f, 2.5f).AddComponent<Rigidbody>();
        motor.FrontPos2m5Rigidbody.isKinematic = true;
        GameObject command = Child(player, "CommandDetect", 0f, 0.9f, 0f);
        motor.CommandDetectCol = Trigger(command.AddComponent<SphereCollider>());
        motor.CommandDetectCol.radius = 8f;
        command.AddComponent<PlayerDetectCommand>();

        // The main camera is the head's, with the map camera high above the field.
        GameObject eye = Child(motor.Head, "MainCamera", 0f, 0f, 0f);
        CameraManager cameras = Scenes.Add<CameraManager>("CameraManager");
        cameras.CameraMain = eye.AddComponent<Camera>();
        eye.AddComponent<CameraMainControl>();
        cameras.CameraMap = At(new GameObject("MapCamera"), 0f, 600f, 0f).AddComponent<Camera>();
        cameras.CameraMap.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        cameras.CameraMap.gameObject.SetActive(false);

        // Hand tools, held before the eyes and hidden until chosen; their hit boxes reach from the
        // knees to the head, a pace ahead.
        tools.Hammer = Child(motor.Head, "Hammer", 0.3f, -0.3f, 0.4f, false);
        tools.Lamp = Child(motor.Head, "Lamp", -0.3f, -0.4f, 0.3f, false);
        tools.RevolverColt = Child(motor.Head, "RevolverColt", 0.25f, -0.3f, 0.4f, false);
        GameObject ball = Ball();

        tools.Musket = Child(motor.Head, "Musket", 0.25f, -0.3f, 0.4f, false);
        MusketToolControl musket = tools.Musket.AddComponent<MusketToolControl>();
        musket.MusketAnimator = tools.Musket.AddComponent<Animator>();
        musket.RamRod = Child(tools.Musket, "RamRod", 0f, 0.1f, 0.3f, false);
        musket.RamRodAnimator = musket.RamRod.AddComponent<Animator>();
        musket.BulletPrefab = ball;
        musket.MusketSmokeParticles = Child(tools.Musket, "MusketSmokeParticles", 0f, 0f, 1.2f, false);
        musket.MusketSmokeLingerParticles = Child(tools.Musket, "MusketSmokeLingerParticles", 0f, 0f, 1.5f, false);
        musket.MusketFireParticles = Child(tools.Musket, "MusketFireParticles", 0f, 0f, 1.1f, false);
        musket.MusketMeleeAttackCol = Child(tools.Musket, "MusketMeleeAttackCol", -0.25f, -0.4f, 0.6f, false);
        musket.MusketMeleeAttackCol.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.4f, 0.8f);
        musket.MusketMeleeAttackCol.AddComponent<MusketMeleeAttackCol>();
        musket.MusketBayonetAttackCol = Child(tools.Musket, "MusketBayonetAttackCol", -0.25f, -0.4f, 1f, false);
        Trigger(musket.MusketBayonetAttackCol.AddComponent<BoxCollider>()).size = new Vector3(0.4f, 1.4f, 1.2f);
        musket.MusketBayonetAttackCol.AddComponent<MusketBayonetAttackCol>();

        tools.Saber = Child(motor.Head, "Saber", 0.3f, -0.4f, 0.3f, false);
        SaberToolControl saber = tools.Saber.AddComponent<SaberToolControl>();
        saber.SaberAnimator = tools.Saber.AddComponent<Animator>();
        saber.SaberDmgCol = Child(tools.Saber, "SaberDmgCol", -0.3f, -0.3f, 0.6f, false);
        CapsuleCollider blade = saber.SaberDmgCol.AddComponent<CapsuleCollider>();
        blade.radius = 0.1f;
        blade.height = 0.9f;
        saber.SaberDmgCol.AddComponent<SaberDmgCol>().FromSaberToolControl = saber;

        tools.RevolverLeMat = Child(motor.Head, "RevolverLeMat", -0.25f, -0.3f, 0.4f, false);
        RevolverToolControl revolver = tools.RevolverLeMat.AddComponent<RevolverToolControl>();
        revolver.RevolverAnimator = tools.RevolverLeMat.AddComponent<Animator>();
        revolver.BulletPrefab = ball;
        revolver.RevolverSmokeParticles = Child(tools.RevolverLeMat, "RevolverSmokeParticles", 0f, 0f, 0.5f, false);
        revolver.RevolverSmokeLingerParticles = Child(tools.RevolverLeMat, "RevolverSmokeLingerParticles", 0f, 0f, 0.8f, false);
        revolver.RevolverFireParticles = Child(tools.RevolverLeMat, "RevolverFireParticles", 0f, 0f, 0.4f, false);

        // The grenades the player throws: the Rains for the South, the stronger Ketchum for the North.
        HandGrenadeToolControl grenades = Child(motor.Head, "HandGrenadeTool", 0.3f, -0.2f, 0.3f).AddComponent<HandGrenadeToolControl>();
        grenades.RainsGrenadeTool = Child(grenades.gameObject, "RainsGrenadeTool", 0f, 0f, 0f, false);
        grenades.KetchumGrenadeTool = Child(grenades.gameObject, "KetchumGrenadeTool", 0f, 0f, 0f, false);
        grenades.RainsGrenadePrefab = Grenade("RainsGrenade", false);
        grenades.KetchumGrenadePrefab = Grenade("KetchumGrenade", true);

        tools.LandMineTool = Child(motor.Head, "LandMineTool", 0f, -0.6f, 0.4f, false);
        GameObject mine = new GameObject("LandMine");
        mine.AddComponent<LandmineControl>();
        Trigger(mine.AddComponent<SphereCollider>()).radius = 0.3f;
        tools.LandMinePrefab = Engine.Prefab(mine);
        GameObject crate = Near(new GameObject("LandMineSupplyCrate") { tag = "LandMineSupply" }, 0f, -5f);
        crate.AddComponent<LandMineSupplyCrate>().MinesInCrate = 5;
        BoxCollider reach = Trigger(crate.AddComponent<BoxCollider>());
        reach.size = new Vector3(3f, 2f, 3f);
        reach.center = new Vector3(0f, 1f, 0f);

        // The managers. A day of game time passes in 24 minutes, from six in the morning.
        ArtilleryManager artillery = Scenes.Add<ArtilleryManager>("ArtilleryManager");
        artillery.BarrageRequestDelay = 10;
        artillery.BarrageDuration = 30;
        artillery.MinFireInterval = 0.5f;
        artillery.MaxFireInterval = 2f;
        artillery.BarrageMarker = Child(artillery.gameObject, "BarrageMarker", 0f, 0f, 0f, false);
        Scenes.Add<ResManager>("ResManager").Wood = 20f;
        SkillManager skills = Scenes.Add<SkillManager>("SkillManager");
        skills.SkillGainFraction = 0.1f;
        skills.SkillGain = 1f;
        Scenes.Add<SoldierManager>("SoldierManager");
        Scenes.Add<TerrainTextureMod>("TerrainTextureMod");
        Scenes.Add<TerrainModManager>("TerrainModManager");
        TimeManager time = Scenes.Add<TimeManager>("TimeManager");
        time.TimeFactor = 60;
        time.StartHour = 6;
        Scenes.Add<UnionStrategyManager>("UnionStrategyManager");
        Scenes.Add<ConfederacyStrategyManager>("ConfederacyStrategyManager");
        WarManager war = Scenes.Add<WarManager>("WarManager");
        foreach (FieldInfo f in typeof(WarManager).GetFields())
            if (f.FieldType == typeof(List<int>)) ((List<int>)f.GetValue(war)).AddRange(new int[5]);
        FormationManager formations = Scenes.Add<FormationManager>("FormationManager");
        Scenes.Add<StrongholdManager>("StrongholdManager");
        Scenes.Add<HorseManager>("HorseManager");

        // StartManager loads a saved game in its Start, so it comes after the managers it loads into
        // and before the HUD, whose Start shows the health.
        StartManager starts = Scenes.Add<StartManager>("StartManager");
        starts.ConfederateSectorStartLocations.AddRange(csaStarts);
        starts.UnionSectorStartLocations.AddRange(unionStarts);
        starts.Player = player;

        // The HUD. Panels nest as the handlers switch them: what shows inside a panel when it opens.
        GameMainUI ui = Scenes.Add<GameMainUI>("GameMainUI");
        ui.RankUI = Panel("RankUI", ui.gameObject, true);
        ui.CannonUI = Panel("CannonUI", ui.gameObject, false);
        ui.CannonNearUI = Panel("CannonNearUI", ui.CannonUI, true);
        ui.CannonOperateUI = Panel("CannonOperateUI", ui.CannonUI, false);
        ui.HorseUI = Panel("HorseUI", ui.gameObject, false);
        ui.HorseMountedUI = Panel("HorseMountedUI", ui.HorseUI, false);
        ui.FortUI = Panel("FortUI", ui.gameObject, false);
        ui.FortManageUI = Panel("FortManageUI", ui.FortUI, false);
        ui.CampUI = Panel("CampUI", ui.gameObject, false);
        ui.CampManageUI = Panel("CampManageUI", ui.CampUI, false);
        ui.OverseerUI = Panel("OverseerUI", ui.gameObject, false);
        ui.OverseerMainUI = Panel("OverseerMainUI", ui.OverseerUI, true);
        ui.OverseerCoercionUI = Panel("OverseerCoercionUI", ui.OverseerUI, false);
        ui.OrdersUI = Panel("OrdersUI", ui.gameObject, false);
        ui.OrdersOpenUI = Panel("OrdersOpenUI", ui.OrdersUI, false);
        ui.ReportsUI = Panel("ReportsUI", ui.gameObject, false);
        ui.ReportsOpenUI = Panel("ReportsOpenUI", ui.ReportsUI, false);
        ui.ShootingRangeUI = Panel("ShootingRangeUI", ui.gameObject, true);
        ui.ArtilleryRangeUI = Panel("ArtilleryRangeUI", ui.gameObject, true);
        ui.FadeToBlack = Panel("FadeToBlack", ui.gameObject, false);
        ui.FadeToBlack.AddComponent<Image>().color = Color.clear;
        ui.FadeToBlack.AddComponent<FadeBlack>();
        Scenes.Add<QuickTextUI>("QuickTextUI");

        OrdersManager orders = Scenes.Add<OrdersManager>("OrdersManager");
        orders.FromOrdersUI = ui.OrdersUI.AddComponent<OrdersUI>();
        orders.ConfederateReportText = Child(ui.ReportsOpenUI, "ConfederateReportText", 0f, 0f, 0f).AddComponent<Text>();
        orders.UnionReportText = Child(ui.ReportsOpenUI, "UnionReportText", 0f, 0f, 0f).AddComponent<Text>();

        // Boot camp: each side's shooting range (a target dummy 30 behind the start) and artillery
        // range (a target 150 to the left); the other side's is hidden at start.
        BootCampManager camp = Scenes.Add<BootCampManager>("BootCampManager");
        camp.ShootingRangeText = Panel("ShootingRangeText", ui.ShootingRangeUI, true);
        camp.ShootingRangeDoneText = Panel("ShootingRangeDoneText", ui.ShootingRangeUI, false);
        camp.ArtilleryRangeText = Panel("ArtilleryRangeText", ui.ArtilleryRangeUI, true);
        camp.ArtilleryRangeDoneText = Panel("ArtilleryRangeDoneText", ui.ArtilleryRangeUI, false);
        foreach (bool north in new[] { false, true })
        {
            string side = north ? "Union" : "CSA";
            GameObject grounds = new GameObject("BootCamp" + side);
            GameObject range = Near(Child(grounds, side + "ShootingRangeMarker", 0f, 0f, 0f), 0f, -2f);
            GameObject dummy = Near(Child(grounds, "TargetDummy", 0f, 0f, 0f), 0f, -30f);
            dummy.tag = "TargetDummy";
            BoxCollider straw = dummy.AddComponent<BoxCollider>();
            straw.size = new Vector3(1f, 1.8f, 1f);
            straw.center = new Vector3(0f, 0.9f, 0f);
            Child(dummy, "HitParticles", 0f, 1.2f, 0f).AddComponent<ParticleSystem>();
            GameObject dummyMarker = Child(dummy, side + "ShootingRangeTargetMarker", 0f, 3f, 0f);
            GameObject battery = Near(Child(grounds, side + "ArtilleryRangeMarker", 0f, 0f, 0f), -12f, -3f);
            GameObject target = Near(Child(grounds, side + "ArtilleryRangeTargetMarker", 0f, 0f, 0f), -150f, 0f);
            if (north)
            {
                camp.BootCampUSA = grounds;
                camp.UnionShootingRangeMarker = range;
                camp.UnionShootingRangeTargetMarker = dummyMarker;
                camp.UnionArtilleryRangeMarker = battery;
                camp.UnionArtilleryRangeTargetMarker = target;
            }
            else
            {
                camp.BootCampCSA = grounds;
                camp.CSAShootingRangeMarker = range;
                camp.CSAShootingRangeTargetMarker = dummyMarker;
                camp.CSAArtilleryRangeMarker = battery;
                camp.CSAArtilleryRangeTargetMarker = target;
            }
        }

        // Building: structures of the build menu and the four crop fields.
        BuildManager build = Scenes.Add<BuildManager>("BuildManager");
        build.FenceRailLink = Structure("FenceRailLink", new Vector3(0.2f, 1.2f, 5.5f), "Untagged");
        build.FenceT2 = Structure("FenceT2", new Vector3(0.2f, 1.2f, 4f), "Untagged");
        build.Trench = Structure("Trench", new Vector3(1.5f, 1f, 6f), "EarthWorks");
        build.RiflePit = Structure("RiflePit", new Vector3(2f, 1f, 2f), "EarthWorks");
        build.Gabion = Structure("Gabion", new Vector3(1f, 1.2f, 1f), "EarthWorks");
        build.Barricade = Structure("Barricade", new Vector3(4f, 1.2f, 1f), "EarthWorks");
        build.Outpost = Structure("Outpost", new Vector3(3f, 3f, 3f), "Untagged");
        build.BlockHouse = Structure("BlockHouse", new Vector3(6f, 4f, 6f), "Untagged");
        FieldManager fields = Scenes.Add<FieldManager>("FieldManager");
        fields.CottonFieldPrefab = Field("CottonField");
        fields.TobaccoFieldPrefab = Field("TobaccoField");
        fields.SugarFieldPrefab = Field("SugarField");
        fields.YamsFieldPrefab = Field("YamsField");

        // People behind the start: the overseer to the left, a worker to the right and a
        // civilian further off.
        GameObject overseer = Near(new GameObject("Overseer") { tag = "Overseer" }, -6f, -6f);
        overseer.AddComponent<OverseerControl>();
        Talk(overseer);
        Scenes.Add<OverseerManager>("OverseerManager");
        Scenes.Add<SlaveManager>("SlaveManager");
        Person("Worker", "Slave", 6f, -6f);
        Person("Civilian", "Civilian", -15f, -15f);

        AudioSource steps = player.AddComponent<AudioSource>();
        steps.clip = new AudioClip { name = "FootSteps", length = 2f };
        steps.loop = true;
        Scenes.Add<SoundManager>("SoundManager").FootStepsSource = steps;
        Scenes.Add<SoundSources2D>("SoundSources2D");
        SoundClips clips = Scenes.Add<SoundClips>("SoundClips");
        for (int i = 1; i <= 4; i++) clips.DeathScreamVoices.Add(new AudioClip { name = "DeathScreamVoices" + i });

        Army.Build();
        Scenes.FillAll();
        Unfill();
        Army.AfterFill();

        // Buttons hidden at start: the grenade buttons until GameMainUI.Start shows the side's own,
        // the musket's reload until a shot, and those that wait for a cannon, a report or soldiers.
        // Officer weapons come at rank 2. The buttons of the gun, the hand weapons, the hammer, the
        // map and the formation commands sit in their panels, the stats texts in theirs; join and
        // create sit beside the soldier panel, which PlayerDetectCommand shows with them.
        foreach (GameObject button in new[] { ui.GrenadeThrowCSAButton, ui.GrenadeThrowUnionButton, ui.PlaceCannonButton, ui.ReportButton,
            ui.MusketReloadButton.gameObject, ui.FormationButton, ui.FormationCreateButton, ui.FormationLineButton, formations.Formation1Button,
            formations.Formation2Button })
            button.SetActive(false);
        ui.OfficerWeaponsButton.interactable = false;
        Scenes.Under(ui.CannonNearUI, ui.UseCannonButton, ui.MoveCannonButton, ui.PlaceCannonButton);
        Scenes.Under(ui.CannonOperateUI, ui.FireCannonButton);
        Scenes.Under(ui.MusketUI, ui.MusketFireButton.gameObject, ui.MusketReloadButton.gameObject);
        Scenes.Under(ui.OfficerUI, ui.RevolverFireButton.gameObject, ui.RevolverReloadButton.gameObject);
        Scenes.Under(ui.HammerUI, ui.BuildButton.gameObject, ui.BuildTypeTButton.gameObject);
        Scenes.Under(ui.MapUI, ui.MapZoomInButton, ui.MapZoomOutButton);
        Scenes.Under(ui.FormationCommandUI, ui.FormationLineButton, ui.FormationColumnButton);
        Scenes.Under(ui.StatsUI, ui.StatsText.gameObject, ui.StatsSkills.gameObject);
    }

    /// <summary>Takes the blank that Scenes.FillAll put in each state field away again.</summary>
    static void Unfill()
    {
        foreach (MonoBehaviour script in Engine.All<MonoBehaviour>())
            foreach (string name in States)
            {
                FieldInfo f = script.GetType().GetField(name);
                GameObject blank = (f?.GetValue(script) as GameObject) ?? (f?.GetValue(script) as Component)?.gameObject;
                if (!blank || blank.name != name || blank.transform.parent != script.transform) continue;
                f.SetValue(script, null);
                blank.SetActive(false);
                Object.Destroy(blank);
            }
    }

    /// <summary>The ball of the player's musket and revolver.</summary>
    static GameObject Ball()
    {
        var go = new GameObject("MusketBall");
        MusketProjectile projectile = go.AddComponent<MusketProjectile>();
        projectile.ProjectileRigidbody = go.AddComponent<Rigidbody>();
        projectile.ProjectileRigidbody.mass = 0.1f;
        go.AddComponent<SphereCollider>().radius = 0.02f;
        projectile.Renderer = go.AddComponent<MeshRenderer>();
        projectile.TrailRenderer = Child(go, "Trail", 0f, 0f, 0f).AddComponent<TrailRenderer>();
        return Engine.Prefab(go);
    }

    /// <summary>A thrown grenade of the player's, with its burst (5 units round) and flash and smoke.</summary>
    static GameObject Grenade(string name, bool union)
    {
        var go = new GameObject(name);
        HandGrenade grenade = go.AddComponent<HandGrenade>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>().radius = 0.05f;
        go.AddComponent<MeshRenderer>();
        grenade.ShotByPlayer = true;
        grenade.GrenadeType = union ? 2 : 1;
        grenade.ShellExplosionAudioSource = go.AddComponent<AudioSource>();
        grenade.ShellIncomingAudioSource = go.AddComponent<AudioSource>();
        var burst = new GameObject(name + "Burst");
        Trigger(burst.AddComponent<SphereCollider>()).radius = 5f;
        burst.AddComponent<HandGrenadeDmgCol>().UnionTypeGrenade = union;
        grenade.HandGrenadeDmgColPrefab = Engine.Prefab(burst);
        var flash = new GameObject(name + "Explosion");
        flash.AddComponent<ParticleSystem>();
        grenade.ExplosionParticleSystem = Engine.Prefab(flash);
        var smoke = new GameObject(name + "Smoke");
        smoke.AddComponent<ParticleSystem>();
        grenade.ExplosionSmokeLingerParticleSystem = Engine.Prefab(smoke);
        return Engine.Prefab(go);
    }

    /// <summary>A structure of the build menu: a solid block of that size standing on its base.</summary>
    static GameObject Structure(string name, Vector3 size, string tag)
    {
        var go = new GameObject(name) { tag = tag };
        BoxCollider block = go.AddComponent<BoxCollider>();
        block.size = size;
        block.center = new Vector3(0f, size.y / 2f, 0f);
        go.AddComponent<MeshRenderer>();
        return Engine.Prefab(go);
    }

    /// <summary>A crop field, 20 x 20, that the player walks on.</summary>
    static GameObject Field(string tag)
    {
        var go = new GameObject(tag) { tag = tag };
        go.AddComponent<FieldControl>();
        Trigger(go.AddComponent<BoxCollider>()).size = new Vector3(20f, 1f, 20f);
        return Engine.Prefab(go);
    }

    /// <summary>A worker or civilian who wanders about his place.</summary>
    static void Person(string name, string tag, float right, float ahead)
    {
        GameObject go = Near(new GameObject(name) { tag = tag }, right, ahead);
        HumanMotor motor = go.AddComponent<HumanMotor>();
        motor.FromHumanAI = go.AddComponent<HumanAI>();
        motor.FromHumanAI.Arearange = 20;
        motor.FromHumanAI.RallyPoint = go.transform.position;
        go.AddComponent<HumanStats>().Name = name;
        motor.HumanRigidBody = go.AddComponent<Rigidbody>();
        motor.HumanRigidBody.mass = 70f;
        motor.HumanRigidBody.drag = 2f;
        motor.HumanRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
        motor.HumanAnimator = go.AddComponent<Animator>();
        motor.FootStepsSource = go.AddComponent<AudioSource>();
        Talk(go);
    }

    /// <summary>The reach within which the player speaks to someone.</summary>
    static void Talk(GameObject person)
    {
        SphereCollider reach = Trigger(person.AddComponent<SphereCollider>());
        reach.radius = 2f;
        reach.center = new Vector3(0f, 0.9f, 0f);
    }

    static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>Sets an object on the ground at an offset from the start: x to the right, z ahead.</summary>
    static GameObject Near(GameObject go, float right, float ahead)
    {
        go.transform.position = start.position + start.rotation * new Vector3(right, 0f, ahead);
        go.transform.rotation = start.rotation;
        return go;
    }

    static GameObject Child(GameObject parent, string name, float x, float y, float z, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    static GameObject Panel(string name, GameObject parent, bool active)
    {
        GameObject panel = Child(parent, name, 0f, 0f, 0f, active);
        Scenes.Panels.Add(panel);
        return panel;
    }

    static T Trigger<T>(T collider) where T : Collider
    {
        collider.isTrigger = true;
        return collider;
    }
}
