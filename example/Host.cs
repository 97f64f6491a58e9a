/*
 * Boots a headless run of the game and drives it from text commands. Boot resets the host and
 * reads each container twice from JSON files in the Data folder beside the program, giving one
 * live set and one default set. It gives both sets the same product objects, registers each scene
 * builder under its name and build index, and starts at the requested scene. Run turns one command
 * line into button presses, held keys, mouse holds, touch swipes or scene loads, advancing Host
 * frames as it goes. Screen and FindButton share Shown, so any button that "screen" lists can be
 * pressed by "click" with the same name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of a built game: loads the data assets, makes the product prefabs, registers the
/// scenes and starts at the main menu; runs the example's commands and prints the screen. Tests call
/// the same (Boot, Run, Screen).
/// </summary>
public static class Game
{
    /// <summary>
    /// Live containers that the scenes and DataWrapper use; every Boot replaces them with fresh
    /// instances.
    /// </summary>
    public static DataContainer data;
    public static StatContainer stats;
    public static StoryContainer story;
    /// <summary>
    /// Separately loaded copies of the same files, handed to DataWrapper as its defaults; being
    /// distinct instances, they keep the file values while the live set changes.
    /// </summary>
    public static DataContainer defaultData;
    public static StatContainer defaultStats;
    public static StoryContainer defaultStory;

    // One blank sprite per name, so sprites compare equal where the scripts compare them.
    static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public static void Boot()
    {
        Boot("1. Main Menu");
    }

    /// <summary>
    /// Boot with a chosen first scene; the parameterless Boot uses the main menu.
    /// </summary>
    public static void Boot(string firstScene)
    {
        // Host and the sprite cache are cleared first, so a repeated Boot in one process starts
        // without objects or sprites from the previous run.
        Host.Reset();
        sprites.Clear();

        // Each Load call reads its file again, so data and defaultData are different objects with
        // equal contents.
        data = Load<DataContainer>("DataContainer");
        stats = Load<StatContainer>("StatContainer");
        story = Load<StoryContainer>("StoryContainer");
        defaultData = Load<DataContainer>("DataContainer");
        defaultStats = Load<StatContainer>("StatContainer");
        defaultStory = Load<StoryContainer>("StoryContainer");
        // Products come after both DataContainers because their prefabs are set on both.
        MakeProducts();

        // Each name is paired with a build index and the builder that makes that scene's objects;
        // buttons and SceneController.LoadLevel refer to scenes by these names.
        Host.RegisterScene("1. Main Menu", 0, MenuScenes.MainMenu);
        Host.RegisterScene("2. Levels", 1, MenuScenes.Levels);
        Host.RegisterScene("3. Game", 2, GameScene.Build);
        Host.RegisterScene("4. Shop", 3, ShopScene.Build);
        Host.RegisterScene("5. Newspaper", 4, MenuScenes.Newspaper);
        Host.RegisterScene("8. Comic", 7, MenuScenes.Comic);
        Host.StartAt(firstScene);
    }

    /// <summary>
    /// Creates an empty instance, names it after the asset, then overwrites its serialized fields
    /// from Data/&lt;asset&gt;.json under AppContext.BaseDirectory; File.ReadAllText throws if the
    /// file is absent and Boot does not catch it.
    /// </summary>
    static T Load<T>(string asset) where T : ScriptableObject
    {
        T so = ScriptableObject.CreateInstance<T>();
        so.name = asset;
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", asset + ".json")), so);
        return so;
    }

    /// <summary>
    /// The shop's products, attached to both DataContainers by list position. Santas and sets carry
    /// the muzzle (MuzzleChanger picks its effect from its parent's name); set names contain "Set",
    /// which SpriteChanger reads, and no name is part of another (ProductInfo.GetIndexOf).
    /// </summary>
    static void MakeProducts()
    {
        // The holder is inactive, so the products under it stay inactive in the hierarchy, and
        // DontDestroyOnLoad keeps them alive across scene loads.
        GameObject holder = new GameObject("Products");
        holder.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(holder);

        // Array order must match each ProductInfo's products list, because Attach assigns by
        // index: santas[0] goes to santas.products[0], and so on.
        string[] santas = { "Original_Santa", "Elf_Santa", "Gold_Santa" };
        string[] sledges = { "Original_Sledge", "Wood_Sledge", "Rocket_Sledge" };
        string[] sets = { "RedFish_Set", "StarWars_Set" };
        Attach(santas, data.santas, defaultData.santas, holder, true);
        Attach(sledges, data.sledges, defaultData.sledges, holder, false);
        Attach(sets, data.sets, defaultData.sets, holder, true);
    }

    static void Attach(string[] names, ProductInfo live, ProductInfo defaults, GameObject holder, bool muzzle)
    {
        // Each products list needs at least names.Length entries or the indexing throws; entries
        // past that are left untouched.
        for (int i = 0; i < names.Length; i++)
        {
            GameObject product = Child(names[i], holder);
            // Sprite(name) returns the cached instance, so this renderer shares one sprite object
            // with every later Sprite call for the same name.
            product.AddComponent<SpriteRenderer>().sprite = Sprite(names[i]);
            product.AddComponent<Animator>();
            if (muzzle)
            {
                product.AddComponent<MuzzlePositonController>();
                // The Muzzle sits at local (0.5, -0.04) under the product and its Barrel at (0.3,
                // 0) under the muzzle; MuzzleChanger gets that barrel and an empty projectile
                // list.
                GameObject muzzleGo = Child("Muzzle", product, 0.5f, -0.04f);
                muzzleGo.AddComponent<SpriteRenderer>().sprite = Sprite("muzzle");
                muzzleGo.AddComponent<Animator>();
                MuzzleChanger changer = muzzleGo.AddComponent<MuzzleChanger>();
                changer.barrel = Child("Barrel", muzzleGo, 0.3f, 0f);
                changer.candyTypes = new List<MuzzleChanger.Projectile>();
            }
            // The live and default entries both point at the one GameObject, so whichever
            // container is in use, the prefab is the same object.
            live.products[i].prefab = product;
            defaults.products[i].prefab = product;
        }
    }

    // ---- building helpers for the scenes ----

    public static Sprite Sprite(string name)
    {
        Sprite sprite;
        // On a cache miss a blank sprite with that name is created and stored; a second
        // Sprite("cane_empty") returns the very same object, so reference comparisons between them
        // hold.
        if (!sprites.TryGetValue(name, out sprite))
        {
            sprite = new Sprite { name = name };
            sprites[name] = sprite;
        }
        return sprite;
    }

    /// <summary>A scene root, inactive until its builder has set every value, as a scene file loads.</summary>
    public static GameObject Root(string name, bool ui = false)
    {
        // With ui set, the root gets a RectTransform, so its anchoredPosition counts toward the x
        // that Shown adds up.
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static GameObject Child(string name, GameObject parent, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays is false, so x and y are taken as local coordinates relative to the
        // parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    public static GameObject Ui(string name, GameObject parent, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // The parent is set before the position so that anchoredPosition is relative to the
        // parent's rect.
        go.transform.SetParent(parent.transform, false);
        ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
        return go;
    }

    public static Text Label(string name, GameObject parent, string text, float x = 0f, float y = 0f)
    {
        Text label = Ui(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Picture(string name, GameObject parent, string sprite, float x = 0f, float y = 0f)
    {
        Image image = Ui(name, parent, x, y).AddComponent<Image>();
        image.sprite = Sprite(sprite);
        return image;
    }

    /// <summary>
    /// Listeners are added in argument order and run in that order on a click; Clicky and Loads add
    /// theirs after these.
    /// </summary>
    public static Button Press(string name, GameObject parent, float x, float y, params Action[] calls)
    {
        Button button = Ui(name, parent, x, y).AddComponent<Button>();
        foreach (Action call in calls)
            button.onClick.AddListener(call);
        return button;
    }

    /// <summary>The click sound every menu button plays (ButtonAudio), listener first as in the scenes.</summary>
    public static Button Clicky(Button button)
    {
        button.gameObject.AddComponent<AudioSource>();
        ButtonAudio audio = button.gameObject.AddComponent<ButtonAudio>();
        audio.click = new AudioClip { name = "click" };
        // Added after any calls given to Press and before any added later, such as ChangeLastLevel
        // on the Endless button, so the sound plays between them.
        button.onClick.AddListener(() => audio.PlayClip("Click"));
        return button;
    }

    /// <summary>A button whose "Pressed" clip ends in ButtonAnimation.MyLoad of the scene.</summary>
    public static Button Loads(Button button, string scene, SceneController controller)
    {
        ButtonAnimation load = button.gameObject.AddComponent<ButtonAnimation>();
        load.levelName = scene;
        load.sceneController = controller;
        // The load happens through the MyLoad event at 0.25 into the Pressed clip, not directly in
        // a click listener.
        button.gameObject.AddComponent<Animator>().AddClipEvent("Pressed", "MyLoad", 0.25f);
        return button;
    }

    public static SceneController Controller()
    {
        GameObject go = new GameObject("SceneController");
        return go.AddComponent<SceneController>();
    }

    // ---- commands ----

    /// <summary>Runs one command line; false once it is "quit".</summary>
    public static bool Run(string line)
    {
        // Everything from '#' on is dropped, so 'click Reset # again' runs as 'click Reset'; a
        // blank or comment-only line does nothing and returns true.
        int hash = line.IndexOf('#');
        if (hash >= 0)
            line = line.Substring(0, hash);
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        // The argument words are joined again with single spaces, so names containing spaces such
        // as 'Play San Bernardino' survive the split.
        string rest = string.Join(" ", words, 1, words.Length - 1);
        try
        {
            switch (words[0])
            {
                case "frames":
                    Host.Frames(Int(words[1]));
                    break;
                case "click":
                    // A trailing number is a repeat count only when there are at least two
                    // argument words. 'click Reset 3' presses Reset three times, while 'click 3'
                    // looks for a button named 3. TryParse writes 0 when it fails, hence the reset
                    // to 1.
                    int times = 1;
                    if (words.Length > 2 && int.TryParse(words[words.Length - 1], out times))
                        rest = string.Join(" ", words, 1, words.Length - 2);
                    else
                        times = 1;
                    for (int i = 0; i < times; i++)
                    {
                        // The button is looked up again before every press because a press can
                        // change what is shown; each press is followed by one frame.
                        Button button = FindButton(rest);
                        if (button == null || !button.Click())
                            Console.WriteLine("(no button " + rest + " to press)");
                        Host.Frames(1);
                    }
                    break;
                case "key":
                    // Enum.Parse throws ArgumentException on an unknown key name, which the catch
                    // below reports as a bad command.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                    Host.SetKey(key, true);
                    Host.Frames(Int(words[2]));
                    Host.SetKey(key, false);
                    break;
                case "mouse":
                    // 'mouse x y n' holds the mouse at (x, y) for n frames, then releases it at
                    // the same point.
                    Vector3 at = new Vector3(Float(words[1]), Float(words[2]), 0f);
                    Host.SetMouse(true, at);
                    Host.Frames(Int(words[3]));
                    Host.SetMouse(false, at);
                    break;
                case "swipe":
                    Swipe(new Vector2(Float(words[1]), Float(words[2])), new Vector2(Float(words[3]), Float(words[4])), Int(words[5]));
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                case "newspaper":
                    // 'newspaper New York' stores the whole rest of the line as the last story
                    // level, then loads the Newspaper scene directly.
                    DataWrapper.Instance.StoryContainer.lastLevel = rest;
                    SceneController.LoadLevel("5. Newspaper");
                    break;
                case "quit":
                    Host.Quit();
                    return false;
                default:
                    Console.WriteLine("(unknown command " + words[0] + ")");
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Missing words raise IndexOutOfRangeException and unparsable numbers FormatException;
            // either prints the line without its comment and returns true. Other exceptions
            // propagate to the caller.
            Console.WriteLine("(bad command: " + line.Trim() + ")");
        }
        return true;
    }

    /// <summary>
    /// The invariant culture makes '0.5' parse the same under any machine locale.
    /// </summary>
    static int Int(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
    static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>One finger: Began at the start, Moved along the way, Ended at the end, one frame each.</summary>
    static void Swipe(Vector2 from, Vector2 to, int frames)
    {
        // At least two frames, so Began and Ended never share a frame. With 3 frames from (0,0) to
        // (100,0), the finger begins at 0, moves at 50 and ends at 100.
        frames = Math.Max(frames, 2);
        for (int i = 0; i < frames; i++)
        {
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : TouchPhase.Moved;
            Host.SetTouches(new Touch { fingerId = 0, position = from + (to - from) * (i / (float)(frames - 1)), phase = phase });
            Host.Frames(1);
        }
        // An empty touch list after the last frame means no finger is down anymore.
        Host.SetTouches();
    }

    /// <summary>The active, interactable button of that name that is on screen and not covered.</summary>
    public static Button FindButton(string name)
    {
        // When several buttons share a name, the first match in Host.Objects() order wins.
        foreach (GameObject go in Host.Objects())
        {
            Button button = go.GetComponent<Button>();
            if (button != null && button.interactable && go.activeInHierarchy && Name(go) == name && Shown(go))
                return button;
        }
        return null;
    }

    static string Name(GameObject go)
    {
        // Instantiated copies carry '(Clone)' in their names; stripping it lets commands and
        // screen output use the prefab name.
        return go.name.Replace("(Clone)", "");
    }

    /// <summary>
    /// On screen: the anchored x offsets up the UI hierarchy stay within half the 960-unit wide canvas,
    /// and no Cover is drawn over it (a later sibling of it or of a parent).
    /// </summary>
    static bool Shown(GameObject go)
    {
        // x sums anchoredPosition.x from the object up to the root, skipping non-UI transforms.
        // The Play button at 0 on the third city card at 540 gives 540, which is past 480, so that
        // button is off screen.
        float x = 0f;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            RectTransform rect = t as RectTransform;
            if (rect != null)
                x += rect.anchoredPosition.x;
            // The root has no siblings to check, so the walk stops once its offset has been added.
            if (t.parent == null)
                break;
            // after turns true only once t itself has been passed, so only later, active siblings
            // with a Cover hide it. A city's lock is added after its Play button and therefore
            // hides it.
            bool after = false;
            for (int i = 0; i < t.parent.childCount; i++)
            {
                Transform sibling = t.parent.GetChild(i);
                if (after && sibling.gameObject.activeInHierarchy && sibling.GetComponent<Cover>() != null)
                    return false;
                after |= sibling == t;
            }
        }
        // 480 is half the canvas width; the y offsets are not checked.
        return Mathf.Abs(x) <= 480f;
    }

    /// <summary>What is on screen: texts, pictures, buttons, music and sounds, the world by tag.</summary>
    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine("== " + SceneManager.GetActiveScene().name + " ==");
        List<string> buttons = new List<string>();
        // The music source is set aside so that it gets its own line instead of being listed as a
        // sound.
        AudioSource music = MusicManager.instance != null ? MusicManager.instance.GetComponent<AudioSource>() : null;
        foreach (GameObject go in Host.Objects())
        {
            // Inactive objects are skipped entirely, together with their texts, images and sounds.
            if (!go.activeInHierarchy)
                continue;
            bool shown = Shown(go);
            Text text = go.GetComponent<Text>();
            if (text != null && shown)
                s.AppendLine("text " + Name(go) + ": " + text.text.Replace("\n", " / "));
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null && shown)
            {
                RectTransform rect = go.transform as RectTransform;
                // Width is printed only when sizeDelta is non-zero: the loading bar prints width
                // 600, and the empty fill at (0, 40) prints width 0.
                string width = rect != null && rect.sizeDelta != Vector2.zero ? " width " + Math.Round(rect.sizeDelta.x) : "";
                s.AppendLine("image " + Name(go) + ": " + image.sprite.name + " alpha " + Num(image.color.a) + width);
            }
            Button button = go.GetComponent<Button>();
            // A button is listed only if it would take a tap: interactable, shown, and its Image,
            // if any, a raycast target.
            if (button != null && button.interactable && shown && (image == null || image.raycastTarget))
                buttons.Add(Name(go));
            AudioSource source = go.GetComponent<AudioSource>();
            // Only playing sources with a last clip are listed, by that clip's name.
            if (source != null && source != music && source.isPlaying && source.lastPlayed != null)
                s.AppendLine("sound " + Name(go) + ": " + source.lastPlayed.name);
        }
        s.AppendLine("buttons: " + string.Join(", ", buttons));
        if (music != null)
            s.AppendLine("music: " + (music.isPlaying && music.lastPlayed != null ? music.lastPlayed.name : "none") + " volume " + Num(music.volume));
        if (ShieldController.instance != null && ShieldController.instance.gameObject.activeInHierarchy)
            s.AppendLine("shield " + ShieldController.instance.currentNumberOfElves + " elves");
        foreach (GameObject player in GameObject.FindGameObjectsWithTag("Player"))
        {
            PlayerController pc = player.GetComponent<PlayerController>();
            Vector3 p = player.transform.position;
            s.Append("player " + Num(p.x) + " " + Num(p.y) + (pc != null ? " health " + pc.health + "/" + pc.maxHealth : ""));
            // The parts under SpriteChanger count as worn only while it is active and is a direct
            // child of this player.
            if (SpriteChanger.instance != null && SpriteChanger.instance.gameObject.activeInHierarchy && SpriteChanger.instance.transform.parent == player.transform)
            {
                List<string> worn = new List<string>();
                foreach (Transform part in SpriteChanger.instance.transform)
                    worn.Add(Name(part.gameObject));
                s.Append(" wearing " + string.Join(", ", worn));
            }
            s.AppendLine();
        }
        // These counts are taken by tag over the whole scene.
        s.AppendLine("enemies " + GameObject.FindGameObjectsWithTag("Enemy").Length + ", power-ups " + GameObject.FindGameObjectsWithTag("PowerUp").Length + ", projectiles " + GameObject.FindGameObjectsWithTag("Projectile").Length);
        return s.ToString();
    }

    static string Num(float f)
    {
        // Rounds to two decimals in the invariant culture, so 0.333 prints as '0.33' and 1.5 as
        // '1.5'.
        return Math.Round(f, 2).ToString(CultureInfo.InvariantCulture);
    }
}

/// <summary>
/// An opaque panel over its parent's earlier children: taps do not reach the buttons under it (what
/// the UI's raycast blocking does in Unity); a lock over a city card, for instance.
/// </summary>
public class Cover : MonoBehaviour
{
}
