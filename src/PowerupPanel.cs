/*
 * Shows an upgrade's level as a row of filled or empty blocks and lets the player add or remove
 * levels before buying, charging or refunding coins at each step. FillNumberOfBlocks fills the
 * levels already owned. Add and Substract then fill or clear one block at a time, look up that
 * block's price by this object's name, and count the pending steps in numberOfAdded. Buy commits
 * that count to the stored upgrade level, while RestoreAll undoes the pending steps with refunds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerupPanel : MonoBehaviour
{
    #region hard links
    [Header("Hard Links")]
    public List<Image> elements;

    public Sprite filledBlock;
    public Sprite emptyBlock;
    #endregion

    private int numberOfFilled = 0;
    private bool canSubstract = false;
    private int numberOfAdded = 0;
    private bool canAdd = true;
    
    #region monobehaviour methods
    private void Start()
    {
        
    }

    private void Update()
    {
        Debug.Log(numberOfAdded);
    }
    #endregion

    #region methods
    public void Add()
    {
        // Adding stops when the last block is already filled.
        if(elements[elements.Count - 1].sprite == filledBlock)
            return;

        // Caps pending additions against owned levels. Example: with 3 owned, Add returns once
        // numberOfAdded reaches 3.
        if (numberOfAdded > 5 - numberOfFilled)
            return;

        for (int i = 0; i < elements.Count; i++)
        {
            if(elements[i].sprite == emptyBlock)
            {
                elements[i].sprite = filledBlock;

                // The price index is the block's position, so the charge is the price of the first
                // empty block.
                Upgrade up = DataWrapper.Instance.DataContainer.upgradeInfo.GetUpgradeByKey(gameObject.name);
                CoinsController.instance.Substract(up.prices[i]);

                numberOfAdded++;
                break;
            }
        }
    }

    public void Substract()
    {
        if (elements[0].sprite == emptyBlock)
            return;

        // Only blocks added since the last fill or buy can be cleared, so owned levels stay
        // filled.
        if (numberOfAdded <= 0)
            return;

        // Searches from the end, so the most recently filled block is cleared first.
        for (int i = elements.Count - 1; i >= 0; i--)
        {
            if (elements[i].sprite == filledBlock)
            {
                elements[i].sprite = emptyBlock;

                Upgrade up = DataWrapper.Instance.DataContainer.upgradeInfo.GetUpgradeByKey(gameObject.name);
                CoinsController.instance.Restore(up.prices[i]);

                numberOfAdded--;
                break;
            }
        }
    }

    public void FillNumberOfBlocks(int number)
    {
        numberOfFilled = number;
        numberOfAdded = 0;

        for (int i = 0; i < number; i++)
            elements[i].sprite = filledBlock;
    }

    public void RestoreAll()
    {
        // The count is copied first because each Substract call lowers numberOfAdded.
        int numberToRestore = numberOfAdded;

        for (int i = 0; i < numberToRestore; i++)
            Substract();

        numberOfAdded = 0;
    }

    private void OnDisable()
    {
        // Hiding the panel empties the row, so owned levels have to be shown again through
        // FillNumberOfBlocks.
        foreach (Image image in elements)
            image.sprite = emptyBlock;
    }

    public void Buy()
    {
        Debug.Log("Entered PowrupPamel -> Buy");

        DataWrapper.Instance.DataContainer.upgradeInfo.GetUpgradeByKey(gameObject.name).currentLevel += numberOfAdded;
        // The owned count now includes the bought levels, so the cap in Add uses the new level.
        numberOfFilled = DataWrapper.Instance.DataContainer.upgradeInfo.GetUpgradeByKey(gameObject.name).currentLevel;

        SantaAnalytics.WasBought(DataWrapper.Instance.DataContainer.upgradeInfo.GetUpgradeByKey(gameObject.name).currentLevel, gameObject.name);

        numberOfAdded = 0;
    }
    #endregion
}
