/*
 * Lists purchasable upgrades, each with a current level, a cap and a price per level, and finds
 * them by key, throwing a UnityException for an unknown key.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Upgrade
{
    public string key;

    /// <summary>
    /// Indexed by currentLevel, so it needs at least maxLevel entries for every level below the cap
    /// to have a price.
    /// </summary>
    public int[] prices;

    /// <summary>
    /// DataWrapper saves and restores this value by list position.
    /// </summary>
    public int currentLevel;

    public int maxLevel;
}

[System.Serializable]
public class UpgradeInfo
{
    public List<Upgrade> upgrades;

    public UpgradeInfo()
    {
        upgrades = new List<Upgrade>();
    }

    public int Count()
    {
        return upgrades.Count;
    }

    public Upgrade GetUpgradeByKey(string key)
    {
        int index = upgrades.FindIndex(x => x.key == key);

        if(index >= 0)
        {
            return upgrades[index];
        }
        else
        {
            throw new UnityException("Upgrade not found. Key: " + key);
        }
    }

    public int GetCurrentLevel(string key)
    {
        int index = upgrades.FindIndex(x => x.key == key);

        if(index >= 0)
        {
            return upgrades[index].currentLevel;
        }
        else
        {
            throw new UnityException("Upgrade not found. Key: " + key);
        }
    }
    public int GetMaxLevel(string key)
    {
        int index = upgrades.FindIndex(x => x.key == key);

        if(index >= 0)
        {
            return upgrades[index].maxLevel;
        }
        else
        {
            throw new UnityException("Upgrade not found. Key: " + key);
        }
    }

    public int GetPrice(string key)
    {
        int index = upgrades.FindIndex(x => x.key == key);
        if(index >= 0)
        {
            // Example: at level 2 of 5 the price is prices[2], the cost of reaching the next
            // level; once currentLevel reaches maxLevel the price is 0.
            if(upgrades[index].currentLevel < upgrades[index].maxLevel)
            {
                return upgrades[index].prices[upgrades[index].currentLevel];
            }
            else
            {
                return 0;
            }
        }
        else
        {
            throw new UnityException("Product not found. Key: " + key);
        }
    }
}
