/*
 * Reads touch input while GameController allows player control. Touches on the right half of the
 * screen are timed per finger and judged as swipes when they end; a quick, long vertical swipe
 * down in stage 1 or up in stage 2 switches stage through GameController and PlayerController.
 * Touches on the left half steer the player by passing a world-space target to PlayerController.
 */
using UnityEngine;

public class SwipeController : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Start, so it stays null during the scene's Awake calls unless an earlier scene
    /// set it.
    /// </summary>
    public static SwipeController instance;

    [Header("Touches")]
    public TouchInformation[] touches;

    [Header("Target")]
    public Vector2 target;
    public bool lastMove;

    [Header("Swipe pattern")]
    public float swipeMaxTime = 0.3f;
    public float swipeMinDistance = 120f;

    [Header("Santa movement")]
    public float moveMinDistance = 200f;
    public float speed = 1f;

    [Header("Control")]
    public bool isWorking = true;
    public float targetDist = 20f;

    [System.Serializable]
    public struct TouchInformation 
    {
        public Vector2 touchStartPos;
        public Vector2 touchEndPos;
        public float touchStartTime;
        public float touchEndTime;
    }

    // Use this for initialization
    private void Start() 
    {
        if (instance == null)
        {
            instance = this;
        }

        // Indexed by fingerId, which must stay below 20.
        touches = new TouchInformation[20];
    }
	
	// Update is called once per frame
	private void Update () 
    {
        if (GameController.instance.isPlayerControls) 
        {
		    if (Input.touchCount > 0) 
            {
                Touch[] allTouches = Input.touches;
                for (int i = 0; i < allTouches.Length; i++)
                {
                    Touch touch = allTouches[i];

                    // Если коснулись справа
                    if (touch.position.x > Screen.width/2) 
                    {
                        PlayerController.instance.target = Vector2.zero; // Активирует плавное движение Санты в горизонтальной плоскости до центра

                        if(touch.phase == TouchPhase.Began) 
                        {
                            touches[touch.fingerId].touchStartTime = Time.time;
                            touches[touch.fingerId].touchStartPos = touch.position;
                        }
                        else if(touch.phase == TouchPhase.Ended) 
                        {
                            touches[touch.fingerId].touchEndTime = Time.time;
                            touches[touch.fingerId].touchEndPos = touch.position;

                            // Screen-space delta and duration of the touch from Began to Ended of
                            // the same finger.
                            Swipe(touches[touch.fingerId].touchEndPos - touches[touch.fingerId].touchStartPos, 
                                touches[touch.fingerId].touchEndTime - touches[touch.fingerId].touchStartTime);
                        }
                    }

                    // Если касание слева от центра
                    else if (touch.position.x < Screen.width/2)
                    {
                        // With target at (100, 300), a touch at (250, 300) is 150 pixels away and
                        // is ignored, while one at (350, 300) moves the target there.
                        if ((target - touch.position).magnitude > moveMinDistance)
                        {
                            target = touch.position;
                            PlayerController.instance.SetTarget(Camera.main.ScreenToWorldPoint(target));
                        }

                    }
                }
            }
        }
	}

    void Swipe(Vector3 swipeVector, float swipeTime) 
    {
        // If swipe is in same dimension && long enough && short in time
        if (swipeVector.magnitude > swipeMinDistance && swipeTime < swipeMaxTime)
        {
            if (Mathf.Abs(swipeVector.x) < Mathf.Abs(swipeVector.y))
            {
                // If swipe is down && it's a first stage

                if (swipeVector.y < 0f && GameController.instance.stage == 1 && !PlayerController.instance.transitionSequence)
                {
                    GameController.instance.StageControl();
                    PlayerController.instance.StageTransition();
                }
                // If swipe is up && it's a second stage
                else if (swipeVector.y > 0f && GameController.instance.stage == 2 && !PlayerController.instance.transitionSequence)
                {
                    GameController.instance.StageControl();
                    PlayerController.instance.StageTransition();
                }
            }
        }
    }
}
