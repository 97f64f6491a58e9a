/*
 * Shows the player's skin as children of this transform, either a Santa with a sledge or a single
 * set, and slides pieces in and out while the player browses. Start loads the saved indexes and
 * setEquipped flag, and CheckSkins builds the children from them. Each Change method slides the
 * old piece away, instantiates the new one so it slides in, and records the index of whichever
 * piece is bought. runningCoroutines counts active slides, and Update reopens the canChange gates
 * only when it is zero. When the Santa or sledge changes, it copies its partner's animation time
 * so the two stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteChanger : MonoBehaviour
{

    /// <summary>
    /// Only the first instance to wake becomes the static reference; later ones leave it unchanged.
    /// </summary>
    public static SpriteChanger instance;

    [HideInInspector]
    public GameObject currentSanta;
    [HideInInspector]
    public GameObject currentSledge;
    [HideInInspector]
    public GameObject currentSet;

    /// <summary>
    /// These defaults matter only until Start overwrites them from saved data. A lastSetIndex below
    /// zero means no set has been chosen.
    /// </summary>
    [HideInInspector]
    public int lastSantaIndex = 9;
    [HideInInspector]
    public int lastSledgeIndex = 7;
    [HideInInspector]
    public int lastSetIndex = -1;

    private IEnumerator routineSanta1;
    private IEnumerator routineSanta2;
    private IEnumerator routineSledge1;
    private IEnumerator routineSledge2;
    private IEnumerator routineSet1;
    private IEnumerator routineSet2;

    private Animator animSanta;
    private Animator animSledge;

    /// <summary>
    /// Each Change method clears its gate, so browsing waits until every slide has finished.
    /// </summary>
    public bool canChangeSanta = true;
    public bool canChangeSledge = true;
    public bool canChangeSet = true;

    public enum Direction
    {
        right,
        left
    }

    private GameObject lastEquippedSanta;
    private GameObject lastEquippedSledge;
    private GameObject lastEquippedSet;

    private int lastEquippedSantaIndex;
    private int lastEquippedSledgeIndex;
    public int lastEquippedSetIndex = -1;

    [HideInInspector]
    public int runningCoroutines = 0;

    [HideInInspector]
    public bool beforeStart = true;

    public bool setEquipped = false;

    private bool didOnce = false;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // This assumes the object has at least one child. OnEnable checks childCount first, but
        // this line does not.
        if (transform.GetChild(0).gameObject.name.Contains("Set"))
        {
            setEquipped = true;
        }
    }

    void Start()
    {
        beforeStart = false;

        // Saved data overrides what Awake and OnEnable derived. On the first activation, OnEnable
        // runs before Start, so any CheckSkins call there used the field defaults.
        lastSantaIndex = DataWrapper.Instance.DataContainer.lastSantaIndex;
        lastSetIndex = DataWrapper.Instance.DataContainer.lastSetIndex;
        lastSledgeIndex = DataWrapper.Instance.DataContainer.lastSledgeIndex;
        setEquipped = DataWrapper.Instance.DataContainer.setEquipped;

        // When no set is involved, the saved Santa and sledge slide in through the normal Change
        // path. That path needs the current pieces and animSledge taken from the children in
        // OnEnable.
        if (setEquipped == true || currentSet != null)
        {
            CheckSkins();        
        }
        else
        {
            ChangeSanta(DataWrapper.Instance.DataContainer.santas.GetProduct(lastSantaIndex).prefab);
            ChangeSledge(SpriteChanger.Direction.left, DataWrapper.Instance.DataContainer.sledges.GetProduct(lastSledgeIndex).prefab);
        }

        if (!didOnce)
        {
            didOnce = true;
            if (DataWrapper.Instance != null)
                for (int i = 0; i < DataWrapper.Instance.DataContainer.sets.Count(); i++)
                {
                    // A result of 0 or more from CheckIfAnyBought replaces lastSetIndex; a
                    // negative result keeps the saved index.
                    if (DataWrapper.Instance.DataContainer.sets.CheckIfAnyBought() >= 0)
                    {
                        lastSetIndex = DataWrapper.Instance.DataContainer.sets.CheckIfAnyBought();
                    }
                }
        }
    }

    void OnEnable()
    {

        if (transform.childCount > 0)
        {
            // This reclaims existing children. A first child named with "Set" is the set;
            // otherwise child 0 is the Santa and child 1 the sledge. The Change methods keep this
            // order by placing new Santas and sets first and new sledges last.
            if (transform.GetChild(0).gameObject.name.Contains("Set"))
            {
                currentSet = transform.GetChild(0).gameObject;
                currentSanta = null;
                currentSledge = null;
                setEquipped = true;
            }
            else
            {
                currentSanta = transform.GetChild(0).gameObject;
                currentSledge = transform.GetChild(1).gameObject;
                currentSet = null;
                setEquipped = false;
                animSanta = currentSanta.GetComponent<Animator>();
                animSledge = transform.GetChild(1).gameObject.GetComponent<Animator>();
            }
        }
        else
        {
            CheckSkins();
        }
    }

    void OnDisable()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink while this
        // loop runs. Unity then reports the destroyed pieces as null, which lets CheckSkins
        // rebuild them on the next enable.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        // The slides stop here without counting themselves out.
        runningCoroutines = 0;
        // With no set chosen, the next enable shows a Santa and sledge again.
        if (lastSetIndex < 0)
        {
            setEquipped = false;
        }
    }

    void Update()
    {
        // Gates reopen only when every slide has ended, so a tap made mid-slide is dropped rather
        // than queued.
        if (runningCoroutines == 0)
        {
            canChangeSledge = true;
            canChangeSanta = true;
            canChangeSet = true;
        }

        // These lookups refresh the animators after a piece is replaced or destroyed.
        if (animSledge == null)
        {
            if (currentSledge != null)
            {
                animSledge = currentSledge.GetComponent<Animator>();
            }

        }
        if (animSanta == null)
        {
            if (currentSanta != null)
            {
                animSanta = currentSanta.GetComponent<Animator>();
            }

        }
    }

    public void NextSet(GameObject set)
    {
        if (canChangeSet == true)
        {
            // Next slides the pieces left and Previous slides them right; see the dest values in
            // ChangeSet.
            ChangeSet(SpriteChanger.Direction.left, set);
        }

    }

    public void PreviousSet(GameObject set)
    {
        if (canChangeSet == true)
        {
            ChangeSet(SpriteChanger.Direction.right, set);
        }
    }

    public void ChangeSet(SpriteChanger.Direction dir, GameObject set)
    {
        canChangeSet = false;
        // The outgoing set's index is recorded first and the incoming one's at the end. So
        // lastSetIndex ends up as the incoming set if it is bought, otherwise the outgoing set if
        // bought, otherwise unchanged.
        if (DataWrapper.Instance.DataContainer.sets.GetProduct(DataWrapper.Instance.DataContainer.sets.GetIndexOf(currentSet)).isBought == true)
                {
                    lastSetIndex = DataWrapper.Instance.DataContainer.sets.GetIndexOf(currentSet);
                }

        float dest = 0;       
        if (dir == Direction.right)
        {
            // Example: for right, the old set slides to -3 and the new one starts at +3 and glides
            // to 0. MoveX destroys anything that ends at 2 or more in either direction, so only
            // the old set is removed.
            dest = 3;
        }
        else
        {
            dest = -3f;
        }
        routineSet1 = this.MoveX(currentSet, -dest, 0.2f);
        StartCoroutine(routineSet1);
        currentSet = Instantiate(set, new Vector3(transform.position.x + 10, transform.position.y, transform.position.z), Quaternion.identity, transform);
        currentSet.transform.SetAsFirstSibling();
        // Only the x placement matters here, because MoveX sets y and z to 0 on its first frame.
        currentSet.transform.localPosition = new Vector3(dest, currentSet.transform.localPosition.x, currentSet.transform.localPosition.y);

        routineSet2 = this.MoveX(currentSet, 0, 0.2f);
        StartCoroutine(routineSet2);
        
        if (DataWrapper.Instance.DataContainer.sets.GetProduct(DataWrapper.Instance.DataContainer.sets.GetIndexOf(currentSet)).isBought == true)
                {
                    lastSetIndex = DataWrapper.Instance.DataContainer.sets.GetIndexOf(currentSet);
                }
    }

    public void NextSanta(GameObject santa)
    {
        if (canChangeSanta == true)
        {
            // Next and Previous behave the same for Santas; the swap is always vertical.
            ChangeSanta(santa);
        }
    }
    public void PreviousSanta(GameObject santa)
    {
        if (canChangeSanta == true)
        {
            ChangeSanta(santa);
        }
    }

    void ChangeSanta(GameObject santa)
    {
        canChangeSanta = false;
        if (DataWrapper.Instance.DataContainer.santas.GetProduct(DataWrapper.Instance.DataContainer.santas.GetIndexOf(currentSanta)).isBought == true)
        {
            lastSantaIndex = DataWrapper.Instance.DataContainer.santas.GetIndexOf(currentSanta);
        }

        // The old Santa sinks to -0.5, which passes MoveY's -0.45 test, so it is destroyed when it
        // arrives. The new one rises from 3 units below to 0.
        routineSanta1 = this.MoveY(currentSanta, -0.5f, 0.2f);
        StartCoroutine(routineSanta1);

        currentSanta = Instantiate(santa, new Vector3(transform.position.x, transform.position.y - 3, transform.position.z), Quaternion.identity, transform);
        currentSanta.transform.SetAsFirstSibling();
        animSanta = currentSanta.GetComponent<Animator>();

        // The new Santa adopts the sledge animator's normalized time so both bob in sync.
        // animSledge must already be set.
        AnimatorStateInfo stateInfo = animSledge.GetCurrentAnimatorStateInfo(0);
        animSanta.Play(animSanta.GetCurrentAnimatorStateInfo(0).shortNameHash, animSanta.GetLayerIndex("Base Layer"), stateInfo.normalizedTime);

        routineSanta2 = this.MoveY(currentSanta, 0, 0.2f);
        StartCoroutine(routineSanta2);
        if (DataWrapper.Instance.DataContainer.santas.GetProduct(DataWrapper.Instance.DataContainer.santas.GetIndexOf(currentSanta)).isBought == true)
        {
            lastSantaIndex = DataWrapper.Instance.DataContainer.santas.GetIndexOf(currentSanta);
        }
    }

    /// <summary>
    /// SmoothDamp toward y, then snap once within 0.05. Only y is animated; x and z stay at zero,
    /// where CheckSkins places the pieces.
    /// </summary>
    IEnumerator MoveY(GameObject target, float y, float time)
    {
        // Counting starts before the first yield so Update sees the slide immediately.
        runningCoroutines++;
        float currentVelocity = 0;

        while (Mathf.Abs(target.transform.localPosition.y - y) > 0.05f)
        {
            float newY = Mathf.SmoothDamp(target.transform.localPosition.y, y, ref currentVelocity, time);
            target.transform.localPosition = new Vector3(0f, newY, 0f);
            yield return null;
        }
        target.transform.localPosition = new Vector3(0f, y, 0f);
        if (target.transform.localPosition.y <= -0.45f)
        {
            Destroy(target);
        }
        runningCoroutines--;
    }

    public void NextSledge(GameObject sledge)
    {
        if (canChangeSledge == true)
        {
            ChangeSledge(SpriteChanger.Direction.right, sledge);
        }
    }
    public void PreviousSledge(GameObject sledge)
    {
        if (canChangeSledge == true)
        {
            ChangeSledge(SpriteChanger.Direction.left, sledge);
        }

    }
    public void ChangeSledge(SpriteChanger.Direction dir, GameObject sledge)
    {
        canChangeSledge = false;
        
        if (DataWrapper.Instance.DataContainer.sledges.GetProduct(DataWrapper.Instance.DataContainer.sledges.GetIndexOf(currentSledge)).isBought == true)
        {
            lastSledgeIndex = DataWrapper.Instance.DataContainer.sledges.GetIndexOf(currentSledge);
        }

        float destPosition = 0;

        if (dir == Direction.right)
        {
            destPosition = 3;
        }
        else
        {
            destPosition = -3f;
        }

        routineSledge1 = this.MoveX(currentSledge, -destPosition, 0.2f);
        StartCoroutine(routineSledge1);

        // The sledge is placed last among the children so that OnEnable's child 0/1 reading still
        // holds.
        currentSledge = Instantiate(sledge, new Vector3(transform.position.x + 10, transform.position.y, transform.position.z), Quaternion.identity, transform);
        currentSledge.transform.SetAsLastSibling();
        currentSledge.transform.localPosition = new Vector3(destPosition, currentSledge.transform.localPosition.x, currentSledge.transform.localPosition.y);
        animSledge = currentSledge.GetComponent<Animator>();

        // The sledge mirrors the Santa's animation time, the reverse of ChangeSanta, so animSanta
        // must already be set.
        AnimatorStateInfo stateInfo = animSanta.GetCurrentAnimatorStateInfo(0);
        animSledge.Play(animSledge.GetCurrentAnimatorStateInfo(0).shortNameHash, animSledge.GetLayerIndex("Base Layer"), stateInfo.normalizedTime);

        routineSledge2 = this.MoveX(currentSledge, 0, 0.2f);
        StartCoroutine(routineSledge2);
        
        if (DataWrapper.Instance.DataContainer.sledges.GetProduct(DataWrapper.Instance.DataContainer.sledges.GetIndexOf(currentSledge)).isBought == true)
        {
            lastSledgeIndex = DataWrapper.Instance.DataContainer.sledges.GetIndexOf(currentSledge);
        }
    }

    /// <summary>
    /// Works like MoveY but on x, forcing y and z to 0. Example: with a target of -3, once within
    /// 0.05 it snaps to -3, fails the ±2 test and is destroyed; a target of 0 survives.
    /// </summary>
    IEnumerator MoveX(GameObject target, float x, float time)
    {
        runningCoroutines++;
        float currentVelocity = 0;

        while (Mathf.Abs(target.transform.localPosition.x - x) > 0.05f)
        {
            float newX = Mathf.SmoothDamp(target.transform.localPosition.x, x, ref currentVelocity, time);
            target.transform.localPosition = new Vector3(newX, 0f, 0f);
            yield return null;
        }
        target.transform.localPosition = new Vector3(x, 0f, 0f);
        if (target.transform.localPosition.x >= 2 || target.transform.localPosition.x <= -2)
        {
            Destroy(target);
        }
        runningCoroutines--;
    }

    void CheckSkins()
    {
        // Set mode removes the Santa and sledge and, if no set exists yet, builds one from
        // lastSetIndex, falling back to set 0 when that index is negative.
        if (setEquipped == true)
        {
            if (currentSanta != null) 
            {
                Destroy(currentSanta); 
            }
            if (currentSledge != null) 
            {
                Destroy(currentSledge); 
            }
            currentSanta = null;
            currentSledge = null;
            if (currentSet == null)
            {
                if (lastSetIndex < 0)
                {
                    currentSet = Instantiate(DataWrapper.Instance.DataContainer.sets.GetProduct(0).prefab, Vector3.zero, Quaternion.identity, transform);
                }
                else
                {
                    currentSet = Instantiate(DataWrapper.Instance.DataContainer.sets.GetProduct(lastSetIndex).prefab, Vector3.zero, Quaternion.identity, transform);
                }

            }
            currentSet.transform.localPosition = Vector3.zero;
        }
        else
        {
            // Pair mode rebuilds only when both pieces are missing, so a surviving Santa or sledge
            // is never duplicated. Only the Santa product lookup is null-checked.
            if (currentSledge == null && currentSanta == null)
            {
                if (currentSet != null)
                {
                    Destroy(currentSet);
                }
                currentSet = null;
                if (DataWrapper.Instance.DataContainer.santas.GetProduct(lastSantaIndex) != null)
                {
                    currentSanta = Instantiate(DataWrapper.Instance.DataContainer.santas.GetProduct(lastSantaIndex).prefab, Vector3.zero, Quaternion.identity, transform);
                    currentSanta.transform.localPosition = Vector3.zero;
                    currentSledge = Instantiate(DataWrapper.Instance.DataContainer.sledges.GetProduct(lastSledgeIndex).prefab, Vector3.zero, Quaternion.identity, transform);
                    currentSledge.transform.localPosition = Vector3.zero;
                }
            }
        }

    }

    public void SetEquipped()
    {
        Debug.Log("SetsEquiped");
        // Both toggles act only on a real change, so repeated calls do not rebuild the children.
        if (setEquipped == false)
        {
            setEquipped = true;
            CheckSkins();            
        }
    }
    public void SetUnequipped()
    {
        Debug.Log("SetsUnequipped");
        if (setEquipped == true)
        {
            setEquipped = false;
            CheckSkins();
        }
    }

}
