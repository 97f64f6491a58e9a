/*
 * Removes its own game object 0.625 seconds after it wakes.
 */
using UnityEngine;

public class LaserDamageController : MonoBehaviour
{
    private void Awake()
    {
        Destroy(gameObject, .625f);
    }
}
