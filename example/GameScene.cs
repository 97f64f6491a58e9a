using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The host's part for scene "3. Game" (build index 2): builds it from the real classes, as the
/// editor's scene and prefabs would (GameWorld.cs: scenery and enemies, GameUI.cs: the canvas,
/// GameChase.cs: the hyper chase).
/// Layout: camera at (7.2, 19.22) as SantaTransition puts it; the background's lower bound at
/// y -10, so lane 1 is y 2..9 and lane 2 y 9..16 (GameController.SetBounds), the camera's clamp
/// 5.46..12.8 keeping both lanes in view; house tiles stand at y 0, their soldiers and turrets in
/// view from lane 1 only.
/// </summary>
public static partial class GameScene
{
    // Prefabs live under this inactive holder, where they run nothing.
    static Transform holder;
    // Scene objects are built inactive with their values set, then switched on together at the end,
    // so every Awake sees a finished scene as in Unity.
    static List<GameObject> roots;
    // the main camera's transform
    static Transform view;
    // the Player's parts that must outlive the scenes: its shots and the shield's elves
    static GameObject playerParts;

    public static void Build()
    {
        holder = new GameObject("Prefabs").transform;
        holder.gameObject.SetActive(false);
        roots = new List<GameObject>();

        GameObject cam = Root("Main Camera", 7.2f, 19.22f);
        cam.transform.position = new Vector3(7.2f, 19.22f, -10f);
        cam.tag = "MainCamera";
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographicSize = 5f;
        cam.AddComponent<BlurOptimized>().enabled = false;
        view = cam.transform;
        WakeShield();

        BuildWorld();
        BuildEnemies();
        BuildUI();
        BuildChase();

        foreach (GameObject go in roots)
            go.SetActive(true);
        roots = null;
        holder = null;
        view = null;
        skipButton = null;
        spark = null;
    }

    /// <summary>
    /// Adds the gameplay parts of the persistent Player, called at the end of its builder (the
    /// Player still inactive): its body's collider, the shield's collider, tag and clip events, the
    /// elves, the damage values, and the projectiles and firing clips of every muzzle (on the santa
    /// and set products, see Player.cs).
    /// </summary>
    public static void CompletePlayer(GameObject player)
    {
        if (playerParts == null)
        {
            playerParts = new GameObject("PlayerParts");
            playerParts.SetActive(false);
            Object.DontDestroyOnLoad(playerParts);
            Transform keep = holder;
            holder = playerParts.transform;
            Shot("Candy", false);
            Shot("Laser", false);
            Shot("Water", false);
            Elf("ElfRed");
            Elf("ElfGreen");
            holder = keep;
        }
        Transform parts = playerParts.transform;

        PlayerController pc = player.GetComponent<PlayerController>();
        pc.baseDamage = 1;
        pc.damagePerLevel = 1;
        player.AddComponent<CompositeCollider2D>().size = new Vector2(1.2f, 0.8f);

        GameObject shield = player.transform.GetChild(2).gameObject;
        shield.tag = "Shield";
        CircleCollider2D circle = shield.AddComponent<CircleCollider2D>();
        circle.radius = 1.2f;
        circle.isTrigger = true;
        ShieldController sc = shield.GetComponent<ShieldController>();
        sc.elvesPerDelete = 1;
        sc.elfPrefabs = new[] { parts.GetChild(3).gameObject, parts.GetChild(4).gameObject };
        Animator shieldAnimator = shield.GetComponent<Animator>();
        shieldAnimator.AddClipEvent("Default", "AddElves", 0.1f);
        shieldAnimator.AddClipEvent("ShieldOff", "DisableGameObject", 0.3f);

        List<MuzzleChanger> muzzles = new List<MuzzleChanger>();
        DataContainer data = DataWrapper.Instance.DataContainer;
        foreach (ProductInfo products in new[] { data.santas, data.sets })
            foreach (Product product in products.products)
                if (product.prefab != null)
                    Muzzles(product.prefab.transform, muzzles);
        Muzzles(player.transform, muzzles);
        foreach (MuzzleChanger muzzle in muzzles)
        {
            if (muzzle.candyTypes.Count > 0)
                continue;
            for (int i = 0; i < 3; i++)
                muzzle.candyTypes.Add(new MuzzleChanger.Projectile { type = (MuzzleChanger.Type)i, projectiles = new List<GameObject> { parts.GetChild(i).gameObject } });
            // the shooting clips fire every 0.04 s of clip time, played at the shooting speed
            Animator animator = muzzle.GetComponent<Animator>();
            animator.AddClipEvent("SelectedFire", "Fire", 0.04f, MuzzleChanger.Type.Candy, 0.04f, "AnimationSpeed");
            animator.AddClipEvent("SelectedLaser", "Fire", 0.04f, MuzzleChanger.Type.Laser, 0.04f, "AnimationSpeed");
            animator.AddClipEvent("SelectedWater", "Fire", 0.04f, MuzzleChanger.Type.Water, 0.04f, "AnimationSpeed");
        }
    }

    static void Muzzles(Transform t, List<MuzzleChanger> found)
    {
        MuzzleChanger muzzle = t.GetComponent<MuzzleChanger>();
        if (muzzle != null)
            found.Add(muzzle);
        foreach (Transform child in t)
            Muzzles(child, found);
    }

    // An elf: it turns about the shield until it falls (physics off till then) and leaves the view.
    static void Elf(string name)
    {
        GameObject go = Prefab(name);
        Sprite(go, name);
        Body(go, 1f).simulated = false;
        go.AddComponent<Animator>();
        go.AddComponent<ElfController>();
    }

    /// <summary>
    /// The shield is built inactive, yet HyperChase reaches it through ShieldController.instance,
    /// which it sets in Awake: in the editor's scene it had woken. Wake it once, leaving the Player's
    /// body collider on as the shield's going off does.
    /// </summary>
    static void WakeShield()
    {
        if (ShieldController.instance != null || PlayerController.instance == null)
            return;
        GameObject shield = PlayerController.instance.transform.GetChild(2).gameObject;
        bool on = shield.activeSelf;
        shield.SetActive(true);
        shield.SetActive(on);
        PlayerController.instance.GetComponent<CompositeCollider2D>().enabled = true;
    }

    // ---- helpers ----

    static GameObject Root(string name, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, 0f);
        roots.Add(go);
        return go;
    }

    static GameObject Prefab(string name)
    {
        return Child(name, holder);
    }

    static GameObject Child(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    static SpriteRenderer Sprite(GameObject go, string sprite)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        r.sprite = new Sprite { name = sprite };
        return r;
    }

    static void Box(GameObject go, float w, float h)
    {
        BoxCollider2D c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = true;
    }

    static Rigidbody2D Body(GameObject go, float gravity = 0f)
    {
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        rb.gravityScale = gravity;
        return rb;
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        Text t = Ui(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Picture(string name, Transform parent, string sprite, bool active = true)
    {
        Image i = Ui(name, parent, active).AddComponent<Image>();
        i.sprite = new Sprite { name = sprite };
        return i;
    }

    static Button Press(string name, Transform parent, System.Action onClick, bool active = true)
    {
        Button b = Ui(name, parent, active).AddComponent<Button>();
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    static Vector3[] Route(params float[] xy)
    {
        Vector3[] r = new Vector3[xy.Length / 2];
        for (int i = 0; i < r.Length; i++)
            r[i] = new Vector3(xy[2 * i], xy[2 * i + 1], 0f);
        return r;
    }
}
