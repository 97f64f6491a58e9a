/*
 * Slides the credits panel down from 450 units above into place when the object wakes, and opens a
 * link only when the same button is tapped twice in a row. The very first tap also reveals a
 * warning text, which then stays visible.
 */
using UnityEngine;
using System.Collections;

public class CanvasCreditScript : MonoBehaviour {

	public static CanvasCreditScript instance;
	RectTransform rect;
	public float slideDownTime = 2f;
	GameObject warningText;
	int taps, prevNumber = -1;
	string url;

	void Awake () {
		if (instance == null)
			instance = this;
		rect = GetComponent<RectTransform>();
		// The third child is the warning text; it is hidden here and shown by the first tap.
		warningText = transform.GetChild(2).gameObject;
		warningText.SetActive(false);
		Appear();
	}

	void Appear() {
		StartCoroutine(SlideDown());
	}

	IEnumerator SlideDown() {
		float currentVelocity = 0f;
		rect.localPosition = new Vector2(0f, 450f);
		while (rect.localPosition.y > 0.5f) {
			rect.localPosition = new Vector2(0, Mathf.SmoothDamp(rect.localPosition.y, 0f, ref currentVelocity, slideDownTime));
			yield return null;
		}
		rect.localPosition = new Vector2(0f, 0f);
	}

	public void CheckTap(int buttonNumber) {
		// first-time click
		if (prevNumber < 0) {
			prevNumber = buttonNumber;
			taps = 1;
			EnableWarning();
		}
		// if it is not the first-time
		else {
			if (prevNumber == buttonNumber) {
				taps++;
			} else {
				taps = 1;
			}
			prevNumber = buttonNumber;
		}
		// if it is 2-tap
		if (taps > 1) {
			taps = 1;
			// Web urls for buttons
			switch (buttonNumber) {
				case 0:
					url = "https://vk.com/examplestudio";
					break;
				case 1:
					url = "https://twitter.com/examplestudio";
					break;
				case 2:
					url = "https://www.facebook.com/examplestudio";
					break;
				case 3:
					url = "mailto:help@studio.example";
					break;
			}
			Application.OpenURL(url);
		}
	}

	void EnableWarning() {
		warningText.SetActive(true);
	}
 }
