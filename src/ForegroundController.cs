/*
 * Foreground tile that scrolls with the hero. Once it is behind the player, it lowers either the
 * level constructor's foreground count or its foreground environment count, chosen by isEnv, and
 * then destroys itself after a delay. Awake keeps the second and third children, when they exist,
 * as house and decor.
 */
using UnityEngine;

public class ForegroundController : ScrollingObject
{
    public static bool isRender = true;

    public bool isEnv;

    //наш дом
    private GameObject house;

    // декорации спрайты
    private GameObject decor;

    private void Awake()
    {
        // Child 0 is skipped. With a single child both fields stay null, and with two children
        // only house is set.
        if (transform.childCount > 1)
        {
            house = transform.GetChild(1).gameObject;
        }

        if (transform.childCount > 2)
        {
            decor = transform.GetChild(2).gameObject;
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        hasCalledDispose = false;
        CalculateDistanceBehindPlayer();
    }

    void Update()
    {
        Scroll();
    }

    private void MakePretty()
    {
        if (PlayerController.instance.gameObject.transform.position.x > transform.position.x && decor != null)
        {
            decor.SetActive(true);
        }
    }

    protected override void DisposeObject()
    {
        if (DestroyCondition() && !hasCalledDispose)
        {
            hasCalledDispose = true;
            if (!isEnv)
            {
                LevelConstructor.instance.frontCounter--;
            }
            else
            {
                LevelConstructor.instance.frontEnvCounter--;
            }
            Destroy(gameObject, delayBeforeDestroy);
        }
    }
}
