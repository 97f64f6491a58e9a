/*
 * Explosion effect for the second turret. It turns on its first two children at start and destroys
 * them after timeOfEffectors seconds. Pieces0, Pieces1 and Pieces2 each reveal one debris object.
 */
using UnityEngine;

public class Turret_2_ExplosionScript : MonoBehaviour {

    private GameObject parent;
    public GameObject pieces0;
    public GameObject pieces1;
    public GameObject pieces2;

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
        // Destruction happens at frame end, so each later frame queues the next first two children
        // until the object has none.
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

    // выводим кусочки
    public void Pieces2()
    {
        pieces2.SetActive(true);
    }
}
