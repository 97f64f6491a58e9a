/*
 * Reports each purchase to Unity Analytics as a "wasBought" event whose single key is the category
 * and whose value names the bought item.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class SantaAnalytics : MonoBehaviour
{

    public static SantaAnalytics instance;


    void Awake()
    {
        // The first instance to wake is kept; later ones leave it unchanged.
        if (instance == null) { instance = this; }
    }


    public static void WasBought(int index, string what)
    {

        string boughtItem = string.Empty;

        // Any category besides santa, set or sledge sends the index as text, so what "coins" with
        // index 3 gives {"coins": "3"}.
        if (what == "santa")
        { boughtItem = DataWrapper.Instance.DataContainer.santas.GetProduct(index).prefab.name; }
        else if (what == "set")
        { boughtItem = DataWrapper.Instance.DataContainer.sets.GetProduct(index).prefab.name; }
        else if (what == "sledge")
        { boughtItem = DataWrapper.Instance.DataContainer.sledges.GetProduct(index).prefab.name; }
        else
        { boughtItem = index.ToString(); }

        Analytics.CustomEvent("wasBought", new Dictionary<string, object>
		{
			{ what, boughtItem},
			
		});



    }




}
