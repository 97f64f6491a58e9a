using UnityEngine;

/// <summary>
/// Ground turret that aims a lob ahead of the hero and fires through a Shoot animation trigger.
/// </summary>
public class TurretController : EnemyController
{
    [Header("Weapon")]
    public GameObject barrel;
    public GameObject projectile;
    public float projectileHorizontalSpeed;
    public float projectileVerticalSpeed = 8;
    public int damage;

    [Header("Service")]
    private Rigidbody2D rb2D;

    [HideInInspector]
    public float timer;
    // на сколько кадров вперёд предсказываем положение игрока
    public int framePrediction = 5;
    // время между стрельбой
    public float coolDown = 1;

    private Animator animator;

    private GameObject cannon;

    private GameObject fullTurret;

    // turret cannon rotation
    [Range(0, 1)]
    public float cannonRotationSpeed = 0.1f;

    public float leftRotationBorder = 95;
    public float rightRotationBorder = -25;

    private void Awake()
    {
        rb2D = GetComponent<Rigidbody2D>();
        // The child order is a fixed contract: 2 is the cannon with the barrel as its first child,
        // and 4 is the intact wreck model revealed after death.
        cannon = transform.GetChild(2).gameObject;
        barrel = cannon.transform.GetChild(0).gameObject;
        animator = cannon.GetComponent<Animator>();
        fullTurret = transform.GetChild(4).gameObject;
    }

    private void FixedUpdate()
    {
        if(!isDead)
        {
            if(isInCamera)
            {
                LookAtPlayer();
                // Time.deltaTime inside FixedUpdate returns the fixed step, so the cooldown counts
                // in physics time.
                timer += Time.deltaTime;
                if (timer > coolDown)
                {
                    // Переход в состояние стрельбы
                    animator.SetTrigger("Shoot");
                    timer = 0;
                }
            }
        }
        else
        {
            deathTimer += Time.deltaTime;

            if (deathTimer >= deathDealay && cannon != null)
            {
                // After the death delay the cannon eases back to upright; the exact identity
                // comparison uses Unity's approximate quaternion equality.
                cannon.transform.rotation = Quaternion.Slerp(cannon.transform.rotation, Quaternion.identity, cannonRotationSpeed);

                if (cannon.transform.rotation == Quaternion.identity)
                {
                    DestroyExtraComponents();
                }
            }
        }

        if (health <= 0 && !isDead)
        {
            // Only a kill whose last hit came from the player grants the award.
            if (lastHit == PlayerController.instance.gameObject)
            {
                KillWithAward();
            }
            else
            {
                KillWithoutAward();
            }
        }

    }

    /// <summary>
    /// непосредственно, во что завершится стрельба
    /// </summary>
    public void StartShoot()
    {
        // The shard spawns at the barrel with the cannon's rotation; Fire supplies the speed
        // computed by the last aim.
        GameObject _clone = Instantiate(projectile, barrel.transform.position, cannon.transform.rotation);

        IceShardBehaviour _shardBehaviour = _clone.GetComponent<IceShardBehaviour>();
        _shardBehaviour.Fire(new Vector3(projectileHorizontalSpeed, projectileVerticalSpeed, 0), gameObject);
        _shardBehaviour.damage = damage;
    }
    // Убивает без награды в виде статуи игроку
    private void KillWithoutAward()
    {
        isDead = true;
        lastHit = null;
    }
    // Добавляет награду
    private void KillWithAward()
    {
        isDead = true;
        lastHit = null;

        Award();
    }

    /// <summary>
    /// Меняет горизонтальную скорость снаряда
    /// </summary>
    private void CalculateHorizontalSpeed()
    {
        // Aims at where the hero will be framePrediction physics steps ahead, for example 5 steps
        // × 0.02 s × speed 10 = 1 unit ahead.
        float _targetX = PlayerController.instance.transform.position.x +
            GameController.instance.PlayerHorizontalSpeed * Time.fixedDeltaTime * framePrediction;
        float _targetY = PlayerController.instance.transform.position.y;

        float _dy = _targetY - transform.position.y;
        float _dx = _targetX - transform.position.x;
        float _gravity = Physics2D.gravity.y;

        // The discriminant of dy = v·t + g·t²/2; when it is not positive the target height is out
        // of reach and t stays 1.
        float _discriminant = projectileVerticalSpeed * projectileVerticalSpeed + 2 * _gravity * _dy;

        float _t = 1;
        if(_discriminant > 0)
        {
            // With g negative this root is the rising-side crossing of the target height when the
            // hero is above; at or below it that crossing is not ahead in time, so the falling side
            // is taken: for v = 8, g = -9.81 and dy = 0 it gives t = 1.63.
            _t = (-projectileVerticalSpeed + (_dy > 0 ? 1 : -1) * Mathf.Sqrt(_discriminant)) / _gravity;
        }

        projectileHorizontalSpeed = _dx / _t;
    }

    /// <summary>
    /// пушка относительно угла снаряда меняет угол 
    /// </summary>
    private float CalculateCannonAngle()
    {
        // Measured from straight up, so a right-leaning shot gives a negative angle about z.
        return Vector2.SignedAngle(Vector2.up, new Vector2(projectileHorizontalSpeed, projectileVerticalSpeed));
    }

    /// <summary>
    /// Пушка смотрит на игрока 
    /// </summary>
    private void LookAtPlayer()
    {
        CalculateHorizontalSpeed();

        cannon.transform.rotation = Quaternion.Euler(0, 0, CalculateCannonAngle());
    }

    // уничтожаем экстра элементы, и выводим фуллпушку
    // потому что, эта задаспа происходит после взрыва и анимации взрыва
    private void DestroyExtraComponents()
    {
        // Children 0 to 3 are removed and child 4 is shown in their place, so the child order
        // above must not change.
        Destroy(gameObject.transform.GetChild(0).gameObject);
        Destroy(gameObject.transform.GetChild(1).gameObject);
        Destroy(gameObject.transform.GetChild(2).gameObject);
        Destroy(gameObject.transform.GetChild(3).gameObject);
        fullTurret.SetActive(true);
    }

    // уничтожаем турель
    public void DestroyGameobject()
    {
        Destroy(gameObject);
    }

    // Уничтожаем турель через 2 сек, после того, как она пропала из камеры
    private void OnBecameInvisible()
    {
        // The turret is destroyed two seconds after it leaves every camera.
        Destroy(gameObject, 2);
    }
}
