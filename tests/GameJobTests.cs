/*
 * Plays the game's features end to end. Each test boots the program, enters a run from the menu as
 * a player would, and steers it with scripted commands, simulated touches and mouse input, and
 * frames. It then asserts on the live singletons or on Game.Screen's text lines. Endless and
 * Playing put a run in a known state, Until polls frame by frame toward a condition, and Shot
 * lands an enemy projectile on Santa with a chosen damage. GC, Santa and Data re-read their
 * instance on every access, so tests that pass through Retry or a scene change reach the new
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// Jobs 4-13, 15 (game side) and 17 (game side): each starts the program as the example does
/// (Game.Boot, the menu's buttons, frames), drives its job with its own input and reads the result
/// from the live objects or the screen.
/// </summary>
public class GameJobTests : World
{
    static GameController GC { get { return GameController.instance; } }

    static PlayerController Santa { get { return PlayerController.instance; } }

    static DataContainer Data { get { return DataWrapper.Instance.DataContainer; } }

    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    static void Until(Func<bool> done, int frames = 1000)
    {
        // Checks done before each frame, for at most frames frames, then asserts it once more;
        // that last call runs done again, so a lambda with side effects runs one extra time.
        for (int i = 0; i < frames && !done(); i++)
            Host.Frames(1);
        Assert.True(done());
    }

    /// <summary>
    /// Endless run from the main menu's button (atMenu runs first, before any frame), the game
    /// scene loaded and still in its intro.
    /// </summary>
    static void Endless(bool quiet = true, Action atMenu = null)
    {
        Game.Boot();
        if (atMenu != null)
            atMenu();
        Run("click Endless");
        Until(() => Scene == "3. Game" && GC != null);
        // With quiet false, waves and gifts stay on, as Job7 and the bomb test need.
        if (quiet)
        {
            // no waves and gifts: only the test's own enemies and shots act
            GameDirector.instance.enabled = false;
            PowerUpManager.instance.enabled = false;
        }
    }

    /// <summary>Past the intro, Santa flown up into lane 2.</summary>
    static void Playing()
    {
        // Up to 1000 frames are allowed for the intro and the climb into lane 2.
        Until(() => !GC.isIntro && !Santa.transitionSequence && GC.stage == 2);
    }

    /// <summary>An enemy soldier's shot, fired at Santa from 3 units ahead, until it is gone.</summary>
    static void Shot(int damage)
    {
        // Borrows a soldier's projectile prefab, so the hit takes the same path as an enemy shot.
        GameObject prefab = GroundEnemyControllers.instance.groundEnemies[0].GetComponent<ShootingEnemy>().projectile;
        ProjectileBehaviour shot = UnityEngine.Object.Instantiate(prefab, Santa.transform.position + new Vector3(3f, 0f, 0f), Quaternion.identity).GetComponent<ProjectileBehaviour>();
        shot.damage = damage;
        // Flies left at 10 units per second from 3 units ahead. The wait gives it at most 100
        // frames to be destroyed, and one frame more passes before callers read health or the
        // screen.
        shot.Fire(Vector3.left * 10f, null);
        Until(() => shot == null, 100);
        Host.Frames(1);
    }

    static int Count(string screen, string line)
    {
        // Counts screen lines that start with the given prefix; for example, each full heart adds
        // one line beginning "image Heart: HeartFull".
        return screen.Split('\n').Count(l => l.StartsWith(line));
    }

    // The mouse at this screen height points at world height y (the stand-in camera's mapping).
    static float ScreenY(float y)
    {
        Camera cam = Camera.main;
        // Inverts an orthographic view: world y at the camera's height gives Screen.height / 2,
        // and y one orthographicSize above it gives Screen.height.
        return ((y - cam.transform.position.y) / (2f * cam.orthographicSize) + 0.5f) * Screen.height;
    }

    [Fact]
    public void Job4_EndlessRunIntroThenLaneScoreToItsCapStageMultiplierSpeedAndScrollingScenery()
    {
        Endless();
        // Two frames in, the run is still in its intro, and a fresh save shows a best score of 0.
        Host.Frames(2);
        Assert.True(GC.isIntro);
        Assert.Contains("text BestScoreText: Best score: 0", Game.Screen());
        Playing();
        // Santa's height once he is in lane 2.
        Assert.Equal(12.5f, Santa.transform.position.y, 2);

        float speed = GC.PlayerHorizontalSpeed;
        List<ScrollingObject> scenery = Live<ScrollingObject>();
        Dictionary<ScrollingObject, float> x = scenery.ToDictionary(s => s, s => s.transform.position.x);
        Host.Frames(100);
        // 100 frames at 0.02 s each add 2 seconds' worth of PlayerAccelerationPerSecond to the
        // speed.
        Assert.Equal(speed + 100 * 0.02f * GC.PlayerAccelerationPerSecond, GC.PlayerHorizontalSpeed, 3);
        Assert.True(GC.stageTwoScore > 0f);
        Assert.Equal(0f, GC.stageOneScore);
        // Each scenery object still alive has moved left by more than 0.5 units, and at least one
        // ScrollingObject not seen before has appeared.
        Assert.All(scenery.Where(s => s != null), s => Assert.True(s.transform.position.x < x[s] - 0.5f));
        Assert.Contains(Live<ScrollingObject>(), s => !x.ContainsKey(s));

        // A high scorePerDistance fills lane 2 to its cap of 2000. Twenty more frames confirm that
        // it stays there, and the screen tells the player to fly down.
        GC.scorePerDistance = 200f;
        Until(() => GC.stageTwoScore == 2000f);
        Host.Frames(20);
        Assert.Equal(2000f, GC.stageTwoScore);
        Assert.Contains("text ScoreText: Fly down", Game.Screen());
        Until(() => GC.PlayerHorizontalSpeed >= GC.speedGroups[0].PlayerMaxHorizontalSpeed, 500);
        Host.Frames(10);
        // The speed stops exactly at the first speed group's maximum.
        Assert.Equal(GC.speedGroups[0].PlayerMaxHorizontalSpeed, GC.PlayerHorizontalSpeed);

        // V takes Santa to lane 1, whose score also fills to 2000. maxStageScore is then 4000, the
        // two caps together, and the total lies between 4000 and 4100.
        Run("key V 1");
        Until(() => GC.stageOneScore == 2000f);
        Until(() => Data.currentNumberOfStages == 1f, 10);
        Assert.Equal(4000f, GC.maxStageScore);
        Assert.InRange(GC.score, 4000f, 4100f);
    }

    [Fact]
    public void Job5_KeysMoveAndChangeLaneTheMouseTargetsATouchOnTheLeftTargetsASwipeOnTheRightChangesLane()
    {
        Endless();
        Playing();
        float y = Santa.transform.position.y;
        // S held for 5 frames moves Santa down by more than half a unit.
        Run("key S 5");
        Assert.True(Santa.transform.position.y < y - 0.5f);

        Vector3 aim = Camera.main.ScreenToWorldPoint(new Vector3(400f, 300f, 0f));
        // Holding the mouse at (400, 300) for 100 frames brings Santa to the world point under it,
        // offset 1 unit to the right.
        Run("mouse 400 300 100");
        Assert.Equal(aim.x + 1f, Santa.transform.position.x, 2);
        Assert.Equal(aim.y, Santa.transform.position.y, 2);

        aim = Camera.main.ScreenToWorldPoint(new Vector3(600f, 700f, 0f));
        // A touch at x 600, on the left half, steers Santa the same way the mouse does.
        Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(600f, 700f), phase = TouchPhase.Began });
        Host.Frames(100);
        Host.SetTouches();
        Assert.Equal(aim.x + 1f, Santa.transform.position.x, 2);
        Assert.Equal(aim.y, Santa.transform.position.y, 2);

        // an upward swipe on the right half: down to lane 1; the V key: back up to lane 2
        Run("swipe 1500 300 1500 700 5");
        Until(() => !Santa.transitionSequence);
        Assert.Equal(1, GC.stage);
        Assert.Equal(aim.y - 7f, Santa.transform.position.y, 2);
        Run("key V 1");
        Until(() => !Santa.transitionSequence);
        Assert.Equal(2, GC.stage);
        Assert.Equal(aim.y, Santa.transform.position.y, 2);
    }

    [Fact]
    public void Job5_TwoFingersOnTheRightEachSwipeIsMeasuredFromItsOwnFingersStart()
    {
        Endless();
        Playing();
        // finger 0 rests on the right half, finger 1 swipes up beside it; finger 0 lifts first
        Touch rest = new Touch { fingerId = 0, position = new Vector2(1600f, 750f), phase = TouchPhase.Began };
        Touch swipe = new Touch { fingerId = 1, position = new Vector2(1600f, 300f), phase = TouchPhase.Began };
        Host.SetTouches(rest);
        Host.Frames(1);
        // Frame order: finger 0 rests while finger 1 begins, then finger 0 ends while finger 1
        // moves, then finger 1 ends at 700.
        rest.phase = TouchPhase.Stationary;
        Host.SetTouches(rest, swipe);
        Host.Frames(1);
        rest.phase = TouchPhase.Ended;
        swipe.phase = TouchPhase.Moved;
        Host.SetTouches(rest, swipe);
        Host.Frames(1);
        swipe.phase = TouchPhase.Ended;
        swipe.position = new Vector2(1600f, 700f);
        Host.SetTouches(swipe);
        Host.Frames(1);
        Host.SetTouches();
        Until(() => !Santa.transitionSequence);
        Assert.Equal(1, GC.stage);
    }

    [Fact]
    public void Job6_TheMuzzleFiresProjectilesThatDamageAnEnemyAndItsKillAwardsScoreWithAPopup()
    {
        Endless();
        Playing();
        // With no distance score, only the kill can change the score.
        GC.scorePerDistance = 0f;
        Host.Frames(20);
        List<ProjectileBehaviour> shots = Live<ProjectileBehaviour>();
        Assert.NotEmpty(shots);
        // Every live projectile is Santa's own and flies right.
        Assert.All(shots, p => Assert.True(p.owner == Santa.gameObject && p.velocity.x > 0f));

        FlyingEnemiesController.FlyingEnemySpawnSettings entry = FlyingEnemiesController.instance.groups[1].enemies[0];
        Vector3 at = Santa.transform.position + new Vector3(6f, 0f, 0f);
        FlyingEnemy bird = UnityEngine.Object.Instantiate(entry.prefab, at, Quaternion.identity).GetComponent<FlyingEnemy>();
        // Three health and a fixed award make the checks exact. A one-node route at the bird's own
        // camera-relative spot keeps it hovering 6 units ahead, in Santa's line of fire.
        bird.health = bird.maxHealth = 3;
        bird.awardForKilling = 10f;
        Vector3 cam = Camera.main.transform.position;
        bird.behaviourSettings = new FlyingEnemy.FlyingEnemyBehaviourSettings { route = new[] { new Vector3(at.x - cam.x, at.y - cam.y, 0f) }, speed = 2f };
        float score = GC.score;

        Until(() => bird.health < 3, 200);
        // Hit but still alive means one shot is not enough; once the bird is dead, the score gains
        // exactly 10 and the "Points: 10" popup shows.
        Assert.False(bird.isDead);
        Until(() => bird.isDead, 200);
        Host.Frames(2);
        Assert.Equal(score + 10f, GC.score);
        Assert.Contains("text Points: 10", Game.Screen());
    }

    [Fact]
    public void Job7_WavesBringEachEnemyTypeAsTheDifficultyAllowsItAndEnemiesShootBack()
    {
        Endless(false);
        Playing();
        // Santa outlives the waves, so the scenery keeps bringing houses; no hyper chase sweeps them away
        Santa.health = 1000;
        GameDirector.instance.hyperChaseStartLevel = 99;
        var first = new Dictionary<string, int>();
        bool shotBack = false;
        string[] kinds = { "FlyingEnemy", "MineController", "ShootingEnemy", "Barrier", "HelicopterController", "TurretController" };
        // Looks every 5 frames for up to 3000 frames and stops once all six kinds and an
        // enemy-owned projectile have been seen; difficulty is forced to 2 at frame 300.
        for (int f = 0; f < 3000 && !(shotBack && kinds.All(first.ContainsKey)); f += 5)
        {
            if (f == 300)
                GameDirector.instance.difficulty = 2;
            Host.Frames(5);
            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                EnemyController e = enemy.GetComponent<EnemyController>();
                // Both barrier classes count as one kind, and each kind keeps the difficulty at
                // which it was first seen.
                string kind = e is BarrierController || e is RotatingBarrierController ? "Barrier" : e.GetType().Name;
                if (!first.ContainsKey(kind))
                    first[kind] = GameDirector.instance.difficulty;
            }
            foreach (GameObject shot in GameObject.FindGameObjectsWithTag("Projectile"))
            {
                ProjectileBehaviour p = shot.GetComponent<ProjectileBehaviour>();
                // Any projectile whose owner carries an EnemyController shows that enemies fire
                // back.
                shotBack |= p != null && p.owner != null && p.owner.GetComponent<EnemyController>() != null;
            }
        }
        Assert.All(kinds, k => Assert.True(first.ContainsKey(k), k + " never came"));
        // Barriers first come at difficulty 1 or above, helicopters and turrets at 2 or above.
        Assert.True(first["Barrier"] >= 1);
        Assert.True(first["HelicopterController"] >= 2);
        Assert.True(first["TurretController"] >= 2);
        Assert.True(shotBack);
    }

    [Fact]
    public void Job8_HeartsFollowHealthAndAtZeroTheDeathMenuCountsDownFasterOnTap()
    {
        Endless();
        Playing();
        // One HeartFull line per health point: 3 at the start, then 2 full and 1 empty after a
        // 1-damage shot.
        Assert.Equal(3, Count(Game.Screen(), "image Heart: HeartFull"));
        Shot(1);
        Assert.Equal(2, Santa.health);
        string screen = Game.Screen();
        Assert.Equal(2, Count(screen, "image Heart: HeartFull"));
        Assert.Equal(1, Count(screen, "image Heart: HeartEmpty"));

        // Losing the last 2 health opens the death menu with all hearts empty and 00:09 on the
        // countdown. 100 frames take it to 00:07, and three taps on Faster take it to 00:04.
        Shot(2);
        Host.Frames(5);
        Assert.True(GC.isDeathMenu);
        Assert.Equal(3, Count(Game.Screen(), "image Heart: HeartEmpty"));
        Assert.Contains("text Countdown: 00:09", Game.Screen());
        Run("frames 100");
        Assert.Contains("text Countdown: 00:07", Game.Screen());
        Run("click Faster 3");
        Assert.Contains("text Countdown: 00:04", Game.Screen());
        Assert.NotNull(Game.FindButton("Revive"));
        // Once the countdown runs out, Revive is gone and only Retry is left.
        Run("frames 250");
        Assert.DoesNotContain("Countdown", Game.Screen());
        Assert.Null(Game.FindButton("Revive"));
        Assert.NotNull(Game.FindButton("Retry"));
    }

    [Fact]
    public void Job8_ReviveForCoinsThenCostlierThenByAdThenOnlyRetryWhichStartsAFreshRun()
    {
        Endless();
        Playing();
        Shot(3);
        // The first revive costs 2000, leaving 3000 coins, and restores full health.
        Assert.Contains("text ReviveCost: 2000", Game.Screen());
        Run("click Revive");
        Assert.False(GC.isDeathMenu);
        Assert.Equal(3, Santa.health);
        Assert.Equal(3000, Data.GetMoney());

        Shot(3);
        // The cost has doubled to 4000, above the 3000 left, and no Revive button shows. The ad
        // revive takes no coins and doubles the cost again, to 8000.
        Assert.Equal(4000f, Data.reviveCost);
        Assert.Null(Game.FindButton("Revive"));
        Run("click ReviveAd");
        Assert.False(GC.isDeathMenu);
        Assert.Equal(3, Santa.health);
        Assert.Equal(3000, Data.GetMoney());
        Assert.Equal(8000f, Data.reviveCost);

        Shot(3);
        // With the ad revive used, only Retry is left; it starts a new run at full health with the
        // cost back at 2000.
        Assert.Null(Game.FindButton("ReviveAd"));
        Run("click Retry");
        Until(() => GC != null && !GC.isDeathMenu);
        Playing();
        Assert.Equal(3, Santa.health);
        Assert.Equal(2000f, Data.reviveCost);
    }

    [Fact]
    public void Job8_DyingAgainSoonAfterAReviveKeepsTheDeathMenuBlurred()
    {
        Endless();
        Playing();
        Shot(3);
        Run("click Revive");
        Shot(3);
        // 150 frames into the second death menu, the blur is still on.
        Run("frames 150");
        Assert.True(GC.isDeathMenu);
        Assert.True(Camera.main.GetComponent<BlurOptimized>().enabled);
    }

    [Fact]
    public void Job9_AGiftWithItsArrowIsPickedUpForItsEffect()
    {
        Endless();
        Playing();
        // Health is lowered to 2 first so that the gift's effect on it can be seen.
        Shot(1);
        PowerUpManager gifts = PowerUpManager.instance;
        // Zero chances for the first power-up and certain ones for the second fix what spawns; the
        // manager runs only until one gift exists, for at most 60 frames.
        gifts.powerUps[0].spawnChance = new float[6];
        gifts.powerUps[1].spawnChance = Enumerable.Repeat(1f, 6).ToArray();
        gifts.enabled = true;
        Until(() => Live<PowerUp>().Count > 0, 60);
        gifts.enabled = false;
        PowerUp gift = Live<PowerUp>().Single();
        gift.powerUpType = 0;
        // The Indicator's one child is the gift's arrow.
        Assert.Equal(1, Indicator.instance.transform.childCount);

        // Holding the mouse at x 400 at the gift's height steers Santa into it; after the pickup,
        // health is back to 3 and the arrow is gone.
        Host.SetMouse(true, new Vector3(400f, ScreenY(gift.transform.position.y), 0f));
        Until(() => gift == null, 400);
        Host.SetMouse(false, Vector3.zero);
        Host.Frames(2);
        Assert.Equal(3, Santa.health);
        Assert.Equal(0, Indicator.instance.transform.childCount);
    }

    [Fact]
    public void Job9_TheBombButtonKillsEveryEnemy()
    {
        Endless(false);
        Playing();
        // With waves on, frames run until at least four enemies exist.
        Until(() => GameObject.FindGameObjectsWithTag("Enemy").Length >= 4, 1000);
        List<EnemyController> enemies = GameObject.FindGameObjectsWithTag("Enemy").Select(g => g.GetComponent<EnemyController>())
            .Where(e => e.transform.parent == null || e.transform.parent.GetComponent<EnemyController>() == null).ToList();
        Run("click Bomb", "frames 5");
        // The single bomb is used up, and each enemy kept is destroyed or dead.
        Assert.Contains("text BombCount: 0x", Game.Screen());
        Assert.All(enemies, e => Assert.True(e == null || e.isDead, e.name));
    }

    [Fact]
    public void Job9_TheShieldButtonRaisesElvesThatTakeTheHitsForSanta()
    {
        Endless();
        Playing();
        Run("click Shield");
        ShieldController shield = ShieldController.instance;
        // The shield is ready once two elves are up and it is unlocked; its counter then reads 0x.
        Until(() => shield.currentNumberOfElves == 2 && !shield.isLocked, 300);
        Assert.Contains("text ShieldCount: 0x", Game.Screen());
        Shot(1);
        // Each of the first two shots takes an elf and leaves Santa at 3. With no elves left the
        // shield deactivates, and the third shot costs Santa a heart.
        Until(() => shield.currentNumberOfElves == 1, 100);
        Assert.Equal(3, Santa.health);
        Shot(1);
        Until(() => !shield.gameObject.activeSelf, 200);
        Assert.Equal(3, Santa.health);
        Shot(1);
        Assert.Equal(2, Santa.health);
    }

    [Fact]
    public void Job10_PauseStopsTimeUnderBlurAndStripesResumesAndHidesTheDeathMenuUntilResumed()
    {
        Endless();
        Playing();
        Run("click Pause", "frames 50");
        // Paused: time scale 0, blur, stripes and a Menu button.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Camera.main.GetComponent<BlurOptimized>().enabled);
        string screen = Game.Screen();
        Assert.Contains("image StripeTop: Stripe", screen);
        Assert.NotNull(Game.FindButton("Menu"));
        float score = GC.score;
        Transform tile = Live<ScrollingObject>()[0].transform;
        Vector3 at = tile.position;
        // Over 100 paused frames, neither the score nor a scenery tile moves.
        Run("frames 100");
        Assert.Equal(score, GC.score);
        Assert.Equal(at, tile.position);

        // A second Pause click resumes: time scale 1, no blur or stripes, and the score grows
        // again.
        Run("click Pause", "frames 20");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Camera.main.GetComponent<BlurOptimized>().enabled);
        Assert.DoesNotContain("StripeTop", Game.Screen());
        Assert.True(GC.score > score);

        Shot(3);
        Assert.NotNull(Game.FindButton("Revive"));
        // Pausing over the death menu hides its countdown and ReviveAd; resuming brings both back.
        Run("click Pause", "frames 50");
        Assert.DoesNotContain("Countdown", Game.Screen());
        Assert.Null(Game.FindButton("ReviveAd"));
        Run("click Pause", "frames 20");
        Assert.Contains("Countdown", Game.Screen());
        Assert.NotNull(Game.FindButton("ReviveAd"));
    }

    [Fact]
    public void Job11_ZStartsAChaseTapsWinBothQuickTimeEventsTheMoonSceneIsSkippedAndFullHealthAndTheAwardFollowAndTheNextChaseHasItsStarsAgain()
    {
        Endless();
        Playing();
        // Distance score is off so that the chase award can be checked exactly, and a 1-damage
        // shot first lets the full-health restore show.
        GC.scorePerDistance = 0f;
        Shot(1);
        float score = GC.score;
        Run("key Z 1");
        // Z starts a chase at stage 1. All its stars appear within 100 frames, and Pause is hidden
        // while Tap shows.
        Assert.Equal(1, HyperChase.instance.stage);
        Until(() => Live<StarsController>().Count == StarsController.maxNumberOfStars, 100);
        Until(() => Game.FindButton("Tap") != null);
        Assert.Null(Game.FindButton("Pause"));
        // Eleven taps win the first quick time event. After Skip, moon records whether stage 5 was
        // ever reached while waiting for the next Tap.
        Run("click Tap 11");
        Until(() => Game.FindButton("Skip") != null);
        Run("click Skip");
        bool moon = false;
        Until(() => { moon |= HyperChase.instance.stage == 5; return Game.FindButton("Tap") != null; });
        Assert.False(moon);
        Run("click Tap 11");
        Until(() => HyperChase.instance.stage == 0, 2000);
        Host.Frames(1);
        // QTEstate 1 marks the chase as won. Health is full, 500 is added and the stars are
        // cleared; the next Z raises a full set of stars again.
        Assert.Equal(1, HyperChase.instance.QTEstate);
        Assert.Equal(3, Santa.health);
        Assert.Equal(score + 500f, GC.score);
        Assert.NotNull(Game.FindButton("Pause"));
        Assert.Empty(Live<StarsController>());

        Run("key Z 1");
        Until(() => Live<StarsController>().Count == StarsController.maxNumberOfStars, 100);
    }

    [Fact]
    public void Job11_WithoutTapsTheChaseIsLostSantaFallsAndNoAwardIsPaid()
    {
        Endless();
        Playing();
        GC.scorePerDistance = 0f;
        float score = GC.score;
        Run("key Z 1");
        Until(() => Game.FindButton("Tap") != null);
        Until(() => HyperChase.instance.stage == 0, 1000);
        Host.Frames(2);
        // With no taps, QTEstate is -1, nothing is paid and Santa dies.
        Assert.Equal(-1, HyperChase.instance.QTEstate);
        Assert.Equal(score, GC.score);
        Assert.True(GC.isDeathMenu);
    }

    [Fact]
    public void Job11_EachChasePlaysAllItsMissileQuickTimeEventsAndAGaugeWonBeforeItShowedFadesAway()
    {
        Endless();
        Playing();
        // firstQTEnum 2 gives two missile Tap events before Skip, in each of two chases. After
        // each event is won and 150 more frames pass, no Gauge image remains.
        HyperChase.instance.firstQTEnum = 2;
        for (int chase = 0; chase < 2; chase++)
        {
            Run("key Z 1");
            int missiles = 0;
            Until(() =>
            {
                if (Game.FindButton("Tap") != null)
                {
                    missiles++;
                    Run("click Tap 11", "frames 150");
                    Assert.DoesNotContain("image Gauge", Game.Screen());
                }
                return Game.FindButton("Skip") != null;
            }, 3000);
            Assert.Equal(2, missiles);
            Run("click Skip");
            Until(() => Game.FindButton("Tap") != null);
            Run("click Tap 11");
            Until(() => HyperChase.instance.stage == 0, 2000);
        }
    }

    [Fact]
    public void Job11_ALostChaseKillsSantaOnceSoARevivalRightAfterItHolds()
    {
        Endless();
        Playing();
        Run("key Z 1");
        // Losing the chase brings up Revive. After the revive, 50 frames pass with full health and
        // no death menu, so the lost chase did not kill Santa a second time.
        Until(() => Game.FindButton("Revive") != null);
        Run("click Revive", "frames 50");
        Assert.Equal(3, Santa.health);
        Assert.False(GC.isDeathMenu);
    }

    [Fact]
    public void Job12_AfterTheStoryLevelsTimeTheOutroSavesScoresAndMoneyAndTheNewspaperShowsThemAndUnlocksTheNextCity()
    {
        Game.Boot();
        StoryContainer story = DataWrapper.Instance.StoryContainer;
        StoryLevel boston = story.storyModeInfo.GetInfo("Boston");
        // A lowered end condition and a raised scorePerDistance make the level end quickly.
        boston.endLevelCondition = 3f;
        Run("click Levels", "frames 20", "click Play Boston", "frames 20", "click Skip");
        Until(() => Scene == "3. Game" && GC != null);
        GC.scorePerDistance = 1000f;
        Until(() => GC.isOutro, 500);
        // The outro stores 2000 as last and best score and pays 2000 × 0.15 = 300 on top of 5000,
        // the rate Job13 uses.
        Assert.Equal(2000f, boston.lastScore);
        Assert.Equal(2000f, boston.bestScore);
        Assert.Equal(5300, Data.GetMoney());
        Until(() => Scene == "5. Newspaper", 200);
        Host.Frames(1);
        string paper = Game.Screen();
        // The newspaper shows both scores, a full second cane and an empty third, and San
        // Bernardino is now unlocked.
        Assert.Contains("text BestScore: Best score: 2000", paper);
        Assert.Contains("text LastScore: Your score: 2000", paper);
        Assert.Contains("image Cane 2: cane_full", paper);
        Assert.Contains("image Cane 3: cane_empty", paper);
        Assert.True(story.storyModeInfo.GetInfo("San Bernardino").unlock);

        // Two taps leave the newspaper for the levels screen, where San Bernardino can now be
        // played.
        Run("click Tap", "frames 60", "click Tap", "frames 60");
        Assert.Equal("2. Levels", Scene);
        Assert.NotNull(Game.FindButton("Play San Bernardino"));
    }

    [Fact]
    public void Job13_LeavingAnEndlessRunTurnsItsScoreIntoMoneyAndKeepsTheBestAndLastScore()
    {
        Endless();
        Playing();
        Host.Frames(100);
        Shot(3);
        StatInfo stats = DataWrapper.Instance.StatContainer.statInfo;
        float best = stats.GetValue("EndlessBestScore");
        // both taken at the death, a step before the score took in that step's distance
        Assert.Equal(best, stats.GetValue("EndlessLastScore"));
        // Hence the best score lies within 1 below GC.score.
        Assert.InRange(best, GC.score - 1f, GC.score);
        // Retry appears once the countdown has run out.
        Until(() => Game.FindButton("Retry") != null, 600);
        float first = GC.score;
        Run("click Retry");
        Until(() => GC != null && GC.isIntro);
        // Leaving by Retry converts the first run's score; for example, 1234.5 gives
        // floor(185.175) = 185, so 5185 coins.
        int money = 5000 + Mathf.FloorToInt(first * 0.15f);
        Assert.Equal(money, Data.GetMoney());
        Host.Frames(2);
        Assert.Contains("text BestScoreText: Best score: " + (int)best, Game.Screen());

        Playing();
        Run("click Pause", "frames 30");
        float second = GC.score;
        // The second run, paused early, scores less than the first. Leaving by Menu pays its share
        // too and leaves the best score unchanged.
        Assert.True(second < first);
        Run("click Menu", "frames 60");
        Assert.Equal("1. Main Menu", Scene);
        Assert.Equal(money + Mathf.FloorToInt(second * 0.15f), Data.GetMoney());
        Assert.Equal(best, stats.GetValue("EndlessBestScore"));
    }

    [Fact]
    public void Job15_UpgradeLevelsShowInTheGameAsMoreHeartsAndStrongerShots()
    {
        // levels the save holds as the program starts
        Endless(atMenu: () =>
        {
            Data.upgradeInfo.upgrades.Find(u => u.key == "Hearts").currentLevel = 1;
            Data.upgradeInfo.upgrades.Find(u => u.key == "ShootingPower").currentLevel = 2;
        });
        Playing();
        Host.Frames(20);
        // Hearts at level 1 gives 4 health and 4 hearts, one above the 3 seen elsewhere;
        // ShootingPower at level 2 gives every projectile damage 3.
        Assert.Equal(4, Santa.maxHealth);
        Assert.Equal(4, Santa.health);
        Assert.Equal(4, Count(Game.Screen(), "image Heart: HeartFull"));
        Assert.NotEmpty(Live<ProjectileBehaviour>());
        Assert.All(Live<ProjectileBehaviour>(), p => Assert.Equal(3, p.damage));
    }

    [Fact]
    public void Job17_GameMusicInTheGameTheChaseTrackDuringAHyperChaseAndBackToGameMusicAfter()
    {
        Game.Boot();
        AudioSource music = MusicManager.instance.GetComponent<AudioSource>();
        Run("click Endless");
        Until(() => Scene == "3. Game" && GC != null);
        Host.Frames(1);
        Assert.Equal("game", music.lastPlayed.name);
        // the track is the looping source's own clip, not a one-shot that ends after one pass
        Assert.Equal("game", music.clip.name);
        Assert.True(music.loop);
        Playing();
        // Z switches to the hyperchase track at volume 1. After the chase the patch track plays,
        // and 210 frames later the game track is back and playing.
        Run("key Z 1", "frames 10");
        Assert.Equal("hyperchase", music.lastPlayed.name);
        Assert.Equal(1f, music.volume);
        Until(() => HyperChase.instance.stage == 0, 1500);
        Host.Frames(1);
        Assert.Equal("patch", music.lastPlayed.name);
        Run("frames 210");
        Assert.Equal("game", music.lastPlayed.name);
        Assert.True(music.isPlaying);
    }
}
