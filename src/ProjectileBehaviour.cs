/*
 * Moves a 2D projectile and settles what happens on contact. After spawning, Fire sets the
 * velocity and the owner. FixedUpdate then either moves the body by that velocity on every physics
 * step or, with oneTimeForce, applies it once as an impulse. OnTriggerEnter2D sorts contacts by
 * tag: it damages players and, when allowed, enemies, knocks elves off a shield, and skips its own
 * owner. On an accepted hit it plays a Hit animation and is destroyed two seconds later, or it is
 * destroyed at once when no Animator was found.
 */
using UnityEngine;

public class ProjectileBehaviour : MonoBehaviour
{
    [Header("Projectile settings")]
    public GameObject owner;
    [Header("Animation settings")]
    public Animator animator;
    public Rigidbody2D rb2D;
    /// <summary>
    /// Units per second in step-by-step mode, or the impulse in one-time mode; the 2D body uses
    /// only x and y.
    /// </summary>
    public Vector3 velocity = Vector3.zero;
    public int damage = 1;
    public bool ignoreEnemies = true;
    public bool oneTimeForce = false;
    private bool hasAddedForce = false;

    public bool inheriteDirection = false;

    void Awake()
    {
        rb2D = GetComponent<Rigidbody2D>();

        // Searches this object first, then only the first child; deeper children are not searched.
        if (animator == null)
        {
            if (GetComponent<Animator>() != null)
            {
                animator = GetComponent<Animator>();
            }
            else if (transform.childCount > 0 && transform.GetChild(0).GetComponent<Animator>() != null)
            {
                animator = transform.GetChild(0).GetComponent<Animator>();
            }
        }

        if (animator != null)
        {
            animator.SetTrigger("Fly");
        }
    }

    /// <summary>
    /// Это становится базовым импульсом для движения снаряда
    /// </summary>
    /// <param name="_velocity">Вектор скорости снаряда</param>
    public void Fire(Vector3 _velocity, GameObject _owner)
    {
        velocity = _velocity;
        owner = _owner;
    }

    void FixedUpdate()
    {
        // A hit clears simulated, which stops all movement below for the two seconds before
        // destruction.
        if (rb2D.simulated)
        {
            if (inheriteDirection)
            {
                // A velocity pointing left gives 0 degrees and one pointing up, (0,1), gives -90,
                // so the rotation follows the flight path measured from the left.
                transform.rotation = Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.left, velocity));
            }

            if (!oneTimeForce)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so a velocity of (-10,0,0)
                // with a 0.02 s step moves the body 0.2 units per call.
                rb2D.MovePosition(transform.position + velocity * Time.deltaTime);
            }
            else if (!hasAddedForce)
            {
                rb2D.AddForce(velocity, ForceMode2D.Impulse);
                hasAddedForce = true;
            }
        }
    }

    /// <summary>
    /// Снаряд исчезает, когда его не видно в камере
    /// </summary>
    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Коллизия для снаряда
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject != null)
        {
            Debug.Log(collision.gameObject.tag);
            if (collision.gameObject.tag == "Player")
            {
                if (owner == collision.gameObject)
                {
                    return;
                }

                var playerController = collision.gameObject.GetComponent<PlayerController>();
                playerController.Damage(damage, owner);

                if (animator != null)
                {
                    // Every branch uses the same hit sequence: trigger Hit, schedule destruction
                    // in 2 s, set a leftward velocity from the game's player horizontal speed,
                    // then turn simulation off.
                    animator.SetTrigger("Hit");
                    Destroy(gameObject, 2f);
                    rb2D.velocity = Vector2.left * GameController.instance.PlayerHorizontalSpeed;
                    rb2D.simulated = false;
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else if (collision.gameObject.tag == "Enemy" && !ignoreEnemies)
            {
                // Reached only when ignoreEnemies is false. With it true, an Enemy contact falls
                // through to the final branch, so the projectile is spent there and deals no
                // damage.
                var enemyController = collision.gameObject.GetComponent<EnemyController>();

                if (enemyController != null)
                {
                    if (owner == collision.gameObject || owner == enemyController.owner)
                    {
                        return;
                    }

                    if (enemyController != null)
                    {
                        enemyController.Damage(damage, owner);
                    }
                }

                // Runs even without an EnemyController, so an Enemy-tagged object that lacks one
                // still stops the projectile.
                if (animator != null)
                {
                    animator.SetTrigger("Hit");
                    Destroy(gameObject, 2f);
                    rb2D.velocity = Vector2.left * GameController.instance.PlayerHorizontalSpeed;
                    rb2D.simulated = false;
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else if (collision.gameObject.tag == "Shield" && owner != PlayerController.instance.gameObject)
            {
                // Reached only for projectiles not owned by the player. While the shield is
                // locked, no elves are removed, but the projectile is still spent.
                var shieldController = collision.gameObject.GetComponent<ShieldController>();
                if (!shieldController.isLocked)
                {
                    shieldController.DeleteElf();
                }

                if (animator != null)
                {
                    animator.SetTrigger("Hit");
                    Destroy(gameObject, 2f);
                    rb2D.velocity = Vector2.left * GameController.instance.PlayerHorizontalSpeed;
                    rb2D.simulated = false;
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else if (collision.gameObject.tag != "House" && collision.gameObject.tag != "Projectile")
            {
                // Lets the player's own projectiles pass through the shield, and ignores House and
                // Projectile objects; anything else stops the projectile.
                if(!(collision.gameObject.tag == "Shield" && owner == PlayerController.instance.gameObject))
                {
                    if (animator != null)
                    {
                        animator.SetTrigger("Hit");
                        Destroy(gameObject, 2f);
                        rb2D.velocity = Vector2.left * GameController.instance.PlayerHorizontalSpeed;
                        rb2D.simulated = false;
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
