/*
 * Aims an enemy's arm at the player every frame, clamping the angle to the parent ShootingEnemy's
 * limits, and passes Shoot calls on to that ShootingEnemy.
 */
using UnityEngine;

public class Arm : MonoBehaviour
{
    GameObject head;
    ShootingEnemy shootingEnemy;


    private void Awake()
    {
        head = transform.parent.gameObject;

        shootingEnemy = head.GetComponent<ShootingEnemy>();
    }

    private void Update()
    {       
        if (PlayerController.instance.transform.position.x < transform.position.x)
        {
            // When the player is to the left, the angle is measured from world left, so a player
            // straight left gives 0 before clamping.
            transform.rotation = Quaternion.Euler(0, 0, Mathf.Clamp(CalculateAngleLinear(), shootingEnemy.minAngle, shootingEnemy.maxAngle));
        }
        else
        {
            // When the player is to the right, y is turned 180 to mirror the arm and the angle
            // from world right is negated, so a player 45 degrees above gives -45.
            transform.rotation = Quaternion.Euler(0, 180, Mathf.Clamp( -RightCalculateAngleLinear(),  shootingEnemy.minAngle, shootingEnemy.maxAngle));
        }
    }

    public void Shoot()
    {
        head.GetComponent<ShootingEnemy>().StartShoot();
    }

    float RightCalculateAngleLinear()
    {
        Vector2 toPlayer = PlayerController.instance.transform.position - transform.position;
        return Vector2.SignedAngle(Vector2.right, toPlayer);
    }

    float CalculateAngleLinear()
    {
        Vector2 toPlayer = PlayerController.instance.transform.position - transform.position;
        return Vector2.SignedAngle(Vector2.left,toPlayer);
    }
}
