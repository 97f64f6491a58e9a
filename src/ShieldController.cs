/*
 * Keeps a ring of elf objects orbiting the shield and removes them as the shield takes hits.
 * Update prunes destroyed entries from the elves list each frame. DeleteElf and DeleteThisElf drop
 * elves and start SpreadElves, which spaces out the survivors one pair at a time through
 * ChangeAngle. While an angle change runs, canDeleteElf is false, so further hits are counted in
 * elvesToDelete and replayed one per frame by Update. When no elves remain, ShieldOff fires, and
 * DisableGameObject returns collision to the player's composite collider before deactivating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShieldController : EnemyController
{
    /// <summary>
    /// Set only by the first shield to wake; later shields leave it pointing at that one.
    /// </summary>
    public static ShieldController instance;
    [System.Serializable]
    public class Elf
    {
        public GameObject gameObject;
        public ElfController script;
    }

    [Header("Prefabs")]
    public GameObject[] elfPrefabs;
    private Animator anim;
    /// <summary>
    /// Kept equal to elves.Count; DeleteElf picks random indices below it.
    /// </summary>
    public int currentNumberOfElves;

    [Header("Variables")]
    [Range(1, 12)]
    public int numberOfElves = 5;
    [Range(0, 5)]
    public float appearRotationSpeed = 3;
    [Range(0, 5)]
    public float normalRotationSpeed = 1;
    [Range(0, 3)]
    public float timeOfTransition = 1;
    [Range(1, 12)]
    public int elvesPerDelete = 2;

    /// <summary>
    /// False while a ChangeAngle runs, which makes SpreadElves wait so that only one pair is
    /// adjusted at a time.
    /// </summary>
    private bool canRotateNext = true;
    /// <summary>
    /// DeleteElf clears this, which ends a running ChangeAngle loop on its next frame so that
    /// queued hits can go ahead.
    /// </summary>
    private bool isChangingAngle = true;
    private bool calledSetSpeed = false;
    public bool canDeleteElf = true;
    public int elvesToDelete = 0;

    public List<Elf> elves;
    public bool isLocked = false;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        anim = GetComponent<Animator>();
        owner = transform.parent.gameObject;
    }

    void Start()
    {
        elves = new List<Elf>();
        // Each ShieldHP level adds two elves to a base of two, so level 3 gives 8; this is
        // recomputed on every scene load.
        numberOfElves = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel("ShieldHP") * 2 + 2;
    }

    private void OnLevelWasLoaded(int level)
    {
        numberOfElves = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel("ShieldHP") * 2 + 2;
    }

    void Update()
    {
        // Pressing M removes elves the same way a projectile hit does.
        if (Input.GetKeyDown(KeyCode.M))
        {
            DeleteElf();
        }
        // Pruning runs before the queued hit, so DeleteElf indexes only live elves.
        RemoveDestroyedElves();
        if (elvesToDelete > 0)
        {
            elvesToDelete--;
            DeleteElf();
        }
    }

    private void RemoveDestroyedElves()
    {
        var aliveElves = new List<Elf>();
        foreach(var elf in elves)
        {
            if(elf.gameObject != null && elf.script != null)
            {
                aliveElves.Add(elf);
            }
        }
        // ShieldOff fires only when pruning itself empties the list, not when the list was already
        // empty.
        if(elves.Count != aliveElves.Count && aliveElves.Count == 0)
        {
            anim.SetTrigger("ShieldOff");
        }
        elves = aliveElves;
        currentNumberOfElves = elves.Count;
    }

    private void OnEnable()
    {
        // The player's composite collider stays off while the shield's circle collider takes
        // contacts; DisableGameObject reverses this.
        var collider = PlayerController.instance.gameObject.GetComponent<CompositeCollider2D>();
        collider.enabled = false;
        // Stops rotations left over from an earlier activation before the flags are reset.
        StopAllCoroutines();

        gameObject.GetComponent<CircleCollider2D>().enabled = true;
        currentNumberOfElves = 0;
        canRotateNext = true;
        calledSetSpeed = false;
        isChangingAngle = true;
        canDeleteElf = true;
        elvesToDelete = 0;
        elves = new List<Elf>();
    }

    private IEnumerator AddElves()
    {
        isLocked = true;
        AddElf();

        while (elves.Count < numberOfElves)
        {
            // The next elf is added once the last one has rotated at least 360/numberOfElves
            // degrees, using integer division; with 5 elves, each waits for 72.
            if (elves[elves.Count - 1].gameObject.transform.rotation.eulerAngles.z >= 360 / numberOfElves)
            {
                AddElf();
            }

            yield return null;
        }

        canDeleteElf = true;

        foreach (var elf in elves)
        {
            // All elves then ease from the appear speed to the normal speed over timeOfTransition
            // seconds.
            elf.script.SetSpeedSmoothly(normalRotationSpeed, timeOfTransition);
        }
        isLocked = false;
    }

    private void AddElf()
    {
        isLocked = true;
        var elf = new Elf();
        // The integer form of Random.Range excludes its upper bound, so only the first two prefabs
        // are picked.
        elf.gameObject = Instantiate(elfPrefabs[Random.Range(0, 2)], transform.position, Quaternion.identity, transform);
        elf.gameObject.transform.localScale = new Vector3(1, 1, 1);
        elf.script = elf.gameObject.GetComponent<ElfController>();
        elf.script.SetSpeed(appearRotationSpeed);
        elves.Add(elf);

        currentNumberOfElves++;
        isLocked = false;
    }

    /// <summary>
    /// Бьет выбранное количество эльфов по что прилетело
    /// </summary>
    public void DeleteElf()
    {
        if (currentNumberOfElves > 0)
        {
            isChangingAngle = false;
            if (canDeleteElf)
            {

                // With 5 elves and elvesPerDelete of 2, two random elves fall and 3 remain. With
                // fewer than elvesPerDelete left, all of them fall.
                if (currentNumberOfElves >= elvesPerDelete)
                {
                    for (int i = 0; i < elvesPerDelete; i++)
                    {
                        // The range shrinks with each removal, so the index stays inside the list.
                        var random = Random.Range(0, currentNumberOfElves);
                        if (elves[random] != null)
                        {
                            elves[random].script.Fall();
                            elves.RemoveAt(random);
                            currentNumberOfElves--;
                        }
                    }
                }
                else
                {
                    var length = currentNumberOfElves;
                    for (int i = 0; i < length; i++)
                    {
                        var random = Random.Range(0, currentNumberOfElves);
                        if (elves[random] != null)
                        {
                            elves[random].script.Fall();
                            elves.RemoveAt(random);
                            currentNumberOfElves--;
                        }
                    }
                }

                // Spacing needs at least two elves, which also keeps SpreadElves from dividing by
                // zero.
                if (currentNumberOfElves > 1)
                {
                    StartCoroutine(SpreadElves());
                }

                if (currentNumberOfElves == 0)
                {
                    anim.SetTrigger("ShieldOff");
                }
            }
            else
            {
                elvesToDelete++;
            }
        }
    }

    /// <summary>
    /// Бьет конкретного эльфа по чему-то
    /// </summary>
    /// <param name="_elf">Эльф, который должен совершить удар</param>
    public void DeleteThisElf(GameObject _elf)
    {
        if (canDeleteElf)
        {
            // Breaks right after Remove, so the list is not iterated again once it has changed.
            foreach (var elf in elves)
            {
                if (elf.gameObject == _elf)
                {
                    elf.script.Fall();
                    elves.Remove(elf);
                    currentNumberOfElves--;
                    break;
                }
            }

            if (currentNumberOfElves > 1)
            {
                StartCoroutine(SpreadElves());
            }

            if (currentNumberOfElves == 0)
            {
                anim.SetTrigger("ShieldOff");
            }
        }
        else
        {
            elvesToDelete++;
        }
    }

    /// <summary>
    /// Распределяет эльфов равномерно по кругу
    /// </summary>
    private IEnumerator SpreadElves()
    {
        // Integer division: 3 elves give 120 degrees and 7 give 51.
        var angle = 360 / currentNumberOfElves;
        var iteration = 0;
        var current = 0;
        // The first elf is paired with the last, so the ring wraps around.
        var next = elves.Count - 1;

        // A hit between two rotations can shrink the list below current; the spread then ends.
        while (current < elves.Count)
        {
            if (canRotateNext)
            {
                // Adjusts the current elf against the one before it, then moves the pair forward
                // by one place.
                StartCoroutine(ChangeAngle(elves[current], elves[next], angle));
                next = current;
                current++;
                iteration++;
                if (iteration == elves.Count)
                {
                    break;
                }
            }

            yield return null;
        }
    }

    private IEnumerator ChangeAngle(Elf behind, Elf infront, float targetAngle)
    {
        canRotateNext = false;
        canDeleteElf = false;
        isChangingAngle = true;

        var angle = 0f;

        // The gap is measured around the circle: with behind at 350 and in front at 20, it is 360
        // - 330 = 30 degrees.
        if(behind.gameObject.transform.rotation.eulerAngles.z > infront.gameObject.transform.rotation.eulerAngles.z)
        {
            angle = 360 - Mathf.Abs(infront.gameObject.transform.rotation.eulerAngles.z - behind.gameObject.transform.rotation.eulerAngles.z);
        }
        else
        {
            angle = Mathf.Abs(infront.gameObject.transform.rotation.eulerAngles.z - behind.gameObject.transform.rotation.eulerAngles.z);
        }


        // A gap that is too wide triples the speed of the elf behind, and one that is too narrow
        // cuts it to a third, eased over 0.1 s.
        if (angle > targetAngle)
        {
            behind.script.SetSpeedSmoothly(normalRotationSpeed * 3, 0.1f);
        }
        else
        {
            behind.script.SetSpeedSmoothly(normalRotationSpeed / 3, 0.1f);
        }

        while (isChangingAngle)
        {
            if (behind.gameObject.transform.rotation.eulerAngles.z > infront.gameObject.transform.rotation.eulerAngles.z)
            {
                // Finishes once the gap is within normalRotationSpeed of the target, then sets the
                // elf back to normal speed.
                if (Mathf.Abs((360 - Mathf.Abs(infront.gameObject.transform.rotation.eulerAngles.z - behind.gameObject.transform.rotation.eulerAngles.z)) - targetAngle) < normalRotationSpeed)
                {
                    behind.script.StopChangingSpeed();
                    behind.script.SetSpeed(normalRotationSpeed);
                    isChangingAngle = false;
                }
            }
            else
            {
                if (Mathf.Abs(Mathf.Abs(infront.gameObject.transform.rotation.eulerAngles.z - behind.gameObject.transform.rotation.eulerAngles.z) - targetAngle) < normalRotationSpeed)
                {
                    behind.script.StopChangingSpeed();
                    behind.script.SetSpeed(normalRotationSpeed);
                    isChangingAngle = false;
                }
            }

            yield return null;
        }

        // Allows deletion and the next pair again, including when DeleteElf cut the loop short.
        canDeleteElf = true;
        canRotateNext = true;
    }

    public IEnumerator DisableGameObject()
    {
        // The shield stops colliding, and the player's composite collider is enabled and rebuilt
        // before the 1 s wait and deactivation.
        gameObject.GetComponent<CircleCollider2D>().enabled = false;
        var collider = PlayerController.instance.gameObject.GetComponent<CompositeCollider2D>();
        collider.enabled = true;
        collider.GenerateGeometry();
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
    }
}
