/*
 * Keeps one arrow for each tracked gift, coloured by the gift's kind and turned each frame to
 * point at it. AddGift creates an arrow as a child of this object and stores it with the gift in a
 * private list. Every Update first drops entries whose gift object has been destroyed, destroying
 * their arrows, and then rotates the arrows that remain. Removal has to come first because
 * rotation reads each gift's transform. One instance is held in the static field, and any later
 * copy destroys itself in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class Indicator : MonoBehaviour
{
    #region singleton
    public static Indicator instance;
    #endregion

    #region links
    [Header("Links")]
    public GameObject indicatorPrefab;
    #endregion

    #region other variables
    [Header("Colors")]
    [Tooltip("Indicator color when it points to red gift")]
    public Color red;
    [Tooltip("Indicator color when it points to blue gift")]
    public Color blue;

    private List<Gift> gifts;
    #endregion

    #region monobechaviour methods
    private void Awake()
    {
        // singleton
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
        // singleton

        // initialization
        gifts = new List<Gift>();
        // initialization
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        RemoveDestroyedGifts();
        RotateIndicators();
    }
    #endregion

    #region methods  
    /// <summary>
    /// Pairs a tracked gift object with its arrow, and caches the arrow's SpriteRenderer and
    /// Animator once in the constructor.
    /// </summary>
    private class Gift
    {
        public GameObject gameObject;
        public bool isRed;
        public GameObject indicator;

        public SpriteRenderer spriteRenderer;
        public Animator animator;

        public Gift(GameObject _gameObject, bool _isRed, GameObject _indicator)
        {
            gameObject = _gameObject;
            isRed = _isRed;
            indicator = _indicator;

            spriteRenderer = _indicator.GetComponent<SpriteRenderer>();
            animator = _indicator.GetComponent<Animator>();
        }
    }   

    public void AddGift(GameObject obj, bool isRed)
    {
        // instantiating arrow
        GameObject ind = Instantiate(indicatorPrefab, transform);
        // A zeroed local position and rotation put the arrow on this object's pivot, so it turns
        // around that point.
        ind.transform.localPosition = Vector3.zero;
        ind.transform.localRotation = Quaternion.identity;
        // instantiating arrow

        // adding arrow and gift to arrays
        Gift gift = new Gift(obj, isRed, ind);
        ChangeIndicatorAppearance(gift);
        gifts.Add(gift);
        // adding arrow and gift to arrays
    }

    private void ChangeIndicatorAppearance(Gift gift)
    {
        if (gift.isRed)
            gift.spriteRenderer.color = red;
        else
            gift.spriteRenderer.color = blue;
    }

    private void RemoveDestroyedGifts()
    {
        // removing destroyed gifts
        List<Gift> newArray = new List<Gift>();
        foreach (Gift gift in gifts)
        {
            // Unity's overloaded equality makes a destroyed GameObject compare equal to null, and
            // that is how destroyed gifts are found here.
            if (gift.gameObject != null)
                newArray.Add(gift);
            else
                Destroy(gift.indicator);
        }
        // Collecting the survivors into a new list avoids removing items from the list while it is
        // being iterated.
        gifts = newArray;
        newArray = null;
        // removing destroyed gifts
    }

    private void RotateIndicators()
    {
        // rotating indicators
        foreach (Gift gift in gifts)
        {
            Vector2 dir = gift.gameObject.transform.position - gift.indicator.transform.position;
            // The signed angle from up to the direction is the Z rotation that turns an
            // up-pointing arrow toward the gift. Example: a gift directly to the right gives -90
            // degrees.
            Quaternion angle = Quaternion.Euler(0f, 0f, Vector2.SignedAngle(Vector2.up, dir));
            gift.indicator.transform.rotation = angle;
        }
        // rotating indicators
    }
    #endregion
}
