/*
 * Destroys itself on Awake once CloseTutorial has stored a PlayerPrefs flag of 1 under
 * tutorialName.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
	public string tutorialName;
	
	void Awake () {
		if (PlayerPrefs.GetInt(tutorialName) == 1) {
			Destroy(this.gameObject);
		}
	}

	void Update () {

	}

	public void CloseTutorial () {
		PlayerPrefs.SetInt(tutorialName, 1);
		Destroy(this.gameObject);
	}
}
