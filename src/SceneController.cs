/*
 * Switches scenes after clearing game state. Load, LoadLevel and LoadAsync set the time scale back
 * to 1 and then call RefreshSingletones and RefreshPlayerController. RefreshSingletones hides the
 * game controller, nulls the static instance fields of scene systems, and zeroes static counters
 * and revive and stage data. RefreshPlayerController disables the player and restores its health
 * and minimum consumables. Load first turns the score into money when leaving the endless game,
 * and JustLoad skips every reset. LoadAsync shows the loading screen and feeds it progress until
 * the load is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneController : MonoBehaviour
{
    private AsyncOperation asyncLoad;

    #region monobehaviour methods
    private void Awake()
    {
        
    }

    private void Start()
    {

    }

    private void Update()
    {

    }
    #endregion

    public static void RefreshPlayerController()
    {
        if (PlayerController.instance != null)
        {
            // Switches off the player and its swipe input and drops its camera reference, while
            // health goes back to maximum.
            PlayerController.instance.enabled = false;
            PlayerController.instance.gameObject.GetComponent<SwipeController>().enabled = false;
            PlayerController.instance.mainCamera = null;

            PlayerController.instance.health = PlayerController.instance.maxHealth;
            
            // Each consumable is raised to at least one. Example: 0 bombs becomes 1, while 3 stays
            // 3.
            if (PlayerController.instance.bombCurrentNumber <= 0)
                PlayerController.instance.bombCurrentNumber = 1;

            if (PlayerController.instance.shieldCurrentNumber <= 0)
                PlayerController.instance.shieldCurrentNumber = 1;

            PlayerController.instance.transitionSequence = false;
        }
    }

    public static void RefreshSingletones()
    {
        // disabling gameController if it was enabled previos play
        if (GameController.instance != null)
        {
            // The object is deactivated before its static field is cleared, so the old controller
            // stops running.
            GameController.instance.gameObject.SetActive(false);
        }

        StarsController.isWorking = false;

        // refreshing singletons
        GameController.instance = null;
        HyperChase.instance = null;
        FlyingEnemiesController.instance = null;
        BuildingGenerator.instance = null;
        LevelConstructor.instance = null;
        GroundEnemyControllers.instance = null;
        MineSpawner.instance = null;
        BarrierSpawnerController.instance = null;
        HelicopterSpawnController.instance = null;
        PowerUpManager.instance = null;
        GameDirector.instance = null;
        StripesController.instance = null;

        DeathMenu.instance = null;
        QTE.instance = null;
        HealthGUIManager.instance = null;
        Alert.instance = null;

        BackgroundController.numberOfBacks = 0;
        ForestController.numberOfForests = 0;
        MountainController.numberOfMountains = 0;
        StarsController.numberOfStars = 0;

        DataWrapper.Instance.DataContainer.currentNumberOfRevives = 0f;
        DataWrapper.Instance.DataContainer.reviveCost = DataWrapper.Instance.DataContainer.baseReviveCost;
        DataWrapper.Instance.DataContainer.currentNumberOfStages = 0f;
    }

    public static void LoadLevel(string name)
    {
        // A paused or slowed game does not carry its speed into the next scene.
        Time.timeScale = 1f;
        RefreshSingletones();
        RefreshPlayerController();
        SceneManager.LoadScene(name);
    }

    private void MoneyController()
    {
        // Score becomes money only when leaving scene "3. Game" in Endless mode. This must run
        // before RefreshSingletones nulls GameController.instance.
        if (SceneManager.GetActiveScene().name == "3. Game" && DataWrapper.Instance.StoryContainer.lastLevel == "Endless")
        {
            DataWrapper.Instance.DataContainer.ScoreToMoney(GameController.instance.score);
        }
    }

    public void Load(string name)
    {
        Time.timeScale = 1f;
        MoneyController();
        RefreshSingletones();
        RefreshPlayerController();
        SceneManager.LoadScene(name);
    }

    public void JustLoad(string name)
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(name);
    }

    public void LoadAsync(string name)
    {
        Time.timeScale = 1f;
        RefreshSingletones();
        RefreshPlayerController();
        StartCoroutine(AsyncLoad(name));
        
    }

    IEnumerator AsyncLoad(string name)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(name);
        LoadingScreen.instance.On();
        // Activation is allowed at once, so the scene switches as soon as loading completes.
        asyncLoad.allowSceneActivation = true;

        // Passes progress to the loading screen each frame until the operation reports that it is
        // done.
        while (!asyncLoad.isDone)
        {
            LoadingScreen.instance.SetProgress(asyncLoad.progress);
            Debug.Log(asyncLoad.progress);
            yield return null;
        }
    }
}
