/*
 * Exercises the save-data classes directly, with no scene. It covers product browsing over a
 * circular list, upgrade prices tied to the current level, stats changed only under known keys,
 * story levels unlocked in list order and score converted to money by a factor. Each unknown key
 * or index looked up here is expected to throw UnityException.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The data rules that progress, the shop and the story rest on, through the real classes.
/// </summary>
public class DataRulesTests : World
{
    static ProductInfo ThreeProducts()
    {
        var info = new ProductInfo();
        foreach (var key in new[] { "0", "1", "2" })
        {
            // Each product gets its own named GameObject as prefab, so index, key and name lookups
            // can be cross-checked.
            info.products.Add(new Product { key = key, price = 100, prefab = new GameObject("Santa" + key) });
        }
        return info;
    }

    [Fact]
    public void ProductInfoWrapsAroundAndUnknownLookupsThrow()
    {
        var info = ThreeProducts();

        // Stepping left from the first product or right from the last wraps to the other end, by
        // key and by index alike.
        Assert.Equal("2", info.GetLeft("0").key);
        Assert.Equal("0", info.GetRight("2").key);
        Assert.Equal("2", info.GetLeft(0).key);
        Assert.Equal("0", info.GetRight(2).key);
        // The object passed is a new one, not an instance of the prefab, so the match can only
        // come from its name carrying Unity's "(Clone)" suffix.
        Assert.Equal(1, info.GetIndexOf(new GameObject("Santa1(Clone)")));
        // -1 stands for nothing bought; once product 2 is bought, its index comes back.
        Assert.Equal(-1, info.CheckIfAnyBought());
        info.products[2].isBought = true;
        Assert.Equal(2, info.CheckIfAnyBought());

        Assert.Throws<UnityException>(() => info.GetProduct("9"));
        Assert.Throws<UnityException>(() => info.GetProduct(3));
        Assert.Throws<UnityException>(() => info.GetLeft("9"));
        Assert.Throws<UnityException>(() => info.GetRight(-1));
        Assert.Throws<UnityException>(() => info.GetIndexOf(new GameObject("Sledge")));
    }

    [Fact]
    public void UpgradePriceIsTheNextLevelsAndZeroAtMaxLevel()
    {
        var info = new UpgradeInfo();
        info.upgrades.Add(new Upgrade { key = "Hearts", prices = new[] { 10, 20, 30 }, currentLevel = 1, maxLevel = 3 });

        // At level 1 the price asked is prices[1], 20, the one for the next level; at maxLevel
        // nothing is left to buy, so 0.
        Assert.Equal(20, info.GetPrice("Hearts"));
        info.upgrades[0].currentLevel = 3;
        Assert.Equal(0, info.GetPrice("Hearts"));
        Assert.Throws<UnityException>(() => info.GetPrice("Wings"));
        Assert.Throws<UnityException>(() => info.GetCurrentLevel("Wings"));
    }

    [Fact]
    public void StatInfoChangesKnownKeysAndThrowsOnUnknownOnes()
    {
        var info = new StatInfo();
        info.stats.Add(new StatKeyValueFloat { key = "EndlessBestScore", value = 5 });

        info.AddValue("EndlessBestScore", 10);
        info.ReduceValue("EndlessBestScore", 3);
        // 5 + 10 - 3 = 12.
        Assert.Equal(12, info.GetValue("EndlessBestScore"));
        Assert.Throws<UnityException>(() => info.SetValue("Missing", 1));
        Assert.Throws<UnityException>(() => info.GetValue("Missing"));
    }

    [Fact]
    public void UnlockNextLevelUnlocksTheFollowingCityAndNothingAfterTheLast()
    {
        var story = new StoryModeInfo { info = new List<StoryLevel>
        {
            new StoryLevel { name = "Boston", unlock = true },
            new StoryLevel { name = "Orlando" },
        } };

        story.UnlockNextLevel("Boston");
        Assert.True(story.info[1].unlock);
        // Orlando is last, so nothing is unlocked and the list stays at two entries.
        story.UnlockNextLevel("Orlando");
        Assert.Equal(2, story.info.Count);
        Assert.Throws<UnityException>(() => story.UnlockNextLevel("Paris"));
        Assert.Throws<UnityException>(() => story.GetInfo("Paris"));
    }

    [Fact]
    public void ScoreToMoneyDoublesBeforeFlooring()
    {
        var data = ScriptableObject.CreateInstance<DataContainer>();
        data.scoreToMoneyKoef = 0.15f;

        // 10 × 0.15 = 1.5 floors to 1 coin. Doubled, 3 is added, making 4; flooring before
        // doubling would add 2 and make 3.
        data.ScoreToMoney(10);
        Assert.Equal(1, data.GetMoney());
        data.doubleMoney = true;
        data.ScoreToMoney(10);
        Assert.Equal(4, data.GetMoney());
    }
}
