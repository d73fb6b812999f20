/*
 * Drives the game's menus, levels, controls, upgrades and rescue end to end by calling the UI
 * methods that buttons would call, advancing simulated time with EngineLoop.Run and then checking
 * game state, visible screens and saved data. xUnit runs the constructor before each test, so
 * every test starts from a freshly built scene and cleared PlayerPrefs. The static accessors are
 * properties rather than cached fields, so each use reads whatever instance is current, including
 * after a test rebuilds the scene. Find, Trigger and the PlayFreeride and PlayLevel helpers give
 * tests a shared path into a running level.
 */
using System.Reflection;
using Assets.Source.DataControl.GameData;
using Assets.Source.Masters;
using UnityEngine;
using UnityEngine.UI;

// One class, so the tests run one at a time: they share the engine's static state.
public class GameTests
{
    private static UIMaster ui => UIMaster.instance;
    private static GameMaster game => GameMaster.instance;
    private static DataContainer data => DataContainer.instance;
    private static MenuMaster menu => MenuMaster.instance;
    private static GameObject truck => game.playerCarGO;

    /// <summary>
    /// Clearing PlayerPrefs removes the FirstRun key, so each test sees a first launch.
    /// Time.timeScale is set back to 1 because pause and map tests leave it at 0.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Scene.Build();
    }

    /// <summary>
    /// OrderBy sorts false before true, so an active object of that name is picked over an inactive
    /// one. First throws if no object has the name.
    /// </summary>
    private static GameObject Find(string name) => EngineLoop.objects.OrderBy(o => !o.activeInHierarchy).First(o => o.name == name);

    private static string TextOf(string name) => Find(name).GetComponent<Text>().text;

    // What the physics engine calls when the truck or a log crosses a trigger.
    private static void Trigger(string trigger, string message, string other)
    {
        // Stands in for the physics callback: each component of the trigger object that has a
        // non-public instance method with that name gets it invoked with the other object's
        // Collider. Public methods are not found because BindingFlags.Public is not set, and
        // components without the method are skipped through the null-conditional call.
        foreach (Component c in Find(trigger).GetComponents<Component>())
        {
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(c, new object[] { Find(other).GetComponent<Collider>() });
        }
    }

    private static void CloseTutorials()
    {
        // Closes at most five tutorial pages and stops as soon as the state reaches Play, so the
        // loop cannot run forever if a page never leads to Play.
        for (int i = 0; i < 5 && game.gameState != GameMaster.GameState.Play; i++)
        {
            ui.CloseTutorial();
        }
    }

    private static void PlayFreeride()
    {
        ui.OpenLevelsMenu();
        // The first StartFreeride only opens the steering picker, as the freeride flow test shows,
        // and the second one actually starts the level. One simulated second then covers the
        // loading screen, since 0.5 s still shows it.
        ui.StartFreeride();
        ui.StartFreeride();
        EngineLoop.Run(1);
        CloseTutorials();
    }

    private static void PlayLevel(int level)
    {
        ui.OpenLevelsMenu();
        // Levels skip the steering picker, so one StartLevel call is enough before loading.
        ui.StartLevel(level);
        EngineLoop.Run(1);
        CloseTutorials();
    }

    [Fact]
    public void StartShowsStartMenuOnMenuCameraWithSources()
    {
        Assert.Equal(GameMaster.GameState.StartMenu, game.gameState);
        Assert.True(menu.UIStartMenu.activeSelf);
        Assert.Same(menu.menuCamera, Camera.main);
        Assert.True(Camera.main.GetComponent<AudioSource>());
    }

    [Fact]
    public void ModeMenuResetsProgressOnFirstRunOnly()
    {
        // Cash is set before the first OpenLevelsMenu so the test can see the first-run reset drop
        // it to 0.
        data.userCash = 50;
        ui.OpenLevelsMenu();
        Assert.True(PlayerPrefs.HasKey("FirstRun"));
        Assert.True(menu.ChangeModeMenu.activeSelf);
        Assert.True(data.showControlsSetup && data.showMainTutorial);
        Assert.Equal(0, data.userCash);

        // Rebuilding without clearing PlayerPrefs keeps the FirstRun key, so the second opening is
        // not a first run and both the tutorial flags and the 50 cash stay as they are.
        Scene.Build();
        data.userCash = 50;
        ui.OpenLevelsMenu();
        Assert.False(data.showControlsSetup || data.showMainTutorial);
        Assert.Equal(50, data.userCash);
    }

    [Fact]
    public void FreerideGoesThroughPickerLoadingAndTutorialsToPlay()
    {
        ui.OpenLevelsMenu();
        ui.StartFreeride();
        Assert.True(ui.chooseSteeringScreen.activeSelf);
        Assert.Equal(GameMaster.GameState.LevelsMenu, game.gameState);

        ui.StartFreeride();
        EngineLoop.Run(0.5f);
        Assert.True(menu.loadingScreen.activeSelf);
        EngineLoop.Run(0.5f);
        Assert.Equal(data.gameTutorialMessages[0], TextOf("tutorialText"));
        ui.CloseTutorial();
        Assert.Equal(data.gameTutorialMessages[1], TextOf("tutorialText"));
        ui.CloseTutorial();
        Assert.Equal(data.freerideTutorialMessages[0], TextOf("tutorialText"));
        ui.CloseTutorial();
        // Advancing by EngineLoop.frame lets the state change from closing the last tutorial take
        // effect before the checks.
        EngineLoop.Run(EngineLoop.frame);

        Assert.Equal(GameMaster.GameState.Play, game.gameState);
        Assert.True(menu.UIGame.activeSelf && truck.activeSelf);
        Assert.Same(menu.gameCamera, Camera.main);
        Assert.True(ui.rescueBtn.activeSelf && ui.rescueCP.activeSelf);
        Assert.False(Find("timerPanel").activeSelf || Find("crashPanel").activeSelf);
    }

    [Fact]
    public void SteeringChoiceSetsControlsAndIsAppliedAtStart()
    {
        PlayFreeride();
        RCCCarControllerV2 car = truck.GetComponent<RCCCarControllerV2>();
        ui.ControlsArrows();
        Assert.Equal(DataContainer.ControlTypes.ARROW, data.controlType);
        Assert.True(ui.arrows[0].activeSelf && !ui.steeringWheel.gameObject.activeSelf);
        Assert.False(car.steeringWheelControl || car.useAccelerometerForSteer);
        ui.ControlsDriveWheel();
        Assert.Equal(DataContainer.ControlTypes.WHEEL, data.controlType);
        Assert.True(car.steeringWheelControl && ui.steeringWheel.gameObject.activeSelf);
        ui.ControlsGyro();
        Assert.Equal(DataContainer.ControlTypes.GYRO, data.controlType);
        Assert.True(car.useAccelerometerForSteer && !ui.arrows[0].activeSelf);

        // Setting controlType directly and then restarting shows that the saved choice is applied
        // when a run starts, not only when the button is pressed.
        data.controlType = DataContainer.ControlTypes.ARROW;
        ui.Restart();
        Assert.True(ui.arrows[0].activeSelf);
        Assert.False(car.steeringWheelControl || car.useAccelerometerForSteer);

        // Choosing a control while paused must not leave kostilUIcloseWindow active.
        ui.PauseOn();
        ui.ControlsDriveWheel();
        Assert.False(ui.kostilUIcloseWindow.activeSelf);
    }

    [Fact]
    public void LevelShowsItsTutorialThenCountsDownToLose()
    {
        ui.OpenLevelsMenu();
        ui.StartLevel(1);
        EngineLoop.Run(1);
        ui.CloseTutorial();
        ui.CloseTutorial();
        Assert.Equal(data.levelSettings[1].tutorial, TextOf("tutorialText"));
        ui.CloseTutorial();
        // Ten seconds in, the timer reads 01:20, so 80 seconds remain. The later Run(80) uses up
        // exactly those seconds.
        EngineLoop.Run(10);
        Assert.Equal("01:20", TextOf("timerText"));

        ui.PauseOn();
        // Five seconds spent paused leave the timer at 01:20, so it does not count while paused.
        EngineLoop.Run(5);
        ui.PauseOff();
        EngineLoop.Run(EngineLoop.frame);
        Assert.Equal("01:20", TextOf("timerText"));

        EngineLoop.Run(80);
        Assert.Equal(GameMaster.GameState.Lose, game.gameState);
        Assert.True(menu.loseScreen.activeSelf);
    }

    [Fact]
    public void CheckpointsInOrderWinWithSecondsLeftAsBonus()
    {
        PlayLevel(1);
        EngineLoop.Run(10);
        Trigger("CheckPoint1", "OnTriggerEnter", "truck");
        Trigger("CheckPoint0", "OnTriggerEnter", "truck");
        Trigger("CheckPoint0", "OnTriggerEnter", "truck");
        Assert.Equal(GameMaster.GameState.Play, game.gameState);
        Trigger("CheckPoint1", "OnTriggerEnter", "truck");
        Assert.Equal(GameMaster.GameState.Win, game.gameState);
        // The bonus equals the 80 seconds left after Run(10), and it becomes all of the cash
        // because the first-run reset had set cash to 0.
        Assert.Equal("80", ui.bonusText.text);
        Assert.Equal(80, data.userCash);
        Assert.True(ui.nextLevelButton.interactable);

        // NextLevel goes straight to Play with no tutorials to close. This level needs three
        // checkpoints in order, and after winning it the next-level button is not interactable.
        ui.NextLevel();
        Trigger("CheckPoint0", "OnTriggerEnter", "truck");
        Trigger("CheckPoint1", "OnTriggerEnter", "truck");
        Trigger("CheckPoint2", "OnTriggerEnter", "truck");
        Assert.Equal(GameMaster.GameState.Win, game.gameState);
        Assert.False(ui.nextLevelButton.interactable);
    }

    [Fact]
    public void CargoLeavingTheTruckLosesTheLevelOnce()
    {
        PlayLevel(0);
        // While loadLogs is true, and separately in FREERIDE mode, a log leaving the cargo trigger
        // does not lose the level.
        game.loadLogs = true;
        Trigger("cargo(Clone)", "OnTriggerExit", "log0");
        data.gameMode = DataContainer.GameModes.FREERIDE;
        game.loadLogs = false;
        Trigger("cargo(Clone)", "OnTriggerExit", "log0");
        Assert.Equal(GameMaster.GameState.Play, game.gameState);

        data.gameMode = DataContainer.GameModes.LEVELMODE;
        Trigger("cargo(Clone)", "OnTriggerExit", "log0");
        Assert.Equal(GameMaster.GameState.Lose, game.gameState);
        // The CargoCollider is removed after the loss, so further exits cannot trigger a second
        // loss.
        Assert.False(Find("cargo(Clone)").GetComponent<CargoCollider>());
    }

    [Fact]
    public void NextLevelAndRestartStartWithFreshCargo()
    {
        PlayLevel(0);
        // The reference to the old log is kept so the test can check that it is gone. A destroyed
        // Unity object compares false.
        GameObject log = Find("log0");
        Trigger("CheckPoint0", "OnTriggerEnter", "truck");
        ui.NextLevel();
        Assert.False(log);
        Assert.False(RescueMaster.instance.respInfo.saved);
        Assert.Equal(1, data.currentLevel);
        Assert.Equal(GameMaster.GameState.Play, game.gameState);
        Assert.Equal(data.levelSettings[1].time, game.timer);
        // Level 1 starts with a full timer, a cleared rescue save and exactly two objects tagged
        // Cargo, so old cargo is not left behind.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Cargo").Length);

        // With currentLevel at 2, NextLevel does not go past it. After 5 seconds of play, Restart
        // refills the timer to that level's time and again leaves exactly two Cargo objects.
        data.currentLevel = 2;
        ui.NextLevel();
        Assert.Equal(2, data.currentLevel);
        EngineLoop.Run(5);
        ui.Restart();
        Assert.Equal(data.levelSettings[2].time, game.timer);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Cargo").Length);
    }

    [Fact]
    public void PauseResumeAndMapButtonSetTimeScale()
    {
        PlayFreeride();
        ui.PauseOn();
        Assert.Equal(0, Time.timeScale);
        Assert.True(menu.pauseScreen.activeSelf && !menu.UIGame.activeSelf);
        ui.PauseOff();
        Assert.Equal(1, Time.timeScale);
        Assert.True(menu.UIGame.activeSelf);
        // The map button toggles: the first press pauses time the way PauseOn does, and the second
        // press resumes it.
        ui.MapBtn();
        Assert.Equal(0, Time.timeScale);
        ui.MapBtn();
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void GearboxButtonSwitchesReverseAndForward()
    {
        PlayFreeride();
        RCCCarControllerV2 car = truck.GetComponent<RCCCarControllerV2>();
        // The click handler is given null event data. A scrollbar value of 1 means reverse with
        // the automatic gear off, and a second click goes back to automatic.
        ui.gearBoxButton.OnPointerClick(null);
        Assert.Equal(1, ui.gearBoxScrollbar.value);
        Assert.True(car.reverseGear && !car.automaticGear);
        ui.gearBoxButton.OnPointerClick(null);
        Assert.True(car.automaticGear && !car.reverseGear);
    }

    [Fact]
    public void LowGearAndDiffLockToggleAndAreSwitchedOffAtStart()
    {
        PlayFreeride();
        ui.LowGear();
        ui.DiffLock();
        Assert.True(game.lowGear && game.diffLock);
        Assert.True(ui.lowOnButton.activeSelf && !ui.lowOffButton.activeSelf);
        Assert.True(ui.diffLockOnButton.activeSelf && !ui.diffLockOffButton.activeSelf);

        // Restart switches both low gear and the diff lock off and shows their off buttons again.
        ui.Restart();
        Assert.False(game.lowGear || game.diffLock);
        Assert.True(ui.lowOffButton.activeSelf && ui.diffLockOffButton.activeSelf);
    }

    [Fact]
    public void MainMenuHidesTruckAndStartMenuButtonWorks()
    {
        PlayFreeride();
        ui.ToMainMenu();
        Assert.True(menu.ChangeModeMenu.activeSelf);
        Assert.False(truck.activeSelf);
        ui.OpenStartMenu();
        Assert.True(menu.UIStartMenu.activeSelf);
    }

    [Fact]
    public void UpgradesCostCashAndStopAtTheTop()
    {
        ui.OpenLevelsMenu();
        data.userCash = 120;
        menu.ShowScreen(menu.UILevelsMenu);
        UpgradeMaster upgrades = menu.UILevelsMenu.GetComponent<UpgradeMaster>();
        // One engine upgrade costs 100 at this step (120 becomes 20). With 20 left, the brakes
        // button is not interactable.
        upgrades.UpgradeEngine();
        Assert.Equal(20, data.userCash);
        Assert.Equal("LEVEL 2", upgrades.engineLevelText.text);
        Assert.False(upgrades.brakesBtn.interactable);

        data.userCash = 1000;
        upgrades.UpgradeEngine();
        // Two more upgrades reach LEVEL 4, after which the engine button is hidden instead of
        // disabled.
        upgrades.UpgradeEngine();
        Assert.Equal("LEVEL 4", upgrades.engineLevelText.text);
        Assert.False(upgrades.engineBtn.gameObject.activeSelf);
    }

    [Fact]
    public void PressedButtonMovesDownAndBack()
    {
        ButtonMovement button = ui.gearBoxButton.GetComponent<ButtonMovement>();
        // Pressing moves the button to y = -3, and releasing puts it back at 0.
        button.OnPointerDown(null);
        Assert.Equal(-3, button.transform.position.y);
        button.OnPointerUp(null);
        Assert.Equal(0, button.transform.position.y);
    }

    [Fact]
    public void KostilFuncPushesBackOnlyWithGasPitchedAndForward()
    {
        PlayFreeride();
        Rigidbody body = truck.GetComponent<Rigidbody>();
        // With inputs[0] held and the truck level, kostilFunc leaves the z velocity at 0. After a
        // 20 degree pitch about x it pushes z velocity negative, and after ChangeGear(1) the
        // velocity no longer changes.
        ui.inputs[0].OnPointerDown(null);
        ui.kostilFunc();
        Assert.Equal(0, body.velocity.z);
        truck.transform.Rotate(20, 0, 0);
        ui.kostilFunc();
        Assert.True(body.velocity.z < 0);
        float z = body.velocity.z;
        ui.ChangeGear(1);
        ui.kostilFunc();
        Assert.Equal(z, body.velocity.z);
    }

    [Fact]
    public void RescueGoesToLastCheckpointOrStart()
    {
        PlayFreeride();
        // The truck is moved away first so the rescue visibly moves it: to startPoint before any
        // checkpoint, and to CheckPoint1's position once that checkpoint has been entered.
        truck.transform.position = new Vector3(5, 0, 5);
        ui.rescueBtn.GetComponent<Button>().OnPointerClick(null);
        Assert.Equal(game.startPoint.position, truck.transform.position);
        Trigger("CheckPoint1", "OnTriggerEnter", "truck");
        truck.transform.position = new Vector3(5, 0, 5);
        ui.rescueBtn.GetComponent<Button>().OnPointerClick(null);
        Assert.Equal(Find("CheckPoint1").transform.position, truck.transform.position);
    }

    [Fact]
    public void CrashCounterShowsCountAndHidesWhenCrashesAreOff()
    {
        PlayLevel(0);
        // CountCrashes(1, 3) shows "1 / 3". The panel's visibility is only checked after a frame
        // has passed, and with enableCrashes off the panel is hidden on the next frame.
        ui.CountCrashes(1, 3);
        EngineLoop.Run(EngineLoop.frame);
        Assert.Equal("1 / 3", ui.crashCounter.text);
        Assert.True(Find("crashPanel").activeSelf);
        game.enableCrashes = false;
        EngineLoop.Run(EngineLoop.frame);
        Assert.False(Find("crashPanel").activeSelf);
    }
}
