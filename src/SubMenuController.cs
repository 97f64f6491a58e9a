/*
 * Runs a carousel of submenus where one sits at the center. A fast, long swipe on the right half
 * of the screen, or a direct call to SwipeLeft or SwipeRight, slides the centered menu off to one
 * side. The neighbor, with the index wrapping around the list, is then placed at ±800 and slides
 * in. numberOfCoroutines counts running slides, and new swipes are ignored until it returns to
 * zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SubMenuController : MonoBehaviour {

    public static SubMenuController instance;

    [Header("Links")]
    public GameObject leftPositionGameObject;
    public GameObject rightPositionGameObject;
    public List<GameObject> subMenues;

    [Header("Touches")]
    public TouchInformation[] touches;

    /// <summary>
    /// The side positions come from the anchored positions of the marker objects; the center is the
    /// origin.
    /// </summary>
    Vector3 rightPosition;
    Vector3 centerPosition;
    Vector3 leftPosition;

    [Header("Variables")]
    public float slideTime = 0.3f;

    [Header("Swipe pattern")]
    public float swipeMaxTime = 0.3f;
    public float swipeMinDistance = 120.0f;

    private int centerIndex = 1; /// Must be 1 because on the start the only index that is CENTERED is 1

    private int numberOfCoroutines;

    /// <summary>
    /// One entry is kept per touch index, so the touches array needs at least as many entries as
    /// there are simultaneous touches.
    /// </summary>
    [System.Serializable]
    public struct TouchInformation {

        public Vector2 touchStartPos;
        public Vector2 touchEndPos;
        public float touchStartTime;
        public float touchEndTime;
    }

    void Awake () {

        if (instance == null) {
            instance = this;
        }

        rightPosition = rightPositionGameObject.GetComponent<RectTransform>().anchoredPosition;
        centerPosition = Vector3.zero;
        leftPosition = leftPositionGameObject.GetComponent<RectTransform>().anchoredPosition;


    }

    // Slides stop here without counting themselves out, which would block every later swipe.
    void OnDisable () {
        numberOfCoroutines = 0;
    }

    void Update () {

        if (Input.touchCount > 0) {

            Touch[] myTouches = Input.touches;

            for (int i = 0; i < myTouches.Length; i++) {

                ///Checks if the touch is on the right side of the screen
                if (myTouches[i].position.x > Screen.width / 2) {

                    // Start data is recorded on Began and the swipe is judged on Ended, but only
                    // while the touch is on the right half.
                    if (myTouches[i].phase == TouchPhase.Began) {

                        touches[i].touchStartTime = Time.time;
                        touches[i].touchStartPos = myTouches[i].position;

                    } else if (myTouches[i].phase == TouchPhase.Ended) {

                        touches[i].touchEndTime = Time.time;
                        touches[i].touchEndPos = myTouches[i].position;

                        Swipe(touches[i].touchEndPos - touches[i].touchStartPos, touches[i].touchEndTime - touches[i].touchStartTime);
                    }
                }
            }
        }
    }

    void Swipe (Vector3 swipeVector, float swipeTime) {

        // Example: with the defaults, 200 pixels in 0.2 s counts as a swipe, but 100 pixels, or
        // any distance in 0.4 s, does not. A swipe with no horizontal part is ignored.
        if (swipeVector.magnitude > swipeMinDistance && swipeTime < swipeMaxTime) {

            ///Right direction swipe
            if (swipeVector.x > 0) {
                SwipeRight();
            }
            ///Left direction swipe
            else if (swipeVector.x < 0) {
                SwipeLeft();
            }
        }
    }

    public void SwipeRight () {

        if (numberOfCoroutines <= 0) {

            // Every powerup panel is reset before the menus move.
            RestoreAll();

            StartCoroutine(MoveTowards(subMenues[centerIndex], rightPosition));
            ///Change centerIndex to the left
            if (centerIndex - 1 < 0) {
                // Example: with three menus, swiping right from index 0 wraps the center to index
                // 2.
                centerIndex = subMenues.Count - 1;
            } else {
                centerIndex--;
            }

            // The incoming menu starts off-screen on the opposite side from where the outgoing one
            // goes: -800 here, +800 in SwipeLeft.
            subMenues[centerIndex].GetComponent<RectTransform>().anchoredPosition = new Vector2(-800, 0);

            StartCoroutine(MoveTowards(subMenues[centerIndex], centerPosition));
        }
    }

    public void SwipeLeft () {

        if (numberOfCoroutines <= 0) {

            RestoreAll();

            StartCoroutine(MoveTowards(subMenues[centerIndex], leftPosition));

            ///Change centerIndex to the right
            if (centerIndex + 1 > subMenues.Count - 1) {
                centerIndex = 0;
            } else {
                centerIndex++;
            }

            subMenues[centerIndex].GetComponent<RectTransform>().anchoredPosition = new Vector2(800, 0);

            StartCoroutine(MoveTowards(subMenues[centerIndex], centerPosition));
        }

    }

    IEnumerator MoveTowards (GameObject obj, Vector3 position) {

        numberOfCoroutines++;
        Debug.Log(position.x);
        float currentVelocity = 0;
        RectTransform transObj = obj.GetComponent<RectTransform>();

        // Snaps once within 2 units; the anchored y is kept during the slide.
        while (Mathf.Abs(transObj.anchoredPosition.x - position.x) > 2) {
            transObj.anchoredPosition = new Vector2(Mathf.SmoothDamp(transObj.anchoredPosition.x, position.x, ref currentVelocity, slideTime), transObj.anchoredPosition.y);
            yield return null;
        }

        // The final snap also sets y to the target's y, and the Vector3 conversion drops z.
        transObj.anchoredPosition = position;

        numberOfCoroutines--;
    }


    public void RestoreAll () {

        foreach (GameObject menu in subMenues) {

            if (menu.transform.childCount > 0) {

                for (int i = 0; i < menu.transform.childCount; i++) {

                    // Every child of every submenu must carry a PowerupPanel.
                    menu.transform.GetChild(i).GetComponent<PowerupPanel>().RestoreAll();
                }
            }
        }
    }
}
