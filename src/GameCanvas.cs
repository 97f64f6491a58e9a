using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game canvas: hides the HUD during the hyper chase and shows the black screen when the moon
/// scene is skipped.
/// </summary>
public class GameCanvas : MonoBehaviour {

	public static GameCanvas instance;

	[Header("HUD")]
	public List<GameObject> elements;

	[Header("Black screen")]
	public BlackScreen blackScreen;

	void Awake(){
		// The first instance is kept; later ones never replace it.
		if(instance == null){
			instance = this;
		}
	}

	public void HideUI(){
		foreach (GameObject element in elements) {
			element.SetActive (false);
		}
	}

	public void ShowUI(){
		foreach (GameObject element in elements) {
			element.SetActive (true);
		}
	}

	public void BlackOn(){
		blackScreen.gameObject.SetActive (true);
	}

	public void BlackOff(){
		blackScreen.gameObject.SetActive (false);
	}
}
