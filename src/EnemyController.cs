/*
 * Base for enemies: holds health and the source of the last hit, gives score on an awarded kill,
 * destroys the object once it leaves the play area, and tracks whether it is visible.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    [HideInInspector]
    public static bool ignorePlayer = false;

    [Header("Enemy controller")]

    public int health = 1;
    public int maxHealth = 1;
    public float awardForKilling = 10;
    public float distanceBehindPlayer = 35;
    [HideInInspector]
    protected bool isInCamera;

    [HideInInspector]
    public GameObject lastHit;
    [HideInInspector]
    public GameObject owner;

    [Header("Death animation")]
    public float deathDealay = 0f;
    protected float deathTimer = 0f;
    [HideInInspector]
    public bool isDead;

    private void Awake()
    {

    }

    /// <summary>
    /// Only lowers health; each subclass checks health itself to decide when it dies.
    /// </summary>
    public virtual void Damage(int damage, GameObject source)
    {
        health -= damage;
        lastHit = source;
    }

    public void Kill()
    {
        // Setting health to 0 lets the subclass's own health check run the death logic.
        health = 0;
        Debug.Log("DEATH");
    }

    protected void Award()
    {
        // The score added is scaled by the multiplier: 10 with a multiplier of 2 adds 20, while
        // the popup shows the plain 10.
        GameController.instance.AddScore(awardForKilling * GameController.instance.scoreMultiplier);
        EnemyScoreSpawner.instance.Spawn(transform.position, (int)awardForKilling);
    }

    protected void CheckDispose()
    {
        if (transform.position.y < 0)
        {
            Destroy(gameObject);
        }

        // Destroyed once x is -3 or less, for example at x = -3, since -3 + 3 <= 0.
        if (transform.position.x + 3 <= 0)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Unity calls these when a renderer on this object enters or leaves a camera's view.
    /// </summary>
    private void OnBecameVisible()
    {
        isInCamera = true;
    }

    private void OnBecameInvisible()
    {
        isInCamera = false;
    }
}
