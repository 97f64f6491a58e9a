/*
 * Holds a shop entry's index, price and bought flag. Awake marks an object whose name contains
 * Original_Sledge as already bought.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SledgeLabel : MonoBehaviour
{
    public int index;
    public int price;

    private bool hasBought;

    public bool HasBought
    {
        get
        {
            return hasBought;
        }
        set
        {
            hasBought = value;
        }
    }

    private void Awake()
    {
        if (this.gameObject.name.Contains("Original_Sledge"))
        {
            hasBought = true;
        }
    }
}
