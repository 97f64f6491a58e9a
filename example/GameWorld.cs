/*
 * Creates the game controller, the wave director, the level constructor and the building generator
 * as inactive roots, and the scrolling scenery prefabs under the prefab holder. Every
 * per-difficulty array here and in the enemy builder has Difficulties entries, filled in loops
 * whose index sets the values. Scrolling tiles get their End child first, so it is child 0, with
 * the tile's width as its x. The scenery is built only after the controllers, through the call at
 * the end of BuildWorld.
 */
using UnityEngine;

// "3. Game": game control, waves and the scrolling scenery.
public static partial class GameScene
{
    /// <summary>
    /// Sizes every difficulty array in the scene: the speed groups and waves here, and each
    /// spawner's groups in the enemy builder.
    /// </summary>
    const int Difficulties = 5;

    static void BuildWorld()
    {
        GameController gc = Root("GameController").AddComponent<GameController>();
        gc.introTime = 2f;
        gc.outroTime = 2f;
        gc.rockChoosingTime = 10f;
        gc.additionalHeight = 12f;
        gc.backgroundStageHeight = 7f;
        gc.PlayerHorizontalSpeed = 5f;
        gc.scorePerDistance = 5f;
        gc.speedGroups = new GameController.SpeedGroup[Difficulties];
        // Start speed 5 + i and max 8 + 2i: level 0 runs from 5 to 8 and level 4 from 9 to 16.
        // Acceleration is 0.5 at every level.
        for (int i = 0; i < Difficulties; i++)
            gc.speedGroups[i] = new GameController.SpeedGroup { PlayerStartHorizontalSpeed = 5f + i, PlayerMaxHorizontalSpeed = 8f + 2f * i, PlayerAccelerationPerSecond = 0.5f };

        GameDirector director = Root("GameDirector").AddComponent<GameDirector>();
        director.hyperChaseStartLevel = 3;
        director.waves = new GameDirector.Wave[Difficulties];
        for (int i = 0; i < Difficulties; i++)
        {
            // The three building chances sum to 1: 0.6 + 0.2 + 0.2. All other wave values are the
            // same at every level.
            director.waves[i] = new GameDirector.Wave
            {
                minInWaveDelay = 0.5f, maxInWaveDelay = 1.5f,
                minEnemiesInWave = 2, maxEnemiesInWave = 3,
                minBetweenDelay = 1f, maxBetweenDelay = 2f,
                // every type from some difficulty on: barriers from 1, helicopters and turrets from 2
                allowBarriers = i >= 1,
                allowHelicopters = i >= 2,
                allowTurrets = i >= 2,
                needClearScreen = true,
                stages = 1,
                buildingSwitcher = new GameDirector.BuildingSwitcher { countrySideChance = 0.6f, middleChance = 0.2f, skyChance = 0.2f },
            };
        }

        BuildScenery();
    }

    static void BuildScenery()
    {
        LevelConstructor lc = Root("LevelConstructor").AddComponent<LevelConstructor>();
        lc.maxNumberOfClouds = 6;
        lc.cloudStep = 6f;
        lc.cloudsSpawnHeight = 18f;
        lc.maxNumberOfMid = 4;
        lc.maxNumberOfMidEnv = 3;
        lc.maxNumberOfFront = 4;
        lc.maxNumberOfFrontEnv = 3;
        lc.minDistanceMid = 1f;
        lc.minDistanceFront = 1f;
        lc.maxDistanceFront = 6f;

        // the background: child 0 its end, child 1 the upper bound, child 2 the lower bound
        GameObject back = Prefab("Background");
        // Order matters: End, UpperBound and LowerBound become children 0, 1 and 2. The end sits
        // 60 to the right, and the bounds at y 30 and -10.
        Child("End", back.transform, 60f, 0f);
        Child("UpperBound", back.transform, 0f, 30f);
        Child("LowerBound", back.transform, 0f, -10f);
        BackgroundController bc = back.AddComponent<BackgroundController>();
        // The background's prefab field points at itself.
        bc.prefab = back;
        bc.scrollSpeedModifier = 0.05f;
        lc.back = back;

        GameObject mountains = Prefab("Mountains");
        GameObject mountainsCity = Prefab("MountainsCity");
        // Only the plain mountains go to the level constructor. The city variant is reached
        // through prefabsCity, which the loop below sets on both.
        lc.mountains = Chain<MountainController>(mountains, 20f, 0.2f);
        Chain<MountainController>(mountainsCity, 20f, 0.2f);
        foreach (GameObject m in new[] { mountains, mountainsCity })
        {
            MountainController mc = m.GetComponent<MountainController>();
            mc.prefabMountain = mountains;
            mc.prefabsCity = new[] { mountainsCity };
            mc.maxNumberOfInstances = 3;
        }

        GameObject forest = Prefab("Forest");
        GameObject forestCity = Prefab("ForestCity");
        // Forest tiles repeat the mountain setup, with width 15 and scroll factor 0.4 instead of
        // 20 and 0.2.
        lc.forest = Chain<ForestController>(forest, 15f, 0.4f);
        Chain<ForestController>(forestCity, 15f, 0.4f);
        foreach (GameObject f in new[] { forest, forestCity })
        {
            ForestController fc = f.GetComponent<ForestController>();
            fc.prefabForest = forest;
            fc.prefabsCity = new[] { forestCity };
            fc.maxNumberOfInstances = 3;
        }

        lc.bigClouds = new[] { Cloud("BigCloud") };
        lc.smallClouds = new[] { Cloud("SmallCloud") };

        lc.levelTypes = new[]
        {
            new LevelConstructor.LevelType
            {
                typeName = "Countryside",
                mid = new[] { Tile<MidgroundController>("MidHouse", 6f, 0.6f) },
                midEnv = new[] { Tile<MidgroundController>("MidTrees", 4f, 0.6f, true) },
                front = new[] { House("House", 8f, 1), House("BigHouse", 10f, 2) },
                frontEnv = new[] { Tile<ForegroundController>("Fence", 4f, 1f, true) },
            }
        };

        BuildingGenerator bg = Root("BuildingGenerator").AddComponent<BuildingGenerator>();
        // Part's count: Wall gets one window, Splitter's -1 gives it no Decorations child at all,
        // and Roof's 0 gives it an empty one.
        bg.middleHouses = new[] { new BuildingGenerator.MiddleHouseType { name = "Brick", parts = new[] { Part("Wall", 1) } } };
        bg.spliters = new[] { Part("Splitter", -1) };
        bg.roofs = new[] { Part("Roof", 0) };
        bg.skyscrapers = new[]
        {
            new BuildingGenerator.SkyscraperType
            {
                // Heights run 3 to 6. The three levels are the base, floor and top prefabs.
                name = "Tower", minHeight = 3, maxHeight = 6, maxPerLevel = 2, spawnOnceIndex = 0,
                level = new[] { Level("TowerBase"), Level("TowerFloor"), Level("TowerTop") },
            }
        };
    }

    // A scenery tile prefab with its end node as child 0.
    static GameObject Chain<T>(GameObject go, float width, float speed) where T : ScrollingObject
    {
        // End is added before anything else so it is child 0; its x equals the tile width.
        Child("End", go.transform, width, 0f);
        Sprite(go, go.name);
        go.AddComponent<T>().scrollSpeedModifier = speed;
        return go;
    }

    static GameObject Tile<T>(string name, float width, float speed, bool env = false) where T : ScrollingObject
    {
        // Only MidgroundController and ForegroundController take env; for any other T the flag is
        // ignored.
        GameObject go = Chain<T>(Prefab(name), width, speed);
        if (go.GetComponent<MidgroundController>() != null)
            go.GetComponent<MidgroundController>().isEnv = env;
        if (go.GetComponent<ForegroundController>() != null)
            go.GetComponent<ForegroundController>().isEnv = env;
        return go;
    }

    static GameObject Cloud(string name)
    {
        GameObject go = Prefab(name);
        Sprite(go, name);
        // Every cloud prefab scrolls at 0.3.
        go.AddComponent<CloudsController>().scrollSpeedModifier = 0.3f;
        return go;
    }

    // A house tile: child 0 its end, child 1 the house; the roof points for soldiers and turrets
    // go to GroundEnemyControllers through ForegroundSpawnController.
    static GameObject House(string name, float width, int soldiers)
    {
        GameObject go = Prefab(name);
        Child("End", go.transform, width, 0f);
        // The house sprite is child 1, centred at half the width. Unlike Chain tiles, the root has
        // no sprite.
        Sprite(Child("House", go.transform, width / 2f, 0f), name);
        Transform[] enemyPoints = new Transform[soldiers];
        // Soldier point i sits at x 1.5 + 3i, y 1.6. BigHouse (width 10) gets points at 1.5 and
        // 4.5, and its turret point at 10 - 1.5 = 8.5.
        for (int i = 0; i < soldiers; i++)
            enemyPoints[i] = Child("SoldierPoint", go.transform, 1.5f + 3f * i, 1.6f).transform;
        ForegroundSpawnController spawn = go.AddComponent<ForegroundSpawnController>();
        spawn.enemyPoints = enemyPoints;
        spawn.turretPoints = new[] { Child("TurretPoint", go.transform, width - 1.5f, 1.6f).transform };
        go.AddComponent<ForegroundController>();
        return go;
    }

    // BuildingGenerator parts: a sprite on the root, child 0 the decorations (windows).
    static GameObject Part(string name, int decorations)
    {
        GameObject go = Prefab(name);
        Sprite(go, name);
        // A negative count skips the Decorations child entirely, while zero still creates it,
        // empty.
        if (decorations >= 0)
        {
            GameObject decor = Child("Decorations", go.transform);
            for (int i = 0; i < decorations; i++)
                Sprite(Child("Window", decor.transform), "Window");
        }
        return go;
    }

    // Skyscraper levels: child 0 the sprite whose height stacks the next level.
    static GameObject Level(string name)
    {
        GameObject go = Prefab(name);
        // The sprite is on child 0, not on the root.
        Sprite(Child("Sprite", go.transform), name);
        return go;
    }
}
