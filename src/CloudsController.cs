/*
 * Scrolling cloud that, once past its destroy point, lowers the level constructor's cloud count
 * once and destroys itself after a delay.
 */
using UnityEngine;

public class CloudsController : ScrollingObject {

    private void Start()
    {
        CalculateDistanceBehindPlayer();

    }

    private void Update()
    {
        Scroll();
    }

    protected override void DisposeObject()
    {
        if(DestroyCondition() && !hasCalledDispose)
        {
            hasCalledDispose = true;
            LevelConstructor.instance.cloudsCounter--;
            Destroy(gameObject, delayBeforeDestroy);
        }
    }

}
