/*
 * Rolls about once a second whether to drop each configured power-up gift, and spawns the ones
 * that succeed. For every PowerUpInfo, Update reads the player's red or blue gift upgrade level
 * from DataWrapper and uses it to choose the spawn chance. SpawnGift places the gift at a random
 * position, registers it with Indicator and sets its power-up type by colour.
 */
using UnityEngine;

public class PowerUpManager : MonoBehaviour
{
    public static PowerUpManager instance;

    [Header("Power Ups")]
    public PowerUpInfo[] powerUps;

    /// <summary>
    /// Starts at 0, so the first Update already goes negative and rolls at once.
    /// </summary>
    private float timer;

    [Header("Spawn settings")]
    public float minSpawnDistance = 20.0f;
    public float maxSpawnDistance = 25.0f;

    [Header("Service")]
    public bool isWorking = true;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    private void SpawnGift(PowerUpInfo info)
    {
        float minRange = GameController.instance.lowerBoundY;
        float maxRange = GameController.instance.upperBoundY;
        float randomHeight = Random.Range(minRange, maxRange);
        float randomPosX = Random.Range(minSpawnDistance, maxSpawnDistance);

        Vector3 spawnPos = new Vector3(randomPosX, randomHeight, 0.0f);
        GameObject gift = Instantiate(info.prefab, spawnPos, Quaternion.identity);

        Indicator.instance.AddGift(gift, info.isRed);

        PowerUp powerup = gift.GetComponent<PowerUp>();
        int type = 0;
        if (info.isRed)
        {
            // The integer max is exclusive: red gifts get type 2 or 3, blue gifts 0 or 1.
            type = Random.Range(2, 4);
        }
        else
        {
            type = Random.Range(0, 2);
        }

        powerup.powerUpType = type;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if(timer < 0)
        {
            foreach(PowerUpInfo info in powerUps)
            {
                int currentLevel = 0;
                if (info.isRed)
                {
                    // The level indexes spawnChance directly, so that array needs an entry for
                    // every level this can return.
                    currentLevel = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel("RedGiftSpawn");
                }
                else
                {
                    currentLevel = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel("BlueGiftSpawn");
                }
                // With spawnChance[2] = 0.3, a level-2 player gets this gift on about 30% of
                // rolls.
                float random = Random.Range(0f, 1f);

                if (random < info.spawnChance[currentLevel])
                {
                    SpawnGift(info);
                }
            }

            // Set rather than added to, so a long frame does not cause extra catch-up rolls.
            timer = 1f;
        }
    }

    [System.Serializable]
    public class PowerUpInfo
    {
        public string name;
        public GameObject prefab;

        [Header("Красные - бомбы, вектора; синие - щиты, сердечки")]
        public bool isRed;

        [Header("Шанс спавна в зависимости от уровня прокачки [0, 5]")]
        public float[] spawnChance;
    }

}
