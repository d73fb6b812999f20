/*
 * Switches screens, cameras and background audio in response to GameMaster state changes, which it
 * receives through onGameStateChange while enabled. Start recreates the audio sources and enters
 * StartMenu. Each later change reaches GameStateChanged, which shows one screen through ShowScreen
 * and may also start the level, change the time scale or begin an incentivized show. The ShowAd
 * and ShowAdStart paths subscribe handlers to MIBEVO_Show's completion events. When the show
 * finishes, the game moves to StartLevel or LevelTutorial and those handlers remove themselves;
 * debug builds continue without waiting.
 */
using Assets.Source.Audio;
using Assets.Source.DataControl.GameData;
using Assets.Source.Masters;
using Assets.Source.Utilities;
using UnityEngine;

public class MenuMaster : MonoBehaviour, IMessaging, ISingleton
{
    public static MenuMaster instance;
    public GameObject UIGame;
    public GameObject UIGameCrane;
    public GameObject UIStartMenu;
    public GameObject UILevelsMenu;

    public GameObject ChangeModeMenu;


    public Tutorial tutorial;
    public GameObject pauseScreen;
    public GameObject winScreen;
    public GameObject loseScreen;
    public GameObject loadingScreen;

    [Header("Cameras")]
    public Camera menuCamera;
    public Camera gameCamera;
    private bool adShowed;

    private void Start()
    {
        AudioMaster.instance.RecreateSources();
        GameMaster.instance.ChangeGameState(GameMaster.GameState.StartMenu);
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// val is a boxed GameMaster.GameState. States without a case, such as GameTutorial, change
    /// nothing here.
    /// </summary>
    private void GameStateChanged(object val)
    {
        switch ((GameMaster.GameState)val)
        {
            case GameMaster.GameState.StartMenu:
                ShowScreen(UIStartMenu);
                break;
            case GameMaster.GameState.LevelsMenu:
                // The FirstRun key marks that the levels menu has been reached before. On the
                // first visit, when the key is absent, DataContainer is reset to its initial
                // values and the controls setup and main tutorial are requested. Both paths show
                // ChangeModeMenu.
                if (!PlayerPrefs.HasKey("FirstRun"))
                {
                    DataContainer.instance.firstRun = true;
                    PlayerPrefs.SetInt("FirstRun", 0);
                }
                else
                {
                    DataContainer.instance.firstRun = false;
                }
                if (DataContainer.instance.firstRun)
                {
                    DataContainer.instance.showControlsSetup = true;
                    DataContainer.instance.showMainTutorial = true;
                    DataContainer.instance.firstRun = false;
                    DataContainer.instance.resetAllToInitialValues();
                    ShowScreen(ChangeModeMenu);
                }
                else
                {
                    ShowScreen(ChangeModeMenu);
                }

                break;
            case GameMaster.GameState.Play:
                ShowScreen(UIGame);
                break;
            // UIMaster.StartGame runs before GameMaster.StartGame, so the HUD and gearbox
            // listeners are ready when the level starts.
            case GameMaster.GameState.StartLevel:
                adShowed = false;
                UIMaster.instance.StartGame();
                GameMaster.instance.StartGame();

                break;
            case GameMaster.GameState.LevelTutorial:
                // On the first level tutorial, the main game tutorial is shown first, with
                // LevelTutorial as its follow-up. Closing it re-enters this case with
                // showMainTutorial cleared, which then shows the level or freeride text.
                if (DataContainer.instance.showMainTutorial)
                {
                    GameMaster.instance.ChangeGameState(GameMaster.GameState.GameTutorial);
                    tutorial.nextState = GameMaster.GameState.LevelTutorial;
                    tutorial.UpdateTutorText(DataContainer.instance.gameTutorialMessages);
                    ShowScreen(tutorial.gameObject);
                    DataContainer.instance.showMainTutorial = false;
                    UIGame.SetActive(true);
                }
                else
                {
                    if (DataContainer.instance.gameMode == DataContainer.GameModes.LEVELMODE)
                    {
                        string[] message = new string[1] { DataContainer.instance.levelSettings[DataContainer.instance.currentLevel].tutorial };
                        UIMaster.instance.tutorCanvas.UpdateTutorText(message);
                    }
                    else
                    {
                        UIMaster.instance.tutorCanvas.UpdateTutorText(DataContainer.instance.freerideTutorialMessages);
                    }

                    // Closing the last message of this tutorial moves the game to StartLevel.
                    tutorial.nextState = GameMaster.GameState.StartLevel;
                    ShowScreen(tutorial.gameObject);
                    UIGame.SetActive(true);
                }

                break;
            case GameMaster.GameState.Win:
                // Win and Lose freeze time. ShowAd, ShowAdStart and PauseOff set it back to 1.
                Time.timeScale = 0;
                AudioMaster.instance.PlayLevelComplete();
                ShowScreen(winScreen);
                break;
            case GameMaster.GameState.Lose:
                Time.timeScale = 0;
                ShowScreen(loseScreen);
                AudioMaster.instance.PlayLevelFailed();
                break;

            case GameMaster.GameState.ShowAd:
                ShowScreen(loadingScreen);
                Time.timeScale = 1;
                // These handlers are added every time this state is entered, and ShowAds or
                // UnscribeAds removes both when the show ends. In debug builds ShowAds runs at
                // once, which also removes them.
                MIBEVO_Show.IncentivizedComplited += ShowAds;
                MIBEVO_Show.IncentivizedIncomplited += UnscribeAds;
                MIBEVO_Show.Instance.ShowIncentivized();
                if (Debug.isDebugBuild)
                {
                    ShowAds();
                }

                break;
            case GameMaster.GameState.ShowAdStart:

                ShowScreen(loadingScreen);

                Time.timeScale = 1;
                // StartAdv runs one second after the loading screen appears. Debug builds also
                // call NextLevelTutorial after the same delay.
                Invoke("StartAdv", 1);

                if (Debug.isDebugBuild)
                {
                    Invoke("NextLevelTutorial", 1);
                }

                break;
            case GameMaster.GameState.Pause:

                ShowScreen(pauseScreen);
                break;

        }
    }
    /// <summary>
    /// Subscribes NextLevelTutorial for a completed show and UnscribeTutorial for an incomplete
    /// one, then starts the show.
    /// </summary>
    void StartAdv()
    {
        MIBEVO_Show.IncentivizedComplited += NextLevelTutorial;
        MIBEVO_Show.IncentivizedIncomplited += UnscribeTutorial;
        MIBEVO_Show.Instance.ShowIncentivized();
    }
    /// <summary>
    /// Moves to LevelTutorial and then drops both subscriptions, so a later show's completion does
    /// not trigger this again.
    /// </summary>
    private void NextLevelTutorial()
    {
        GameMaster.instance.ChangeGameState(GameMaster.GameState.LevelTutorial);
        UnscribeTutorial();
    }
    private void UnscribeTutorial()
    {
        MIBEVO_Show.IncentivizedComplited -= NextLevelTutorial;
        MIBEVO_Show.IncentivizedIncomplited -= UnscribeTutorial;
    }
    private void ShowAds()
    {
        GameMaster.instance.ChangeGameState(GameMaster.GameState.StartLevel);

        UnscribeAds();
    }

    private void UnscribeAds()
    {
        MIBEVO_Show.IncentivizedComplited -= ShowAds;
        MIBEVO_Show.IncentivizedIncomplited -= UnscribeAds;
    }

    private void NextScreen(GameMaster.GameState nextScreen)
    {
        GameMaster.instance.ChangeGameState(nextScreen);
        Unscrible(nextScreen);
    }
    private void Unscrible(GameMaster.GameState nextScreen)
    {
        MIBEVO_Show.IncentivizedComplited -= () => NextScreen(nextScreen);
        MIBEVO_Show.IncentivizedIncomplited -= () => Unscrible(nextScreen);
    }

    /// <summary>
    /// Deactivates every listed screen and then activates the requested one. Start menu, levels
    /// menu, tutorial and mode menu use menuCamera; every other screen uses gameCamera. The
    /// MainCamera tag moves with the active camera, so Camera.main, used below, resolves to the
    /// camera just enabled.
    /// </summary>
    public void ShowScreen(GameObject screen)
    {
        UIGame.SetActive(false);
        UIGameCrane.SetActive(false);
        UIStartMenu.SetActive(false);
        UILevelsMenu.SetActive(false);
        tutorial.gameObject.SetActive(false);
        pauseScreen.SetActive(false);
        winScreen.SetActive(false);
        loseScreen.SetActive(false);
        loadingScreen.SetActive(false);
        ChangeModeMenu.SetActive(false);
        screen.SetActive(true);

        if (screen == UIStartMenu || screen == UILevelsMenu || screen == tutorial.gameObject || screen == ChangeModeMenu)
        {
            menuCamera.gameObject.SetActive(true);
            menuCamera.tag = "MainCamera";
            gameCamera.gameObject.SetActive(false);
            gameCamera.tag = "Untagged";
        }
        else
        {
            menuCamera.gameObject.SetActive(false);
            menuCamera.tag = "Untagged";
            gameCamera.gameObject.SetActive(true);
            gameCamera.tag = "MainCamera";
        }

        // Base sounds and music
        if (screen == UIStartMenu || screen == UILevelsMenu || screen == winScreen || screen == loseScreen || screen == tutorial.gameObject)
        {
            if (AudioMaster.instance.basesAudios.Length > 0)
            {
                foreach (AudioSource source in AudioMaster.instance.basesAudios)
                {
                    source.Stop();
                }
            }
        }
        else
        {
            if (AudioMaster.instance.basesAudios.Length > 0)
            {
                AudioMaster.instance.levelResultSource.Stop();
                foreach (AudioSource source in AudioMaster.instance.basesAudios)
                {
                    source.Play();
                }
            }
        }

        // Runs after the tag swap, so this checks the camera that was just made MainCamera, and
        // recreates the sources if it has no AudioSource.
        if (!Camera.main.GetComponent<AudioSource>())
        {
            AudioMaster.instance.RecreateSources();
        }

        // Background music also stops on the win and lose screens.
        if (screen == winScreen || screen == loseScreen)
        {
            AudioMaster.instance.BGSource.Stop();
        }
    }


    /// <summary>
    /// The subscription follows the component's enabled state, so a disabled MenuMaster ignores
    /// state changes.
    /// </summary>
    public void OnEnable()
    {
        subscribe();
    }
    public void OnDisable()
    {
        unsubscribe();
    }


    public void subscribe()
    {

        GameMaster.onGameStateChange += GameStateChanged;
    }
    public void unsubscribe()
    {

        GameMaster.onGameStateChange -= GameStateChanged;
    }

    /// <summary>
    /// Keeps the first registered instance and destroys the GameObject of any later one. Awake
    /// assigns instance without this check.
    /// </summary>
    public void singleton()
    {
        if (instance == null)
        { instance = this; }
        else { DestroyImmediate(this.gameObject); }
    }

}
