/*
 * Forest tile in a self-extending chain. Start measures the gap to its end node, adds that gap to
 * the destroy distance, and raises the static count. Each Update scrolls the tile. While fewer
 * than maxNumberOfInstances tiles are counted, it clones one next tile at the end node, chosen by
 * the level's building type. Disposal lowers the count once.
 */
using UnityEngine;

public class ForestController : ScrollingObject
{
    public static int numberOfForests = 0;
    [HideInInspector] 
    public GameObject endNode;
    public GameObject prefabForest;
    public GameObject[] prefabsCity;
    public bool hasSpawned;

    public int maxNumberOfInstances = 14;
    // Start is called before the first frame update
    void Start()
    {
        hasCalledDispose = false;
        endNode = transform.GetChild(0).gameObject;
        CalculateAdditionalDistance(endNode.transform.position);
        CalculateDistanceBehindPlayer();
        numberOfForests++;
    }

    // Update is called once per frame
    void Update()
    {
        Scroll();
        if (numberOfForests < maxNumberOfInstances && !hasSpawned && LevelConstructor.instance != null)
        {
            // Building types 0 and 1 give a forest. Any other value takes a random city prefab,
            // because int Random.Range excludes its upper bound, so every index is valid.
            if (LevelConstructor.instance.typeOfBuildings == 0 || LevelConstructor.instance.typeOfBuildings == 1)
            {
                Instantiate(prefabForest, endNode.transform.position, Quaternion.identity);
            }
            else
            {
                // Select special random
                Instantiate(prefabsCity[Random.Range(0, prefabsCity.Length)], endNode.transform.position, Quaternion.identity);
            }
            hasSpawned = true;
        }
    }
    protected override void DisposeObject()
    {
        if (DestroyCondition() && !hasCalledDispose)
        {
            hasCalledDispose = true;
            numberOfForests--;
            Destroy(gameObject, delayBeforeDestroy);
        }
    }
}
