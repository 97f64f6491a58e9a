/*
 * Background tile that scrolls left with the hero and extends itself by cloning its prefab at its
 * first child, the end node. The static count rises in Start and falls once, in DisposeObject,
 * when the tile has passed behind the player.
 */
using UnityEngine;

public class BackgroundController : ScrollingObject
{
    public static int numberOfBacks = 0;

    public GameObject endNode; 
    public GameObject prefab;
    public bool hasSpawned;

    private void Start()
    {
        // связываем endNode с первым дочерним объектом
        hasCalledDispose = false;
        endNode = transform.GetChild(0).gameObject;
        // дистанция задняя и дистанция переднняя
        CalculateAdditionalDistance(endNode.transform.position);
        CalculateDistanceBehindPlayer();
        numberOfBacks++;
    }

    private void Update()
    {
        Scroll();

        // hasSpawned makes each tile clone its prefab at most once.
        if(numberOfBacks < 2 && !hasSpawned)
        {
            Instantiate(prefab, endNode.transform.position, Quaternion.identity);
            hasSpawned = true;
        }
    }

    protected override void DisposeObject()
    {
        if(DestroyCondition() && !hasCalledDispose)
        {
            hasCalledDispose = true;
            numberOfBacks--;
            Destroy(gameObject, delayBeforeDestroy);
        }
    }
}
