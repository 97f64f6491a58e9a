/*
 * Shifts this object along x by the hero's x movement since the previous frame, seeding the stored
 * position on the first update.
 */
using UnityEngine;

public class moonScript : MonoBehaviour
{

    private Vector3 previousPos = Vector3.zero;

    void Start()
    {

    }

    void Update()
    {
        if (previousPos == Vector3.zero)
        {
            previousPos = PlayerController.instance.transform.position;
        }
        transform.position += new Vector3(PlayerController.instance.transform.position.x - previousPos.x, 0, 0);
        previousPos = PlayerController.instance.transform.position;
    }
}
