/*
 * Runs the shop jobs end to end with Run commands after Game.Boot. They compare two coin figures:
 * Coins, the shop's shown counter, which drops as soon as a tag or block is selected, and
 * Data.GetMoney(), the saved money, which changes only when Buy commits. Some steps quit and
 * reboot to check what Buy saved.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 14, 15 (shop side) and 16, each started as the example starts and driven by its own input.
/// </summary>
public class ShopJobTests : World
{
    static DataContainer Data { get { return DataWrapper.Instance.DataContainer; } }

    static int Coins { get { return CoinsController.instance.coins; } }

    [Fact]
    public void Job14_TagsReserveCoinsAndBuyChargesMarksAndEquipsASantaAndASetForTheNextStart()
    {
        Game.Boot();
        Run("click Shop", "frames 60", "click NextSanta", "frames 60", "click UpperTag");
        // Selecting the tag takes 1500 off the shown coins; the saved money stays at 5000.
        Assert.Equal(3500, Coins);
        Assert.Equal(5000, Data.GetMoney());

        // Buy commits: saved money falls to 3500, the santa is marked bought, and the log records
        // the purchase.
        string log = Logged(() => Run("click Buy"));
        Assert.True(Data.santas.products[1].isBought);
        Assert.Equal(3500, Data.GetMoney());
        Assert.Contains("wasBought {santa: Elf_Santa}", log);

        // The set costs 3000 (3500 − 3000 = 500). Quitting and booting again shows the equipped
        // santa and set were saved.
        Run("click Sets", "frames 60", "click UpperTag", "click Buy", "quit");
        Game.Boot();
        Assert.True(Data.sets.products[0].isBought);
        Assert.Equal(500, Data.GetMoney());
        Assert.Equal(1, Data.lastSantaIndex);
        Assert.Equal(0, Data.lastSetIndex);
        Assert.Contains("wearing RedFish_Set", Game.Screen());
    }

    [Fact]
    public void Job15_UpgradeBlocksChargeAndRefundAtOnceBuyCommitsAndASwipeChangesTheSubMenu()
    {
        Game.Boot();
        // Two blocks are selected, costing 300 and 600.
        Run("click Shop", "frames 60", "click PowerUps", "click SwipeRight", "frames 60", "click Hearts + 2");
        Assert.Equal(5000 - 300 - 600, Coins);
        // The minus returns the last selected block's 600; nothing is saved until Buy.
        Run("click Hearts -");
        Assert.Equal(5000 - 300, Coins);
        Assert.Equal(5000, Data.GetMoney());
        Assert.Equal(0, Data.upgradeInfo.GetCurrentLevel("Hearts"));

        Run("click Buy");
        Assert.Equal(1, Data.upgradeInfo.GetCurrentLevel("Hearts"));
        Assert.Equal(4700, Data.GetMoney());

        // A drag from x 1500 to 1200 changes the sub menu.
        Run("swipe 1500 500 1200 500 5", "frames 60");
        Assert.NotNull(Game.FindButton("BombRadius +"));
        Assert.Null(Game.FindButton("Hearts +"));
    }

    [Fact]
    public void Job14_LeavingTheShopMidSlideLeavesTheNextVisitFreeToChange()
    {
        Game.Boot();
        // Back is clicked two frames after NextSanta, while the slide is still running; the next
        // visit must still switch santas.
        Run("click Shop", "frames 60", "click NextSanta", "click Back", "frames 2", "click Shop", "frames 60");
        Run("click NextSanta", "frames 60");
        Assert.Contains("wearing Elf_Santa", Game.Screen());
    }

    [Fact]
    public void Job15_ASubMenuKeepsItsHeightWhileItSlides()
    {
        Game.Boot();
        Run("click Shop", "frames 60", "click PowerUps");
        // A screen-space canvas sits at the screen's centre in the world.
        Named("ShopCanvas").transform.localPosition = new Vector3(0f, 540f, 0f);
        Run("click SwipeRight", "frames 3");
        // Both sub menus keep a y of 0 while they slide.
        Assert.Equal(0f, ((RectTransform)Named("SubMenu 1").transform).anchoredPosition.y);
        Assert.Equal(0f, ((RectTransform)Named("SubMenu 2").transform).anchoredPosition.y);
    }

    [Fact]
    public void Job16_TheStoreGrantsNothingTheFreeCoinsAdPaysAndAnOwnedDoublerShowsBought()
    {
        Game.Boot();
        // These three store clicks grant nothing, and the doubler still shows its offer.
        Run("click Shop", "frames 20", "click Candy", "click Money50k", "click CoinDoubler");
        Assert.Equal(5000, Data.GetMoney());
        Assert.False(Data.doubleMoney);
        Assert.Contains("text CoinDoublerText: x2 coins", Game.Screen());

        Run("click FreeCoins");
        // The free coins ad pays between 500 and 1499, and the shown coins follow the saved money.
        Assert.InRange(Data.GetMoney(), 5500, 6499);
        Assert.Equal(Data.GetMoney(), Coins);

        Data.doubleMoney = true;
        Run("click Back", "frames 2", "click Shop", "frames 20", "click Candy");
        string candy = Game.Screen();
        // With the doubler owned, the text reads Bought and the button is absent from the screen
        // text.
        Assert.Contains("text CoinDoublerText: Bought", candy);
        Assert.DoesNotContain("CoinDoubler,", candy);
    }
}
