using System.Linq;
using UnityEngine;

/// <summary>
/// The army half of scene 2: the soldier, officer and cavalry prefabs of both sides, the
/// projectile, burst, shell impact and formation prefabs, and what stands near the player's start:
/// a squad with its flag bearer, one enemy officer, a small Union force on the Union side, a field
/// gun of the player's side, an enemy 42-pounder without crew, a horse and three strongholds of
/// the start sector. Offsets are in the start's frame: x to the right, z ahead.
/// </summary>
public static class Army
{
    static Transform start;
    static Terrain ground;

    public static void Build()
    {
        bool union = GameManager.Instance.UnionFaction;
        int own = union ? 2 : 1, enemy = 3 - own;
        int sector = GameManager.Instance.StartSector;
        start = StartSpot();
        ground = Engine.All<Terrain>().FirstOrDefault();

        SoldierManager soldiers = Engine.All<SoldierManager>()[0];
        soldiers.ConfederateSoldierPrefab = Prefab(Soldier("ConfederateSoldier", 1, false, false));
        soldiers.ConfederateSoldierAltPrefab = Prefab(Soldier("ConfederateSoldierAlt", 1, false, false));
        soldiers.UnionSoldierPrefab = Prefab(Soldier("UnionSoldier", 2, false, false));
        soldiers.OfficerSouthPrefab = Prefab(Soldier("OfficerSouth", 1, true, false));
        soldiers.OfficerNorthPrefab = Prefab(Soldier("OfficerNorth", 2, true, false));
        soldiers.FlagbearerSouthPrefab = Prefab(Soldier("FlagbearerSouth", 1, false, false));
        soldiers.FlagbearerNorthPrefab = Prefab(Soldier("FlagbearerNorth", 2, false, false));
        soldiers.ArtilleryPrivateSouthPrefab = Prefab(Soldier("ArtilleryPrivateSouth", 1, false, false));
        soldiers.ArtilleryPrivateNorthPrefab = Prefab(Soldier("ArtilleryPrivateNorth", 2, false, false));
        soldiers.ArtilleryOfficerSouthPrefab = Prefab(Soldier("ArtilleryOfficerSouth", 1, true, false));
        soldiers.ArtilleryOfficerNorthPrefab = Prefab(Soldier("ArtilleryOfficerNorth", 2, true, false));
        soldiers.CavalrySouthPrefab = Prefab(Soldier("CavalrySouth", 1, true, true));
        soldiers.CavalryNorthPrefab = Prefab(Soldier("CavalryNorth", 2, true, true));
        foreach (GameObject flag in new[] { soldiers.FlagbearerSouthPrefab, soldiers.FlagbearerNorthPrefab }) flag.GetComponent<SoldierMotor>().FlagBearer = true;
        foreach (GameObject gunner in new[] { soldiers.ArtilleryPrivateSouthPrefab, soldiers.ArtilleryPrivateNorthPrefab }) gunner.GetComponent<SoldierMotor>().Artillerist = true;
        foreach (GameObject officer in new[] { soldiers.ArtilleryOfficerSouthPrefab, soldiers.ArtilleryOfficerNorthPrefab }) officer.GetComponent<SoldierMotor>().ArtilleryOfficer = true;
        soldiers.SoldierPrefab = union ? soldiers.UnionSoldierPrefab : soldiers.ConfederateSoldierPrefab;

        // The squad stands its ground (mode 2) round the start, its flag bearer among them and a
        // trooper behind, within their flanks: on either side a foot soldier, not the trooper, is the
        // last to come into the player's reach, so the create button he offers stays. The enemy
        // officer does the same 55 ahead, out of their sight (SoldierDetect 30), in line with the
        // field gun.
        Place(union ? soldiers.FlagbearerNorthPrefab : soldiers.FlagbearerSouthPrefab, -2f, 1f, sector);
        foreach (Vector2 spot in new[] { new Vector2(-3f, -1f), new Vector2(2f, -1f), new Vector2(3f, 1f) })
            Place(soldiers.SoldierPrefab, spot.x, spot.y, sector);
        Place(union ? soldiers.CavalryNorthPrefab : soldiers.CavalrySouthPrefab, 2f, -3f, sector);
        Place(union ? soldiers.OfficerSouthPrefab : soldiers.OfficerNorthPrefab, 0f, 55f, sector);

        // A Union force of three soldiers and an officer 40 north of the Union start and 40 to
        // its side, which the Union strategy's attacks send out.
        float north = union ? -40f : 240f;
        foreach (float right in new[] { 38f, 40f, 42f }) Place(soldiers.UnionSoldierPrefab, right, north, sector);
        Place(soldiers.OfficerNorthPrefab, 40f, north + (union ? -2f : 2f), sector);

        // Guns: shot and case-shot balls resolve hits as musket balls, a shell bursts as a grenade.
        GameObject shot = Prefab(Ball("CannonShot", 0.15f));
        GameObject ball = Prefab(Ball("CaseShotBall", 0.05f));
        GameObject shell = new GameObject("CannonShell");
        shell.AddComponent<Rigidbody>();
        shell.AddComponent<SphereCollider>().radius = 0.15f;
        Prefab(shell);
        GameObject burst = Prefab(Burst("ShellBurst", 5f));
        Gun(Put(new GameObject("FieldGun"), 0f, 7f).AddComponent<CannonControl>(), own, shot, shell, ball, burst);
        Gun(Put(new GameObject("Gun42Pounder"), -12f, 10f).AddComponent<Gun42PounderControl>(), enemy, shot, shell, ball, burst);

        // The mortar barrage's impact is spawned 25-30 units under the ground: its burst sits that
        // far up.
        GameObject impact = new GameObject("ArtilleryShellImpact");
        Burst("Burst", 6f).transform.SetParent(impact.transform, false);
        impact.transform.GetChild(0).localPosition = new Vector3(0f, 28f, 0f);
        Engine.All<ArtilleryManager>()[0].ArtilleryShellImpactPrefab = Prefab(impact);

        // The player's horse, to the left of the start; the rider sits 1 unit up, above its body.
        GameObject horse = Put(new GameObject("Horse") { tag = "Horse" }, -5f, 0f);
        Rigidbody horseBody = horse.AddComponent<Rigidbody>();
        horseBody.mass = 500f;
        horseBody.drag = 4f;
        SphereCollider reach = horse.AddComponent<SphereCollider>();
        reach.radius = 2f;
        reach.center = Vector3.up;
        reach.isTrigger = true;
        HorseBody(horse.AddComponent<HorseControl>(), horseBody).SpeedMultiplier = 0.2f;

        // Strongholds of the start sector: the player's own round the start, an empty enemy one
        // ahead, and a far Confederate one that leaves the Union planner a second target.
        StrongholdManager forts = Engine.All<StrongholdManager>()[0];
        forts.Strongholds(own, sector).Add(Stronghold("Cedar Hill", 0f, 0f));
        forts.Strongholds(enemy, sector).Add(Stronghold("Miller's Farm", 0f, 25f));
        forts.Strongholds(1, sector).Add(Stronghold("Stone Bridge", 60f, 300f));

        // Strongholds of the other sectors of 3 to 5: two Confederate ones 500 and 700 behind a
        // sector's Confederate start, of low priority to the Union planner, a Union one 500 behind
        // its Union start.
        StartManager starts = Engine.All<StartManager>()[0];
        foreach (int n in new[] { 3, 4, 5 }.Where(n => n != sector))
            foreach (var (side, name, x, z) in new[] { (1, "Pine Ridge ", -80f, -500f), (1, "Rocky Ford ", 80f, -700f), (2, "Union Redoubt ", 0f, 500f) })
            {
                GameObject fort = Stronghold(name + n, 0f, 0f);
                fort.transform.position = (side == 1 ? starts.ConfederateSectorStartLocations : starts.UnionSectorStartLocations)[n].transform.position + new Vector3(x, 0f, z);
                fort.GetComponent<StrongpointControl>().LowPriority = side == 1;
                forts.Strongholds(side, n).Add(fort);
            }

        Engine.All<FormationManager>()[0].FormationPrefab = Prefab(Formation());
    }

    /// <summary>
    /// Run after Scenes.FillAll: the references a running game sets start empty, which the blanks
    /// filled in would otherwise stand for (a gun with crew, a soldier with a target, a gun, horse,
    /// stronghold or formation already at hand).
    /// </summary>
    public static void AfterFill()
    {
        foreach (Gun42PounderControl gun in Engine.All<Gun42PounderControl>()) gun.CrewGunner = gun.CrewArtillerist = null;
        foreach (SoldierAI ai in Engine.All<SoldierAI>()) ai.TargetMain = ai.CannonCrewPos = ai.Stronghold = null;
        Engine.All<ArtilleryManager>()[0].ActiveCannon = null;
        Engine.All<HorseManager>()[0].Activehorse = null;
        Engine.All<StrongholdManager>()[0].ActiveStronghold = null;
        Engine.All<FormationManager>()[0].ActiveFormation = null;
    }

    /// <summary>
    /// Where StartManager will put the player (its sector marker), else where the player stands.
    /// </summary>
    static Transform StartSpot()
    {
        StartManager manager = Engine.All<StartManager>()[0];
        int sector = GameManager.Instance.StartSector;
        if (manager.UserPlayerSceneLoc || sector < 3 || sector > 5) return manager.Player.transform;
        return (GameManager.Instance.UnionFaction ? manager.UnionSectorStartLocations : manager.ConfederateSectorStartLocations)[sector].transform;
    }

    /// <summary>Sets an object on the ground at an offset from the start, facing the start's way.</summary>
    static GameObject Put(GameObject go, float right, float ahead)
    {
        Quaternion facing = Quaternion.Euler(0f, start.eulerAngles.y, 0f);
        Vector3 p = start.position + facing * new Vector3(right, 0f, ahead);
        if (ground) p.y = ground.transform.position.y + ground.SampleHeight(p);
        go.transform.position = p;
        go.transform.rotation = facing;
        return go;
    }

    static GameObject Place(GameObject prefab, float right, float ahead, int sector)
    {
        GameObject soldier = Put(Object.Instantiate(prefab), right, ahead);
        soldier.name = prefab.name;
        soldier.GetComponent<SoldierMotor>().Sector = sector;
        soldier.GetComponent<SoldierMotor>().Opmode = 2;
        return soldier;
    }

    static GameObject Prefab(GameObject go) => Engine.Prefab(go);

    static GameObject Child(GameObject parent, string name, Vector3 local, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = local;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A soldier (SoldierAI), officer (OfficerAI with pistol and saber) or cavalryman (CavalryAI,
    /// CavalryMotor and the HorseControl of its mount) of faction 1 (S) or 2 (N).
    /// </summary>
    static GameObject Soldier(string name, int faction, bool officer, bool cavalry)
    {
        var go = new GameObject(name) { tag = (cavalry ? "Cavalry" : "Soldier") + (faction == 1 ? "S" : "N") };
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.mass = cavalry ? 150f : 80f;
        body.drag = 2f;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        // A trooper's own capsule is the rider's, seated 1 unit up above his horse's body.
        CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
        capsule.radius = 0.4f;
        capsule.height = 1.8f;
        capsule.center = new Vector3(0f, (cavalry ? 1f : 0f) + 0.9f, 0f);
        go.AddComponent<HumanStats>();

        SoldierAI ai = cavalry ? go.AddComponent<CavalryAI>() : officer ? go.AddComponent<OfficerAI>() : go.AddComponent<SoldierAI>();
        ai.Faction = faction;
        ai.FromSoldierCTRL = go.AddComponent<SoldierCTRL>();
        ai.DisplayText = Child(go, "DisplayText", new Vector3(0f, 2.2f, 0f), false);
        ai.DisplayText.AddComponent<TextMesh>().text = "Pvt.";
        ai.DisplayStateText = Child(go, "DisplayStateText", new Vector3(0f, 2.5f, 0f), false);
        ai.DisplayStateText.AddComponent<TextMesh>();
        ai.BulletPrefab = Engine.All<MusketToolControl>()[0].BulletPrefab;
        ai.SoldierDetect = Child(go, "SoldierDetect", Vector3.zero);
        SphereCollider sight = ai.SoldierDetect.AddComponent<SphereCollider>();
        sight.radius = 30f;
        sight.isTrigger = true;

        SoldierMotor motor = cavalry ? go.AddComponent<CavalryMotor>() : go.AddComponent<SoldierMotor>();
        motor.FromSoldierAI = ai;
        motor.FromOfficerAI = ai as OfficerAI;
        motor.Officer = officer;
        motor.HumanAnimator = go.AddComponent<Animator>();
        motor.HumanRigidBody = body;
        motor.MainAudioSource = go.AddComponent<AudioSource>();
        motor.FootStepsSource = go.AddComponent<AudioSource>();
        motor.FootStepsSource.clip = new AudioClip { name = "SoldierFootSteps" };
        motor.FootStepsSource.loop = true;
        motor.Morale = 100f;
        motor.SpeedMultiplier = cavalry ? 3f : 1f;
        motor.SoldierMesh = Child(go, "SoldierMesh", new Vector3(0f, cavalry ? 1.6f : 0.9f, 0f));
        motor.SoldierMesh.AddComponent<MeshRenderer>();

        if (!officer) {
            motor.Musket = Child(go, "Musket", new Vector3(0.2f, 1.2f, 0.3f));
            motor.BayonetDmgCol = Child(go, "BayonetDmgCol", new Vector3(0f, 1.1f, 0.9f), false);
            motor.BayonetDmgCol.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
            motor.BayonetDmgCol.AddComponent<MusketBayonetAttackColNPC>().FromSoldierAI = ai;
            return go;
        }
        // SoldierMotor turns the pistol 1 degree right of the body's facing: it sits left of the
        // centre line by tan(1) x half his sight, so its line crosses that line 15 ahead and the
        // ball passes within 0.26 of what he faces anywhere within his sight.
        motor.Pistol = Child(motor.SoldierMesh, "Pistol", new Vector3(-(float)System.Math.Tan(Mathf.Deg2Rad) * sight.radius / 2f, 0.3f, 0.3f));
        motor.Saber = Child(motor.SoldierMesh, "Saber", new Vector3(0.3f, 1f - motor.SoldierMesh.transform.localPosition.y, 0.8f));
        BoxCollider blade = motor.Saber.AddComponent<BoxCollider>();
        blade.size = Vector3.one * 0.5f;
        blade.enabled = false;
        SaberDmgColNPC saber = motor.Saber.AddComponent<SaberDmgColNPC>();
        if (!cavalry) {
            saber.FromOfficerAI = (OfficerAI)ai;
            return go;
        }
        saber.FromCavalryAI = (CavalryAI)ai;
        HorseControl horse = HorseBody(go.AddComponent<HorseControl>(), body);
        horse.Mounted = true;
        horse.FromCavalryMotor = (CavalryMotor)motor;
        horse.SpeedMultiplier = 1f;
        // The horse's body has a kinematic body of its own, as a prefab's horse would: a ball on it
        // reports the horse, not its rider.
        horse.HorseBodyCol.gameObject.tag = "Horse";
        horse.HorseBodyCol.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        return go;
    }

    /// <summary>
    /// A horse of 100 health on its body: its mesh with the animator, and the body and feet
    /// colliders, which stay below a rider seated 1 unit up.
    /// </summary>
    static HorseControl HorseBody(HorseControl horse, Rigidbody body)
    {
        horse.HorseRigidbody = horse.HorseUpperBodyRigidbody = body;
        horse.Health = 100f;
        horse.RotationSpeedFactor = 1f;
        horse.HorseMesh = Child(horse.gameObject, "HorseMesh", new Vector3(0f, 1f, 0f));
        horse.HorseMesh.AddComponent<MeshRenderer>();
        horse.HorseAnimator = horse.HorseMesh.AddComponent<Animator>();
        GameObject flanks = Child(horse.gameObject, "HorseBody", Vector3.zero);
        horse.HorseBodyCol = flanks.AddComponent<CapsuleCollider>();
        horse.HorseBodyCol.radius = 0.45f;
        horse.HorseBodyCol.height = 0.9f;
        horse.HorseBodyCol.center = new Vector3(0f, 0.45f, 0f);
        horse.HorseFeetCol = flanks.AddComponent<CapsuleCollider>();
        horse.HorseFeetCol.radius = 0.3f;
        horse.HorseFeetCol.height = 0.6f;
        horse.HorseFeetCol.center = new Vector3(0f, 0.3f, 0f);
        return horse;
    }

    /// <summary>A ball that resolves its hit as a musket ball does.</summary>
    static GameObject Ball(string name, float radius)
    {
        var go = new GameObject(name);
        MusketProjectile projectile = go.AddComponent<MusketProjectile>();
        projectile.ProjectileRigidbody = go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>().radius = radius;
        projectile.Renderer = go.AddComponent<MeshRenderer>();
        projectile.TrailRenderer = Child(go, "Trail", Vector3.zero).AddComponent<TrailRenderer>();
        return go;
    }

    static GameObject Burst(string name, float radius)
    {
        var go = new GameObject(name);
        SphereCollider blast = go.AddComponent<SphereCollider>();
        blast.radius = radius;
        blast.isTrigger = true;
        go.AddComponent<HandGrenadeDmgCol>();
        go.AddComponent<AudioSource>();
        return go;
    }

    /// <summary>
    /// A gun pivoting at ground level like the player: the barrel 1.1 up with its muzzle 2 ahead,
    /// the wheels, two crew marks behind, and a trigger that PlayerDetect takes as "Cannon".
    /// </summary>
    static void Gun(Gun42PounderControl gun, int faction, GameObject shot, GameObject shell, GameObject ball, GameObject burst)
    {
        GameObject go = gun.gameObject;
        go.tag = "Cannon";
        SphereCollider reach = go.AddComponent<SphereCollider>();
        reach.radius = 2.5f;
        reach.center = Vector3.up;
        reach.isTrigger = true;
        Child(go, "GunMesh", new Vector3(0f, 0.8f, 0f)).AddComponent<MeshRenderer>();
        gun.Barrel = Child(go, "Barrel", new Vector3(0f, 1.1f, 0f)).transform;
        gun.Muzzle = Child(gun.Barrel.gameObject, "Muzzle", new Vector3(0f, 0f, 2f)).transform;
        gun.FromRotatorGeneric = Child(go, "Wheels", new Vector3(0f, 0.6f, 0f)).AddComponent<RotatorGeneric>();
        gun.FromRotatorGeneric.AxisX = true;
        gun.FromRotatorGeneric.Speed = 20f;
        gun.CrewPosGunner = Child(go, "CrewPosGunner", new Vector3(-1.2f, 0f, -1f));
        gun.CrewPosArtillerist = Child(go, "CrewPosArtillerist", new Vector3(1.2f, 0f, -1f));
        gun.Faction = faction;
        gun.ProjectileType = 1;
        gun.MuzzleVelocity = 150f;
        gun.ReloadTime = 8f;
        gun.ShotPrefab = shot;
        gun.ShellPrefab = shell;
        gun.BallPrefab = ball;
        gun.BurstPrefab = burst;
        var ai = (Gun42PounderAI)go.AddComponent(gun is CannonControl ? typeof(CannonAI) : typeof(Gun42PounderAI));
        ai.CannonAudioSource = go.AddComponent<AudioSource>();
        ai.Range = 300f;
    }

    /// <summary>A stronghold: its 16 x 16 trigger area, name and hidden order marker.</summary>
    static GameObject Stronghold(string name, float right, float ahead)
    {
        GameObject go = Put(new GameObject(name), right, ahead);
        BoxCollider area = go.AddComponent<BoxCollider>();
        area.size = new Vector3(16f, 6f, 16f);
        area.center = new Vector3(0f, 3f, 0f);
        area.isTrigger = true;
        StrongpointControl point = go.AddComponent<StrongpointControl>();
        point.StrongholdName = name;
        point.OrderMarker = Child(go, "OrderMarker", new Vector3(0f, 10f, 0f), false);
        Child(go, "Earthworks", Vector3.zero).AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>
    /// A formation of sixteen slots, eight wide and two deep, 1.5 apart, on a body the formation
    /// pushes; its trigger is what the player's command detector sees (FormationS/N).
    /// </summary>
    static GameObject Formation()
    {
        var go = new GameObject("Formation");
        FormationMotor motor = go.AddComponent<FormationMotor>();
        motor.FromFormationStats = go.AddComponent<FormationStats>();
        motor.FromFormationStats.PlayerControlled = true;
        motor.FormationRigidbody = go.AddComponent<Rigidbody>();
        motor.FormationRigidbody.mass = 1000f;
        motor.FormationRigidbody.drag = 2f;
        motor.FormationRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        motor.SpeedMultiplier = 1f;
        BoxCollider area = go.AddComponent<BoxCollider>();
        area.size = new Vector3(12f, 2f, 3f);
        area.center = Vector3.up;
        area.isTrigger = true;
        motor.UnitPositions = new GameObject[16];
        for (int i = 0; i < 16; i++)
            motor.UnitPositions[i] = Child(go, "Slot" + (i + 1), new Vector3((i % 8 - 3.5f) * 1.5f, 0f, -(i / 8) * 1.5f));
        return go;
    }
}
