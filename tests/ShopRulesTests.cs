/*
 * Checks shop rules below the level of whole jobs. Each test sets fields on Data or singletons,
 * drives the shop with Run commands, and compares the shown Coins with the saved money. Ad results
 * and store purchases are set in advance through Advertisement.nextResult and
 * StandInStore.LetNextPurchaseThrough, before the click that uses them.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The shop's rules: price tags and coins (ShopController, PriceTagController, CoinsController),
/// the upgrade panels (PowerupPanel), the ad results (AdScript) and the store (Purchaser).
/// </summary>
public class ShopRulesTests : World
{
    static DataContainer Data { get { return DataWrapper.Instance.DataContainer; } }

    static int Coins { get { return CoinsController.instance.coins; } }

    [Fact]
    public void ASelectedTagDestroyedByBrowsingGivesItsCoinsBack()
    {
        Game.Boot();
        Run("click Shop", "frames 60", "click NextSanta", "frames 60", "click UpperTag");
        Assert.Equal(3500, Coins);

        // Browsing away destroys the selected tag: its 1500 comes back and no remainder is left
        // pending.
        Run("click PreviousSanta");
        Assert.Equal(5000, Coins);
        Assert.Equal(0, CoinsController.instance.numberOfRemainders);
        Assert.Equal(5000, Data.GetMoney());
    }

    [Fact]
    public void ASantaTagLeftOnTheSkinsTabIsNotSoldAsTheOwnedSet()
    {
        Game.Boot();
        // Set 0 is owned and worn before the shop opens, so no tag may be offered for it on the
        // sets tab.
        Data.sets.products[0].isBought = true;
        SpriteChanger.instance.lastSetIndex = 0;
        Run("click Shop", "frames 60", "click NextSanta", "frames 60", "click Sets", "frames 60");
        Assert.Null(Game.FindButton("UpperTag"));
        Assert.Equal(5000, Coins);
    }

    [Fact]
    public void APreviewHoldingASetWhileNoneIsSavedShowsTheSavedSantaAndSledge()
    {
        Game.Boot();
        GameObject changer = new GameObject("Changer");
        // The object stays inactive while its child and component are added, so SpriteChanger
        // starts only on SetActive(true). At that point it holds a set prefab and no set is saved.
        changer.SetActive(false);
        Object.Instantiate(Data.sets.products[0].prefab, Vector3.zero, Quaternion.identity, changer.transform);
        changer.AddComponent<SpriteChanger>();
        changer.SetActive(true);
        string log = Logged(() => Run("frames 2"));
        Assert.DoesNotContain("Exception", log);
        // The set child is replaced by the saved santa and sledge: two children, in that order.
        Assert.Equal(2, changer.transform.childCount);
        Assert.Equal("Original_Santa(Clone)", changer.transform.GetChild(0).name);
        Assert.Equal("Original_Sledge(Clone)", changer.transform.GetChild(1).name);
    }

    [Fact]
    public void BuyWithTooFewCoinsBuysNothing()
    {
        Game.Boot();
        // 900 coins is too few for the sledge, so Buy changes nothing, including the saved and
        // shown sledge index.
        Data.SetMoney(900);
        Run("click Shop", "frames 60", "click NextSledge", "frames 60", "click LowerTag", "click Buy");
        Assert.False(Data.sledges.products[1].isBought);
        Assert.Equal(900, Data.GetMoney());
        Assert.Equal(0, Data.lastSledgeIndex);
        Assert.Equal(0, SpriteChanger.instance.lastSledgeIndex);
    }

    [Fact]
    public void UpgradeBlocksStopAtTheFifthLevelAndOwnedLevelsAreNotRefunded()
    {
        Game.Boot();
        Data.upgradeInfo.upgrades[3].currentLevel = 3;
        // With 3 levels owned, + 3 selects the two remaining blocks, costing 2000 and 4000, and
        // stops there at the fifth.
        Run("click Shop", "frames 60", "click PowerUps", "click BombRadius + 3");
        Assert.Equal(5000 - 2000 - 4000, Coins);

        // The minus refunds only the pending blocks: block 3 stays full and block 4 shows empty.
        Run("click BombRadius - 3");
        Assert.Equal(5000, Coins);
        string screen = Game.Screen();
        Assert.Contains("image BombRadius 3: block_full", screen);
        Assert.Contains("image BombRadius 4: block_empty", screen);
    }

    [Fact]
    public void LeavingTheUpgradesRestoresPendingBlocksAndBoughtLevelsStay()
    {
        Game.Boot();
        // The first block is bought for 250; the second, costing 500, is left pending.
        Run("click Shop", "frames 60", "click PowerUps", "click ShieldHP +", "click Buy", "click ShieldHP +");
        Assert.Equal(5000 - 250 - 500, Coins);

        // Leaving the upgrades returns the pending 500, giving 4750. The minus afterwards does not
        // refund the bought level.
        Run("click Candy", "click PowerUps", "click ShieldHP -");
        Assert.Equal(4750, Coins);
        Assert.Equal(4750, Data.GetMoney());
        Assert.Equal(1, Data.upgradeInfo.GetCurrentLevel("ShieldHP"));
        Assert.Contains("image ShieldHP 1: block_full", Game.Screen());
    }

    [Fact]
    public void ASkippedOrFailedAdGivesNothing()
    {
        Game.Boot();
        Run("click Shop", "frames 20", "click Candy");
        // A failed ad pays no coins.
        Advertisement.nextResult = ShowResult.Failed;
        Logged(() => Run("click FreeCoins"));
        Assert.Equal(5000, Data.GetMoney());

        Game.Boot();
        Run("click Endless", "frames 30");
        Assert.NotNull(GameController.instance);
        // Dealing the player's full health as damage brings up the death menu.
        PlayerController.instance.Damage(PlayerController.instance.health, null);
        Run("frames 60");
        Advertisement.nextResult = ShowResult.Skipped;
        // A skipped revive ad leaves health at 0, removes the ad option and leaves Retry.
        Run("click ReviveAd", "frames 60");
        Assert.Equal(0, PlayerController.instance.health);
        Assert.Null(Game.FindButton("ReviveAd"));
        Assert.NotNull(Game.FindButton("Retry"));
    }

    [Fact]
    public void OnlyAPurchaseTheTestLetsThroughIsPaidForOnce()
    {
        Game.Boot();
        Run("click Shop", "frames 20", "click Candy");
        StandInStore.LetNextPurchaseThrough();
        // Only one purchase is let through, so two clicks add 150000 once: 5000 + 150000.
        Run("click Money150k", "click Money150k");
        Assert.Equal(155000, Data.GetMoney());
        Assert.Equal(155000, Coins);

        StandInStore.LetNextPurchaseThrough();
        // A second let-through purchase buys the doubler, which then shows Bought.
        Run("click CoinDoubler");
        Assert.True(Data.doubleMoney);
        Assert.Contains("text CoinDoublerText: Bought", Game.Screen());
    }
}
