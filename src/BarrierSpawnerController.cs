/*
 * Spawns one barrier at a time. Spawn picks a random prefab, places it at a random x between
 * minDistanceX and maxDistanceX and a random y between GameController's lower and upper bounds,
 * then copies the chosen DifficultyGroup's stats onto its BarrierController and calls GiveStats.
 * Update raises isDone once that barrier has been destroyed.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BarrierSpawnerController : MonoBehaviour
{
    public static BarrierSpawnerController instance;
    [Header("Prefabs")]
    public GameObject[] barriers;

    [Header("Spawn settings")]
    public float minDistanceX;
    public float maxDistanceX;

    [Header("Difficulty groups")]
    public DifficultyGroup[] difficultyGroups;

    [Header("Spawner State")]
    public bool isDone;
    GameObject barrier;

    private void Awake()
    {
        // Only the first spawner registers; a later one leaves instance pointing at the first.
        if (instance == null)
        {
            instance = this;
        }
    }

    void Update()
    {
        // The field is also null before any Spawn, so isDone turns true on the very first Update.
        if (barrier == null)
        {
            // Destroyed Unity objects compare equal to null, so this flips once the current
            // barrier is gone.
            isDone = true;
        }
    }

    /// <summary>
    /// The difficulty must be a valid index into difficultyGroups.
    /// </summary>
    public void Spawn(int difficulty)
    {
        // Cleared at once, so isDone stays false from this call until the new barrier is gone.
        isDone = false;
        float lowerBoundY = GameController.instance.lowerBoundY;
        float upperBoundY = GameController.instance.upperBoundY;
        Vector3 spawnPos = new Vector3(Random.Range(minDistanceX, maxDistanceX), Random.Range(lowerBoundY, upperBoundY));
        // The int overload excludes its upper bound, giving 0 to Length - 1; barriers must hold at
        // least one prefab.
        int randomBarrier = Random.Range(0, barriers.Length);
        barrier = Instantiate(barriers[randomBarrier], spawnPos, Quaternion.identity);
        // Each barrier prefab must carry a BarrierController.
        BarrierController barrierController = barrier.GetComponent<BarrierController>();
        barrierController.health = difficultyGroups[difficulty].health;
        barrierController.laserDamage = difficultyGroups[difficulty].laserDamage;
        barrierController.amplitude = difficultyGroups[difficulty].amplitude;
        barrierController.frequence = difficultyGroups[difficulty].frequence;
        barrierController.horizontalSpeed = difficultyGroups[difficulty].horizontalSpeed;
        barrierController.posY = spawnPos.y;
        barrierController.awardForKilling = difficultyGroups[difficulty].award;
        barrierController.GiveStats();
    }

    [Serializable]
    public class DifficultyGroup
    {
        public string name;
        [Header("Stats")]
        public int health;
        public int laserDamage;
        public float award;
        [Header("Movement")]
        public float amplitude;
        public float frequence;
        public float horizontalSpeed;
    }
}
