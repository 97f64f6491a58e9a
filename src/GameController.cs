/*
 * Runs one play session as a singleton state machine. Each FixedUpdate rebuilds score from a
 * banked part and two per-stage parts. When isWorking is set, it then runs one phase: intro
 * countdown, outro countdown, death-menu countdown, or normal play, where distance score, best
 * score, speed and the story-mode timer advance. Start reads the level type, best score and stage
 * score cap from DataWrapper. Other scripts drive it through Lose, Revive, AdsSkipped,
 * PlayerTakedDamage, AddScore and StageControl, and StageControl moves the player's vertical band
 * through SetBounds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
    /// <summary>
    /// Only the first Awake assigns this; a later GameController leaves it pointing at the first
    /// one.
    /// </summary>
    public static GameController instance;

    [Header("Game Controller controls")]
    public bool isWorking = true;
    public bool isIntro = true;
    public bool isPlayerControls = true;
    public bool isPlayerMove = true;
    public bool isSpeedControl = true;
    public bool isCameraControl = true;
    public bool isShooting = true;
    public bool isDeathMenu;
    public bool isOutro;
    [Header("Intro")]
    public float introTime = 2f;
    /// <summary>
    /// Counts up from zero toward introTime in Intro.
    /// </summary>
    private float introTimer;
    [Header("Death")]
    public float rockChoosingTime = 5f;
    /// <summary>
    /// Seconds left on the death menu: set to rockChoosingTime by Lose, counted down in
    /// RockChoosing, zeroed by AdsSkipped.
    /// </summary>
    public float rockChoosingTimer;
    [Header("Outro")]
    public float outroTime = 2f;
    /// <summary>
    /// Set to outroTime by EndLevel, then counted down in Outro before the scene change.
    /// </summary>
    public float outroTimer;

    [Header("Level")]
    public bool isEndless = true;
    [Header("End level")]
    public float endLevelCondition;
    public float endLevelTimer;


    [Header("Bounds")]
    public float additionalHeight = 12f;
    public float backgroundStageHeight = 7f;
    public float lowerBoundY;
    public float upperBoundY;
    [Header("Stage transitions")]
    public float stageFixedDist = 300f;
    public float stageRandomDist = 150f;
    public int stageTransitionNumber = 3;

    public int stage = 1;
    [HideInInspector] public int stageTransitionsLeft = 3;

    [Header("Stage info")]
    [HideInInspector] public bool hasInitStage;
    [HideInInspector] public float currentStageDist;
    [HideInInspector] public float stageDistLeft;

    [Header("Santa speed settings")]
    public SpeedGroup[] speedGroups;
    public float PlayerHorizontalSpeed;

    public float PlayerStartHorizontalSpeed = 5f;
    public float PlayerMaxHorizontalSpeed = 18f;
    public float PlayerAccelerationPerSecond = 1f;
    public float PlayerSpeedDamageMultiplier = 0.6f;
    public float PlayerVerticalSpeed = 4f;

    [Header("Player score")]
    public float bestScore;
    public float score = 0;
    /// <summary>
    /// Holds score earned while HyperChase stage is above zero, plus both stage scores once they
    /// are both full.
    /// </summary>
    float fixedScore;
    public float stageOneScore;
    public float stageTwoScore;
    public float maxStageScore;
    public float scoreMultiplier = 1f;
    public float scorePerDistance = 0.01f;

    [System.Serializable]
    public class SpeedGroup {
        public float PlayerStartHorizontalSpeed = 5f;
        public float PlayerMaxHorizontalSpeed = 18f;
        public float PlayerAccelerationPerSecond = 1f;
    }

    void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

    void Start() {
        // During the intro, shooting and controls stay off until Intro finishes and clears
        // isIntro.
        if (isIntro) {
            isShooting = false;
            isPlayerControls = false;
        }

        if (DataWrapper.Instance.StoryContainer.lastLevel == "Endless") {
            isEndless = true;
            bestScore = DataWrapper.Instance.StatContainer.statInfo.GetValue("EndlessBestScore");
        } else {
            isEndless = false;
            endLevelCondition = DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(DataWrapper.Instance.StoryContainer.lastLevel).endLevelCondition;
            bestScore = DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(DataWrapper.Instance.StoryContainer.lastLevel).bestScore;
        }

        DataContainer dataContainer = DataWrapper.Instance.DataContainer;
        // The per-stage cap grows geometrically: base 100, multiplier 2 and 3 stages give 100 *
        // 2^3 = 800.
        maxStageScore = dataContainer.baseStageScore * Mathf.Pow(dataContainer.stageScoreMultiplier, dataContainer.currentNumberOfStages);
    }

    /// <summary>
    /// Endless mode stores a new record in the stat container and reads it back. Story mode only
    /// raises the local value, and EndLevel writes the level's best score.
    /// </summary>
    void BestScoreUpdate() {
        if (isEndless) {
            if (score > DataWrapper.Instance.StatContainer.statInfo.GetValue("EndlessBestScore")) {
                DataWrapper.Instance.StatContainer.statInfo.SetValue("EndlessBestScore", score);
            }
            bestScore = DataWrapper.Instance.StatContainer.statInfo.GetValue("EndlessBestScore");
        } else if (score > bestScore) {
            bestScore = score;
        }
    }

	void FixedUpdate () {
        // Recomputed before the phase checks, so score stays current during intro, death menu and
        // outro as well.
        score = fixedScore + stageOneScore + stageTwoScore;

        if (isWorking) {
            if (isIntro) {
                Intro();
            } else if (isOutro) {
                Outro();
            }
            else if (isDeathMenu) {
                RockChoosing();
            } else {
                CalculateScorePerDistance();
                BestScoreUpdate();
                if (isSpeedControl) {
                    SpeedControl();
                }
                EndLevelCondition();
            }
        }
    }

    void SpeedControl() {
        // The group is read again on every step, so a change of difficulty takes effect at once.
        int currGroup = GameDirector.instance.difficulty;
        PlayerStartHorizontalSpeed = speedGroups[currGroup].PlayerStartHorizontalSpeed;
        PlayerMaxHorizontalSpeed = speedGroups[currGroup].PlayerMaxHorizontalSpeed;
        PlayerAccelerationPerSecond = speedGroups[currGroup].PlayerAccelerationPerSecond;

        // Acceleration is added and then clamped. For example, 17.99 + 1 * 0.02 = 18.01 becomes
        // 18. If a new group has a lower max, the speed drops to it here.
        if (PlayerHorizontalSpeed < PlayerMaxHorizontalSpeed) {
            PlayerHorizontalSpeed += PlayerAccelerationPerSecond * Time.fixedDeltaTime;
        }

        if (PlayerHorizontalSpeed > PlayerMaxHorizontalSpeed) {
            PlayerHorizontalSpeed = PlayerMaxHorizontalSpeed;
        }
    }

    void Intro() {
        if (introTimer < introTime) {
            introTimer += Time.fixedDeltaTime;
            return;
        }

        // These steps run once, because isIntro is cleared at the end and FixedUpdate stops
        // calling Intro.
        PlayerController.instance.gameObject.GetComponent<CompositeCollider2D>().GenerateGeometry();
        StripesController.instance.StripesOff();
        // Stage 0 puts the band one backgroundStageHeight below stage 1. With lowerBound at y 0,
        // additionalHeight 12 and height 7, stage 0 spans 5..12, stage 1 spans 12..19 and stage 2
        // spans 19..26.
        stage = 0;
        SetBounds();
        PlayerController.instance.StageTransition();
        isIntro = false;
    }

    void Outro() {
        // Once the timer reaches zero, the newspaper scene is loaded on every later step while
        // this phase lasts.
        if (outroTimer > 0) {
            outroTimer -= Time.fixedDeltaTime;
        } else SceneController.LoadLevel("5. Newspaper");
    }

    void CalculateScorePerDistance() {
        if (HyperChase.instance != null && HyperChase.instance.stage == 0) {
            // For example, speed 10, 0.01 per distance and a 0.02 s step add 0.002 per
            // FixedUpdate.
            AddScore(PlayerHorizontalSpeed * scorePerDistance * Time.fixedDeltaTime);
        }
    }

    void SetBounds() {
        GameObject upperBound = LevelConstructor.instance.upperBound;
        GameObject lowerBound = LevelConstructor.instance.lowerBound;

        lowerBoundY = lowerBound.transform.position.y 
            + additionalHeight 
            + backgroundStageHeight * (stage - 1);

        print(lowerBoundY);

        upperBoundY = lowerBoundY + backgroundStageHeight;
        hasInitStage = true;
    }

    void EndLevelCondition() {
        if (!isEndless && HyperChase.instance.stage == 0) {
            // Inside FixedUpdate, Unity returns the fixed step for Time.deltaTime, so this counts
            // the same seconds as the other timers.
            endLevelTimer += Time.deltaTime;

            if (endLevelTimer >= endLevelCondition) {
                EndLevel();
            }
        }
    }

    void EndLevel() {
        // The guard makes the ending run once, even though EndLevelCondition keeps firing while
        // the timer is past the limit.
        if (!isOutro) {
            PlayerController.instance.health = 999;
            HyperChase.instance.isEnding = true;
            // A nonzero HyperChase stage also stops distance scoring and this timer, and makes
            // AddScore bank straight into fixedScore.
            HyperChase.instance.stage = 1;
            isShooting = false;
            isCameraControl = false;
            isPlayerControls = false;
            outroTimer = outroTime;
            isOutro = true;

            // The level's last score is always written; its best score only changes when beaten;
            // the whole score is then turned into money.
            DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(DataWrapper.Instance.StoryContainer.lastLevel).lastScore = score;
            if (score > DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(DataWrapper.Instance.StoryContainer.lastLevel).bestScore) {
                DataWrapper.Instance.StoryContainer.storyModeInfo.GetInfo(DataWrapper.Instance.StoryContainer.lastLevel).bestScore = score;
            }

            DataWrapper.Instance.DataContainer.ScoreToMoney(score);
        }
    }

    public void PlayerTakedDamage() {
        // For example, 10 * 0.6 = 6 stays, while 8 * 0.6 = 4.8 is raised to a start speed of 5.
        PlayerHorizontalSpeed *= PlayerSpeedDamageMultiplier;
        if (PlayerHorizontalSpeed < PlayerStartHorizontalSpeed) {
            PlayerHorizontalSpeed = PlayerStartHorizontalSpeed;
        }
    }

    public void AdsSkipped() {
        // A zero timer makes RockChoosing show 00:00 and stop counting.
        rockChoosingTimer = 0;
    }

    public void RockChoosing() {
        // Shows whole seconds as 00:SS, with a zero pad below ten, so 7.4 gives "00:07". The timer
        // can step slightly below zero, which the last branch shows as 00:00.
        if (rockChoosingTimer >= 10) {
            DeathMenu.instance.displayText = "00:" + Mathf.FloorToInt(rockChoosingTimer).ToString();
        } else if (rockChoosingTimer > 0) {
            DeathMenu.instance.displayText = "00:0" + Mathf.FloorToInt(rockChoosingTimer).ToString();
        } else {
            DeathMenu.instance.displayText = "00:00";
        }
        if (rockChoosingTimer > 0) {
            rockChoosingTimer -= Time.fixedDeltaTime;
        }
    }

    public void Revive(bool ads = false) {
        PlayerController.instance.health = PlayerController.instance.maxHealth;

        if (!ads) {
            // Skipped when the revive was paid for by an ad; the cost is truncated to int.
            DataWrapper.Instance.DataContainer.TakeMoney((int)DataWrapper.Instance.DataContainer.reviveCost);
        }

        DataWrapper.Instance.DataContainer.currentNumberOfRevives += 1;
        // The cost grows with each revive: base 50 and multiplier 2 give 100 after the first
        // revive and 200 after the second.
        DataWrapper.Instance.DataContainer.reviveCost = DataWrapper.Instance.DataContainer.baseReviveCost * Mathf.Pow(DataWrapper.Instance.DataContainer.reviveMultiplier, DataWrapper.Instance.DataContainer.currentNumberOfRevives);

        isDeathMenu = false;

        BombController.instance.Explode();
        DeathMenu.instance.MenuOff();
        isShooting = true;
        isPlayerControls = true;
        // Speed restarts from the current difficulty group, since Lose set it to zero.
        PlayerHorizontalSpeed = speedGroups[GameDirector.instance.difficulty].PlayerStartHorizontalSpeed;
    }

    public void Lose() {
        // The guard keeps repeated calls from restarting the countdown or saving the score again.
        if (!isDeathMenu) {
            if (isEndless) {
                DataWrapper.Instance.StatContainer.statInfo.SetValue("EndlessLastScore", score);
            }
            DeathMenu.instance.MenuOn();
            rockChoosingTimer = rockChoosingTime;
            isDeathMenu = true;
            isShooting = false;
            isPlayerControls = false;
            PlayerHorizontalSpeed = 0f;
        }
    }

    public void AddScore(float amount) {
        if (HyperChase.instance.stage > 0) {
            fixedScore += amount;
        } else if (stageOneScore == maxStageScore && stageTwoScore == maxStageScore) {
            DataWrapper.Instance.DataContainer.currentNumberOfStages += 1;
            maxStageScore = DataWrapper.Instance.DataContainer.baseStageScore * Mathf.Pow(DataWrapper.Instance.DataContainer.stageScoreMultiplier, DataWrapper.Instance.DataContainer.currentNumberOfStages);
            fixedScore += stageOneScore;
            fixedScore += stageTwoScore;
            score = fixedScore;
            stageOneScore = 0f;
            stageTwoScore = 0f;
        } else {
            // Only the current stage's counter grows, clamped to the cap. The clamp sets it
            // exactly to maxStageScore, which the equality test above relies on; stage 0 adds
            // nothing.
            if (stage == 1 && stageOneScore < maxStageScore) {
                stageOneScore += amount;
                if (stageOneScore > maxStageScore) {
                    stageOneScore = maxStageScore;
                }
            }
            if (stage == 2 && stageTwoScore < maxStageScore) {
                stageTwoScore += amount;
                if (stageTwoScore > maxStageScore) {
                    stageTwoScore = maxStageScore;
                }
            }
        }
    }

    public void StageControl() {
        // Stages 0 and 1 both lead to 2, and 2 leads back to 1, so play alternates between two
        // bands after the intro.
        if (stage == 1 || stage == 0) {
            // как с нуля переходим на 2 стейдж
            stage = 2;
        } else {
            stage = 1;
        }

        SetBounds();
    }
}
