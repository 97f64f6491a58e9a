/*
 * Spawns one helicopter at a time at a random position and applies stats from the difficulty group
 * chosen by index. SpawnHelicopter clears isDone and keeps a reference to the new object, and
 * Update sets isDone back to true whenever that reference is null. The vertical spawn range comes
 * from GameController's bounds.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class HelicopterSpawnController : MonoBehaviour
{
    public static HelicopterSpawnController instance;
    [Header("Prefabs")]
    public GameObject[] helicopters;

    [Header("Spawn settings")]
    public float minDistanceX;
    public float maxDistanceX;

    [Header("Difficulty groups")]
    public DifficultyGroup[] diffiucltyGroups;

    [Header("Spawner State")]
    public bool isDone;
    GameObject helicopter;

    private void Awake()
    {
        // Only the first instance to wake is stored; later ones leave it unchanged.
        if (instance == null)
        {
            instance = this;
        }
    }

    void Update()
    {
        if(helicopter == null)
        {
            // Unity's null check is also true after the spawned object is destroyed, and before
            // any spawn.
            isDone = true;
        }
    }

    public void SpawnHelicopter(int difficulty)
    {
        isDone = false;
        float lowerBoundY = GameController.instance.lowerBoundY;
        float upperBoundY = GameController.instance.upperBoundY;
        // Z is left at 0.
        Vector3 spawnPos = new Vector3(Random.Range(minDistanceX, maxDistanceX), Random.Range(lowerBoundY, upperBoundY));
        // difficulty must be a valid index into diffiucltyGroups, or this throws.
        int health = diffiucltyGroups[difficulty].health;
        float verticalSpeed = diffiucltyGroups[difficulty].verticalSpeed;
        // The integer overload excludes the maximum, so with 3 prefabs it picks 0, 1 or 2.
        int randomHeli = Random.Range(0, helicopters.Length);
        helicopter = Instantiate(helicopters[randomHeli], spawnPos, Quaternion.identity);
        HelicopterController heliController = helicopter.GetComponent<HelicopterController>();
        heliController.health = health;
        heliController.verticalMoveSpeed = verticalSpeed;
        heliController.awardForKilling = diffiucltyGroups[difficulty].award;
        // Damage is set on the ShootingEnemy found on the prefab's second child.
        helicopter.transform.GetChild(1).GetComponent<ShootingEnemy>().damage = diffiucltyGroups[difficulty].damage;
    }

    [Serializable]
    public class DifficultyGroup
    {
        public string name;
        [Header("Stats")]
        public int health;
        public int damage;
        public float verticalSpeed;
        public float award;
    }
}
