/*
 * Builds every enemy spawner as an inactive scene root, and every enemy, projectile, spark, gift
 * and arrow prefab under the inactive prefab holder, then wires the prefabs into the spawners.
 * Each spawner gets one difficulty group per level, filled in a loop whose index scales health.
 * The enemy shot is made first and shared by the soldiers and the helicopter gunner. The spark
 * goes into a static field before any barrier is built, because Laser copies it. The indicator
 * hangs under the camera's transform, so the camera must exist before this runs.
 */
using UnityEngine;

// "3. Game": the enemy spawners with their prefabs, and the gifts.
// Awards tell the kinds apart in the score popups: bird 10, mine 15, soldier 20, barrier 30,
// turret 40, helicopter 50.
public static partial class GameScene
{
    /// <summary>
    /// Set in BuildEnemies before the barriers and read by Laser, so a laser built before it is set
    /// would get null. Build clears it once the scene is finished.
    /// </summary>
    static GameObject spark;

    static void BuildEnemies()
    {
        // One enemy projectile prefab, made with ignoreEnemies true, is handed to both the ground
        // soldier and the helicopter's gunner.
        GameObject enemyShot = Shot("EnemyShot", true);

        // flying enemies: group 0 is never picked (a roll of 0 spawns nothing), so ranges start at 1
        FlyingEnemiesController flying = Root("FlyingEnemiesController").AddComponent<FlyingEnemiesController>();
        // A single bird prefab with a 1 by 1 trigger box serves both groups below.
        GameObject bird = Enemy<FlyingEnemy>("Bird", 1f, 1f);
        // Flight takes the prefab, count, first delay, interval, spawn x and y and charging, then
        // route pairs. Line sends 3 charging birds 0.7 apart from (10, 0) through (2, 0) to (-12,
        // 0). Pincer sends 2 birds from (10, 3) through (3, 0) to (-12, -1) and, 0.5 later, 2
        // charging birds from (10, -3) through (3, 0) to (-12, 1).
        flying.groups = new[]
        {
            new FlyingEnemiesController.FlyingGroup(),
            new FlyingEnemiesController.FlyingGroup
            {
                groupName = "Line", chargeChance = 0.3f,
                enemies = new[] { Flight(bird, 3, 0f, 0.7f, 10f, 0f, true, 2f, 0f, -12f, 0f) },
            },
            new FlyingEnemiesController.FlyingGroup
            {
                groupName = "Pincer", chargeChance = 0.3f,
                enemies = new[]
                {
                    Flight(bird, 2, 0f, 1f, 10f, 3f, false, 3f, 0f, -12f, -1f),
                    Flight(bird, 2, 0.5f, 1f, 10f, -3f, true, 3f, 0f, -12f, 1f),
                },
            },
        };
        // Integer division makes health step up every second level: i = 0..4 gives 1, 1, 2, 2, 3.
        // Every other value is the same at all levels.
        flying.difficultyGroups = new FlyingEnemiesController.DifficultyGroup[Difficulties];
        for (int i = 0; i < Difficulties; i++)
            flying.difficultyGroups[i] = new FlyingEnemiesController.DifficultyGroup { name = "D" + i, minRange = 1, maxRange = 2, health = 1 + i / 2, damage = 1, award = 10f };

        MineSpawner mines = Root("MineSpawner").AddComponent<MineSpawner>();
        // On top of Enemy's sprite, 0.8 trigger box and MineController, the mine prefab gets an
        // Animator.
        GameObject mine = Enemy<MineController>("Mine", 0.8f, 0.8f);
        mine.AddComponent<Animator>();
        mines.mines = new[] { mine };
        mines.minDistanceX = 17f;
        mines.maxDistanceX = 19f;
        mines.amplitude = 0.5f;
        // mineHealth follows the same 1 + i / 2 steps as the birds, 1, 1, 2, 2, 3, and the spawn
        // distances above are shared by all levels.
        mines.difficultyGroups = new MineSpawner.DifficultyGroup[Difficulties];
        for (int i = 0; i < Difficulties; i++)
            mines.difficultyGroups[i] = new MineSpawner.DifficultyGroup { name = "D" + i, minNumber = 1, maxNumber = 3, spawnDelay = 0.8f, mineDamage = 1, mineHealth = 1 + i / 2, mineFrequency = 2f, mineHorizontalSpeed = 4f, mineAward = 15f, chargeChance = 0.25f, chargeSpeed = 5f };

        // the lasers' spark where they touch something
        spark = Prefab("LaserSpark");
        Sprite(spark, "LaserSpark");
        spark.AddComponent<LaserDamageController>();
        // Barrier and RotatingBarrier call Laser, which copies spark, so this must stay below the
        // spark's creation.
        BarrierSpawnerController barriers = Root("BarrierSpawnerController").AddComponent<BarrierSpawnerController>();
        barriers.barriers = new[] { Barrier("Barrier", false), Barrier("ChargeBarrier", true), RotatingBarrier() };
        barriers.minDistanceX = 17f;
        barriers.maxDistanceX = 19f;
        barriers.difficultyGroups = new BarrierSpawnerController.DifficultyGroup[Difficulties];
        // Barrier health grows by one per level, 2 to 6 for i = 0..4.
        for (int i = 0; i < Difficulties; i++)
            barriers.difficultyGroups[i] = new BarrierSpawnerController.DifficultyGroup { name = "D" + i, health = 2 + i, laserDamage = 1, amplitude = 1f, frequence = 1f, horizontalSpeed = 3f, award = 30f };

        HelicopterSpawnController helicopters = Root("HelicopterSpawnController").AddComponent<HelicopterSpawnController>();
        helicopters.helicopters = new[] { Helicopter(enemyShot) };
        helicopters.minDistanceX = 14f;
        helicopters.maxDistanceX = 15f;
        // Health 4 + i gives 4 to 8 over the five levels.
        helicopters.diffiucltyGroups = new HelicopterSpawnController.DifficultyGroup[Difficulties];
        for (int i = 0; i < Difficulties; i++)
            helicopters.diffiucltyGroups[i] = new HelicopterSpawnController.DifficultyGroup { name = "D" + i, health = 4 + i, damage = 1, verticalSpeed = 2f, award = 50f };

        GroundEnemyControllers ground = Root("GroundEnemyControllers").AddComponent<GroundEnemyControllers>();
        // Soldier adds no tag and no collider, so the ground soldier gets both here. The
        // helicopter gunner, built by the same helper, stays without them.
        GameObject soldierPrefab = Soldier("Soldier", enemyShot, 0.9f);
        soldierPrefab.tag = "Enemy";
        Box(soldierPrefab, 0.8f, 1.2f);
        ground.groundEnemies = new[] { soldierPrefab };
        ground.groundHeavyEnemies = new[] { Turret() };
        ground.lightBaseSpawnChance = 0.5f;
        ground.lightChancePerLevel = 0.1f;
        ground.heavyBaseSpawnChance = 0.4f;
        ground.heavyChancePerLevel = 0.1f;
        ground.difficultyGroups = new GroundEnemyControllers.DifficultyGroup[Difficulties];
        // lightHealth 1 + i / 2 runs 1, 1, 2, 2, 3 and heavyHealth 2 + i / 2 runs 2, 2, 3, 3, 4
        // over i = 0..4.
        for (int i = 0; i < Difficulties; i++)
            ground.difficultyGroups[i] = new GroundEnemyControllers.DifficultyGroup { name = "D" + i, lightHealth = 1 + i / 2, lightDamage = 1, lightAward = 20f, lightCooldown = 2f, lightStartCooldown = 1f, heavyHealth = 2 + i / 2, heavyDamage = 1, heavyAward = 40f, heavyCooldown = 3f, heavyStartCooldown = 1f };

        // gifts: red ones hold a bomb or triple shot, blue ones a heart or a shield
        PowerUpManager gifts = Root("PowerUpManager").AddComponent<PowerUpManager>();
        gifts.minSpawnDistance = 18f;
        gifts.maxSpawnDistance = 20f;
        // Both gifts share one chance table rising from 0.12 to 0.25; apart from name and prefab,
        // isRed is the only field that tells them apart.
        gifts.powerUps = new[]
        {
            new PowerUpManager.PowerUpInfo { name = "Red", prefab = Gift("RedGift"), isRed = true, spawnChance = new[] { 0.12f, 0.14f, 0.16f, 0.18f, 0.2f, 0.25f } },
            new PowerUpManager.PowerUpInfo { name = "Blue", prefab = Gift("BlueGift"), isRed = false, spawnChance = new[] { 0.12f, 0.14f, 0.16f, 0.18f, 0.2f, 0.25f } },
        };

        // the gift arrows turn about a point at the right edge of the view
        Indicator indicator = Child("Indicator", view, 7.5f, 0f).AddComponent<Indicator>();
        GameObject arrow = Prefab("Arrow");
        Sprite(arrow, "Arrow");
        arrow.AddComponent<Animator>();
        indicator.indicatorPrefab = arrow;
        indicator.red = Color.red;
        // Blue is a custom colour: 0 red, 0.4 green, full blue and full alpha.
        indicator.blue = new Color(0f, 0.4f, 1f, 1f);
    }

    /// <summary>
    /// Common enemy prefab: tagged Enemy, with a sprite of the same name, a w by h trigger box and
    /// a T component. T must derive from EnemyController.
    /// </summary>
    static GameObject Enemy<T>(string name, float w, float h) where T : EnemyController
    {
        GameObject go = Prefab(name);
        go.tag = "Enemy";
        Sprite(go, name);
        Box(go, w, h);
        go.AddComponent<T>();
        return go;
    }

    /// <summary>
    /// Every flight gets node radius 0.5 and speed 4, so only the route varies. Route reads the
    /// floats in pairs: (2, 0, -12, 0) becomes two nodes, and an odd trailing value is dropped.
    /// </summary>
    static FlyingEnemiesController.FlyingEnemySpawnSettings Flight(GameObject prefab, int count, float delay, float interval,
        float x, float y, bool charging, params float[] route)
    {
        return new FlyingEnemiesController.FlyingEnemySpawnSettings
        {
            spawnName = prefab.name, prefab = prefab, numberOfEnemies = count, enemySpawnDelay = delay, enemySpawnInterval = interval,
            spawnPoint = new Vector3(x, y, 0f), isCharging = charging,
            behaviour = new FlyingEnemy.FlyingEnemyBehaviourSettings { route = Route(route), nodeRadius = 0.5f, speed = 4f },
        };
    }

    // A projectile: the player's hit enemies, the enemies' ignore them.
    static GameObject Shot(string name, bool ignoreEnemies)
    {
        // Prefab builds under holder, which CompletePlayer swaps to the persistent parts object.
        // That lets this one helper make both the enemy shot and the player's shots.
        GameObject go = Prefab(name);
        go.tag = "Projectile";
        Sprite(go, name);
        Box(go, 0.3f, 0.3f);
        // Gravity scale 0, unlike the turret's ice shard, which gets 1.
        Body(go);
        go.AddComponent<ProjectileBehaviour>().ignoreEnemies = ignoreEnemies;
        return go;
    }

    // Ground soldier and helicopter gunner: child 0 the body, child 1 the arm, whose Shoot clip
    // calls Arm.Shoot; the arm stands clear of the enemy's collider so its shots leave it. The
    // gunner has no collider: shots hit its helicopter.
    static GameObject Soldier(string name, GameObject shot, float armY)
    {
        // Gives the prefab a Rigidbody2D without gravity but no collider or tag; callers add those
        // where needed.
        GameObject go = Prefab(name);
        Sprite(go, name);
        Body(go);
        Child("Body", go.transform).AddComponent<Body>();
        // armY lifts the arm: 0.9 for the ground soldier, 0 for the gunner.
        GameObject arm = Child("Arm", go.transform, 0f, armY);
        ShootingEnemy soldier = go.AddComponent<ShootingEnemy>();
        soldier.projectile = shot;
        soldier.minAngle = -60f;
        soldier.maxAngle = 60f;
        arm.AddComponent<Arm>();
        arm.AddComponent<Animator>().AddClipEvent("Shoot", "Shoot", 0.1f);
        return go;
    }

    // Turret: children 0, 1 and 3 its parts, 2 the cannon with the barrel as its first child, 4 the
    // wreck shown after death. The cannon's Shoot clip calls StartShoot on the turret.
    static GameObject Turret()
    {
        GameObject go = Prefab("Turret");
        go.tag = "Enemy";
        Sprite(go, "Turret");
        Box(go, 1.2f, 1.2f);
        Body(go);
        Child("Base", go.transform);
        Child("Wheels", go.transform);
        GameObject cannon = Child("Cannon", go.transform, 0f, 0.4f);
        Child("Barrel", cannon.transform, 0f, 0.6f);
        // The cannon's Shoot event sits at 0.2 s into the clip.
        cannon.AddComponent<Animator>().AddClipEvent("Shoot", "StartShoot", 0.2f);
        Child("Lights", go.transform);
        // Sprite returns the renderer, so .gameObject is needed to reach the wreck and hide it.
        Sprite(Child("Wreck", go.transform), "TurretWreck").gameObject.SetActive(false);
        TurretController turret = go.AddComponent<TurretController>();
        turret.projectileVerticalSpeed = 10f;
        turret.deathDealay = 0.5f;

        // The ice shard prefab is made inside Turret, once per call, and is the only projectile
        // here with gravity scale 1.
        GameObject shard = Prefab("IceShard");
        shard.tag = "Projectile";
        Sprite(shard, "IceShard");
        Box(shard, 0.3f, 0.3f);
        Body(shard, 1f);
        shard.AddComponent<IceShardBehaviour>();
        turret.projectile = shard;
        return go;
    }

    // Helicopter: child 0 its body, child 1 the gunner; the Explode clip removes it (ShrapnelScript).
    static GameObject Helicopter(GameObject shot)
    {
        GameObject go = Prefab("Helicopter");
        go.tag = "Enemy";
        Sprite(go, "Helicopter");
        Box(go, 2f, 1f);
        Child("Rotor", go.transform);
        // Soldier first builds the gunner under the holder. SetParent with false keeps its local
        // values, and the next line places it at (-1.4, -0.5) under the helicopter.
        GameObject gunner = Soldier("Gunner", shot, 0f);
        gunner.transform.SetParent(go.transform, false);
        gunner.transform.localPosition = new Vector3(-1.4f, -0.5f, 0f);
        HelicopterController heli = go.AddComponent<HelicopterController>();
        heli.horizontalMoveSpeed = 2f;
        heli.distToSanta = 7f;
        go.AddComponent<ShrapnelScript>();
        // The Explode clip calls DestroyGO at 0.8 s.
        go.AddComponent<Animator>().AddClipEvent("Explode", "DestroyGO", 0.8f);
        return go;
    }

    // Barrier: child 0 the top machine, 1 the bottom one, 2 the laser between them.
    static GameObject Barrier(string name, bool charge)
    {
        GameObject go = Prefab(name);
        go.tag = "Enemy";
        // The machines sit at y 2 and -2 with 0.8 tall boxes, so their inner edges are at 1.6 and
        // -1.6. The laser's 3.2 tall box, centred at 0, spans exactly -1.6..1.6.
        BarrierMachineController top = Machine("TopMachine", go.transform, 2f);
        BarrierMachineController bottom = Machine("BottomMachine", go.transform, -2f);
        LaserController laser = Laser("Laser", go.transform, 0f, 3.2f);
        // Both branches land in a BarrierController variable, so ChargeBarrierController must
        // derive from it.
        BarrierController barrier = charge ? go.AddComponent<ChargeBarrierController>() : go.AddComponent<BarrierController>();
        barrier.topMachine = top;
        barrier.bottomMachine = bottom;
        barrier.laser = laser;
        // The chained assignment gives both machines and the laser the same back reference to the
        // barrier.
        top.barrier = bottom.barrier = laser.barrier = barrier;
        return go;
    }

    // Rotating barrier: children 0 to 3 two machines and two lasers, removed when it dies; its hub
    // takes the hits.
    static GameObject RotatingBarrier()
    {
        GameObject go = Prefab("RotatingBarrier");
        go.tag = "Enemy";
        Sprite(go, "RotatingBarrier");
        Box(go, 1f, 1f);
        // These machines are plain sprites with no collider or controller; only the hub's 1 by 1
        // box and the lasers have colliders.
        Sprite(Child("MachineA", go.transform, 0f, 2f), "Machine");
        Sprite(Child("MachineB", go.transform, 0f, -2f), "Machine");
        // Each laser is 2.5 tall and centred at y 1.25 or -1.25, so one spans 0..2.5 and the other
        // -2.5..0, both starting at the hub.
        LaserController a = Laser("LaserA", go.transform, 1.25f, 2.5f);
        LaserController b = Laser("LaserB", go.transform, -1.25f, 2.5f);
        go.AddComponent<Animator>();
        RotatingBarrierController barrier = go.AddComponent<RotatingBarrierController>();
        barrier.lasers = new[] { a, b };
        barrier.rotationSpeed = 60f;
        // Unlike Barrier, the rotating barrier keeps no machine references; only the lasers point
        // back to it.
        a.barrier = b.barrier = barrier;
        return go;
    }

    static BarrierMachineController Machine(string name, Transform parent, float y)
    {
        // Each machine is tagged Enemy itself, with its own 0.8 box, Animator and
        // BarrierMachineController.
        GameObject go = Child(name, parent, 0f, y);
        go.tag = "Enemy";
        Sprite(go, "Machine");
        Box(go, 0.8f, 0.8f);
        go.AddComponent<Animator>();
        return go.AddComponent<BarrierMachineController>();
    }

    static LaserController Laser(string name, Transform parent, float y, float h)
    {
        // y is the laser's centre and h its box height; the width is fixed at 0.3, and the laser
        // carries no tag.
        GameObject go = Child(name, parent, 0f, y);
        Sprite(go, "Laser");
        Box(go, 0.3f, h);
        LaserController laser = go.AddComponent<LaserController>();
        laser.damageEffect = spark;
        return laser;
    }

    static GameObject Gift(string name)
    {
        GameObject go = Prefab(name);
        go.tag = "PowerUp";
        Sprite(go, name);
        Box(go, 0.8f, 0.8f);
        go.AddComponent<PowerUp>();
        return go;
    }
}
