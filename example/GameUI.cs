/*
 * Builds the scene controller and the canvas, whose HUD, pause, death menu, QTE, alert, stripes,
 * black screen and score popup parts are RectTransform objects. Many of them start inactive or
 * fully transparent. Button listeners are bound to methods of components created just above them,
 * so each component must be added before the button that calls it. The heart and popup prefabs go
 * under the prefab holder. The skip button is kept in a static field for BuildChase, which must
 * therefore run after this.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// "3. Game": the canvas (HUD, death menu, pause, QTE, alert, stripes, black screen, score popups).
public static partial class GameScene
{
    /// <summary>
    /// Written here, read by BuildChase for HyperChase.skipButton, and cleared by Build.
    /// </summary>
    static GameObject skipButton;

    static void BuildUI()
    {
        // Created first so the pause menu's lambda and the death menu can refer to it.
        GameObject sceneControl = Root("SceneController");
        SceneController sceneController = sceneControl.AddComponent<SceneController>();
        sceneControl.AddComponent<BlurController>();

        Transform canvas = Root("Canvas").transform;

        // HUD, hidden by GameCanvas during the hyper chase
        GameObject hud = Ui("HUD", canvas);
        Score score = Ui("Score", hud.transform).AddComponent<Score>();
        score.bestScoreText = Label("BestScoreText", score.transform, "");
        score.scoreText = Label("ScoreText", score.transform, "");
        score.scoreStep = 1;

        // The heart prefab sits under the holder, and its Image starts with the full sprite.
        HealthGUIManager health = Ui("Hearts", hud.transform).AddComponent<HealthGUIManager>();
        GameObject heart = Ui("Heart", holder);
        HeartController hc = heart.AddComponent<HeartController>();
        hc.fullHeart = new Sprite { name = "HeartFull" };
        hc.emptyHeart = new Sprite { name = "HeartEmpty" };
        heart.AddComponent<Image>().sprite = hc.fullHeart;
        heart.AddComponent<Animator>();
        health.heartPrefab = heart;

        GameObject powerUps = Ui("PowerUps", hud.transform);
        // Both components share one object: the Bomb and Shield buttons call CallPowerUps, and the
        // two count labels go to PowerUpsCount.
        CallPowerUps call = powerUps.AddComponent<CallPowerUps>();
        PowerUpsCount count = powerUps.AddComponent<PowerUpsCount>();
        Press("Bomb", powerUps.transform, call.Bomb);
        count.bombText = Label("BombCount", powerUps.transform, "");
        Press("Shield", powerUps.transform, call.Shield);
        count.shieldText = Label("ShieldCount", powerUps.transform, "");

        // pause: child 0 the panel whose elements fade in; "Pause" toggles
        GameObject pauseGo = Ui("GamePause", canvas);
        GameObject panel = Ui("PausePanel", pauseGo.transform, false);
        Image shade = Picture("Shade", panel.transform, "Shade");
        // The lambda captures sceneController and loads the main menu by its scene name.
        Button menu = Press("Menu", panel.transform, () => sceneController.Load("1. Main Menu"));
        Image menuImage = menu.gameObject.AddComponent<Image>();
        menuImage.sprite = new Sprite { name = "Menu" };
        // The chained assignment starts both the shade and the menu image at alpha 0.
        shade.color = menuImage.color = new Color(1f, 1f, 1f, 0f);
        GamePause pause = pauseGo.AddComponent<GamePause>();
        pause.elemenets = new List<GameObject> { shade.gameObject, menu.gameObject };
        // The pause button lives in the HUD, not in the pause object.
        Press("Pause", hud.transform, pause.PauseOnOff);

        // death menu: revive 0 a title (never shown again), 1 the countdown, 2 coins (its cost
        // inside), 3 the ad, 4 faster; retry
        GameObject deathGo = Ui("DeathMenu", canvas);
        DeathMenu death = deathGo.AddComponent<DeathMenu>();
        death.sceneController = sceneController;
        death.bomb = Picture("DeathBomb", deathGo.transform, "DeathBomb", false).gameObject;
        Text countdown = Label("Countdown", deathGo.transform, "", false);
        death.text = countdown;
        // The lambda reads GameController.instance at click time, not while the scene is built.
        Button revive = Press("Revive", deathGo.transform, () => GameController.instance.Revive(), false);
        death.coinsRevive = Label("ReviveCost", revive.transform, "");
        // A null action adds no listener, because Press skips it.
        Button ad = Press("ReviveAd", deathGo.transform, null, false);
        ad.gameObject.AddComponent<AdScript>().IsGame = true;
        death.revive = new List<GameObject>
        {
            Label("ReviveTitle", deathGo.transform, "Revive?", false).gameObject,
            countdown.gameObject,
            revive.gameObject,
            ad.gameObject,
            Press("Faster", deathGo.transform, death.SpeedUpTime, false).gameObject,
        };
        // Retry is the only entry in the retry list and calls UseButtonBuy.
        death.retry = new List<GameObject>
        {
            Press("Retry", deathGo.transform, death.UseButtonBuy, false).gameObject,
        };

        // QTE: the gauge and its timer fade in inside their panel; "Tap" feeds the gauge
        QTE qte = Ui("QTE", canvas).AddComponent<QTE>();
        GameObject qtePanel = Ui("QTEPanel", qte.transform, false);
        Image gaugeImage = Picture("Gauge", qtePanel.transform, "Gauge");
        Text qteTimer = Label("QTETimer", qtePanel.transform, "");
        // The gauge and its timer start transparent, inside an inactive panel.
        gaugeImage.color = qteTimer.color = new Color(1f, 1f, 1f, 0f);
        GaugeBarController gauge = gaugeImage.gameObject.AddComponent<GaugeBarController>();
        gauge.timer = qteTimer;
        qte.elements = new List<GameObject> { gaugeImage.gameObject, qteTimer.gameObject };
        // The GaugeBarController must exist before this line, since its IncreaseTap is bound here.
        qte.tapButton = Press("Tap", qte.transform, gauge.IncreaseTap, false).gameObject;

        // Reads HyperChase.instance only when pressed.
        skipButton = Press("Skip", canvas, () => HyperChase.instance.SkipMoonScene(), false).gameObject;

        // alert sign with its sound
        GameObject alertGo = Ui("Alert", canvas);
        Image sign = Picture("AlertSign", alertGo.transform, "AlertSign", false);
        sign.color = new Color(1f, 1f, 1f, 0f);
        sign.gameObject.AddComponent<Animator>();
        alertGo.AddComponent<AudioSource>();
        // The alert object gets an AudioSource, and a named clip is stored in Else.
        alertGo.AddComponent<Alert>().Else = new AudioClip { name = "AlertSound" };

        // stripes: the first half slide by animation, the second half are the instant ones
        GameObject stripesGo = Ui("Stripes", canvas);
        // No field refers to the slow stripes; they are only children of the Stripes object.
        Ui("SlowStripeTop", stripesGo.transform, false);
        Ui("SlowStripeBottom", stripesGo.transform, false);
        StripesController stripes = stripesGo.AddComponent<StripesController>();
        stripes.stripes = new[]
        {
            Picture("StripeTop", stripesGo.transform, "Stripe", false).gameObject,
            Picture("StripeBottom", stripesGo.transform, "Stripe", false).gameObject,
        };
        stripesGo.AddComponent<Animator>();

        GameObject black = Picture("BlackScreen", canvas, "Black", false).gameObject;
        black.AddComponent<BlackScreen>();
        GameCanvas gameCanvas = canvas.gameObject.AddComponent<GameCanvas>();
        // Only the HUD is listed among GameCanvas's elements.
        gameCanvas.elements = new List<GameObject> { hud };
        gameCanvas.blackScreen = black.GetComponent<BlackScreen>();

        // score popups: child 0 the text; the clip ends with DestroySelf
        GameObject popup = Ui("EnemyScore", holder);
        Label("Points", popup.transform, "");
        popup.AddComponent<EnemyScore>();
        // DestroySelf fires 1 s into the popup's Default clip.
        popup.AddComponent<Animator>().AddClipEvent("Default", "DestroySelf", 1f);
        EnemyScoreSpawner popups = Ui("EnemyScores", canvas).AddComponent<EnemyScoreSpawner>();
        popups.scorePrefab = popup;
    }
}
