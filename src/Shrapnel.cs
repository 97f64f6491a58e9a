using UnityEngine;

/// <summary>
/// Spinning projectile whose damage is rolled per hit and which bursts into a debris prefab on
/// contact or death.
/// </summary>
public class Shrapnel : EnemyController
{
    //Двигается вращаясь

    [Header("Damage")]
    // Диапазон урона
    public int minDamage;
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so with minDamage 0 and maxDamage 1 every
    /// hit deals 0.
    /// </summary>
    public int maxDamage = 1;

    [Header("Torque")]
    // Вращение
    public float minTorque = 800f;
    public float maxTorque = 1300f;

    // Кусочки шрапнеля
    public GameObject shrapnelExplosion;

    // Нужно проверить в какую сторону летит шрапнель
    // Для части с вращением
    private Vector2 previuosPosition;
    // Проверил направление?
    private bool gotDirection = false;

    // 2D физика
    private Rigidbody2D rb2D;


    // Проинициализируем 2д физику
    private void Awake()
    {
        rb2D = GetComponent<Rigidbody2D>();
        previuosPosition = transform.position;
    }
    // Проверяем и задаем вращение по меньшей оси, так как при столкновении мы
    // задаем импульс
    private void Update()
    {
        if(!gotDirection)
        {
            // The spin follows the first horizontal movement seen: moving right gives negative
            // (clockwise) torque, moving left positive.
            if(transform.position.x - previuosPosition.x > 0)
            {
                gotDirection = true;
                rb2D.AddTorque(Random.Range(-maxTorque, -minTorque));
            }
            if (transform.position.x - previuosPosition.x < 0)
            {
                gotDirection = true;
                rb2D.AddTorque(Random.Range(minTorque, maxTorque));
            }
            // previuosPosition starts at the spawn position, so the first frame compares against
            // where the shrapnel appeared.
            previuosPosition = transform.position;
        }
        // Проверка на количество жизней
        if(health <= 0)
        {
            // Health is inherited from EnemyController, so it can be shot down before hitting
            // anything.
            DoOnCollision();
        }
    }

    /// <summary>
    /// Проверка на попадание по какому нибудь триггер коллайдеру
    /// </summary>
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

                // рандомный урон из диапазона
                _playerController.Damage(Random.Range(minDamage, maxDamage), owner);
                DoOnCollision();
            }
            // проверка компонента enemy
            else if (collision.gameObject.tag.Equals("Enemy"))
            {
                // оно не может стрелять по владельцу
                EnemyController _enemyController = collision.gameObject.GetComponent<EnemyController>();
                // если у врага есть компонент, наносим урон
                if (_enemyController != null)
                {
                    if (owner == collision.gameObject || owner == _enemyController.owner)
                    {
                        return;
                    }

                    if (_enemyController != null)
                    {
                        _enemyController.Damage(Random.Range(minDamage, maxDamage), owner);
                    }
                }
                DoOnCollision();
            }
            // если тег равен Shield
            else if (collision.gameObject.tag.Equals("Shield"))
            {
                // Shrapnel fired by the player ignores shields; any other owner breaks an unlocked
                // shield and bursts.
                if (owner != PlayerController.instance.gameObject)
                {
                    ShieldController _shieldController = collision.gameObject.GetComponent<ShieldController>();
                    if (!_shieldController.isLocked)
                    {
                        _shieldController.DeleteElf();
                    }
                    DoOnCollision();
                }
            }
            // если дом или снаряд, то ничего не происходит
            else if (collision.gameObject.tag.Equals("House") || collision.gameObject.tag.Equals("Projectile"))
            {
                return;
            }
            // уничтожаем снаряд
            else
            {
                DoOnCollision();
            }
        }
    }

    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    // создаём эффект взрыва и удаляем снаряд
    private void DoOnCollision()
    {
        // The debris is spawned as a separate object so it outlives the projectile.
        Instantiate(shrapnelExplosion, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
