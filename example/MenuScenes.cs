/*
 * Builds the four menu scenes in code whenever the host loads them. Each builder creates its root
 * inactive through Game.Root, adds and wires the game's components and buttons, and activates the
 * root at the end. Every main menu visit also rebuilds the objects that live across scenes: the
 * data wrapper, music, loading screen and player. A button that changes scene combines Game.Press
 * for placement, Game.Clicky for the click sound and Game.Loads for the load through that scene's
 * SceneController.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part for "1. Main Menu", "2. Levels", "8. Comic" and "5. Newspaper": each scene's
/// objects from the real classes, wired as the editor's scenes and clips would.
/// </summary>
public static class MenuScenes
{
    /// <summary>
    /// Order sets each city's card position, card scale and miniature slot; the strings also become
    /// object and sprite names.
    /// </summary>
    public static readonly string[] Cities = { "Boston", "San Bernardino", "Orlando", "New York" };

    /// <summary>The persistent objects (built again on every visit; their duplicates remove themselves) and the menu.</summary>
    public static void MainMenu()
    {
        // The wrapper gets both the live containers and the defaults from Game.Boot, and every
        // field is set before SetActive(true).
        GameObject wrapperGo = Game.Root("DataWrapper");
        DataWrapper wrapper = wrapperGo.AddComponent<DataWrapper>();
        wrapper.DataContainer = Game.data;
        wrapper.StatContainer = Game.stats;
        wrapper.StoryContainer = Game.story;
        wrapper.defaultData = Game.defaultData;
        wrapper.defaultStat = Game.defaultStats;
        wrapper.defaultStory = Game.defaultStory;
        // Persistent with DataWrapper, and not on the Player, which the shop switches off.
        wrapperGo.AddComponent<SantaTransition>();
        wrapperGo.SetActive(true);

        GameObject musicGo = Game.Root("MusicManager");
        AudioSource source = musicGo.AddComponent<AudioSource>();
        MusicManager music = musicGo.AddComponent<MusicManager>();
        music.menu = new AudioClip { name = "menu", length = 60f };
        music.game = new AudioClip { name = "game", length = 60f };
        music.hyperchase = new AudioClip { name = "hyperchase", length = 30f };
        music.patch = new AudioClip { name = "patch", length = 4f };
        music.comic1 = new AudioClip { name = "comic1", length = 30f };
        music.comic2 = new AudioClip { name = "comic2", length = 30f };
        music.comic3 = new AudioClip { name = "comic3", length = 30f };
        music.comic4 = new AudioClip { name = "comic4", length = 30f };
        music.volumePerFrame = 0.2f;
        // Play On Awake with the menu track
        source.clip = music.menu;
        source.loop = true;
        source.Play();
        musicGo.SetActive(true);

        GameObject loadingGo = Game.Root("LoadingScreen", true);
        LoadingScreen loading = loadingGo.AddComponent<LoadingScreen>();
        loading.screen = Game.Ui("Loading", loadingGo);
        // The loading panel starts hidden; the bar is 600 wide and the fill under it starts at
        // width 0.
        loading.screen.SetActive(false);
        loading.barRect = (RectTransform)Game.Picture("LoadingBar", loading.screen, "loading_bar").transform;
        loading.barRect.sizeDelta = new Vector2(600f, 40f);
        loading.fillRect = (RectTransform)Game.Picture("LoadingFill", loading.barRect.gameObject, "loading_fill").transform;
        loading.fillRect.sizeDelta = new Vector2(0f, 40f);
        loadingGo.SetActive(true);

        Player.Build();

        // One SceneController per scene, passed to every button in it that loads a scene.
        SceneController controller = Game.Controller();
        GameObject canvas = Game.Root("MainMenu", true);

        Button endless = Game.Loads(Game.Clicky(Game.Press("Endless", canvas, 0f, 120f)), "3. Game", controller);
        // Only Endless also calls ChangeLastLevel, and that listener is added after the click
        // sound.
        endless.onClick.AddListener(endless.GetComponent<ButtonAnimation>().ChangeLastLevel);
        Game.Loads(Game.Clicky(Game.Press("Levels", canvas, 0f, 40f)), "2. Levels", controller);
        Game.Loads(Game.Clicky(Game.Press("Shop", canvas, 0f, -40f)), "4. Shop", controller);

        Image muteImage = Game.Picture("Mute", canvas, "sound_on", 400f, 220f);
        MuteButton mute = muteImage.gameObject.AddComponent<MuteButton>();
        mute.on = Game.Sprite("sound_on");
        mute.off = Game.Sprite("sound_off");
        // Two listeners in order: ToggleSound, then ChangeIcon, which has sprites for both states.
        muteImage.gameObject.AddComponent<Button>().onClick.AddListener(mute.ToggleSound);
        muteImage.GetComponent<Button>().onClick.AddListener(mute.ChangeIcon);

        // Reset gets no click sound and loads no scene.
        Button reset = Game.Press("Reset", canvas, 400f, -220f);
        reset.onClick.AddListener(reset.gameObject.AddComponent<Reset>().ResetButton);

        // Credits: child 2 is the warning CanvasCreditScript shows after the first tap
        GameObject credits = Game.Ui("Credits panel", canvas);
        // The panel has no Cover and stays hidden until the Credits button activates it.
        credits.SetActive(false);
        Game.Clicky(Game.Press("Credits", canvas, -400f, -220f, () => credits.SetActive(true)));
        CanvasCreditScript creditScript = credits.AddComponent<CanvasCreditScript>();
        // Children must stay in this order: CreditsText, Links, Warning, which makes Warning child
        // 2.
        Game.Label("CreditsText", credits, "Made with love. Tap a link twice to open it.", 0f, 120f);
        GameObject links = Game.Ui("Links", credits);
        string[] linkNames = { "Vk", "Twitter", "Facebook", "Mail" };
        for (int i = 0; i < linkNames.Length; i++)
        {
            // number copies i so each lambda keeps its own index from 0 to 3; the links sit at x
            // -225, -75, 75 and 225.
            int number = i;
            Game.Press(linkNames[i], links, -225f + 150f * i, 0f, () => creditScript.CheckTap(number));
        }
        Game.Label("Warning", credits, "Tap again to open the link", 0f, -80f);
        Game.Press("CloseCredits", credits, 0f, -180f, () => credits.SetActive(false));

        // The tutorial has no Cover, so the menu buttons under it are still found and listed.
        GameObject tutorialGo = Game.Picture("Tutorial", canvas, "tutorial").gameObject;
        Tutorial tutorial = tutorialGo.AddComponent<Tutorial>();
        tutorial.tutorialName = "MainMenuTutorial";
        Game.Label("TutorialText", tutorialGo, "Steer with the left half of the screen, swipe up or down on the right half to change lanes.");
        Game.Press("CloseTutorial", tutorialGo, 0f, -150f, tutorial.CloseTutorial);

        canvas.SetActive(true);
    }

    /// <summary>Level select: the four cities side by side, each locked until unlocked, canes from its best score.</summary>
    public static void Levels()
    {
        SceneController controller = Game.Controller();
        GameObject canvas = Game.Root("Levels", true);
        PanelSwitcherController switcher = canvas.AddComponent<PanelSwitcherController>();
        switcher.panels = new System.Collections.Generic.List<RectTransform>();

        for (int i = 0; i < Cities.Length; i++)
        {
            string city = Cities[i];
            // CityBar reads its story level by its object's name
            GameObject card = Game.Picture(city, canvas, "city " + city, 270f * i, 0f).gameObject;
            // Cards sit 270 apart (0, 270, 540, 810), so as built only the first two pass Shown's
            // 480 bound. Scales fall by 0.2 per card: 1, 0.8, 0.6, 0.4.
            float scale = 1f - i * 0.2f;
            card.transform.localScale = new Vector3(scale, scale, 1f);
            switcher.panels.Add((RectTransform)card.transform);

            CandyCaneController canes = Game.Ui(city + " canes", card, 0f, 80f).AddComponent<CandyCaneController>();
            Canes(canes, city + " cane ");
            // level holds the city's name.
            canes.level = city;

            // Play first sets the switcher's level to this city, then plays its sound, and the
            // Pressed clip loads the comic.
            Button play = Game.Clicky(Game.Press("Play " + city, card, 0f, -100f, () => switcher.SetLevel(city)));
            Game.Loads(play, "8. Comic", controller);

            // The lock is the card's last child, so as a Cover it hides the Play button before it;
            // CityBar gets it as panelHide.
            GameObject lockPanel = Game.Picture(city + " lock", card, "lock").gameObject;
            lockPanel.AddComponent<Cover>();
            card.AddComponent<CityBar>().panelHide = lockPanel;
        }

        // Left, Right and Back are canvas children, not card children, so their offsets do not
        // depend on the cards.
        Game.Clicky(Game.Press("Left", canvas, -420f, 0f, switcher.LeftButton));
        Game.Clicky(Game.Press("Right", canvas, 420f, 0f, switcher.RightButton));
        Game.Loads(Game.Clicky(Game.Press("Back", canvas, -400f, 220f)), "1. Main Menu", controller);
        canvas.SetActive(true);
    }

    /// <summary>The story level's comic; Skip loads the game with the loading bar.</summary>
    public static void Comic()
    {
        SceneController controller = Game.Controller();
        GameObject canvas = Game.Root("Comic", true);
        // The page sprite is named after the story level already stored, e.g. 'comic Boston'.
        Game.Picture("Page", canvas, "comic " + DataWrapper.Instance.StoryContainer.lastLevel);
        Game.Loads(Game.Clicky(Game.Press("Skip", canvas, 400f, -220f)), "3. Game", controller);
        canvas.SetActive(true);
    }

    /// <summary>The end of a story level: header, miniature, scores, canes; the intro clip ends in AnimEnded.</summary>
    public static void Newspaper()
    {
        SceneController controller = Game.Controller();
        GameObject paper = Game.Root("Newspaper", true);
        NewspaperController news = paper.AddComponent<NewspaperController>();
        // AnimEnded is sent at 3 into the Default clip.
        paper.AddComponent<Animator>().AddClipEvent("Default", "AnimEnded", 3f);
        news.sceneController = controller;
        news.nextlevel = "2. Levels";
        for (int i = 0; i < Cities.Length; i++)
            news.miniatures[i] = Game.Sprite("miniature " + Cities[i]);

        news.header = Game.Label("Header", paper, "", 0f, 200f);
        news.miniature = Game.Picture("Miniature", paper, "miniature", -200f, 0f);
        news.bestScore = Game.Label("BestScore", paper, "", 200f, 40f);
        news.lastScore = Game.Label("LastScore", paper, "", 200f, -40f);
        CandyCaneController canes = Game.Ui("Canes", paper, 0f, -150f).AddComponent<CandyCaneController>();
        Canes(canes, "Cane ");
        canes.isNewspaper = true;
        // A Tap button at the paper's centre forwards to news.Tap.
        Game.Press("Tap", paper, 0f, 0f, news.Tap);
        paper.SetActive(true);
    }

    static void Canes(CandyCaneController canes, string name)
    {
        // The controller gets both sprites to swap between.
        canes.emptyCane = Game.Sprite("cane_empty");
        canes.fullCane = Game.Sprite("cane_full");
        // Three cane images named name+1 to name+3 sit at x -60, 0 and 60, each starting empty at
        // half alpha.
        for (int i = 1; i <= 3; i++)
            Game.Picture(name + i, canes.gameObject, "cane_empty", 60f * (i - 2), 0f).color = new Color(1f, 1f, 1f, 0.5f);
    }
}
