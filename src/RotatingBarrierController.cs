/*
 * A barrier that turns about z in step with the shared t, pushes laser damage to every laser in
 * its array and, once dead, runs its own teardown inside Logic instead of through machines.
 */
using UnityEngine;


/// <summary>
/// A barrier that spins around its centre and explodes once health drops to zero.
/// </summary>
public class RotatingBarrierController : BarrierController
{
    Animator animator;

    [Header("Movement")]
    public float rotationSpeed;

    [Header("References")]
    public LaserController[] lasers;


    private void Awake()
    {
        animator = GetComponent<Animator>();
        posY = transform.position.y;
    }

    /// <summary>
    /// Sets damage on every laser in the array; machine health is not set here.
    /// </summary>
    public override void GiveStats()
    {
        for (int i = 0; i < lasers.Length; i++)
        {
            lasers[i].damage = laserDamage;
        }
    }

    public override void Logic()
    {
        // Angle grows with t: t = 2 with rotationSpeed 90 gives 180 degrees.
        transform.rotation = Quaternion.Euler(0, 0, t * rotationSpeed);

        if (health <= 0 && !isDead)
        {                    
            isDead = true;
            // The first four children are removed only when at least four exist; with fewer, all
            // of them are left.
            if (transform.childCount >= 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    Destroy(transform.GetChild(i).gameObject);
                }
            }
            
            animator.SetTrigger("Explode");

            // As in BarrierController, there is a score only when the player's object dealt the
            // last damage.
            if (lastHit == PlayerController.instance.gameObject)
            {
                KillWithAward();
            }
            else
            {
                KillWithoutAward();
            }

            // The object stays for 0.6 seconds after the Explode trigger, then is destroyed.
            Destroy(gameObject, 0.6f);
        }
    }

    private void KillWithoutAward()
    {
        lastHit = null;
    }

    void KillWithAward()
    {
        lastHit = null;
        Award();
    }
}
