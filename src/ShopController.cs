/*
 * Runs the shop screen's four tabs (skins, sets, power-ups, candy) and its purchases. Each tab
 * method sets the player's visibility and the shared flags, hides the other tabs' element lists
 * and any price tags, then shows its own elements. The skin and set browsers swap the shown item
 * through SpriteChanger and spawn a price tag when that item is not bought yet; santas and sets
 * share the upper tag, and sledges use the lower one. Buy checks which tags are selected and which
 * tab is open, then buys each eligible item and charges through CoinsController.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopController : MonoBehaviour 
{
    [Header("Variables")]
    public float tagsAnimSpeed;

    [Header("Hard Links")]
    public GameObject upperTag;
    public GameObject lowerTag;

    public List<GameObject> skinsElements;
    public List<GameObject> setsElements;
    public List<GameObject> powerupsElements;
    public List<GameObject> candyElements;

    public List<PowerupPanel> panels;

    private Animator lowerTagAnim;
    private Animator upperTagAnim;

    /// <summary>
    /// Holds the live upper tag and its Animator. DeleteUpperTag does not clear these fields; they
    /// read as null only after Unity finishes destroying the object at the end of the frame.
    /// </summary>
    private GameObject _upperTag;
    private Animator _upperTagAnim;

    private GameObject _lowerTag;
    private Animator _lowerTagAnim;

    /// <summary>
    /// True only while the power-ups tab is open, and Buy charges for power-up panels only then.
    /// </summary>
    private bool isPowerups;

    private void Awake()
    {
        lowerTagAnim = lowerTag.GetComponent<Animator>();
        upperTagAnim = upperTag.GetComponent<Animator>();
    }

    // Use this for initialization
    private void Start() 
    {
        // Reopens on the sets tab when SpriteChanger reports a set equipped; otherwise the scene's
        // initial layout stays.
        if (SpriteChanger.instance.setEquipped)
        {
            Sets();
        }
    }
	
	// Update is called once per frame
	private void Update () 
    {

	}

    public void Skins()
    {
        /*
         *  Активирует игрока, если он выключен 
         */
        SpriteChanger.instance.runningCoroutines = 0;

        if (!PlayerController.instance.gameObject.activeSelf) 
        {
            PlayerController.instance.gameObject.SetActive(true);
        }

        /*
         *  Меняет состояние сыли на 'Непокупаем'
         */
        SpriteChanger.instance.SetUnequipped();

        // Once this tab opens, Buy stops charging for power-ups.
        isPowerups = false;

        /*
         *  Возвращает меню в изначальное состояние, когда в шопе это имело смысл
         */
        if (SubMenuController.instance != null)
        {
            SubMenuController.instance.RestoreAll();
        }

        /*
         *  Деактивирует элементы 'сетового' меню
         */
        foreach (GameObject obj in setsElements) 
        {
            obj.SetActive(false);
        }

        /*
         *  Деактивирует элементы 'прокачки'
         */
        foreach (GameObject obj in powerupsElements)
        {
            obj.SetActive(false);
        }

        foreach (GameObject obj in candyElements)
        {
            obj.SetActive(false);
        }

        /*
         *  Активирует элементы 'скинового' меню
         */
        if (_upperTag != null)
        {
            // Both tags are removed so no price from another tab stays on screen; the browse
            // methods spawn fresh tags as the player scrolls.
            DeleteUpperTag();
        }

        if (_lowerTag != null)
        {
            DeleteLowerTag();
        }

        foreach (GameObject obj in skinsElements) 
        {
            obj.SetActive(true);
        }
    }

    public void Sets()
    {
        /*
         *  Активирует игрока, если он выключен 
         */
        SpriteChanger.instance.runningCoroutines = 0;

        if (!PlayerController.instance.gameObject.activeSelf)
        {
            PlayerController.instance.gameObject.SetActive(true);
        }

        // Coming from the skins tab, the upper tag prices a santa; left in place, Buy would mark
        // the set on show bought at the santa's price.
        if (!SpriteChanger.instance.setEquipped)
        {
            DeleteUpperTag();
        }

        /*
         *  Меняет состояние сыли на 'покупаем'
         */
        SpriteChanger.instance.SetEquipped();

        isPowerups = false;

        /*
         *  Возвращает меню в изначальное состояние, когда в шопе это имело смысл
         */
        if (SubMenuController.instance != null)
        {
            SubMenuController.instance.RestoreAll();
        }

        /*
         *  Если сет еще не был купли(первый раз, когда появилось меню), 
         *  вешает ярлык'цена'
         */
        if (SpriteChanger.instance.lastSetIndex < 0)
        { 
            SpawnUpperTag(DataWrapper.Instance.DataContainer.sets.GetProduct(0).price);
        }

        /*
         *  Деактивирует элементы 'скинового' меню
         */
        foreach (GameObject obj in skinsElements) 
        {
            obj.SetActive(false);
        }

        /*
         *  Деактивирует элементы 'прокачки'
         */
        foreach (GameObject obj in powerupsElements)
        {
            obj.SetActive(false);
        }

        foreach (GameObject obj in candyElements)
        {
            obj.SetActive(false);
        }

        /*
         *  Активирует элементы 'сетового' меню
         */
        if (_lowerTag != null)
        {
            // Only the lower tag is removed here; the upper tag, if any, now belongs to the set on
            // show.
            DeleteLowerTag();
        }

        foreach (GameObject obj in setsElements) 
        {
            obj.SetActive(true);
        }
    }

    public void PowerUps()
    {
        /*
         *  Деактивирует игрока, если он включен 
         */
        if (PlayerController.instance.gameObject.activeSelf)
        {
            PlayerController.instance.gameObject.SetActive(false);
        }

        // Enables the power-up branch of Buy.
        isPowerups = true;

        /*
         * Деактивирует элементы 'скинового' меню
         */
        foreach (GameObject obj in skinsElements)
        {
            obj.SetActive(false);
        }

        /*
         *  Деактивирует элементы 'сетового' меню
         */
        foreach (GameObject obj in setsElements)
        {
            obj.SetActive(false);
        }

        foreach (GameObject obj in candyElements)
        {
            obj.SetActive(false);
        }

        /*
         *  Деактивирует элементы ярлыков
         */
        if (_upperTag != null)
        {
            DeleteUpperTag();
        }

        if (_lowerTag != null)
        {
            DeleteLowerTag();
        }

        /*
         *  Активирует элементы 'прокачки'
         */
        foreach (GameObject obj in powerupsElements)
        {
            obj.SetActive(true);
        }

        // Runs after the power-up elements are active, so each panel is filled with its saved
        // level.
        FillBlocks();
    }

    public void Candy()
    {
        /*
         *  Деактивирует игрока, если он включен 
         */
        if (PlayerController.instance.gameObject.activeSelf)
        {
            PlayerController.instance.gameObject.SetActive(false);
        }

        isPowerups = false;

        // Unlike PowerUps, this tab also restores the sub-menu.
        if (SubMenuController.instance != null) 
        {
            SubMenuController.instance.RestoreAll();
        }

        /*
         * Деактивирует элементы 'скинового' меню
         */
        foreach (GameObject obj in skinsElements)
        {
            obj.SetActive(false);
        }

        /*
         *  Деактивирует элементы 'сетового' меню
         */
        foreach (GameObject obj in setsElements)
        {
            obj.SetActive(false);
        }

        foreach (GameObject obj in powerupsElements)
        {
            obj.SetActive(false);
        }

        /*
         *  Деактивирует элементы ярлыков
         */
        if (_upperTag != null)
        {
            DeleteUpperTag();
        }

        if (_lowerTag != null)
        {
            DeleteLowerTag();
        }

        /*
         *  Активирует элементы 'конфетного' меню
         */
        foreach (GameObject obj in candyElements)
        {
            obj.SetActive(true);
        }
    }

    public void SpawnUpperTag(int price)
    {
        // Keeps at most one upper tag: any previous tag is destroyed before the new clone is
        // placed at a fixed world position.
        DeleteUpperTag();

        _upperTag = Instantiate(upperTag, new Vector3(1.46f, 0.84f), Quaternion.identity);
        _upperTagAnim = _upperTag.GetComponent<Animator>();

        if (_upperTag != null) 
        {
            // The prefab must carry a PriceTagController, which receives the price to show.
            _upperTag.GetComponent<PriceTagController>().SetPrice(price);
        }
    }

    public void DeleteUpperTag() 
    {
        if (_upperTag != null)
        {
            Destroy(_upperTag);
        }
    }

    public void SpawnLowerTag(int price) 
    {
        DeleteLowerTag();

        // Works like SpawnUpperTag, but at the lower fixed position used for sledges.
        _lowerTag = Instantiate(lowerTag, new Vector3(-1.61f, -2.23f), Quaternion.identity);
        _lowerTagAnim = _lowerTag.GetComponent<Animator>();

        if (_lowerTag != null)
        {
            _lowerTag.GetComponent<PriceTagController>().SetPrice(price);
        }
    }

    public void DeleteLowerTag() 
    {
        if (_lowerTag != null)
        {
            Destroy(_lowerTag);
        }
    }

    /*
     * 
     * Follows 'essential skins' methods for switching sprites.
     * 
     */

    public void NextSet()
    {
        // While SpriteChanger's canChangeSet is false, the click does nothing.
        if (SpriteChanger.instance.canChangeSet)
        {
            // Unspawn upper tag if necessary

            if (_upperTagAnim != null)
            {
                DeleteUpperTag();
            }

            // The product to the right is looked up before SpriteChanger.NextSet runs, so both
            // this lookup and the prefab argument use the set shown at the moment of the click.
            Product product = DataWrapper.Instance.DataContainer.sets.GetRight(DataWrapper.Instance.DataContainer.sets.GetIndexOf(SpriteChanger.instance.currentSet));
            // Actually change set
            SpriteChanger.instance.NextSet(DataWrapper.Instance.DataContainer.sets.GetRight(DataWrapper.Instance.DataContainer.sets.GetIndexOf(SpriteChanger.instance.currentSet)).prefab);

            // Spawn upper tag if necessary
            if (!product.isBought) 
            {
                // An unbought neighbour gets a fresh upper tag with its price; a bought one gets
                // no tag.
                SpawnUpperTag(product.price);
            }
        }
    }

    public void PreviousSet()
    {
        if (SpriteChanger.instance.canChangeSet)
        {
            // Unspawn upper tag if necessary

            if (_upperTagAnim != null)
            {
                DeleteUpperTag();
            }

            // Mirrors NextSet, using the neighbour to the left.
            Product product = DataWrapper.Instance.DataContainer.sets.GetLeft(DataWrapper.Instance.DataContainer.sets.GetIndexOf(SpriteChanger.instance.currentSet));
            // Actually change set
            SpriteChanger.instance.PreviousSet(DataWrapper.Instance.DataContainer.sets.GetLeft(DataWrapper.Instance.DataContainer.sets.GetIndexOf(SpriteChanger.instance.currentSet)).prefab);

            // Spawn upper tag if necessary
            if (!product.isBought) 
            {
                SpawnUpperTag(product.price);
            }
        }
    }

    public void NextSanta()
    {
        if (SpriteChanger.instance.canChangeSanta)
        {
            // Unspawn upper tag if necessary

            if (_upperTagAnim != null)
            {
                DeleteUpperTag();
            }

            // Same flow as NextSet, on the santas list, sharing the upper tag with sets.
            Product product = DataWrapper.Instance.DataContainer.santas.GetRight(DataWrapper.Instance.DataContainer.santas.GetIndexOf(SpriteChanger.instance.currentSanta));
            // Actually change santa
            SpriteChanger.instance.NextSanta(DataWrapper.Instance.DataContainer.santas.GetRight(DataWrapper.Instance.DataContainer.santas.GetIndexOf(SpriteChanger.instance.currentSanta)).prefab);

            // Spawn upper tag if necessary
            if (!product.isBought) 
            {
                SpawnUpperTag(product.price);
            }
        }
    }

    public void PreviousSanta()
    {
        if (SpriteChanger.instance.canChangeSanta)
        {
            // Unspawn upper tag if necessary

            if (_upperTagAnim != null)
            {
                DeleteUpperTag();
            }

            Product product = DataWrapper.Instance.DataContainer.santas.GetLeft(DataWrapper.Instance.DataContainer.santas.GetIndexOf(SpriteChanger.instance.currentSanta));
            // Actually change santa
            SpriteChanger.instance.PreviousSanta(DataWrapper.Instance.DataContainer.santas.GetLeft(DataWrapper.Instance.DataContainer.santas.GetIndexOf(SpriteChanger.instance.currentSanta)).prefab);

            // Spawn upper tag if necessary
            if (!product.isBought) 
            {
                SpawnUpperTag(product.price);
            }
        }
    }

    public void NextSledge()
    {
        if (SpriteChanger.instance.canChangeSledge)
        {
            // Unspawn lower tag if necessary

            if (_lowerTagAnim != null)
            {
                DeleteLowerTag();
            }

            // Same flow on the sledges list, using the lower tag.
            Product product = DataWrapper.Instance.DataContainer.sledges.GetRight(DataWrapper.Instance.DataContainer.sledges.GetIndexOf(SpriteChanger.instance.currentSledge));
            // Actually change sledge
            SpriteChanger.instance.NextSledge(DataWrapper.Instance.DataContainer.sledges.GetRight(DataWrapper.Instance.DataContainer.sledges.GetIndexOf(SpriteChanger.instance.currentSledge)).prefab);

            // Spawn lower tag if necessary
            if (!product.isBought) 
            {
                SpawnLowerTag(product.price);
            }
        }
    }

    public void PreviousSledge()
    {
        if (SpriteChanger.instance.canChangeSledge)
        {
            // Unspawn lower tag if necessary

            if (_lowerTagAnim != null)
            {
                DeleteLowerTag();
            }

            Product product = DataWrapper.Instance.DataContainer.sledges.GetLeft(DataWrapper.Instance.DataContainer.sledges.GetIndexOf(SpriteChanger.instance.currentSledge));
            // Actually change sledge
            SpriteChanger.instance.PreviousSledge(DataWrapper.Instance.DataContainer.sledges.GetLeft(DataWrapper.Instance.DataContainer.sledges.GetIndexOf(SpriteChanger.instance.currentSledge)).prefab);

            // Spawn lower tag if necessary
            if (!product.isBought) 
            {
                SpawnLowerTag(product.price);
            }
        }
    }





    /*
     * 
     * Follows 'powerups' methods for managing them.
     * 
     */

    private void FillBlocks() 
    {
        foreach(PowerupPanel panel in panels) 
        {
            // The saved upgrade level is keyed by the panel's name.
            int currentLevel = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel(panel.name);
            panel.FillNumberOfBlocks(currentLevel);
        }
    }

    public void Buy() 
    {
        /*
         *  Проверяет купили бы мы скин или сет или прокачку сейчас.
         * 
         *  Если да, покупает всё возможное.
         * 
         *  Если нет, покупает только возможное.
         */
        if (_upperTag != null && !SpriteChanger.instance.setEquipped) 
        {
            // If this tag is not selected or canBuy is false, nothing is bought here, and the set
            // branch is skipped too, because the outer condition already matched.
            if ((_upperTag.GetComponent<PriceTagController>().isSelected) &&
                (CoinsController.instance.canBuy))
            {       
                // Buy the productInformationItem
                int index = DataWrapper.Instance.DataContainer.santas.GetIndexOf(SpriteChanger.instance.currentSanta);

                DataWrapper.Instance.DataContainer.santas.GetProduct(index).isBought = true;
                SantaAnalytics.WasBought(index, "santa");

                CoinsController.instance.Buy();
                // Records the bought santa's index as SpriteChanger's last santa.
                SpriteChanger.instance.lastSantaIndex = DataWrapper.Instance.DataContainer.santas.GetIndexOf(SpriteChanger.instance.currentSanta);

                _upperTag.GetComponent<PriceTagController>().isSelected = false;
                // isSelected is cleared on the tag before it is destroyed, so the price disappears
                // once the item is owned.
                Destroy(_upperTag);
            }
        } else if (_upperTag != null && SpriteChanger.instance.setEquipped && _upperTag.GetComponent<PriceTagController>().isSelected && CoinsController.instance.canBuy) 
        {
            // Buys a set with the same steps as the santa branch. Recording lastSetIndex at zero
            // or above also stops Sets from spawning the first-set price tag again.
            int index = DataWrapper.Instance.DataContainer.sets.GetIndexOf(SpriteChanger.instance.currentSet);

            DataWrapper.Instance.DataContainer.sets.GetProduct(index).isBought = true;
            SantaAnalytics.WasBought(index, "set");

            CoinsController.instance.Buy();
            SpriteChanger.instance.lastSetIndex = DataWrapper.Instance.DataContainer.sets.GetIndexOf(SpriteChanger.instance.currentSet);

            _upperTag.GetComponent<PriceTagController>().isSelected = false;
            Destroy(_upperTag);
        }

        // Buys a sledge through the lower tag, regardless of what happened with the upper tag
        // above.
        if (_lowerTag != null && (_lowerTag.GetComponent<PriceTagController>().isSelected) && (CoinsController.instance.canBuy))
        {
            int index = DataWrapper.Instance.DataContainer.sledges.GetIndexOf(SpriteChanger.instance.currentSledge);

            DataWrapper.Instance.DataContainer.sledges.GetProduct(index).isBought = true;
            SantaAnalytics.WasBought(index, "sledge");

            CoinsController.instance.Buy();
            SpriteChanger.instance.lastSledgeIndex = DataWrapper.Instance.DataContainer.sledges.GetIndexOf(SpriteChanger.instance.currentSledge);

            _lowerTag.GetComponent<PriceTagController>().isSelected = false;
            Destroy(_lowerTag);
        }


        if (isPowerups && CoinsController.instance.canBuy)
        {

            // Every panel's Buy runs, then a single CoinsController.Buy call covers them all.
            foreach (PowerupPanel panel in panels) 
            {
                panel.Buy();
            }

            CoinsController.instance.Buy();
        }
    }
}
