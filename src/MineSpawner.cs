/*
 * Spawns waves of mine enemies over time and reports when a wave is over. Spawn starts a coroutine
 * that creates one mine every spawnDelay seconds, configured from the DifficultyGroup chosen by
 * the difficulty index, and each mine is kept in a list. Update counts the mines still alive and
 * sets isDone once the coroutine has finished, waiting for every spawned mine to be destroyed when
 * GameDirector asks for a clear screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MineSpawner : MonoBehaviour
{
    /// <summary>
    /// The first spawner to wake is kept; later ones leave it unchanged.
    /// </summary>
    public static MineSpawner instance;

    [Header("Prefabs")]
    public GameObject[] mines;

    [Header("Spawn settings")]
    public float minDistanceX;
    public float maxDistanceX;

    [Header("Mine stats")]
    public float amplitude;

    [Header("Difficulty groups")]
    public DifficultyGroup[] difficultyGroups;

    [Header("Spawn state")]
    public bool isDone;
    private bool isFinished;

    private List<GameObject> enemies;
    private int currentNumberOfEnemies;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        enemies = new List<GameObject>();
    }

    private void OnDisable()
    {
        // Stopping the coroutine would leave isFinished false, so both flags are forced true and
        // the wave does not stay unfinished.
        StopAllCoroutines();

        isFinished = true;
        isDone = true;
    }

    void Update()
    {
        // Destroyed Unity objects compare equal to null, so only live mines are counted; the list
        // itself is only emptied when a wave ends.
        currentNumberOfEnemies = 0;
        foreach(GameObject enemy in enemies)
        {
            if(enemy != null)
            {
                currentNumberOfEnemies++;
            }
        }

        // With a clear screen required, the wave ends only after the last spawned mine is gone;
        // otherwise it ends as soon as spawning stops, even with mines still present.
        if (GameDirector.instance.needClearScreen)
        {
            if(isFinished && currentNumberOfEnemies == 0)
            {
                isDone = true;
                enemies.Clear();
            }
        }
        else
        {
            if(isFinished)
            {
                isDone = true;
                enemies.Clear();
            }
        }
    }

    public void Spawn(int difficulty)
    {
        StartCoroutine(SpawnIt(difficulty));
    }

    private IEnumerator SpawnIt(int difficulty)
    {
        isDone = false;
        isFinished = false;
        
        int currentGroup = difficulty;

        // Integer Random.Range excludes the max, and the loop runs while number >= 0, so number +
        // 1 mines spawn: minNumber 3 and maxNumber 6 give 4 to 6 mines.
        int number = Random.Range(difficultyGroups[currentGroup].minNumber, difficultyGroups[currentGroup].maxNumber);

        float timer = 0f;
        while (number >= 0)
        {
            // Frame time accumulates and resets after each spawn, so at most one mine appears per
            // frame, each more than spawnDelay seconds after the previous one.
            timer += Time.deltaTime;
            if(timer > difficultyGroups[currentGroup].spawnDelay)
            {
                SpawnMine(difficulty);
                
                timer = 0f;
                number--;
            }

            yield return null;
        }

        isFinished = true;
    }

    public void SpawnMine(int difficulty)
    {
        float minRange = GameController.instance.lowerBoundY;
        float maxRange = GameController.instance.upperBoundY;

        // The two-argument constructor leaves z at 0.
        Vector3 spawnVector = new Vector3(
            Random.Range(minDistanceX, maxDistanceX),
            Random.Range(minRange, maxRange));

        int currentHealth = difficultyGroups[difficulty].mineHealth;

        int currentDamage = difficultyGroups[difficulty].mineDamage;

        float currentFrequency = difficultyGroups[difficulty].mineFrequency;

        float speed = difficultyGroups[difficulty].mineHorizontalSpeed;

        // The integer max is exclusive, so the index runs from 0 to Length - 1 and any prefab can
        // be picked.
        int mineNum = Random.Range(0, mines.Length);
        GameObject mine = Instantiate(mines[mineNum], spawnVector, Quaternion.identity);
        enemies.Add(mine);

        MineController mineController = mine.GetComponent<MineController>();
        mineController.posY = spawnVector.y;

        mineController.health = currentHealth;
        mineController.explosionDamage = currentDamage;
        mineController.frequence = currentFrequency;
        // Unlike the other stats, amplitude is shared by all difficulty groups.
        mineController.amplitude = amplitude;
        mineController.horizontalSpeed = speed;
        mineController.awardForKilling = difficultyGroups[difficulty].mineAward;
        mineController.chargeSpeed = difficultyGroups[difficulty].chargeSpeed;

        // With chargeChance 0.25 about one mine in four charges; 0 means none do.
        float randomNum = Random.Range(0f, 1f);
        if(randomNum < difficultyGroups[difficulty].chargeChance)
        {
            mineController.isCharging = true;
        }
    }

    [System.Serializable]
    public class DifficultyGroup
    {
        public string name;

        [Header("Spawn settings")]
        public int minNumber;
        public int maxNumber;
        public float spawnDelay;

        [Header("Stats")]
        public int mineDamage;

        public int mineHealth;

        public float mineFrequency;

        public float mineHorizontalSpeed;

        public float mineAward;

        [Header("Charge settings")]
        public float chargeChance;
        public float chargeSpeed;
    }
}
