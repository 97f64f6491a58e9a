/*
 * Checks the gameplay rules on the live scene objects. Each test gets a GameController from
 * InGame(), sets public fields on it and on singletons such as GameDirector.instance,
 * PlayerController.instance and HyperChase.instance, calls one method, and asserts on the fields
 * that result. Some steps advance frames with Host.Frames so that Update-driven logic runs between
 * the setup and the check. Values that persist, such as money, revive counts and stage counts, are
 * read through Data. FillBothLanes and NextWave bundle the multi-step setups that several
 * assertions reuse.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the gameplay jobs rest on, by part (GameController, GameDirector, HyperChase,
/// DeathMenu, PlayerController, ShieldController, Score), through the real classes in the example's
/// "3. Game" scene.
/// </summary>
public class GameRulesTests : World
{
    /// <summary>
    /// Read again on every access rather than cached, so a test always sees the container the
    /// wrapper holds at that moment.
    /// </summary>
    static DataContainer Data
    {
        get { return DataWrapper.Instance.DataContainer; }
    }

    // ---- GameController ----

    /// <summary>Both lanes filled to the cap, then the next award rolls them into the fixed score.</summary>
    static void FillBothLanes(GameController gc)
    {
        // Lane 1 gets an award above the cap, so the assertion below shows the lane clamped to
        // maxStageScore. The extra award of 1 checks that a full lane stays at the cap.
        gc.stage = 1;
        gc.AddScore(gc.maxStageScore + 1f);
        gc.AddScore(1f);
        Assert.Equal(gc.maxStageScore, gc.stageOneScore);
        gc.stage = 2;
        gc.AddScore(gc.maxStageScore + 1f);
        Assert.Equal(gc.maxStageScore, gc.stageTwoScore);
        // With both lanes at the cap, this award moves their sum into score and empties them; the
        // award itself is not counted. On the first fill that is 2000 + 2000, so score reads
        // exactly 4000.
        gc.AddScore(1f);
    }

    [Fact]
    public void LaneScoreStopsAtTheCapAndBothFullLanesRaiseItByTheStageMultiplier()
    {
        GameController gc = InGame();
        // baseStageScore 2000, stageScoreMultiplier 2, no stages yet
        Assert.Equal(2000f, gc.maxStageScore);

        // First roll: 2000 + 2000 goes to score, the stage count becomes 1 and the cap doubles to
        // 4000.
        FillBothLanes(gc);
        Assert.Equal(1f, Data.currentNumberOfStages);
        Assert.Equal(4000f, gc.maxStageScore);
        Assert.Equal(4000f, gc.score);
        Assert.Equal(0f, gc.stageOneScore + gc.stageTwoScore);

        // Second roll: 4000 + 4000 adds 8000, so score reaches 12000 and the cap doubles again to
        // 8000.
        FillBothLanes(gc);
        Assert.Equal(8000f, gc.maxStageScore);
        Assert.Equal(12000f, gc.score);

        // lane 0 adds nothing; in a chase the award skips the caps
        gc.stage = 0;
        gc.AddScore(100f);
        HyperChase.instance.stage = 1;
        // With the chase at stage 1, the whole 20000 goes straight to score: 12000 + 20000 =
        // 32000. The earlier award of 100 in lane 0 added nothing anywhere.
        gc.AddScore(20000f);
        Host.Frames(1);
        Assert.Equal(0f, gc.stageOneScore + gc.stageTwoScore);
        Assert.Equal(32000f, gc.score);
    }

    [Fact]
    public void DamageSlowsBySixTenthsButNotBelowTheStartSpeedOfTheDifficulty()
    {
        GameController gc = InGame();
        GameDirector.instance.difficulty = 2;
        // One frame lets the controller pick up difficulty 2, whose start speed is 7.
        Host.Frames(1);
        Assert.Equal(7f, gc.PlayerStartHorizontalSpeed);

        gc.PlayerHorizontalSpeed = 15f;
        // 15 × 0.6 = 9.
        gc.PlayerTakedDamage();
        Assert.Equal(9f, gc.PlayerHorizontalSpeed, 4);
        // 9 × 0.6 = 5.4 is below the start speed, so the speed is floored at 7.
        gc.PlayerTakedDamage();
        Assert.Equal(7f, gc.PlayerHorizontalSpeed);
    }

    [Fact]
    public void EachReviveMultipliesTheCostAdRevivesTooAndOnlyAPaidOneTakesCoins()
    {
        GameController gc = InGame();
        PlayerController player = PlayerController.instance;
        GameDirector.instance.difficulty = 2;
        // Revive cost after each revive, doubling from the starting 2000. Only the first pass is
        // paid, taking 5000 down to 3000; the ad revives after it leave money at 3000 while the
        // cost still doubles.
        float[] costs = { 4000f, 8000f, 16000f };
        for (int i = 0; i < 3; i++)
        {
            player.health = 0;
            // Lose stops the player, so horizontal speed reads 0 until the revive.
            gc.Lose();
            Assert.Equal(0f, gc.PlayerHorizontalSpeed);
            // false on the first pass is the paid revive; true afterwards is an ad revive. Each
            // revive restores full health and the start speed of 7 and closes the death menu.
            gc.Revive(i > 0);
            Assert.Equal(costs[i], Data.reviveCost);
            Assert.Equal(i + 1f, Data.currentNumberOfRevives);
            Assert.Equal(3000, Data.GetMoney());
            Assert.Equal(player.maxHealth, player.health);
            Assert.Equal(7f, gc.PlayerHorizontalSpeed);
            Assert.False(gc.isDeathMenu);
        }
    }

    [Fact]
    public void CountdownReadsZeroZeroColonSecondsAndStopsAtZero()
    {
        GameController gc = InGame();
        // While the timer is positive, each call shows its whole seconds as 00:SS and takes 0.02
        // off it: 12.5 shows 00:12 and becomes 12.48, 9.99 shows 00:09. At 0 or below, the text is
        // 00:00 and the timer is left as it is.
        float[] timers = { 12.5f, 10f, 9.99f, 0.5f, 0f, -0.5f };
        string[] texts = { "00:12", "00:10", "00:09", "00:00", "00:00", "00:00" };
        float[] after = { 12.48f, 9.98f, 9.97f, 0.48f, 0f, -0.5f };
        for (int i = 0; i < timers.Length; i++)
        {
            gc.rockChoosingTimer = timers[i];
            gc.RockChoosing();
            Assert.Equal(texts[i], DeathMenu.instance.displayText);
            Assert.Equal(after[i], gc.rockChoosingTimer, 4);
        }
    }

    // ---- GameDirector ----

    [Fact]
    public void RandomEnemyComesOnlyFromTheAllowedTypes()
    {
        var wave = new GameDirector.Wave();
        bool[] barriers = { false, true, false, true };
        bool[] helicopters = { false, false, true, true };
        // Types 0 and 1 are allowed in every case; barriers add type 2 and helicopters add type 3.
        int[][] expected = { new[] { 0, 1 }, new[] { 0, 1, 2 }, new[] { 0, 1, 3 }, new[] { 0, 1, 2, 3 } };
        for (int c = 0; c < 4; c++)
        {
            wave.allowBarriers = barriers[c];
            wave.allowHelicopters = helicopters[c];
            // 300 draws make it very likely that every allowed type appears at least once.
            // Distinct and OrderBy turn the draws into the sorted set that is compared.
            int[] seen = Enumerable.Range(0, 300).Select(_ => wave.GetRandomEnemy()).Distinct().OrderBy(x => x).ToArray();
            Assert.Equal(expected[c], seen);
        }
    }

    /// <summary>The director opens its next wave on the next frame.</summary>
    static void NextWave(GameDirector director, int difficulty, int stage)
    {
        // The director is enabled for exactly one frame and then disabled again, so later frames
        // in a test cannot advance it past the wave under test.
        director.enabled = true;
        director.difficulty = difficulty;
        director.stage = stage;
        // The counters are reset so that the values asserted afterwards come only from the wave
        // opened on this frame.
        director.subwaves = 0;
        director.currentState = -1;
        director.timer = -1f;
        Host.Frames(1);
        director.enabled = false;
    }

    [Fact]
    public void EachWaveStageAddsWholeEnemiesAndShortensBothDelaysByTheirStep()
    {
        InGame();
        GameDirector director = GameDirector.instance;
        GameDirector.Wave wave = director.waves[0];
        wave.minEnemiesInWave = 3;
        wave.maxEnemiesInWave = 10;
        wave.minInWaveDelay = 1f;
        wave.maxInWaveDelay = 2f;
        wave.minBetweenDelay = 2f;
        wave.maxBetweenDelay = 4f;
        wave.stages = 4;

        // stage 2: 3 + 2 * ((10 - 3) / 4 = 1), 2 - 2 * 0.25, 4 - 2 * 0.5
        NextWave(director, 0, 1);
        // Stage 1 was passed in, so the wave that opens is stage 2.
        Assert.Equal(2, director.stage);
        Assert.Equal(5, director.subwaves);
        Assert.Equal(1.5f, director.currentInDelay, 4);
        Assert.Equal(3f, director.currentBetweenDelay, 4);

        // stage 4, the last: the delays reach their minimum
        NextWave(director, 0, 3);
        // 3 + 4 × 1 = 7 enemies; the delays are 2 − 4 × 0.25 = 1 and 4 − 4 × 0.5 = 2.
        Assert.Equal(7, director.subwaves);
        Assert.Equal(1f, director.currentInDelay, 4);
        Assert.Equal(2f, director.currentBetweenDelay, 4);
        // Reaching the last stage does not raise the difficulty by itself; the next test shows the
        // wave after it does.
        Assert.Equal(0, director.difficulty);
    }

    [Fact]
    public void DifficultyRisesAfterTheLastStageAndStopsAtTheLastWave()
    {
        InGame();
        GameDirector director = GameDirector.instance;
        director.hyperChaseStartLevel = 99;
        int last = director.waves.Length - 1;

        // the new difficulty opens at its stage 0: its least enemies and longest delays
        NextWave(director, 0, director.waves[0].stages);
        Assert.Equal(1, director.difficulty);
        Assert.Equal(0, director.stage);
        Assert.Equal(director.waves[1].minEnemiesInWave, director.subwaves);
        Assert.Equal(director.waves[1].maxInWaveDelay, director.currentInDelay, 4);
        Assert.Equal(director.waves[1].maxBetweenDelay, director.currentBetweenDelay, 4);
        // At the last difficulty, finishing its last stage leaves the difficulty where it is.
        NextWave(director, last, director.waves[last].stages);
        Assert.Equal(last, director.difficulty);
    }

    [Fact]
    public void SpawnersKeepTheirScheduleInGameTimeSoAPauseSpawnsNothing()
    {
        InGame();
        // Both spawners are started before the pause, so each has a schedule running when time
        // stops.
        FlyingEnemiesController.instance.Spawn(0);
        MineSpawner.instance.Spawn(0);
        Run("click Pause", "frames 20");
        Assert.Equal(0f, Time.timeScale);
        int birds = Live<FlyingEnemy>().Count, mines = Live<MineController>().Count;
        // 300 paused frames must add no birds and no mines.
        Host.Frames(300);
        Assert.Equal(birds, Live<FlyingEnemy>().Count);
        Assert.Equal(mines, Live<MineController>().Count);
    }

    // ---- TurretController ----

    [Fact]
    public void TurretLobsTowardAHeroAtOrBelowItsHeight()
    {
        InGame();
        Vector3 hero = PlayerController.instance.transform.position;
        // A height of 0 puts the turret level with the hero; 2 puts it above. The hero sits 6
        // units to the left, so in both cases the speed must be finite and negative.
        foreach (float above in new[] { 0f, 2f })
        {
            TurretController turret = Object.Instantiate(GroundEnemyControllers.instance.groundHeavyEnemies[0],
                hero + new Vector3(6f, above, 0f), Quaternion.identity).GetComponent<TurretController>();
            Host.Frames(2);
            Assert.True(float.IsFinite(turret.projectileHorizontalSpeed));
            Assert.True(turret.projectileHorizontalSpeed < 0f);
            // Destroyed so that the second pass has only its own turret.
            Object.Destroy(turret.gameObject);
        }
    }

    // ---- HyperChase ----

    [Fact]
    public void EachChasePaysTheBaseAwardPlusOneStepPerEarlierChase()
    {
        InGame();
        HyperChase chase = HyperChase.instance;
        // The base of 500 plus 100 for each earlier chase.
        float[] awards = { 500f, 600f, 700f };
        for (int i = 0; i < 3; i++)
        {
            // Each start sets the chase to stage 1 and raises the director's hyperChaseCount by
            // one.
            chase.StartHyperChase();
            Assert.Equal(awards[i], chase.award);
            Assert.Equal(1, chase.stage);
            Assert.Equal(i + 1, GameDirector.instance.hyperChaseCount);
        }
        // 4 * 0.9 once a chase has been
        Assert.Equal(3.6f, chase.QTEmaxTime, 4);
    }

    [Fact]
    public void MoonLoopPassesTheAnchorAtZeroAndTurnsFurtherAfterIt()
    {
        InGame();
        HyperChase chase = HyperChase.instance;
        Vector3 anchor = chase.moonSceneLoopAnchor.transform.position;

        // (1, 0) turned by -90 degrees at t = -1, by -95 degrees at t = 1
        Vector3 before = chase.GetSantaPositionInMoonScene(-1f) - anchor;
        Vector3 zero = chase.GetSantaPositionInMoonScene(0f) - anchor;
        Vector3 after = chase.GetSantaPositionInMoonScene(1f) - anchor;
        Assert.Equal(0f, before.x, 4);
        Assert.Equal(-1f, before.y, 4);
        Assert.Equal(0f, zero.magnitude, 4);
        // (1, 0) turned by −95° is (cos −95°, sin −95°) = (−0.08716, −0.99619). At t = −1, the
        // −90° turn gives (0, −1), and at t = 0 the position is the anchor itself.
        Assert.Equal(-0.08716f, after.x, 4);
        Assert.Equal(-0.99619f, after.y, 4);
    }

    // ---- DeathMenu ----

    [Fact]
    public void DeathMenuOffersCoinsWhenAffordableForUpToFourRevivesTheAdUntilUsedElseRetry()
    {
        InGame();
        DeathMenu menu = DeathMenu.instance;
        // reviveCost 2000
        (int money, float revives, bool ad, string shown)[] cases =
        {
            (2000, 0f, true, "Countdown Revive ReviveAd Faster"),
            (1999, 0f, true, "Countdown ReviveAd Faster"),
            (2000, 4f, false, "Countdown Revive Faster"),
            (1999, 4f, false, "Retry"),
            (9999, 5f, false, "Retry"),
        };
        foreach (var c in cases)
        {
            Data.SetMoney(c.money);
            Data.currentNumberOfRevives = c.revives;
            menu.isAdsReviveOn = c.ad;
            menu.displayText = "00:10";
            menu.MenuOn();
            // Joins the names of the active revive and retry objects, in list order, for
            // comparison with the expected string.
            Assert.Equal(c.shown, string.Join(" ", menu.revive.Concat(menu.retry).Where(g => g.activeSelf).Select(g => g.name)));
            Assert.Equal(c.shown == "Retry" ? "00:00" : "00:10", menu.displayText);
            // Closed between cases so that each MenuOn starts from a closed menu.
            menu.MenuOff();
        }
    }

    // ---- PlayerController ----

    [Fact]
    public void OwnShotsDoNoHarmAnyOtherHitCostsHealthAndTheTripleShot()
    {
        InGame();
        PlayerController player = PlayerController.instance;
        int health = player.health;
        player.isPowerUpShooting = true;

        // Damage from the player's own object is ignored: health and the triple shot both stay.
        player.Damage(2, player.gameObject);
        Assert.Equal(health, player.health);
        Assert.True(player.isPowerUpShooting);

        // Any other source costs the full 2 health and ends the power-up shooting.
        player.Damage(2, new GameObject("Soldier"));
        Assert.Equal(health - 2, player.health);
        Assert.False(player.isPowerUpShooting);
    }

    [Fact]
    public void ShieldOnUsesOneShieldOnlyWhenOneIsLeftAndNoneIsUp()
    {
        InGame();
        PlayerController player = PlayerController.instance;
        // In this scene the shield is the player's child at index 2.
        GameObject shield = player.transform.GetChild(2).gameObject;
        Assert.Equal(1, player.shieldCurrentNumber);
        Assert.False(shield.activeSelf);

        // With one shield in stock and none up, ShieldOn uses it and shows the shield.
        player.ShieldOn();
        Assert.Equal(0, player.shieldCurrentNumber);
        Assert.True(shield.activeSelf);

        // already up: nothing used
        player.shieldCurrentNumber = 2;
        player.ShieldOn();
        Assert.Equal(2, player.shieldCurrentNumber);

        // none left: stays down
        shield.SetActive(false);
        player.shieldCurrentNumber = 0;
        player.ShieldOn();
        Assert.False(shield.activeSelf);
        Assert.Equal(0, player.shieldCurrentNumber);
    }

    [Fact]
    public void PausedMidLaneChangeSantaHoldsStillAndArrivesAfterTheResume()
    {
        GameController gc = InGame();
        PlayerController player = PlayerController.instance;
        int stage = gc.stage;
        // The lane change starts with the key press, then the game is paused right away.
        Run("key V 1", "click Pause", "frames 5");
        Assert.Equal(0f, Time.timeScale);
        float y = player.transform.position.y;
        Run("frames 50");
        // Over 50 paused frames Santa's height does not move, and the transition is still in
        // progress.
        Assert.Equal(y, player.transform.position.y);
        Assert.True(player.transitionSequence);

        Run("click Pause");
        // Bounded at 500 frames, so a transition that never ends fails the assertion instead of
        // hanging the run.
        for (int i = 0; i < 500 && player.transitionSequence; i++)
            Host.Frames(1);
        Assert.False(player.transitionSequence);
        Assert.Equal(player.middleY, player.transform.position.y);
        Assert.NotEqual(stage, gc.stage);
    }

    // ---- ShieldController ----

    [Fact]
    public void HitsBetweenTheSpreadsRotationsShrinkTheRingAndLosingTheLastElfOtherwiseDropsTheShield()
    {
        InGame();
        // Sets the ShieldHP level to 1 before the shield goes up; the wait below then expects 4
        // elves.
        Data.upgradeInfo.upgrades.Find(u => u.key == "ShieldHP").currentLevel = 1;
        PlayerController.instance.ShieldOn();
        ShieldController shield = ShieldController.instance;
        // Waits up to 500 frames for all 4 elves to be present and the shield to be unlocked.
        for (int i = 0; i < 500 && (shield.currentNumberOfElves < 4 || shield.isLocked); i++)
            Host.Frames(1);
        Host.Frames(1);
        Assert.Equal(4, shield.currentNumberOfElves);

        // each hit lands as soon as the spread lets it, the last one in the middle of a spread
        string log = Logged(() =>
        {
            for (int hit = 0; hit < 3; hit++)
            {
                // Each hit waits until canDeleteElf allows it. Logged captures the output so that
                // any exception shows up in the assertion below.
                for (int i = 0; i < 500 && !shield.canDeleteElf; i++)
                    Host.Frames(1);
                shield.DeleteElf();
            }
            Host.Frames(300);
        });
        Assert.DoesNotContain("Exception", log);
        // 4 elves − 3 hits = 1 left, and the shield is still up.
        Assert.Equal(1, shield.currentNumberOfElves);
        Assert.True(shield.gameObject.activeSelf);

        // the last elf goes out of the view and is gone: the empty shield goes down
        Object.Destroy(shield.elves[0].gameObject);
        Host.Frames(100);
        Assert.False(shield.gameObject.activeSelf);
    }

    // ---- Score ----

    [Fact]
    public void ShownScoreCountsUpFromZeroInStepsToTheScore()
    {
        GameController gc = InGame();
        Score score = Named("Score").GetComponent<Score>();
        // as the Score starts with no step of its own
        score.scoreStep = 0;
        // Start is called again after the step is cleared, so that it starts from the cleared
        // step.
        score.Start();
        gc.AddScore(100f);
        Host.Frames(1);
        // One frame moves the shown score from 0 to 25; 200 more frames bring it level with the
        // whole-number score.
        Assert.Equal(25, score.currentScore);
        Host.Frames(200);
        Assert.Equal((int)gc.score, score.currentScore);
    }
}
