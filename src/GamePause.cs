/*
 * Pauses and resumes play by fading a set of UI trees in and out and switching blur, stripes and
 * Time.timeScale. PauseOn fades in first and only zeroes the time scale after timeOfOn seconds;
 * PauseOff restores it before fading out, since the fade-out runs on scaled time. Both stop all
 * coroutines first, so a fade or delayed freeze from the other direction cannot overlap. The death
 * menu is hidden on pause and shown again on resume if health is zero or below.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;

public class GamePause : MonoBehaviour {

	public static GamePause instance;
	public List<GameObject> elemenets;
	bool canFadeIn = true;
	bool canFadeOut;
	/// <summary>
	/// Number of FadeOut coroutines still running across all element trees; the last one to end
	/// hides the layout panel.
	/// </summary>
	int fadesOut;
	GameObject panelHorizontalLayout;
	public bool paused;
	/// <summary>
	/// Smooth time for the blur and every alpha fade; timeOfOn is the scaled-time delay before the
	/// freeze.
	/// </summary>
	public float time = 0.02f;
	public float timeOfOn = 0.02f;

	void Awake () {
		if (instance == null)
			instance = this;
		panelHorizontalLayout = transform.GetChild(0).gameObject;
	}

	void Start () {}

	void Update () {}

	public void PauseOnOff() {
		if (paused == false)
			PauseOn();
		else
			PauseOff();
	}

	public void PauseOn() {
		if (paused == false) {
			paused = true;
		    // Cancels running fade-outs so they do not fight the new fade-ins over the same alpha
		    // values.
		    StopAllCoroutines();
			if (DeathMenu.instance.deathShowed)
				DeathMenu.instance.Hide();
			foreach (GameObject obj in elemenets) {
				StartCoroutine(FadeIn(obj));
			}
			StartCoroutine(PauseWaitOn());
		}
	}

	public void PauseOff() {
		if (paused == true) {
			paused = false;
			// Time must run again before the fade-outs start, as they step with scaled delta time
			// and would not move at a time scale of zero.
			Time.timeScale = 1f;
            // Also stops a PauseWaitOn that has not fired yet, which would otherwise freeze time
            // after resuming.
            StopAllCoroutines();
			// Fade-outs cut off by StopAllCoroutines never decremented the count, so it starts
			// again from zero.
			fadesOut = 0;
			StripesController.instance.InstantStripesOff();
			BlurController.instance.BlurOff(time);
			foreach (GameObject obj in elemenets) {
				StartCoroutine(FadeOut(obj));
			}

			if (!DeathMenu.instance.deathShowed && PlayerController.instance.health <= 0)
				DeathMenu.instance.Show();
		}
	}

	public IEnumerator PauseWaitOn() {
		BlurController.instance.BlurOn(time);
		StripesController.instance.InstantStripesOn();
		// WaitForSeconds counts scaled time, which still runs here because the time scale is set
		// to zero only after it.
		yield return new WaitForSeconds(timeOfOn);
		Time.timeScale = 0;
	}

	public IEnumerator PauseWaitOff() {
		StripesController.instance.QuickStripesOff();
		BlurController.instance.BlurOff(time);
		yield return new WaitForSeconds(0.5f);
		Time.timeScale = 0;
	}

	/// <summary>
	/// Recursively fades in the object and every child, on unscaled time since the pause freezes
	/// time; each child needs an Image or a Text.
	/// </summary>
	IEnumerator FadeIn(GameObject obj) {
		while (canFadeIn == false);
		panelHorizontalLayout.SetActive(true);
		obj.SetActive(true);
		if (obj.transform.childCount > 0) {
			for (int i = 0; i < obj.transform.childCount; i++) {
				StartCoroutine(FadeIn(obj.transform.GetChild(i).gameObject));
			}
		}

		float currentVelocity = 0f;

		Image img = obj.GetComponent<Image>();

	    // "Background" objects fade in only to alpha 0.1569 instead of 1.
	    if (obj.name == "Background") { 
			if (img == null) {
				Text txt = obj.GetComponent<Text>();
				// SmoothDamp approaches the target without reaching it, so the loop stops within
				// 0.01 and the alpha is then set exactly.
				while (Mathf.Abs(txt.color.a - 0.1569f) > 0.01f) {
					txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 
					Mathf.SmoothDamp(txt.color.a, 0.1569f, ref currentVelocity, time, Mathf.Infinity, Time.unscaledDeltaTime));
					yield return null;
				}
				txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 0.1569f);
			} else {
				while (Mathf.Abs(img.color.a - 0.1569f) > 0.01f) {
					img.color = new Color(img.color.r, img.color.g, img.color.b, 
					Mathf.SmoothDamp(img.color.a, 0.1569f, ref currentVelocity, time, Mathf.Infinity, Time.unscaledDeltaTime));
					yield return null;
				}
				img.color = new Color(img.color.r, img.color.g, img.color.b, 0.1569f);
			}
	    } else {
			if (img == null) {
				Text txt = obj.GetComponent<Text>();
				while (Mathf.Abs(txt.color.a - 1) > 0.01f) {
					txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 
					Mathf.SmoothDamp(txt.color.a, 1f, ref currentVelocity, time, Mathf.Infinity, Time.unscaledDeltaTime));
					yield return null;
				}
				txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 1f);
			} else {
				while (Mathf.Abs(img.color.a - 1) > 0.01f) {
					img.color = new Color(img.color.r, img.color.g, img.color.b, 
					Mathf.SmoothDamp(img.color.a, 1f, ref currentVelocity, time, Mathf.Infinity, Time.unscaledDeltaTime));
					yield return null;
				}
				img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);
			}
	    }
	}

	IEnumerator FadeOut(GameObject obj) {
		fadesOut++;
		// Each child fade-out raises the shared count as soon as it is started, so the panel goes
		// off only after the fades started in the tree have all ended.
		if (obj.transform.childCount > 0) {
			for (int i = 0; i < obj.transform.childCount; i++) {
				StartCoroutine(FadeOut(obj.transform.GetChild(i).gameObject));
			}
		}

		float currentVelocity = 0f;

		Image img = obj.GetComponent<Image>();
		if (img == null) {
			Text txt = obj.GetComponent<Text>();
			while (txt.color.a > 0.02f) {
				txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 
				Mathf.SmoothDamp(txt.color.a, 0f, ref currentVelocity, time));
				yield return null;
			}
			txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 0f);
		} else if (!obj.name.Contains("Mute")){
			while (img.color.a > 0.02f) {
				img.color = new Color(img.color.r, img.color.g, img.color.b, 
				Mathf.SmoothDamp(img.color.a, 0f, ref currentVelocity, time));
				yield return null;
			}
			img.color = new Color(img.color.r, img.color.g, img.color.b, 0f);
		} else {
			obj.SetActive(false);
		}
		// The shared layout panel goes off once the last object's fade has ended.
		if (--fadesOut == 0)
			panelHorizontalLayout.SetActive(false);
	}

	public void Continue() {

	}

	public void Retry() {

	}
}
