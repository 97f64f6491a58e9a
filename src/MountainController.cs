/*
 * Mountain tile in a self-extending chain. Start measures the gap to its end node, adds that gap
 * to the destroy distance, and raises the static count. Each Update scrolls the tile. While fewer
 * than maxNumberOfInstances are counted, it clones one next tile at the end node, chosen by the
 * building type. Disposal lowers the count once.
 */
using UnityEngine;

public class MountainController : ScrollingObject
{
    public static int numberOfMountains = 0;
    [HideInInspector] 
    public GameObject endNode;
    public GameObject prefabMountain;
    public GameObject[] prefabsCity;
    public bool hasSpawned;
    public int maxNumberOfInstances = 8;
    // Start is called before the first frame update
    void Start()
    {
        hasCalledDispose = false;
        endNode = transform.GetChild(0).gameObject;
        CalculateAdditionalDistance(endNode.transform.position);
        CalculateDistanceBehindPlayer();
        numberOfMountains++;
    }

    // Update is called once per frame
    void Update()
    {
        Scroll();
        if (numberOfMountains < maxNumberOfInstances && !hasSpawned && LevelConstructor.instance != null)
        {
            // Only building type 0 gives mountains. Every other type takes a random city prefab,
            // whereas the forest layer also keeps type 1.
            if (LevelConstructor.instance.typeOfBuildings == 0)
            {
                Instantiate(prefabMountain, endNode.transform.position, Quaternion.identity);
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
            numberOfMountains--;
            Destroy(gameObject, delayBeforeDestroy);
        }
    }
}
