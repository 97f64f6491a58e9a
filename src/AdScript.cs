/*
 * Turns the attached button into a rewarded-video trigger: Start hooks ShowAd to its click and
 * initializes ads, and Update enables the button only while the placement is ready. The callback
 * then either revives the player or grants coins, depending on IsGame.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

[RequireComponent (typeof (Button))]
public class AdScript : MonoBehaviour
{
    string gameId = "YOUR_UNITY_ADS_GAME_ID";

	[Header("Is Game")]
	public bool IsGame;

    Button m_Button;
    public string placementId = "rewardedVideo";

    void Start ()
    {
        m_Button = GetComponent <Button> ();

        // The button check lets the script sit on an object without a Button; RequireComponent
        // normally adds one.
        if (m_Button) m_Button.onClick.AddListener (ShowAd);
        if (Advertisement.isSupported) Advertisement.Initialize(gameId);
    }

    void Update ()
    {
        if (m_Button) m_Button.interactable = Advertisement.IsReady (placementId);
    }

    void ShowAd ()
    {
        ShowOptions options = new ShowOptions ();
        options.resultCallback = HandleShowResult;

        Advertisement.Show (placementId, options);
    }

    void HandleShowResult (ShowResult result)
    {
        // A finished video pays out by mode: in a game it revives the player; elsewhere it adds
        // coins.
        if (result == ShowResult.Finished && IsGame)
        {
            Debug.Log ("Video completed - Offer a reward to the player");
			DeathMenu.instance.isAdsReviveOn = false;
			GameController.instance.Revive(true);
			
        }
		else if (result == ShowResult.Finished && !IsGame)
		{
			Debug.Log ("Video completed - Offer a reward to the player");
			// With int arguments Random.Range excludes its upper bound, so the award is 500 to
			// 1499 coins.
			DataWrapper.Instance.DataContainer.AddMoney(Mathf.FloorToInt(Random.Range(500, 1500)));
			CoinsController.instance.UpdateMoney();
		}
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning ("Video was skipped - Do NOT reward the player");
			// A skipped or failed video reports AdsSkipped whatever IsGame is.
			GameController.instance.AdsSkipped();
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError ("Video failed to show");
			GameController.instance.AdsSkipped();
        }
    }
}
