/*
 * Runs the death screen: it turns on the bomb and either revive or retry objects, drives blur and
 * stripe effects, and shows a countdown string. Coin revive is rechecked in MenuOn and again every
 * Update, and once the timer string reads 00:00 the revive objects give way to retry. GamePause
 * calls Hide and Show to clear and restore this screen around a pause.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class DeathMenu : MonoBehaviour {

	public static DeathMenu instance;
	[HideInInspector]
	public Mode mode;
	[HideInInspector]
	public bool deathShowed;
	public Text text;
	public GameObject bomb;
	/// <summary>
	/// Objects 1 and 4 belong to both revive options, 2 to the coin revive and 3 to the ad revive,
	/// so the list needs at least five entries.
	/// </summary>
	public List<GameObject> revive;
	public List<GameObject> retry;
	public float onOffTime = 2f;
	public string displayText = "00:10";
	bool changedOnce;
	public SceneController sceneController;
	public bool isCoinsReviveOn = true;
	public bool isAdsReviveOn = true;

	DataContainer dataContainer;
	List<GameObject> elements;

	[Header("Coins Revive Links")]
    public Button coinsButton;
    public Image coinsBack;
    public Image coinsImage;
    public Text coinsRevive;
	[Header("Ads Revive Links")]
    public Button adsButton;
    public Image adsBack;
    public Text adsRevive;

	void Awake () {
		if (instance == null)
			instance = this;
		isAdsReviveOn = true;
	}

	void Start () {
		dataContainer = DataWrapper.Instance.DataContainer;
	}

	public void MenuOn() {

		// Coin revive turns off once five or more revives were used or stored money is under the
		// cost, e.g. a cost of 100 with 80 coins.
		if (dataContainer.currentNumberOfRevives > 4 || DataWrapper.Instance.DataContainer.GetMoney() < DataWrapper.Instance.DataContainer.reviveCost)
        {
            if(isCoinsReviveOn)
			isCoinsReviveOn = false;
        }
        else
        {
			if(!isCoinsReviveOn)
            isCoinsReviveOn = true;
        }

		deathShowed = true;
		bomb.SetActive(true);

		if(isAdsReviveOn) {
		revive[1].SetActive(true);
		revive[3].SetActive(true);
		revive[4].SetActive(true);
		}

		if(isCoinsReviveOn) {
		revive[1].SetActive(true);
		revive[2].SetActive(true);
		revive[4].SetActive(true);
		}

		// With neither revive available the timer is forced to 00:00 and retry is shown at once.
		if(!isAdsReviveOn && !isCoinsReviveOn) {
			displayText = "00:00";
			TimeOut();
		}

		BlurController.instance.BlurOn(onOffTime);
		StripesController.instance.StripesOn();
	}

	public void MenuOff() {
		BlurController.instance.BlurOff(onOffTime);
		StripesController.instance.StripesOff();
		bomb.SetActive(false);
		foreach (GameObject obj in revive) {
			obj.SetActive(false);
		}

		foreach (GameObject obj in retry) {
			obj.SetActive(false);
		}
			deathShowed = false;
	}

	public void Hide() {
		deathShowed = false;
		bomb.SetActive(false);
		foreach (GameObject obj in revive) {
			obj.SetActive(false);
		}

		foreach (GameObject obj in retry) {
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// Unlike MenuOn, which can show both revive sets, this shows at most one, the ad set first,
	/// and starts no blur or stripes.
	/// </summary>
	public void Show() {
		bomb.SetActive(true);
		if (displayText.Equals("00:00") || (!isCoinsReviveOn && !isAdsReviveOn)) {
			foreach (GameObject obj in retry) {
				obj.SetActive(true);
			}
			displayText = "00:00";
		}
		else if(isAdsReviveOn) {
			revive[1].SetActive(true);
			revive[3].SetActive(true);
			revive[4].SetActive(true);
		}
		else if(isCoinsReviveOn) {
			revive[1].SetActive(true);
			revive[2].SetActive(true);
			revive[4].SetActive(true);
		} else {
			TimeOut();
		}
		deathShowed = true;
	}

	/// <summary>
	/// Hides every revive object and shows every retry object; reached when the countdown hits
	/// 00:00 or no revive is possible.
	/// </summary>
	public void TimeOut() {
		foreach (GameObject obj in revive) {
			obj.SetActive(false);
		}

		foreach (GameObject obj in retry) {
			obj.SetActive(true);
		}
	}

	void Update () {
		// changedOnce makes the switch to retry happen once per 00:00; UseButtonAd clears it for
		// the next countdown.
		if (displayText.Equals("00:00") && !changedOnce) {
			changedOnce = true;
			TimeOut();
		}
		if(isAdsReviveOn || isCoinsReviveOn){
		text.text = displayText;
		}
		coinsRevive.text = DataWrapper.Instance.DataContainer.reviveCost.ToString();
		if (dataContainer.currentNumberOfRevives > 4 || DataWrapper.Instance.DataContainer.GetMoney() < DataWrapper.Instance.DataContainer.reviveCost)
        {
            if(isCoinsReviveOn)
			isCoinsReviveOn = false;
        }
        else
        {
			if(!isCoinsReviveOn)
            isCoinsReviveOn = true;
        }
	}

	public void UseButtonAd() {
		displayText = "00:10";
		changedOnce = false;
	}

	public void UseButtonBuy() {
		PlayerController.instance.health = PlayerController.instance.maxHealth;
		sceneController.Load("3. Game");
	}

	public void SpeedUpTime()
    {
        GameController.instance.rockChoosingTimer -= 1;
    }
	public enum Mode {
		Endless, Story
	}
}
