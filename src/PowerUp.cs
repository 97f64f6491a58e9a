/*
 * Makes a pickup that drifts left at horizontalSpeed while bobbing on a sine wave around its spawn
 * height. It destroys itself once it is more than distanceBehindPlayer units behind the player in
 * x, and applies its effect to the player singleton when the player or shield touches it.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{
    [Header("PowerUp settings")]
    public int powerUpType; //0=health 1=shield 2=bomb

    [Header("Movement settings")]
    public float horizontalSpeed = 4;
    public float amplitude = 0.5f;
    public float frequence = 1;
    private float posY;
    private float t;

    [Header("Dispose settings")]
    public float distanceBehindPlayer = 35;

    void Awake()
    {
        // The spawn height is the wave's centre line, so any height set from outside is
        // overwritten each frame.
        posY = transform.position.y;
    }

    void Update()
    {
        Vector3 pos = transform.position;
        t += Time.deltaTime;

        // Example: amplitude 0.5 and frequence 1 give a swing of 0.5 above and below the centre
        // that repeats every 2π seconds, about 6.28.
        float y = amplitude * Mathf.Sin(frequence * t);
        float yTangent = amplitude * frequence * Mathf.Cos(frequence * t);

        pos.y = posY + y;
        pos.x -= horizontalSpeed * Time.deltaTime;

        transform.position = pos;

        CheckDispose();
    }

    protected void CheckDispose()
    {
        if (PlayerController.instance != null)
        {
            if (PlayerController.instance.transform.position.x - transform.position.x > distanceBehindPlayer)
            {
                Destroy(this.gameObject);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject != null)
        {
            if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Shield")
            {
                // Health, shield and bomb pickups only add when the count is below the player's
                // maximum, and type 3 turns on power-up shooting; every type is destroyed on
                // contact, even when nothing was added.
                if (powerUpType == 0) //health
                {
                    if (PlayerController.instance.health < PlayerController.instance.maxHealth)
                    {
                        PlayerController.instance.health++;
                    }
                }
                else if (powerUpType == 1) //shield
                {
                    if (PlayerController.instance.shieldCurrentNumber < PlayerController.instance.shieldMaxNumber)
                    {
                        PlayerController.instance.shieldCurrentNumber++;
                    }
                }
                else if (powerUpType == 2)  //bomb
                {
                    if (PlayerController.instance.bombCurrentNumber < PlayerController.instance.bombMaxNumber)
                    {
                        PlayerController.instance.bombCurrentNumber++;
                    }
                }
                else if (powerUpType == 3)  //more shooting
                {
                    PlayerController.instance.isPowerUpShooting = true;
                }

                Destroy(this.gameObject);
            }
        }
    }
}
