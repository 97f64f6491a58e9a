/*
 * Each frame the mine settles any pending death from health and lastHit, then moves only while
 * alive, and runs CheckDispose whether dead or not. A charging mine inside the camera homes on the
 * player; otherwise it bobs around posY while drifting left. Both death paths mark it dead, clear
 * lastHit, trigger Explode and schedule its removal, but only the award path calls Award.
 */
using UnityEngine;

/// <summary>
/// A mine that bobs up and down while drifting left; a charging one flies at the player once it is
/// in the camera. It explodes on the player or the shield.
/// </summary>
public class MineController : EnemyController
{
    [Header("Damage")]
    public int explosionDamage;

    [Header("Movement")]
    public float amplitude;
    public float frequence;
    public float horizontalSpeed;
    float t;
    public float posY;

    [Header("Charge")]
    public bool isCharging;
    public float chargeSpeed;

    Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        // Movement sets y absolutely from posY, so a y placed on the transform after Awake is
        // overwritten next frame unless posY is changed too.
        posY = transform.position.y;
    }

    void Update()
    {
        if (health <= 0 && !isDead)
        {
            // Only a kill whose last hit came from the player grants the award; a null or other
            // lastHit does not.
            if (lastHit == PlayerController.instance.gameObject)
            {
                KillWithAward();
            }
            else
            {
                KillWithoutAward();
            }
        }

        if (!isDead)
        {
            if (isCharging && isInCamera)
            {
                // MoveTowards never overshoots the player, and t is frozen while charging, so the
                // bob resumes at the same phase if the mine leaves the camera.
                transform.position = Vector3.MoveTowards(transform.position, PlayerController.instance.transform.position, chargeSpeed * Time.deltaTime);
            }
            else
            {
                Movement();
            }
        }

        CheckDispose();
    }

    // Same as BarrierController.Movement
    void Movement()
    {
        Vector3 pos = transform.position;

        //up&down
        pos.y = posY + amplitude * Mathf.Sin(frequence * t);

        // t advances after sampling, so the first frame sits at posY; with frequence 3 and
        // amplitude 2, y peaks at posY + 2 near t ≈ 0.52 s.
        t += Time.deltaTime;

        //left
        pos.x -= horizontalSpeed * Time.deltaTime;

        transform.position = pos;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isDead)
        {
            return;
        }

        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<PlayerController>().Damage(explosionDamage, gameObject);
            KillWithoutAward();
        }
        else if (collision.gameObject.tag == "Shield")
        {
            ShieldController shieldController = collision.gameObject.GetComponent<ShieldController>();
            // A locked shield loses no elf but still destroys the mine.
            if (!shieldController.isLocked)
            {
                shieldController.DeleteElf();
            }
            KillWithoutAward();
        }
    }

    // The Explode clip plays for deathDealay before the mine is removed.
    private void KillWithoutAward()
    {
        isDead = true;
        lastHit = null;
        animator.SetTrigger("Explode");
        Destroy(gameObject, deathDealay);
    }

    private void KillWithAward()
    {
        isDead = true;
        lastHit = null;
        animator.SetTrigger("Explode");
        Destroy(gameObject, deathDealay);
        Award();
    }
}
