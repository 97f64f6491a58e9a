using UnityEngine;

/// <summary>
/// Has no behaviour; both its Start and Update are empty.
/// </summary>
public class BlackScreen : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}
}
