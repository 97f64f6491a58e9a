/*
 * Drives the weapon muzzle: each frame it mirrors the game's shooting flag by showing or hiding
 * the muzzle sprite and choosing a muzzle animation from the parent object's name, and Fire spawns
 * projectiles from the barrel. Damage is computed once at start from the ShootingPower upgrade
 * level and the player's per-level damage values, and every projectile it fires receives that
 * value. It reads the player and game controller singletons each frame, so both must exist before
 * Update and Fire run.
 */
using System.Collections.Generic;
using UnityEngine;

public class MuzzleChanger : MonoBehaviour
{
    /// <summary>
    /// Every instance overwrites this in Awake, so the one awakened last is the one reachable here.
    /// </summary>
    public static MuzzleChanger instance;

    public int damage;
    public GameObject barrel;

    Animator anim;
    /// <summary>
    /// Set once the animation for the current shooting period has been chosen and cleared when
    /// shooting stops, so the selection trigger fires only once per period.
    /// </summary>
    bool ditOnce;

    Type currentState;

    [System.Serializable]
    public class Projectile
    {
        public Type type;
        public List<GameObject> projectiles;
    }
    /// <summary>
    /// Fire indexes this list by position, so entries 0, 1 and 2 must hold the Candy, Laser and
    /// Water prefabs; each Projectile's own type field is not consulted.
    /// </summary>
    public List<Projectile> candyTypes;

    public enum Type
    {
        Candy,
        Laser,
        Water
    }

    SpriteRenderer rend;

    private void Awake()
    {
        instance = this;
        ditOnce = false;

        rend = gameObject.GetComponent<SpriteRenderer>();
        anim = gameObject.GetComponent<Animator>();
        rend.enabled = false;
    }

    void Start()
    {
        // Example: ShootingPower level 3 with damagePerLevel 2 and baseDamage 5 gives 3 * 2 + 5 =
        // 11.
        damage = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel("ShootingPower") * PlayerController.instance.damagePerLevel + PlayerController.instance.baseDamage;
    }

    void Update()
    {
        anim.SetFloat("AnimationSpeed", PlayerController.instance.shootingSpeed);

        // Shooting
        if (GameController.instance != null)
        {
            if (GameController.instance.isShooting)
            {
                if (!rend.enabled)
                {
                    rend.enabled = true;
                }

                if (!ditOnce)
                {

                    ditOnce = true;
                    // Parent names are matched by substring in this order, so a name containing
                    // several markers takes the first matching branch; any unmatched name falls
                    // through to the fire animation.
                    if (transform.parent.name.Contains("BlueFish_Set") || transform.parent.name.Contains("RedFish_Set"))
                    {
                        anim.SetTrigger("SelectedWater");

                    }
                    else if (transform.parent.name.Contains("StarWars_Set"))
                    {
                        anim.SetTrigger("SelectedLaser");
                    }
                    else if (transform.parent.name.Contains("Bread") || transform.parent.name.Contains("Corgi") || transform.parent.name.Contains("Plane"))
                    {
                        anim.SetTrigger("SelectedEmpty");
                    }
                    else
                    {
                        anim.SetTrigger("SelectedFire");
                    }

                    anim.SetFloat("AnimationSpeed", PlayerController.instance.shootingSpeed);
                }
            }
            else
            {
                ditOnce = false;
                if (rend != null)
                {
                    rend.enabled = false;
                }

                // Checks layer 0 so that NoAnim is sent only while a state other than Default is
                // playing.
                if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Default"))
                {
                    anim.SetTrigger("NoAnim");
                }
            }
        }
    }

    public void Fire(Type type)
    {
        Vector2 forwardVector = Vector2.right;

        if (GameController.instance.isShooting)
        {
            GameObject projectilePrefab = null;
            if (type == Type.Candy)
            {
                projectilePrefab = candyTypes[0].projectiles[Random.Range(0, candyTypes[0].projectiles.Count)];
            }
            if (type == Type.Laser)
            {
                projectilePrefab = candyTypes[1].projectiles[Random.Range(0, candyTypes[1].projectiles.Count)];
            }
            if (type == Type.Water)
            {
                projectilePrefab = candyTypes[2].projectiles[Random.Range(0, candyTypes[2].projectiles.Count)];
            }

            // Negative horizontal player velocity is clamped to zero so backward movement never
            // slows projectiles, while vertical velocity is added as is.
            float moveX = PlayerController.instance.move.x;
            if (moveX <= 0)
            {
                moveX = 0;
            }
            float moveY = PlayerController.instance.move.y;

            Vector2 forwardMovement = new Vector2(moveX, moveY);

            GameObject projectile = Instantiate(projectilePrefab, barrel.transform.position, Quaternion.identity);
            ProjectileBehaviour projectileBehaviour = projectile.GetComponent<ProjectileBehaviour>();

            float spread = PlayerController.instance.spread;
            // Each axis gets an independent offset in [-spread, spread] added to the right vector
            // before normalizing, so the spread tilts the direction without changing the speed.
            Vector2 randomSpread = new Vector2(Random.Range(-spread, spread), Random.Range(-spread, spread));

            projectileBehaviour.damage = damage;
            projectileBehaviour.Fire((forwardVector + randomSpread).normalized * PlayerController.instance.projectileSpeed + forwardMovement, PlayerController.instance.gameObject);

            if (PlayerController.instance.isPowerUpShooting)
            {
                projectile = Instantiate(projectilePrefab, barrel.transform.position, Quaternion.identity);
                projectileBehaviour = projectile.GetComponent<ProjectileBehaviour>();

                projectileBehaviour.damage = damage;
                // With power-up shooting, two more shots go out along fixed offsets: (1 + 0.5, 1)
                // normalized points about 33.7 degrees above straight ahead, and the second shot
                // mirrors it below.
                Vector2 additionalSpread = new Vector2(0.5f, 1f);
                projectileBehaviour.Fire((forwardVector + additionalSpread).normalized * PlayerController.instance.projectileSpeed + forwardMovement, PlayerController.instance.gameObject);

                projectile = Instantiate(projectilePrefab, barrel.transform.position, Quaternion.identity);
                projectileBehaviour = projectile.GetComponent<ProjectileBehaviour>();

                projectileBehaviour.damage = damage;
                additionalSpread = new Vector2(0.5f, -1f);
                projectileBehaviour.Fire((forwardVector + additionalSpread).normalized * PlayerController.instance.projectileSpeed + forwardMovement, PlayerController.instance.gameObject);
            }
        }
    }
}
