/*
 * Builds the whole shop from code in one pass. The price-tag templates go under an inactive
 * holder, a ShopController and a Purchaser each get a root of their own, and a canvas carries
 * every button, each wired straight to a method of the controller, the Purchaser or the sub-menu.
 * Each tab's objects are collected into the ShopController's element lists, and all but the skins
 * elements start hidden. Upgrades turns SubMenus into pages of PowerupPanels and Candy builds the
 * store page. The three roots are activated last, once every field has been assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part for "4. Shop": the tabs (skins, sets, upgrades, candy), the price tags, the coins,
/// the upgrade sub-menus and the store. The Player is shown by SantaTransition (build index 3).
/// </summary>
public static class ShopScene
{
    /// <summary>The three upgrade sub-menus; each panel is named by its upgrade key (PowerupPanel, FillBlocks).</summary>
    public static readonly string[][] SubMenus =
    {
        new[] { "Hearts", "BombMaxQuantity", "ShieldMaxQuantity" },
        new[] { "BombRadius", "ShieldHP", "ShootingPower" },
        new[] { "RedGiftSpawn", "BlueGiftSpawn" },
    };

    public static void Build()
    {
        // Children of this inactive holder are inactive in the hierarchy, so the two tags built
        // under it stay dormant while being handed to the ShopController as upperTag and lowerTag.
        GameObject prefabs = new GameObject("Shop prefabs");
        prefabs.SetActive(false);

        GameObject shopGo = Game.Root("Shop");
        ShopController shop = shopGo.AddComponent<ShopController>();
        shop.upperTag = Tag("UpperTag", prefabs);
        shop.lowerTag = Tag("LowerTag", prefabs);
        shopGo.AddComponent<SantaAnalytics>();
        GameObject purchaserGo = Game.Root("Purchaser");
        Purchaser purchaser = purchaserGo.AddComponent<Purchaser>();

        GameObject canvas = Game.Root("ShopCanvas", true);
        Game.Press("Skins", canvas, -300f, 220f, shop.Skins);
        Game.Press("Sets", canvas, -100f, 220f, shop.Sets);
        Game.Press("PowerUps", canvas, 100f, 220f, shop.PowerUps);
        Game.Press("Candy", canvas, 300f, 220f, shop.Candy);
        CoinsController coins = Game.Label("Coins", canvas, "", 400f, 160f).gameObject.AddComponent<CoinsController>();
        coins.minusColor = Color.red;
        Game.Press("Buy", canvas, 300f, -220f, shop.Buy);
        // No listener is passed here because the handler lives on a ButtonBackShop, which can only
        // be added once the button's object exists; the next line wires the two together.
        Button back = Game.Press("Back", canvas, -400f, -220f);
        back.onClick.AddListener(back.gameObject.AddComponent<ButtonBackShop>().QuickFix);

        shop.skinsElements = new List<GameObject>
        {
            Game.Press("PreviousSanta", canvas, -200f, 40f, shop.PreviousSanta).gameObject,
            Game.Press("NextSanta", canvas, 200f, 40f, shop.NextSanta).gameObject,
            Game.Press("PreviousSledge", canvas, -200f, -60f, shop.PreviousSledge).gameObject,
            Game.Press("NextSledge", canvas, 200f, -60f, shop.NextSledge).gameObject,
        };
        shop.setsElements = new List<GameObject>
        {
            Game.Press("PreviousSet", canvas, -200f, 0f, shop.PreviousSet).gameObject,
            Game.Press("NextSet", canvas, 200f, 0f, shop.NextSet).gameObject,
        };
        SubMenuController subMenu = Upgrades(canvas, shop);
        shop.powerupsElements = new List<GameObject>
        {
            subMenu.gameObject,
            Game.Press("SwipeLeft", canvas, 420f, 0f, subMenu.SwipeLeft).gameObject,
            Game.Press("SwipeRight", canvas, -420f, 0f, subMenu.SwipeRight).gameObject,
        };
        // One object holds the whole candy page, which is why it is hidden below through index 0.
        shop.candyElements = new List<GameObject> { Candy(canvas, purchaser) };
        // Only the sets, power-up and candy elements are switched off; the skins elements are left
        // as built, so the shop opens on the skins tab.
        foreach (GameObject element in shop.setsElements)
            element.SetActive(false);
        foreach (GameObject element in shop.powerupsElements)
            element.SetActive(false);
        shop.candyElements[0].SetActive(false);

        shopGo.SetActive(true);
        purchaserGo.SetActive(true);
        canvas.SetActive(true);
    }

    /// <summary>A price tag prefab: it toggles its selection on a tap; the price text is child 0 of child 0.</summary>
    static GameObject Tag(string name, GameObject prefabs)
    {
        GameObject tag = Game.Child(name, prefabs);
        tag.AddComponent<SpriteRenderer>().sprite = Game.Sprite("tag");
        tag.AddComponent<Animator>();
        PriceTagController price = tag.AddComponent<PriceTagController>();
        price.unselected = Game.Sprite("tag");
        price.selected = Game.Sprite("tag_selected");
        tag.AddComponent<Button>().onClick.AddListener(price.SelectUnselect);
        // Swapping Tag for Price turns "UpperTag" into "UpperPrice"; TagCanvas is the tag's only
        // child, so the text ends up as child 0 of child 0.
        Game.Label(name.Replace("Tag", "Price"), Game.Ui("TagCanvas", tag), "");
        return tag;
    }

    /// <summary>The sub-menus of upgrade panels: the middle one centred, the others at the side positions.</summary>
    static SubMenuController Upgrades(GameObject canvas, ShopController shop)
    {
        GameObject holder = Game.Ui("Upgrades", canvas);
        SubMenuController subMenu = holder.AddComponent<SubMenuController>();
        subMenu.leftPositionGameObject = Game.Ui("LeftPosition", holder, -800f, 0f);
        subMenu.rightPositionGameObject = Game.Ui("RightPosition", holder, 800f, 0f);
        subMenu.subMenues = new List<GameObject>();
        subMenu.touches = new SubMenuController.TouchInformation[10];
        shop.panels = new List<PowerupPanel>();

        for (int m = 0; m < SubMenus.Length; m++)
        {
            // Pages stand 800 apart: m = 0, 1, 2 give x = -800, 0, 800, the same offsets as
            // LeftPosition and RightPosition, so the outer pages start exactly on the side
            // positions.
            GameObject menu = Game.Ui("SubMenu " + (m + 1), holder, (m - 1) * 800f, 0f);
            subMenu.subMenues.Add(menu);
            for (int p = 0; p < SubMenus[m].Length; p++)
            {
                string key = SubMenus[m][p];
                // Panels stack downward 100 apart: p = 0, 1, 2 sit at y = 100, 0, -100.
                PowerupPanel panel = Game.Ui(key, menu, 0f, 100f - 100f * p).AddComponent<PowerupPanel>();
                panel.filledBlock = Game.Sprite("block_full");
                panel.emptyBlock = Game.Sprite("block_empty");
                panel.elements = new List<Image>();
                // Every block starts empty; b = 1..5 puts them at x = -100, -50, 0, 50, 100,
                // between the minus button at -200 and the plus button at 200.
                for (int b = 1; b <= 5; b++)
                    panel.elements.Add(Game.Picture(key + " " + b, panel.gameObject, "block_empty", -150f + 50f * b, 0f));
                Game.Press(key + " -", panel.gameObject, -200f, 0f, panel.Substract);
                Game.Press(key + " +", panel.gameObject, 200f, 0f, panel.Add);
                // shop.panels ends with eight panels in the flattened SubMenus order, Hearts first
                // and BlueGiftSpawn last.
                shop.panels.Add(panel);
            }
        }
        return subMenu;
    }

    /// <summary>The candy tab: in-app purchases, the coin doubler, restore and the free-coins ad.</summary>
    static GameObject Candy(GameObject canvas, Purchaser purchaser)
    {
        GameObject candy = Game.Ui("CandyPanel", canvas);
        Game.Press("Money50k", candy, -300f, 60f, purchaser.BuyMoney50k);
        Game.Press("Money150k", candy, -100f, 60f, purchaser.BuyMoney150k);
        Game.Press("Money450k", candy, 100f, 60f, purchaser.BuyMoney450k);
        Game.Press("Money1m", candy, 300f, 60f, purchaser.BuyMoney1m);

        // A Button added to the picture's own object makes the image itself tappable; its CandyUI
        // gets that image and the caption label.
        Image doubler = Game.Picture("CoinDoubler", candy, "coin_doubler", -100f, -60f);
        doubler.gameObject.AddComponent<Button>().onClick.AddListener(purchaser.BuyCoinDoubler);
        CandyUI candyUI = doubler.gameObject.AddComponent<CandyUI>();
        candyUI.image = doubler;
        candyUI.text = Game.Label("CoinDoublerText", doubler.gameObject, "x2 coins");

        Game.Press("Restore", candy, 100f, -60f, purchaser.RestorePurchases);
        Game.Ui("FreeCoins", candy, 0f, -160f).AddComponent<AdScript>().IsGame = false;
        return candy;
    }
}
