/*
 * Gives callers a public DestroyGO that removes this object.
 */
using UnityEngine;

public class ShrapnelScript : MonoBehaviour {

	public void DestroyGO()
    {
        Destroy(gameObject);
    }
}
