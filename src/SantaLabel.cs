/*
 * Holds a character entry's index, price and bought flag. An object whose name contains
 * Original_Santa starts out as already bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class SantaLabel : MonoBehaviour
{
    public int index;
    public int price;
    private bool hasBought = false;

    public bool HasBought
    {
        get { return hasBought; }
        set { hasBought = value; }
    }

    private void Awake()
    {
        if (gameObject.name.Contains("Original_Santa"))
            hasBought = true;
    }
}
