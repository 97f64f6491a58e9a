/*
 * Keeps a working coin balance, loaded from stored data at start and written into the attached
 * Text every frame. Substract and Restore change it without saving, and Buy writes it back, so
 * pending spends can be undone until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsController : MonoBehaviour {

	public static CoinsController instance;
	public int coins;
	Text text;
	[HideInInspector]
	public bool canBuy;
	/// <summary>
	/// Counts Substract calls not yet undone by Restore; while it is above zero the balance is
	/// drawn in minusColor.
	/// </summary>
	public int numberOfRemainders;
	public Color minusColor;

	void Awake() {
		if (instance == null)
			instance = this;
		text = GetComponent<Text>();
	}

	void Start () {
		coins = DataWrapper.Instance.DataContainer.GetMoney();
	}

	void Update () {
        UpdateText();
		if (coins < 0)
			canBuy = false;
		else
			canBuy = true;
	}

	public void Substract(int money) {
		numberOfRemainders++;
		coins -= money;
	}

	public void Restore(int money) {
		numberOfRemainders--;
		coins += money;
	}

	public void Buy() {
        DataWrapper.Instance.DataContainer.SetMoney(coins);
		numberOfRemainders = 0;
		coins = DataWrapper.Instance.DataContainer.GetMoney();
	}

	public void UpdateText() {
		if (numberOfRemainders > 0)
			text.color = minusColor;
		else
			text.color = Color.white;

		text.text = coins.ToString();
	}

	void ImmaRichBitch() {
		text.color = Color.red;
		text.text = "Over 9000!";
		text.fontSize = 22;
	}

	public void UpdateMoney() {
        coins = DataWrapper.Instance.DataContainer.GetMoney();
    }
}
