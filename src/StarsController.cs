using UnityEngine;

/// <summary>
/// Star strip stretched by the hero's speed; isWorking false removes every strip on its next
/// update and clears the count.
/// </summary>
public class StarsController : ScrollingObject
{
    public static int numberOfStars;
    public static int maxNumberOfStars = 6;
    public static bool isWorking = true;

    public static bool isRendering = true;

    public GameObject endNode;
    public GameObject prefab;
    public bool hasSpawned;

    SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        endNode = transform.GetChild(0).gameObject;
        spriteRenderer = transform.GetChild(1).GetComponent<SpriteRenderer>();
        numberOfStars++;
        hasSpawned = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Rendering is toggled globally through the static flag each frame.
        spriteRenderer.enabled = isRendering;
        Scroll();

        if (isWorking)
        {
            if (GameController.instance.PlayerHorizontalSpeed != 0)
            {
                Vector3 _scale = transform.localScale;
                // растягиваем звезды по скорости игрока
                _scale.x = GameController.instance.PlayerHorizontalSpeed / HyperChase.instance.starsScaleFactor;
                transform.localScale = _scale;
            }
            // спавним следующие звезды на endNode
            if (numberOfStars < maxNumberOfStars && !hasSpawned)
            {
                Instantiate(prefab, endNode.transform.position, Quaternion.identity);
                hasSpawned = true;
            }
        }
        else
        {
            // Every strip goes on this path, so none is left to count.
            numberOfStars = 0;
            Destroy(gameObject);
        }

    }

    protected override void DisposeObject()
    {
        // Disposal uses the end node crossing x = 0 and requires that a successor was spawned, so
        // the strip never ends without a next one.
        if (endNode.transform.position.x <= 0f && !hasCalledDispose && hasSpawned)
        {
            hasCalledDispose = true;
            numberOfStars--;
            Destroy(gameObject, delayBeforeDestroy);
        }

    }

    /// <summary>
    /// Ignores isMove, so stars keep scrolling even while other scenery is frozen.
    /// </summary>
    protected override void Scroll()
    {
        if (PlayerController.instance != null && GameController.instance != null)
        {
            MoveObject();
            DisposeObject();
        }
    }

}
