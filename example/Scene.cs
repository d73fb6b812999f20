// The host's part: builds in code the scene that the engine would load, and sets the public
// fields that the inspector would hold.
using Assets.Source.Audio;
using Assets.Source.DataControl.GameData;
using Assets.Source.Masters;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Kept so that View can treat the objects directly under it as the screens.
    /// </summary>
    public static GameObject canvas;

    public static void Build()
    {
        // Clears any earlier scene first, so calling Build again does not leave a second set of
        // objects.
        EngineLoop.Unload();
        GameObject masters = new GameObject("masters");
        // The masters stay inactive while their fields are filled, because a component added to an
        // active object gets Awake at once; they are switched on at the end.
        masters.SetActive(false);
        GameMaster game = masters.AddComponent<GameMaster>();
        DataContainer data = masters.AddComponent<DataContainer>();
        AudioMaster audio = masters.AddComponent<AudioMaster>();
        RescueMaster rescue = masters.AddComponent<RescueMaster>();
        MenuMaster menu = masters.AddComponent<MenuMaster>();
        UIMaster ui = masters.AddComponent<UIMaster>();
        canvas = new GameObject("canvas");

        menu.UIStartMenu = Make("UIStartMenu", canvas);
        menu.ChangeModeMenu = Make("ChangeModeMenu", canvas);
        // Nested in ChangeModeMenu and hidden; View lists it by its Screen suffix once it and its
        // parent are active.
        ui.chooseSteeringScreen = Make("chooseSteeringScreen", menu.ChangeModeMenu, false);
        menu.UILevelsMenu = Make("UILevelsMenu", canvas, false);
        // Lives on the hidden levels menu, so it gets Awake only when that menu is first shown.
        UpgradeMaster upgrades = menu.UILevelsMenu.AddComponent<UpgradeMaster>();
        upgrades.prices = new[] { 0, 100, 250, 500 };
        upgrades.engineBtn = Make<Button>("engineBtn", menu.UILevelsMenu);
        upgrades.enginePriceText = Make<Text>("enginePriceText", menu.UILevelsMenu);
        upgrades.engineLevelText = Make<Text>("engineLevelText", menu.UILevelsMenu);
        upgrades.brakesBtn = Make<Button>("brakesBtn", menu.UILevelsMenu);
        upgrades.brakesPriceText = Make<Text>("brakesPriceText", menu.UILevelsMenu);
        upgrades.brakesLevelText = Make<Text>("brakesLevelText", menu.UILevelsMenu);
        upgrades.tiresBtn = Make<Button>("tiresBtn", menu.UILevelsMenu);
        upgrades.tiresPriceText = Make<Text>("tiresPriceText", menu.UILevelsMenu);
        upgrades.tiresLevelText = Make<Text>("tiresLevelText", menu.UILevelsMenu);

        // One Tutorial component serves both the menu master and the UI master.
        menu.tutorial = ui.tutorCanvas = Make<Tutorial>("tutorial", canvas);
        menu.tutorial.messageText = Make<Text>("tutorialText", menu.tutorial.gameObject);

        GameObject hud = menu.UIGame = Make("UIGame", canvas);
        // The timer panel starts hidden, so its text is not printed until the panel is shown.
        ui.timerTexts = new[] { Make<Text>("timerText", Make("timerPanel", hud, false)) };
        ui.crashCounter = Make<Text>("crashCounter", Make("crashPanel", hud));
        ui.arrows = new[] { Make("leftArrow", hud), Make("rightArrow", hud) };
        // The cast holds because Make gives every object a RectTransform in place of the plain
        // Transform.
        ui.steeringWheel = (RectTransform)Make("steeringWheel", hud).transform;
        ui.inputs = new[] { Make<RCCUIController>("gasPedal", hud), Make<RCCUIController>("brakePedal", hud) };
        ui.gearBoxScrollbar = Make<Scrollbar>("gearBoxScrollbar", hud);
        ui.gearBoxButton = Make<Button>("gearBoxButton", hud);
        ui.gearBoxButton.gameObject.AddComponent<ButtonMovement>();
        ui.lowOffButton = Make("lowOffButton", hud);
        ui.lowOnButton = Make("lowOnButton", hud, false);
        ui.diffLockOffButton = Make("diffLockOffButton", hud);
        ui.diffLockOnButton = Make("diffLockOnButton", hud, false);
        ui.rescueBtn = Make("rescueBtn", hud);
        // The command rescueBtn.OnPointerClick reaches this listener, and so RescueMaster.Rescue,
        // while the HUD is active.
        ui.rescueBtn.AddComponent<Button>().onClick.AddListener(rescue.Rescue);
        ui.rescueCP = Make("rescueCP", hud);
        ui.craneButton = Make("craneButton", hud);
        ui.CraneUI = Make("CraneUI", hud);
        menu.UIGameCrane = Make("UIGameCrane", canvas);
        menu.pauseScreen = Make("pauseScreen", canvas);
        ui.kostilUIcloseWindow = Make("kostilUIcloseWindow", menu.pauseScreen);
        menu.winScreen = Make("winScreen", canvas);
        ui.bonusText = Make<Text>("bonusText", menu.winScreen);
        ui.nextLevelButton = Make<Button>("nextLevelButton", menu.winScreen);
        menu.loseScreen = Make("loseScreen", canvas);
        menu.loadingScreen = Make("loadingScreen", canvas);

        // Tagged so Camera.main finds it while it is active; the game camera starts inactive and
        // untagged.
        menu.menuCamera = new GameObject("menuCamera") { tag = "MainCamera" }.AddComponent<Camera>();
        menu.gameCamera = new GameObject("gameCamera").AddComponent<Camera>();
        menu.gameCamera.gameObject.SetActive(false);

        // Tagged Player and kept inactive until StartGame places it at the start point and
        // activates it.
        GameObject truck = new GameObject("truck", typeof(RCCCarControllerV2), typeof(Rigidbody), typeof(Collider)) { tag = "Player" };
        truck.SetActive(false);
        game.playerCarGO = ui.kostilPlayer = truck;
        ui.forceKostil = 500;
        truck.GetComponent<Rigidbody>().mass = 1000;
        game.startPoint = new GameObject("startPoint").transform;
        game.enableCrashes = true;
        // Three checkpoints, ind 0 to 2, at z 100, 200 and 300; a level's checkPoints count
        // decides how many must be passed in order.
        for (int i = 0; i < 3; i++)
        {
            CheckPoint checkPoint = new GameObject("CheckPoint" + i, typeof(Collider)).AddComponent<CheckPoint>();
            checkPoint.ind = i;
            checkPoint.transform.position = new Vector3(0, 0, 100 * (i + 1));
        }

        // The cargo template: the trigger on the truck's bed and the logs on it.
        GameObject cargo = new GameObject("cargo", typeof(Collider), typeof(CargoCollider));
        // The template stays inactive, so its CargoCollider does nothing until StartGame copies it
        // under the truck and activates the copy.
        cargo.SetActive(false);
        for (int i = 0; i < 2; i++)
        {
            // The logs are children, so every copy of the template carries them too.
            new GameObject("log" + i, typeof(Collider)) { tag = "Cargo" }.transform.parent = cargo.transform;
        }
        data.levelSettings = new DataContainer.LevelSettings[3];
        for (int i = 0; i < 3; i++)
        {
            // Level i gets 60 + 30i seconds and i + 1 checkpoints: the first level has 60 seconds
            // to reach CheckPoint0, the third 120 seconds to pass all three.
            data.levelSettings[i] = new DataContainer.LevelSettings { tutorial = "Level " + (i + 1) + ": bring the logs to the last checkpoint before the time runs out.", time = 60 + 30 * i, checkPoints = i + 1, cargo = cargo };
        }
        data.gameTutorialMessages = new[] { "Gas and brake are the pedals on the right.", "Low gear and diff lock help on steep and muddy ground." };
        data.freerideTutorialMessages = new[] { "Drive where you like. The rescue button takes you back to the last checkpoint." };

        audio.levelBG = new AudioClip("levelBG");
        audio.buttonClick = new AudioClip("buttonClick");
        audio.gearShift = new AudioClip("gearShift");
        audio.levelComplete = new AudioClip("levelComplete");
        audio.levelFailed = new AudioClip("levelFailed");
        audio.basesAudios = new AudioSource[0];

        // Switching on sends Awake and OnEnable to each master in the order added, so GameMaster,
        // DataContainer, AudioMaster and RescueMaster set their instance fields here.
        masters.SetActive(true);
        // One frame runs Start and the first Update on everything active.
        EngineLoop.Run(EngineLoop.frame);
    }

    private static GameObject Make(string name, GameObject parent, bool active = true)
    {
        // The RectTransform replaces the default Transform that the GameObject constructor adds.
        GameObject o = new GameObject(name, typeof(RectTransform));
        o.SetActive(active);
        o.transform.parent = parent.transform;
        return o;
    }

    private static T Make<T>(string name, GameObject parent) where T : Component => Make(name, parent).AddComponent<T>();
}
