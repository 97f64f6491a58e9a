/*
 * Turret explosion effect. It turns on its first two children when it starts and destroys them
 * once timeOfEffectors seconds have passed. Pieces0 and Pieces1 reveal the debris objects.
 */
using UnityEngine;

public class Turret_1_ExplosionScript : MonoBehaviour {

    private GameObject parent;
    public GameObject pieces0;
    public GameObject pieces1;

    private float timer = 0;
    public float timeOfEffectors = 2;

    // Узнаём родителя турели
    private void Awake()
    {
        parent = transform.parent.gameObject;
    }

    // включаем эффекты
    private void Start()
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(1).gameObject.SetActive(true);
    }

    // Таймер для деактивации эффектов, оставляем только кусочки
    private void Update()
    {
        timer += Time.deltaTime;
        // Destruction happens at frame end, so each later frame takes the next first two children
        // until none are left.
        if (timer >= timeOfEffectors && transform.childCount > 0)
        {
            Destroy(transform.GetChild(0).gameObject);
            Destroy(transform.GetChild(1).gameObject);
        }
    }

    // выводим кусочки
    public void Pieces0()
    {
        pieces0.SetActive(true);
    }
    // выводим кусочки
    public void Pieces1()
    {
        pieces1.SetActive(true);
    }
}
