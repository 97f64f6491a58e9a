/*
 * Exercises DataWrapper's save path. GenerateSaveData builds a SaveData from the live containers,
 * SaveToFile writes it to save.ccd, isSaveValid checks it, and LoadFromSave copies a SaveData back
 * into the containers. The tests sign a save by writing it, then change the copy in memory to see
 * which changes are refused.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// DataWrapper's save rules: the hash covers every field, a save loads by list position, and a
/// changed save loads nothing.
/// </summary>
public class SaveTests : World
{
    static DataWrapper Wrapper { get { return DataWrapper.Instance; } }

    [Fact]
    public void TheHashValidatesTheWrittenSaveAndFailsOnAnyChangedField()
    {
        Game.Boot();
        Wrapper.SaveToFile(Wrapper.GenerateSaveData());
        string json = File.ReadAllText(Path.Combine(saveFolder, "save.ccd"));
        // The save exactly as written must validate.
        Assert.True(Wrapper.isSaveValid(JsonUtility.FromJson<SaveData>(json)));

        // Each change touches one kind of field: money, flags, arrays, an index, stats or levels.
        System.Action<SaveData>[] changes =
        {
            s => s.money++,
            s => s.doubleMoney = true,
            s => s.sledges[2] = true,
            s => s.upgrades[7] = 1,
            s => s.lastSetIndex = 0,
            s => s.stats[1].value = 1,
            s => s.levels[3].unlock = true,
        };
        foreach (var change in changes)
        {
            // Parsed again for every change, so each check differs from the signed save in one
            // field only.
            SaveData save = JsonUtility.FromJson<SaveData>(json);
            change(save);
            Assert.False(Wrapper.isSaveValid(save));
        }
    }

    [Fact]
    public void LoadFromSaveWritesEachArrayByPositionAndAShorterOneLeavesTheRest()
    {
        Game.Boot();
        SaveData save = Wrapper.GenerateSaveData();
        // Arrays shorter than the containers write only their first positions. Index 2 of upgrades
        // is ShieldMaxQuantity, as the assertions below show.
        save.santas = new[] { true, true };
        save.upgrades = new[] { 0, 0, 4 };
        save.stats = new[] { new StatKeyValueFloat { key = "EndlessLastScore", value = 9 } };
        save.levels[2].bestScore = 700;
        // Written before the load, so the save carries a matching signature.
        Wrapper.SaveToFile(save);
        // Set after writing, so these values can only change if the load overwrites them; the
        // shorter arrays leave them alone.
        Game.data.santas.products[2].isBought = true;
        Game.data.upgradeInfo.upgrades[5].currentLevel = 2;

        Wrapper.LoadFromSave(save);
        Assert.True(Game.data.santas.products[1].isBought);
        Assert.True(Game.data.santas.products[2].isBought);
        Assert.Equal(4, Game.data.upgradeInfo.GetCurrentLevel("ShieldMaxQuantity"));
        Assert.Equal(2, Game.data.upgradeInfo.upgrades[5].currentLevel);
        Assert.Equal("EndlessLastScore", Game.stats.statInfo.stats[0].key);
        Assert.Equal(9, Game.stats.statInfo.stats[0].value);
        Assert.Equal(700, Game.story.storyModeInfo.GetInfo("Orlando").bestScore);
    }

    [Fact]
    public void LoadFromSaveIgnoresASaveChangedAfterItWasSigned()
    {
        Game.Boot();
        SaveData save = Wrapper.GenerateSaveData();
        Wrapper.SaveToFile(save);
        // Changed after signing, so the load rejects the save and money stays at the default 5000.
        save.money = 1;
        save.sets = new[] { true, true };
        save.levels[1].unlock = true;

        Wrapper.LoadFromSave(save);
        Assert.Equal(5000, Game.data.GetMoney());
        Assert.False(Game.data.sets.products[0].isBought);
        Assert.False(Game.story.storyModeInfo.GetInfo("San Bernardino").unlock);
    }
}
