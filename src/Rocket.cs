using UnityEngine;

/// <summary>
/// Plays its explosion when the hyper chase missile hits Santa.
/// </summary>
public class Rocket : MonoBehaviour {

	public static Rocket instance;

	Animator animator;

	void Awake(){
		// The first instance is kept; later ones never replace it.
		if(instance == null){
			instance = this;
		}
		animator = GetComponent<Animator> ();
	}

	public void Explode(){
		animator.SetTrigger ("Explode");
	}
}
