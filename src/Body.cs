/*
 * Keeps the sibling at child index 1 as the arm, and on the first DisableBody stops the parent
 * shooting, lets it fall and removes the arm.
 */
using UnityEngine;

public class Body : MonoBehaviour
{
    GameObject arm;
    bool hasDoneOnce;

    void Update()
    {
        if (transform.parent.transform.childCount > 1)
        {
            arm = transform.parent.transform.GetChild(1).gameObject;
        }
    }

    public void DisableBody()
    {
        if (!hasDoneOnce)
        {
            hasDoneOnce = true;
            transform.parent.gameObject.GetComponent<ShootingEnemy>().enabled = false;
            // A gravity scale of 1 makes the parent body fall.
            transform.parent.gameObject.GetComponent<Rigidbody2D>().gravityScale = 1;
            Destroy(arm);
        }
    }
}
