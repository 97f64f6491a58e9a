/*
 * Price tag that toggles between selected and unselected. Selecting it takes its price from the
 * coins, and unselecting it, or destroying it while selected, gives the price back. The sprite
 * shows the current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PriceTagController : MonoBehaviour
{
    #region hard links
    public Sprite unselected;
    public Sprite selected;
    #endregion

    [HideInInspector]
    public bool isSelected = false;

    private int price;

    private Animator anim;
    private SpriteRenderer rend;
    [HideInInspector]
    public GameObject text;

    [HideInInspector]
    public bool hasReturnedBalance = true;
    #region monobehaviour methods
    private void Awake()
    {
        anim = GetComponent<Animator>();
        // The price label is taken from the first child of the first child, so the prefab must
        // keep that hierarchy.
        text = transform.GetChild(0).transform.GetChild(0).gameObject;
        rend = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    private void OnDestroy()
    {
        // Refunding here means that destroying a selected tag returns its coins.
        if (isSelected)
            CoinsController.instance.Restore(price);
    }
    #endregion

    #region methods
    public void SetPrice(int _price)
    {
        price = _price;
        text.GetComponent<Text>().text = _price.ToString();
    }

    public void SelectUnselect()
    {
        // Flips the flag first. Selected or Unselected then set the flag to the same value and
        // move the coins.
        isSelected = !isSelected;
        if (isSelected)
            Selected();
        else
            Unselected();
    }
    
    public void Unselected()
    {
        // Refunds whatever the current state is, so charges and refunds stay paired only when
        // changes go through SelectUnselect.
        CoinsController.instance.Restore(price);
        rend.sprite = unselected;
        isSelected = false;
    }

    public void Selected()
    {
        rend.sprite = selected;
        isSelected = true;
        CoinsController.instance.Substract(price);
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
    #endregion
}
