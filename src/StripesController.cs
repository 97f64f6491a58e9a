/*
 * Drives a group of stripe objects under this transform and the Animator on the same object. Other
 * code reaches it through the static instance. Most methods first enable the first half of the
 * child objects and then fire an Animator trigger to play an animation. The Y and T keys call the
 * quick variants. The instant methods switch the inspector-assigned stripes array on or off
 * without any animation.
 */
using UnityEngine;
public class StripesController : MonoBehaviour {
    [HideInInspector]
    public static StripesController instance;
    Animator anim;
    public GameObject[] stripes;

    void Awake () {
        if (instance == null) {
            instance = this;
        }
    }

    void Start () {
        anim = GetComponent<Animator> ();
    }

    void Update () {
        if (Input.GetKeyDown (KeyCode.Y)) {
            QuickStripesOn ();
        }
        if (Input.GetKeyDown (KeyCode.T)) {
            QuickStripesOff ();
        }
    }

    public void QuickStripesOn () {
        // Integer division enables only the first half of the children: with 5 children, 5 / 2 =
        // 2, so only children 0 and 1.
        for (int i = 0; i < transform.childCount / 2; i++) {
            transform.GetChild (i).gameObject.SetActive (true);
        }
        anim.SetTrigger ("QuickOpen");
    }
    public void QuickStripesOff () {
        for (int i = 0; i < transform.childCount / 2; i++) {
            transform.GetChild (i).gameObject.SetActive (true);
        }
        anim.SetTrigger ("QuickClose");
    }

    public void StripesOn () {
        for (int i = 0; i < transform.childCount / 2; i++) {
            transform.GetChild (i).gameObject.SetActive (true);
        }
        anim.SetTrigger ("Down");
    }

    public void StripesOff () {
        for (int i = 0; i < transform.childCount / 2; i++) {
            transform.GetChild (i).gameObject.SetActive (true);
        }
        anim.SetTrigger ("Up");
    }

    public void InstantStripesOn () {
        // Acts on the assigned array rather than on the children, and fires no trigger.
        foreach (GameObject stripe in stripes) {
            stripe.SetActive (true);
        }
    }

    public void InstantStripesOff () {
        foreach (GameObject stripe in stripes) {
            stripe.SetActive (false);
        }
    }

    public void DisableStripes () {
        // Unlike the other loops, this covers every child.
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild (i).gameObject.SetActive (false);
        }
    }

    public void EnableSlowStripes () {
        for (int i = 0; i < transform.childCount / 2; i++) {
            transform.GetChild (i).gameObject.SetActive (true);
        }
    }

    public bool State (string name) {
        // True only when layer 0 is in the named state at the moment of the call.
        if (anim.GetCurrentAnimatorStateInfo (0).IsName (name)) {
            return true;
        }
        return false;
    }
}
