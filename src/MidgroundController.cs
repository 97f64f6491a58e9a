using UnityEngine;

/// <summary>
/// Midground tile; isEnv selects which LevelConstructor counter to decrement.
/// </summary>
public class MidgroundController : ScrollingObject
{
    public bool isEnv;

    // Start is called before the first frame update
    void Start()
    {
        CalculateDistanceBehindPlayer();
    }

    // Update is called once per frame
    void Update()
    {
        Scroll();
    }

    protected override void DisposeObject()
    {
        if (DestroyCondition() && !hasCalledDispose)
        {
            hasCalledDispose = true;
            if (!isEnv)
            {
                // The counter must match the one used at spawn, or the spawn limits drift.
                LevelConstructor.instance.midCounter--;
            }
            else
            {
                LevelConstructor.instance.midEnvCounter--;
            }
            Destroy(gameObject, delayBeforeDestroy);
        }
    }
}
