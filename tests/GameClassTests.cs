/*
 * Runs four game classes inside the live game scene after InGame, each spawned through its own
 * spawner or prefab, with time advanced by Host.Frames. Results are read from the objects
 * themselves, from the GameController's score and from the active EnemyScore popups. Last and
 * Popups search only the active objects Host.Objects lists, so destroyed or inactive ones drop
 * out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game classes written for the build (FlyingEnemy, MineController, BarrierSpawnerController,
/// ShootingEnemy), each in the example's "3. Game" scene with its prefabs and spawners.
/// </summary>
public class GameClassTests : World
{
    /// <summary>
    /// The tests call this right after a spawn to reach the newest object of that type; LINQ's Last
    /// throws InvalidOperationException when no active object carries T.
    /// </summary>
    static T Last<T>() where T : Component
    {
        return Host.Objects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Last(c => c != null);
    }

    static List<EnemyScore> Popups()
    {
        // An empty list is read by the tests as no kill having been paid.
        return Host.Objects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<EnemyScore>()).Where(c => c != null).ToList();
    }

    [Fact]
    public void FlyingEnemyFliesToEachNodeOfItsRouteInTurnAndWrapsAround()
    {
        InGame();
        Transform cam = Camera.main.transform;
        FlyingEnemiesController.FlyingEnemySpawnSettings entry = FlyingEnemiesController.instance.groups[1].enemies[0];
        // Placed 10 units in front of the camera; the route below is given relative to the
        // camera's x and y.
        FlyingEnemy bird = Object.Instantiate(entry.prefab, cam.position + new Vector3(3f, 4f, 10f), Quaternion.identity).GetComponent<FlyingEnemy>();
        // as the spawner hands it on, on a route in the view clear of the Player (x -3.9, y -0.2)
        bird.behaviourSettings = new FlyingEnemy.FlyingEnemyBehaviourSettings(entry.behaviour);
        Vector3[] route = { new Vector3(0f, 3f, 0f), new Vector3(6f, 3f, 0f), new Vector3(3f, 1f, 0f) };
        bird.behaviourSettings.route = route;

        List<int> reached = new List<int>();
        // Runs until four node visits are logged or 600 frames pass. A node is logged when the
        // bird is within nodeRadius of it and it differs from the last one logged, so lingering
        // near a node logs it once.
        for (int i = 0; i < 600 && reached.Count < 4; i++)
        {
            Host.Frames(1);
            Vector3 p = bird.transform.position - new Vector3(cam.position.x, cam.position.y, 0f);
            for (int n = 0; n < route.Length; n++)
                if ((p - route[n]).magnitude < bird.behaviourSettings.nodeRadius && (reached.Count == 0 || reached[reached.Count - 1] != n))
                    reached.Add(n);
        }

        // Returning to node 0 after node 2 shows that the route wraps from its last node back to
        // the first.
        Assert.Equal(new[] { 0, 1, 2, 0 }, reached);
    }

    [Fact]
    public void MineTouchingThePlayerDealsItsDamageAndExplodesWithoutAward()
    {
        InGame();
        PlayerController player = PlayerController.instance;
        int health = player.health;
        float score = GameController.instance.score;
        MineSpawner.instance.SpawnMine(0);
        MineController mine = Last<MineController>();
        mine.isCharging = true;

        for (int i = 0; i < 500 && !mine.isDead; i++)
            Host.Frames(1);
        // One more frame lets Unity's Destroy take effect, so mine == null holds through Unity's
        // overloaded equality, while a field such as explosionDamage can still be read from the
        // managed object.
        Host.Frames(1);

        Assert.True(mine.isDead);
        Assert.True(mine == null);
        // Health falls by exactly explosionDamage while score and popups are unchanged: a mine
        // blown up on the Player pays nothing.
        Assert.Equal(health - mine.explosionDamage, player.health);
        Assert.Equal(score, GameController.instance.score);
        Assert.Empty(Popups());
    }

    [Fact]
    public void SpawnedBarriersKeepFullHealthUntilShotTheSpawnerIsDoneOnceOneIsGoneAndTheRotatingOnePaysThePlayer()
    {
        GameController gc = InGame();
        BarrierSpawnerController spawner = BarrierSpawnerController.instance;
        // isDone starts true, turns false while a spawned barrier lives and turns true again once
        // that barrier is destroyed.
        Assert.True(spawner.isDone);
        int full = spawner.difficultyGroups[0].health;

        // each kind in turn, fire held: its own lasers sweep its machines or its hub and spare them
        foreach (GameObject prefab in spawner.barriers.ToArray())
        {
            spawner.barriers = new[] { prefab };
            spawner.Spawn(0);
            Host.Frames(100);
            BarrierController barrier = Last<BarrierController>();
            Assert.False(spawner.isDone);
            // The rotating kind ends the loop still alive, for the part below.
            if (barrier is RotatingBarrierController)
                break;
            // After 100 frames both machines still have the difficulty group's health, so the
            // barrier's own lasers did them no harm.
            Assert.Equal(new[] { full, full }, new[] { barrier.topMachine.health, barrier.bottomMachine.health });
            Object.Destroy(barrier.gameObject);
            Host.Frames(2);
            Assert.True(spawner.isDone);
        }

        // the rotating one, brought into Santa's lane, falls to his shots
        RotatingBarrierController rotating = Last<RotatingBarrierController>();
        Assert.Equal(full, rotating.health);
        // Zero amplitude and posY at Santa's height hold the barrier in his lane, where his fire
        // reaches it.
        rotating.amplitude = 0f;
        rotating.posY = PlayerController.instance.transform.position.y;
        float score = gc.score;
        gc.isShooting = true;
        for (int i = 0; i < 500 && !rotating.isDead; i++)
            Host.Frames(1);
        Host.Frames(2);
        // The score rises by awardForKilling as it stands, and a Points popup reaches the screen.
        Assert.Equal(score + rotating.awardForKilling, gc.score);
        Assert.Contains("text Points: 30", Game.Screen());
    }

    [Fact]
    public void KilledSoldierAwardsScoreOnlyWhenThePlayerKilledIt()
    {
        InGame();
        // two soldiers on a house's points, below the view so they hold fire
        Transform[] points = { new GameObject("PointA").transform, new GameObject("PointB").transform };
        points[0].position = new Vector3(10f, 5f, 0f);
        points[1].position = new Vector3(12f, 5f, 0f);
        // A chance of 1 gives each point a soldier, which the lines below read as that point's
        // first child.
        GroundEnemyControllers.instance.lightBaseSpawnChance = 1f;
        GroundEnemyControllers.instance.GetSpawnPoints(points, new Transform[0]);
        ShootingEnemy byBomb = points[0].GetChild(0).GetComponent<ShootingEnemy>();
        ShootingEnemy byPlayer = points[1].GetChild(0).GetComponent<ShootingEnemy>();
        float score = GameController.instance.score;

        // the bomb's way: Kill, no hit by the Player
        byBomb.Kill();
        Host.Frames(2);
        // Dead with score and popups unchanged: a kill with no Player hit pays nothing.
        Assert.True(byBomb.isDead);
        Assert.Equal(score, GameController.instance.score);
        Assert.Empty(Popups());

        // Damage equal to full health, with the Player's GameObject as source, kills the soldier
        // and credits the Player.
        byPlayer.Damage(byPlayer.health, PlayerController.instance.gameObject);
        Host.Frames(2);
        Assert.True(byPlayer.isDead);
        // The score gains awardForKilling times scoreMultiplier, compared to 3 decimals as floats;
        // the single popup's first child shows the award truncated to an int.
        Assert.Equal(score + byPlayer.awardForKilling * GameController.instance.scoreMultiplier, GameController.instance.score, 3);
        EnemyScore popup = Assert.Single(Popups());
        Assert.Equal(((int)byPlayer.awardForKilling).ToString(), popup.transform.GetChild(0).GetComponent<Text>().text);
    }
}
