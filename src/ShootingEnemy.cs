using UnityEngine;

/// <summary>
/// Ground soldier and helicopter gunner: shoots at the player through its arm's Shoot animation.
/// </summary>
public class ShootingEnemy : EnemyController
{
    [Header("Weapon")]
    public GameObject projectile;
    public float projectileSpeed = 5;
    public int damage;

    [HideInInspector]
    public float timer;
    // time between shots
    public float coolDown = 1;

    [Header("Arm")]
    // Arm clamps its angle to these
    public float minAngle = -90;
    public float maxAngle = 90;

    private Body body;
    private GameObject arm;
    private Animator armAnimator;

    private void Awake()
    {
        // The child order is a fixed contract: 0 is the body, 1 the arm with its Animator.
        body = transform.GetChild(0).GetComponent<Body>();
        arm = transform.GetChild(1).gameObject;
        armAnimator = arm.GetComponent<Animator>();
    }

    private void FixedUpdate()
    {
        if (!isDead && isInCamera)
        {
            timer += Time.deltaTime;
            if (timer > coolDown)
            {
                // The Shoot clip calls Arm.Shoot, which calls StartShoot.
                armAnimator.SetTrigger("Shoot");
                timer = 0;
            }
        }

        if (health <= 0 && !isDead)
        {
            isDead = true;
            body.DisableBody();
            // Only a kill whose last hit came from the player grants the award.
            if (lastHit == PlayerController.instance.gameObject)
            {
                Award();
            }
            lastHit = null;
        }
    }

    public void StartShoot()
    {
        // Aimed straight at the player from the arm, in the plane.
        Vector2 direction = ((Vector2)(PlayerController.instance.transform.position - arm.transform.position)).normalized;
        GameObject _clone = Instantiate(projectile, arm.transform.position, arm.transform.rotation);

        ProjectileBehaviour _projectile = _clone.GetComponent<ProjectileBehaviour>();
        _projectile.Fire(direction * projectileSpeed, gameObject);
        _projectile.damage = damage;
    }
}
