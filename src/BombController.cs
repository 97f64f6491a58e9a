/*
 * Keeps one globally reachable bomb that, when triggered, plays its "Boom" animation and kills
 * every object tagged Enemy. Its radius is recomputed from the stored BombRadius upgrade level at
 * start and after each scene load.
 */
using UnityEngine;

public class BombController : MonoBehaviour
{
    public static BombController instance;

    Animator anim;

    public float baseRadius = 3;
    public float radiusPerLevel = 1;
    public float radius = 5;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        anim = GetComponent<Animator>();
    }

    void Start()
    {
        // Example: BombRadius level 2 with the default values gives 2 * 1 + 3 = 5.
        radius = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel("BombRadius") * radiusPerLevel + baseRadius;
    }

    private void OnLevelWasLoaded(int level)
    {
        radius = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel("BombRadius") * radiusPerLevel + baseRadius;
    }

    void Update()
    {
    }

    public void Explode()
    {
        anim.SetTrigger("Boom");

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject enemyGO in enemies)
        {
            EnemyController enemy = enemyGO.GetComponent<EnemyController>();
            enemy.Kill();
        }
    }
}
