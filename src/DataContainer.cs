/*
 * Holds the player's money, shop catalogues, upgrade levels, last equipped item indices and tuning
 * values for revives and stage score in an editable asset; DataWrapper copies its state to and
 * from the save file.
 */
using UnityEngine;

[CreateAssetMenu]
public class DataContainer : ScriptableObject
{
    [Header("Money")]
    [SerializeField] private int money = 0;

    [Header("Shop content")]
    public ProductInfo santas;

    public ProductInfo sledges;

    public ProductInfo sets;

    public UpgradeInfo upgradeInfo;

    [Header("Special")]
    [SerializeField] public bool doubleMoney = false;

    [SerializeField] public float scoreToMoneyKoef;

    public float currentNumberOfRevives = 0f;

    public float currentNumberOfStages = 0f;

    [Header("Last equipped")]
    [SerializeField] public int lastSantaIndex;

    [SerializeField] public int lastSledgeIndex;

    [SerializeField] public int lastSetIndex;

    [SerializeField] public bool setEquipped;

    [Header("Revive")]
    [SerializeField] public float baseReviveCost = 2000f;

    [SerializeField] public float reviveCost = 2000f;

    [SerializeField] public float reviveMultiplier = 2f;

    [Header("Stage score")]
    [SerializeField] public float baseStageScore = 2000f;

    [SerializeField] public float stageScoreMultiplier = 2f;

    public void ScoreToMoney(float score)
    {
        // Example: a score of 1500 with a factor of 0.1 gives 150, which becomes 300 when
        // doubleMoney is set; the float is floored, so 150.9 adds 150.
        float money = score * scoreToMoneyKoef;
        if(doubleMoney)
        {
            money *= 2f;
        }
        AddMoney(Mathf.FloorToInt(money));
    }

    public int GetMoney()
    {
        return money;
    }

    public void AddMoney(int amount)
    {
        money += amount;
    }

    public void TakeMoney(int amount)
    {
        money -= amount;
    }

    public void SetMoney(int amount)
    {
        money = amount;
    }
}
