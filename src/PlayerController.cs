/*
 * Controls a player object that survives scene loads. It gathers movement intent from the mouse,
 * the keyboard and the public Move methods, turns it into velocity bounded by the level and camera
 * edges, and moves the rigidbody each frame. During a stage transition it takes over control,
 * steers vertically to a computed middle height, then hands control back. It also holds health,
 * bomb and shield counts, resets them from stored upgrade levels on each scene load, and writes
 * flags on the game controller singleton, such as isShooting and isCameraControl.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    [Header("Camera")]
    public Camera mainCamera;
    /// <summary>
    /// Camera offset from the player, captured by CalcCameraRelativePosition and reused to hold
    /// that offset while the camera follows.
    /// </summary>
    float cameraRelativeX;
    float cameraRelativeY;
    [HideInInspector]
    public float timer;

    /// <summary>
    /// Set only when build index 2 loads; until then both are zero, and the horizontal screen-edge
    /// checks in Update use them.
    /// </summary>
    float cameraHeight;
    float cameraWidth;
    public int baseDamage;
    public int damagePerLevel;

    public float lerpFactor = 0.0f;
    float cameraReturnSpeed = 0.05f;
    float cameraInstantMoveThreshold = 0.1f;

    [Header("Power ups - Shooting")]
    public bool isPowerUpShooting;
    public int bombCurrentNumber;
    public int shieldCurrentNumber;
    public bool transitionSequence = false;
    public float middleY;
    float lowerCameraY;
    float upperCameraY;
    /// <summary>
    /// True once middleY has been computed for the current transition; it is cleared when the
    /// transition finishes so the next one computes it afresh.
    /// </summary>
    bool hasMiddleY;
    bool isCameraBorders;

    [Header("Santa stats")]
    public int health = 5;
    public int maxHealth = 5;

    [Header("Weapon")]
    public float projectileSpeed = 8.0f;
    [Range(0, 0.3f)]
    public float spread = 0.015f;
    [Range(0.01f, 3f)]
    public float shootingSpeed = 0.15f;

    [HideInInspector]
    public static PlayerController instance;
    bool isCameraFollow = true;

    public Rigidbody2D rb2D;
    [Header("Movement")]
    public Vector2 target = Vector2.zero;
    public Vector2 move = Vector2.zero;
    public float lerpSpeed = 0.2f;
    public float speed = 5.0f;
    public float rightDisplacment = 1.0f;

    /// <summary>
    /// Input intent for the current frame, -1, 0 or 1 per axis, set by the Move methods and cleared
    /// after Update turns it into velocity.
    /// </summary>
    int verticalState = 0;
    int horizontalState = 0;
    int projNumber = 0;

    [Header("Power ups")]
    public int bombMaxNumber = 1;
    public int shieldMaxNumber = 1;

    GameObject shield;

    private void OnEnable()
    {
    }

    // Use this for initialization
    void Awake()
    {
        // The object is marked persistent before the singleton check and a duplicate is destroyed
        // afterward, so only the first player survives across scenes.
        DontDestroyOnLoad(this.gameObject);

        //Singleton check
        if (instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }

        rb2D = GetComponent<Rigidbody2D>();
        // The shield is taken to be the third child; isShieldOn reads the same child by index.
        shield = this.transform.GetChild(2).gameObject;

        RefreshSanta();
    }

    void RefreshSanta()
    {
        bombCurrentNumber = 1;
        shieldCurrentNumber = 1;
    }

    void Start()
    {
    }

    public void CalcCameraRelativePosition()
    {
        cameraRelativeX = mainCamera.transform.position.x - this.transform.position.x;
        cameraRelativeY = mainCamera.transform.position.y - this.transform.position.y;
    }

    public void PowerUpShooting()
    {
        isPowerUpShooting = true;
    }

    public void UseBomb()
    {
        if (bombCurrentNumber > 0)
        {
            bombCurrentNumber--;
            BombController.instance.Explode();
        }
    }

    public void ShieldOn()
    {
        // A shield that is already on is not activated again, so no charge is spent on it.
        if (shieldCurrentNumber > 0 && !isShieldOn())
        {
            shieldCurrentNumber--;
            shield.SetActive(true);
        }
    }

    bool isShieldOn()
    {
        bool isOn = false;
        if (transform.childCount >= 3 && transform.GetChild(2).gameObject.active)
        {
            isOn = true;
        }

        return isOn;
    }

    /// <summary>
    /// Hits whose owner is the player itself are ignored; any other hit lowers health and also ends
    /// power-up shooting.
    /// </summary>
    public void Damage(int damage, GameObject owner)
    {
        if (owner != this.gameObject)
        {
            health -= damage;
            isPowerUpShooting = false;
            GameController.instance.PlayerTakedDamage();
        }
    }

    public void MoveUp()
    {
        if (GameController.instance.isPlayerControls)
        {
            verticalState = 1;
        }
    }

    public void MoveDown()
    {
        if (GameController.instance.isPlayerControls)
        {
            verticalState = -1;
        }
    }

    public void MoveLeft()
    {
        if (GameController.instance.isPlayerControls)
        {
            horizontalState = -1;
        }
    }

    public void MoveRight()
    {
        if (GameController.instance.isPlayerControls)
        {
            horizontalState = 1;
        }
    }

    public void StopVerticalMovement()
    {
        verticalState = 0;
    }

    /// <summary>
    /// Acts only once per transition: it zeros target and move, and Update then drives the vertical
    /// move until middleY is reached.
    /// </summary>
    public void StageTransition()
    {
        if (!transitionSequence)
        {
            target = Vector2.zero;
            move = Vector2.zero;
            transitionSequence = true;
        }
    }

    void KeyboardControls()
    {
        // Up wins over down, and vertical intent clears when neither key is held; the horizontal
        // states are only set here and are cleared at the end of the movement step.
        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
        {
            MoveUp();
        }
        else if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
        {
            MoveDown();
        }
        else
        {
            StopVerticalMovement();
        }

        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
        {
            MoveLeft();
        }

        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
        {
            MoveRight();
        }

        if (Input.GetKey(KeyCode.Space))
        {
            isPowerUpShooting = true;
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            StripesController.instance.StripesOn();
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            StripesController.instance.StripesOff();
        }
        // Calls the game controller's StageControl before starting the transition here, and only
        // when no transition is already running.
        if (Input.GetKeyDown(KeyCode.V) && !transitionSequence)
        {
            GameController.instance.StageControl();
            StageTransition();
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            HyperChase.instance.StartHyperChase();
        }
    }

    public void SetTarget(Vector2 tar)
    {
        target = tar;
        lerpFactor = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }

        // Lose is called on every frame for as long as health stays at or below zero.
        if (health <= 0)
        {
            GameController.instance.Lose();
        }

        if (Input.GetMouseButton(0))
        {
            // While the left button is held, the target follows the pointer in world space; a
            // target of exactly zero means no target, so the player does not chase it.
            target = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        }

        if (transitionSequence || !GameController.instance.isPlayerControls)
        {
            move = Vector2.zero;
            target = Vector2.zero;
        }
        else
        {
            if (target != Vector2.zero)
            {
                // Moves at most speed * deltaTime toward a point rightDisplacment units to the
                // right of the target; for example, speed 5 at 60 fps gives about 0.083 units per
                // frame.
                transform.position = Vector3.MoveTowards(transform.position, target + Vector2.right * rightDisplacment, speed * Time.deltaTime);
            }
        }

        timer += Time.deltaTime;

        KeyboardControls();

        //Movement
        if (GameController.instance != null && !transitionSequence && GameController.instance.stage != 3 && GameController.instance.isPlayerControls)
        {

            // Velocity builds up by PlayerVerticalSpeed per fixed step of time while a key is held
            // and is only capped by the screen-edge checks below.
            float steps = Time.deltaTime / Time.fixedDeltaTime;

            // Example: a 1/30 s frame with a 1/50 s fixed step gives steps = 1.67, so that frame
            // adds 1.67 times PlayerVerticalSpeed to move; horizontal input uses the same
            // increment.
            if (verticalState > 0)
            {
                move += Vector2.up * GameController.instance.PlayerVerticalSpeed * steps;
            }

            if (verticalState < 0)
            {
                move += Vector2.down * GameController.instance.PlayerVerticalSpeed * steps;
            }

            if (horizontalState < 0)
            {
                move += Vector2.left * GameController.instance.PlayerVerticalSpeed * steps;
            }

            if (horizontalState > 0)
            {
                move += Vector2.right * GameController.instance.PlayerVerticalSpeed * steps;
            }

            // Clearing the intent here means a Move method must be called again every frame to
            // keep accelerating.
            verticalState = 0;
            horizontalState = 0;
        }

        // While transitioning, shooting and player control are switched off and the camera follows
        // the player at the saved offset.
        if (transitionSequence)
        {
            GameController.instance.isCameraControl = true;
            GameController.instance.isShooting = false;
            isCameraFollow = true;
            GameController.instance.isPlayerControls = false;
            isCameraFollow = true;

            if (!hasMiddleY)
            {
                CalcCameraRelativePosition();

                if (GameController.instance.stage == 0)
                {
                    // middleY is fixed once per transition. Stage 0 aims at one and a half
                    // background heights above the lower bound plus additionalHeight, stage 1 at
                    // one background height below the current y, and stage 2 at one above; any
                    // other stage keeps the previous middleY.
                    middleY = (LevelConstructor.instance.lowerBound.transform.position.y + GameController.instance.additionalHeight) + GameController.instance.backgroundStageHeight * 1.5f;
                }
                else if (GameController.instance.stage == 1)
                {
                    middleY = this.transform.position.y - GameController.instance.backgroundStageHeight;
                }
                else if (GameController.instance.stage == 2)
                {
                    middleY = this.transform.position.y + GameController.instance.backgroundStageHeight;
                }

                hasMiddleY = true;
            }

            move.y = Mathf.Sign(middleY - this.transform.position.y) * GameController.instance.PlayerVerticalSpeed;

            // Snaps to middleY once the remaining distance is less than one frame's travel, so it
            // does not overshoot back and forth, then restores shooting and control; stage 0 also
            // calls StageControl again.
            if (Mathf.Abs(middleY - this.transform.position.y) < GameController.instance.PlayerVerticalSpeed * Time.deltaTime)
            {
                Vector3 pos = this.transform.position;
                pos.y = middleY;
                this.transform.position = pos;
                transitionSequence = false;
                GameController.instance.isShooting = true;
                isCameraFollow = false;
                GameController.instance.isPlayerControls = true;
                GameController.instance.isCameraControl = false;
                if (GameController.instance.stage == 0)
                {
                    GameController.instance.StageControl();
                }
                move = Vector2.zero;
                hasMiddleY = false;
            }
        }

        if (!transitionSequence)
        {
            if (GameController.instance != null)
            {
                // These edge checks only zero velocity that points outward, so the player can
                // always move back inside; the horizontal limits sit one unit inside the camera's
                // half width.
                if (this.transform.position.y <= GameController.instance.lowerBoundY && move.y < 0)
                {
                    move.y = 0;
                }
            }

            if (GameController.instance != null)
            {
                if (this.transform.position.y >= GameController.instance.upperBoundY && move.y > 0)
                {
                    move.y = 0;
                }
            }

            if (this.transform.position.x <= mainCamera.transform.position.x - (cameraWidth / 2) + 1 && move.x < 0)
            {
                move.x = 0;
            }

            if (this.transform.position.x >= mainCamera.transform.position.x + (cameraWidth / 2) - 1 && move.x > 0)
            {
                move.x = 0;
            }
        }

        Vector2 pNewPosition = (Vector2)this.transform.position + move * Time.deltaTime;

        if (GameController.instance != null && GameController.instance.isPlayerMove)
        {
            rb2D.MovePosition(pNewPosition);
        }

        // When the camera is not under this script's control and hyper chase is at stage 0, game
        // stages 1 and 2 clamp the main camera's y to a fixed range.
        if (!GameController.instance.isCameraControl)
        {
            if (HyperChase.instance.stage == 0)
            {
                //Clamp camera vertically
                if (GameController.instance.stage == 2 || GameController.instance.stage == 1)
                {
                    Vector3 newCameraPosition = Camera.main.transform.position;
                    float minCamY = 5.46f;
                    float maxCamY = 12.8f;
                    newCameraPosition.y = Mathf.Clamp(newCameraPosition.y, minCamY, maxCamY);

                    Camera.main.transform.position = newCameraPosition;
                }
            }
        }

        if (GameController.instance != null && GameController.instance.isCameraControl)
        {
            Vector3 cameraNewPosition = Vector3.zero;

            // With isCameraFollow the camera keeps the full saved offset; otherwise it follows
            // only in x and keeps its current y, with z fixed at -10.
            if (isCameraFollow)
            {
                cameraNewPosition =
                new Vector3(transform.position.x + cameraRelativeX,
                transform.position.y + cameraRelativeY,
                -10);
            }
            else
            {
                cameraNewPosition =
                new Vector3(transform.position.x + cameraRelativeX,
                mainCamera.transform.position.y,
                -10);
            }

            mainCamera.transform.position = cameraNewPosition;
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        // Camera size is measured only when build index 2 loads: orthographic height is twice the
        // size and width is height times aspect, so size 5 at 16:9 gives 10 by about 17.8.
        if (level == 2)
        {
            mainCamera = Camera.main;
            cameraHeight = Camera.main.orthographicSize * 2;
            cameraWidth = cameraHeight * Camera.main.aspect;
        }

        // Example: Hearts level 2 gives maxHealth 5 and health refills to it, while bomb and
        // shield counts reset to one whatever their maximums are.
        maxHealth = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel("Hearts") + 3;
        bombMaxNumber = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel("BombMaxQuantity") + 1;
        shieldMaxNumber = DataWrapper.Instance.DataContainer.upgradeInfo.GetCurrentLevel("ShieldMaxQuantity") + 1;
        health = maxHealth;
        bombCurrentNumber = 1;
        shieldCurrentNumber = 1;
    }
}
