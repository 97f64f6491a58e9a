/*
 * Projectile fired by a turret. Fire stores the owner and a launch vector, and the first
 * FixedUpdate applies that vector once as an impulse. On a trigger hit, the shard damages the
 * player or an enemy not tied to its owner. It breaks an unlocked shield when not fired by the
 * hero, ignores houses and other projectiles, and explodes on anything else. Exploding plays
 * Explode, sets a leftward velocity at the hero's speed, turns physics off and destroys the shard
 * after two seconds. Without an animator the shard is destroyed at once.
 */
using UnityEngine;

public class IceShardBehaviour : MonoBehaviour
{
    // Нам нужно ранить игрока
    [Header("Projectile settings")]
    // Хозяин
    public GameObject owner;
    // Направление
    public Vector3 direction = Vector3.zero;
    // Поврежение
    public int damage = 1;

    private float projectileSpeed;

    private Vector3 vel = Vector3.zero;

    private Animator animator;

    /// <summary>
    /// The impulse is applied only once. If Fire comes after the first FixedUpdate, vel is still
    /// zero then and no force is ever applied.
    /// </summary>
    private bool addedForce = false;
    public Rigidbody2D rb2D;

    private void Awake()
    {
        rb2D = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    public void Fire(Vector3 _projectileSpeed, GameObject _owner)
    {
        owner = _owner;
        // Applied with ForceMode2D.Impulse, so the velocity change is this vector divided by the
        // body's mass.
        vel = _projectileSpeed;
    }

    private void FixedUpdate()
    {
        if (!addedForce)
        {
            addedForce = true;
            if (rb2D != null && vel != Vector3.zero)
                rb2D.AddForce(vel, ForceMode2D.Impulse);
        }
    }

    /// <summary>
    /// Leaving the view of every camera destroys the shard, so missed shots are removed.
    /// </summary>
    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //проверяем есть ли обьект который был столкнут
        if (collision.gameObject != null)
        {
            // отладка тегов
            Debug.Log(collision.gameObject.tag);
            // проверка компонента player
            if (collision.gameObject.tag.Equals("Player"))
            {
                // если его выпустил игрок то он ничего не делает
                if (owner == collision.gameObject)
                    return;

                // сделать наносим урон
                // Assumes every object tagged Player carries a PlayerController.
                PlayerController _playerController = collision.gameObject.GetComponent<PlayerController>();
                _playerController.Damage(damage, owner);
                if (animator != null)
                {
                    animator.SetTrigger("Explode");
                    Destroy(gameObject, 2f);
                    rb2D.velocity = Vector2.left * GameController.instance.PlayerHorizontalSpeed;
                    rb2D.simulated = false;
                }
                else
                    Destroy(gameObject);
            }
            // проверка компонента enemy
            else if(collision.gameObject.tag.Equals("Enemy"))
            {
                // оно не может стрелять по владельцу
                EnemyController _enemyController = collision.gameObject.GetComponent<EnemyController>();
                // если у врага есть компонент, наносим урон
                if (_enemyController != null)
                {
                    // The shard skips both its owner and any enemy whose owner field is that same
                    // object.
                    if (owner == collision.gameObject || owner == _enemyController.owner)
                    {
                        return;
                    }

                    if (_enemyController != null)
                    {
                        _enemyController.Damage(damage, owner);
                    }
                }
                // An Enemy-tagged hit without an EnemyController still explodes the shard.
                if (animator != null)
                {
                    animator.SetTrigger("Explode");
                    Destroy(gameObject, 2f);
                    rb2D.velocity = Vector2.left * GameController.instance.PlayerHorizontalSpeed;
                    rb2D.simulated = false;
                }
                else
                    Destroy(gameObject);
            }
            // если тег равен Shield
            else if(collision.gameObject.tag.Equals("Shield"))
            {
                // A shard fired by the hero passes through shields. Any other owner, including
                // null, breaks an unlocked shield and explodes.
                if(owner != PlayerController.instance.gameObject)
                {
                    ShieldController _shieldController = collision.gameObject.GetComponent<ShieldController>();
                    if(!_shieldController.isLocked)
                    {
                        _shieldController.DeleteElf();
                    }
                    if (animator != null)
                    {
                        animator.SetTrigger("Explode");
                        Destroy(gameObject, 2f);
                        rb2D.velocity = Vector2.left * GameController.instance.PlayerHorizontalSpeed;
                        rb2D.simulated = false;
                    }
                    else
                        Destroy(gameObject);
                }
            }
            // если дом или снаряд, то ничего не происходит
            else if (collision.gameObject.tag.Equals("House") || collision.gameObject.tag.Equals("Projectile"))
            {
                // Houses and projectiles leave the shard flying.
                return;
            }
            // уничтожаем снаряд
            else
            {
                if (animator != null)
                {
                    animator.SetTrigger("Explode");
                    Destroy(gameObject, 2f);
                    rb2D.velocity = Vector2.left * GameController.instance.PlayerHorizontalSpeed;
                    rb2D.simulated = false;
                }
                else
                    Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Removing the Rigidbody2D stops physics from moving the shard before the Explode animation
    /// starts.
    /// </summary>
    public void DoOnCollision()
    {
        Destroy(rb2D);
        animator.SetTrigger("Explode");
    }

    public void DestroyGO()
    {
        Destroy(gameObject);
    }
}
