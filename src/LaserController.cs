/*
 * A laser beam that deals damage on trigger contact. Every hit spawns an effect at the other
 * object's position; the tag then picks what happens: players and enemies take damage and a shield
 * has DeleteElf called.
 */
using UnityEngine;

public class LaserController : EnemyController
{
    [Header("Laser")]
    public BarrierController barrier;
    public GameObject damageEffect;

    public int damage;

    private void Awake()
    {
        // A BarrierController's GiveStats can set this damage again later.
        if(barrier != null)
            damage = barrier.laserDamage;
    }

    public void MakeAnEffect(Vector3 position)
    {
        Instantiate(damageEffect, position, Quaternion.identity);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject != null)
        {
            MakeAnEffect(collision.gameObject.transform.position);

            if(collision.gameObject.tag == "Player")
            {
                GameObject go = collision.gameObject;
                PlayerController pc = go.GetComponent<PlayerController>();

                // The laser's own object is passed as the source, so an enemy killed by it records
                // the laser, not the player, as lastHit.
                pc.Damage(damage, gameObject);
            }
            else if(collision.gameObject.tag == "Enemy")
            {
                GameObject go = collision.gameObject;
                EnemyController en = go.GetComponent<EnemyController>();

                // Only enemies are checked for a missing component; the player and shield branches
                // call theirs directly.
                if(en != null)
                {
                    en.Damage(damage, gameObject);
                }
            }
            else if(collision.gameObject.tag == "Shield")
            {
                ShieldController sh = collision.gameObject.GetComponent<ShieldController>();
                sh.DeleteElf();
            }
        }
    }
}
