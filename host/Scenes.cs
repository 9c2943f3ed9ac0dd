/*
 * Each scene builder creates its camera and objects by hand, then wires their serialized fields
 * through Set by field name, so a misspelt or renamed field fails only at run time. Game and
 * Editor share the map templates from MapPrefabs, which returns the towers helper and hands out
 * the level grid and builder templates through out parameters. Make, Label and ButtonWith create
 * named objects, texts and buttons under a parent, and some child names matter because controllers
 * look them up. Program calls Register before it loads the first scene.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what the engine's scene and prefab files do: builds the scenes MainMenu (0), Game (1) and
/// Editor (2), their prefabs under an inactive root, and the Resources prefabs. Art and sound are
/// blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These sprites are shared by every scene built here, and FullStar also serves as the locked
    /// level's star icon.
    /// </summary>
    static readonly Sprite FullStar = new Sprite { name = "FullStar" };
    static readonly Sprite EmptyStar = new Sprite { name = "EmptyStar" };

    /// <summary>
    /// Enemy and Bullet are registered under the same names that EnemyBuilder and BulletsPool pass
    /// to Resources.Load.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("MainMenu", BuildMainMenu);
        EngineHost.RegisterScene("Game", BuildGame);
        EngineHost.RegisterScene("Editor", BuildEditor);

        GameObject enemy = new GameObject("Enemy");
        enemy.AddComponent<EnemyController>();
        EngineHost.RegisterPrefab("Enemy", enemy);
        GameObject bullet = new GameObject("Bullet");
        bullet.AddComponent<BulletController>();
        EngineHost.RegisterPrefab("Bullet", bullet);
    }

    static void BuildMainMenu()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        Transform canvas = Make("Canvas", null).transform;
        MainMenuController menu = Make("MainMenuController", null).AddComponent<MainMenuController>();

        // The main menu panel starts shown and the level select starts hidden, and
        // MainMenuController.PlayButton swaps them.
        GameObject mainMenuPanel = Make("MainMenuPanel", canvas);
        Label("Title", mainMenuPanel.transform, "Tower Defence");
        ButtonWith("Play", mainMenuPanel.transform, menu.PlayButton);
        // The Sound button's own GameObject carries the Text that shows the sound state.
        Text soundText = ButtonWith("Sound", mainMenuPanel.transform, menu.SoundButton).gameObject.AddComponent<Text>();

        GameObject levelSelectPanel = Make("LevelSelectPanel", canvas, false);
        Set(levelSelectPanel.AddComponent<HideByBackButton>(), "_gameObjectToShow", mainMenuPanel);
        // Sixty buttons in pages of 15 make four pages, and MainMenuController marks every button
        // above its level count of 54 as Soon.
        LevelButtonController[] levelButtons = new LevelButtonController[60];
        Transform page = null;
        for (int index = 0; index < levelButtons.Length; index++)
        {
            // Index 0 opens Page1 before any button needs a parent, index 15 opens Page2, and so
            // on.
            if (index % 15 == 0)
                page = Make("Page" + (index / 15 + 1), levelSelectPanel.transform).transform;
            // A for loop's variable is one variable shared by all iterations, so each click
            // handler captures its own copy; index 0 is level 1.
            int level = index + 1;
            Button button = ButtonWith("Level" + level, page, () => menu.LevelButton(level));
            button.gameObject.AddComponent<Image>();
            Transform locked = Make("Locked", button.transform).transform;
            Label("Text", locked, "");
            Make("LockedStarIcon", locked).AddComponent<Image>().sprite = FullStar;
            Label("Soon", button.transform, "Soon");
            Transform unlocked = Make("Unlocked", button.transform).transform;
            for (int star = 1; star <= 3; star++)
                Make("StarIcon" + star, unlocked).AddComponent<Image>();
            // The controller gets both star sprites and the empty Number label, which it fills
            // later.
            levelButtons[index] = button.gameObject.AddComponent<LevelButtonController>();
            Set(levelButtons[index], "fullStar", FullStar);
            Set(levelButtons[index], "emptyStar", EmptyStar);
            Set(levelButtons[index], "_numberText", Label("Number", button.transform, ""));
        }

        Set(menu, "_mainMenuPanel", mainMenuPanel);
        Set(menu, "_levelSelectPanel", levelSelectPanel);
        Set(menu, "_levelButtons", levelButtons);
        Set(menu, "_soundText", soundText);
    }

    static void BuildGame()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        // Children of an inactive object are inactive in the hierarchy, so the templates'
        // components stay idle until copies are made.
        Transform prefabs = Make("Prefabs", null, false).transform;
        GameObject levelGrid, levelBuilder;
        // The Editor scene builds the same map templates and towers helper.
        TowersHelper towersHelper = MapPrefabs(prefabs, out levelGrid, out levelBuilder);

        GameObject sound = new GameObject("SoundController");
        sound.AddComponent<AudioSource>();
        SoundController soundController = sound.AddComponent<SoundController>();
        Set(soundController, "_towerBuildClip", new AudioClip());
        Set(soundController, "_enemyEndClip", new AudioClip());
        Set(soundController, "_shotClip", new AudioClip());
        new GameObject("AdMobHelper").AddComponent<AdMobHelper>();

        GameObject canvas = Make("Canvas", null);
        InterfaceController ui = Make("InterfaceController", null).AddComponent<InterfaceController>();
        Set(ui, "_goldText", Label("Gold", canvas.transform, ""));
        Set(ui, "_livesText", Label("Lives", canvas.transform, ""));
        Set(ui, "_waveText", Label("Wave", canvas.transform, ""));
        Set(ui, "_enemiesText", Label("Enemies", canvas.transform, ""));
        Button speed = ButtonWith("Speed", canvas.transform, ui.SpeedButton);
        // The Speed button's own Text shows the speed level; it reads Speed 1 until SpeedButton
        // writes the level that ChangeSpeed returns.
        Set(ui, "_speedText", speed.gameObject.AddComponent<Text>());
        speed.GetComponent<Text>().text = "Speed 1";
        ButtonWith("Pause", canvas.transform, ui.PauseButton);
        // Hint order matters: ShowHintNumber(n) shows the object at index n - 1, so the first
        // entry is hint 1.
        string[] hints = { "Tap on grass to build a tower", "Choose a tower type; choose it again to buy it",
                           "Tap on the tower to upgrade it", "Tap Upgrade" };
        GameObject[] hintObjects = new GameObject[hints.Length];
        for (int index = 0; index < hints.Length; index++)
        {
            hintObjects[index] = Label("Hint" + (index + 1), canvas.transform, hints[index]).gameObject;
            hintObjects[index].SetActive(false);
        }
        Set(ui, "_hints", hintObjects);
        Set(ui, "_startGameHint", Label("StartHint", canvas.transform, "The waves start when you build a tower").gameObject);

        GameObject towersPanel = Make("TowersPanel", canvas.transform, false);
        Button[] towerButtons = new Button[4];
        // Types run from 1 to 4 and each button sits at index type - 1, matching
        // InterfaceController, which prices button index i as tower type i + 1.
        for (int type = 1; type <= 4; type++)
        {
            // The type is copied so that each click handler keeps its own value instead of the
            // shared loop variable.
            int towerType = type;
            towerButtons[type - 1] = ButtonWith(((TowerTypes)type).ToString(), towersPanel.transform, () => ui.TowerButton(towerType));
            // InterfaceController finds the children Price and Selected by name, so these names
            // must stay. Selected starts hidden, and HighlightTowerButton shows it only on the
            // chosen type.
            Label("Price", towerButtons[type - 1].transform, "");
            Make("Selected", towerButtons[type - 1].transform, false).AddComponent<Image>();
        }
        Set(ui, "_towersPanel", towersPanel);
        Set(ui, "_towerButtons", towerButtons);

        GameObject towerPanel = Make("TowerPanel", canvas.transform, false);
        Set(ui, "_towerPanel", towerPanel);
        Set(ui, "_towerStatsText", Label("Stats", towerPanel.transform, ""));
        Button upgrade = ButtonWith("Upgrade", towerPanel.transform, ui.UpgradeButton);
        Set(ui, "_upgradeButton", upgrade);
        // The upgrade price text sits on the Upgrade button itself, so hiding that button for a
        // price of 0 also hides the price.
        Set(ui, "_upgradePriceText", upgrade.gameObject.AddComponent<Text>());
        Set(ui, "_sellPriceText", ButtonWith("Sell", towerPanel.transform, ui.SellButton).gameObject.AddComponent<Text>());

        GameObject pausePanel = Make("PausePanel", canvas.transform, false);
        ButtonWith("Resume", pausePanel.transform, ui.ResumeButton);
        ButtonWith("MainMenu", pausePanel.transform, ui.MainMenuButton);
        Set(ui, "_pausePanel", pausePanel);

        GameObject winScreen = Make("WinScreen", canvas.transform, false);
        Label("Title", winScreen.transform, "Level complete");
        // ShowWinScreen gives the first stars images the full sprite; with 2 stars, Star1 and
        // Star2 are full and Star3 is empty.
        Image[] stars = new Image[3];
        for (int index = 0; index < stars.Length; index++)
            stars[index] = Make("Star" + (index + 1), winScreen.transform).AddComponent<Image>();
        ButtonWith("NextLevel", winScreen.transform, ui.NextLevelButton);
        ButtonWith("Restart", winScreen.transform, ui.RestartButton);
        ButtonWith("MainMenu", winScreen.transform, ui.MainMenuButton);
        Set(ui, "_winScreen", winScreen);
        Set(ui, "_winStars", stars);
        Set(ui, "_fullStar", FullStar);
        Set(ui, "_emptyStar", EmptyStar);

        // Set matches field names exactly, so the string keeps the field's spelling _looseScreen
        // even though the object is named LoseScreen.
        GameObject looseScreen = Make("LoseScreen", canvas.transform, false);
        Label("Title", looseScreen.transform, "Level failed");
        ButtonWith("Restart", looseScreen.transform, ui.RestartButton);
        ButtonWith("MainMenu", looseScreen.transform, ui.MainMenuButton);
        Set(ui, "_looseScreen", looseScreen);

        GameController game = Make("GameController", null).AddComponent<GameController>();
        Set(game, "_levelGridPrefab", levelGrid);
        Set(game, "_levelBuilderPrefab", levelBuilder);
        Set(game, "_towersHelper", towersHelper);
        Set(game, "_developerRateUsScreen", DeveloperScreen("RateUsScreen", "Do you like the game? Rate it!", canvas));
        Set(game, "_developerCommunityJoinScreen", DeveloperScreen("CommunityScreen", "Join our community!", canvas));
    }

    /// <summary>
    /// The editor scene gets only the camera, the map templates and FakeGameController, with no
    /// canvas or sound.
    /// </summary>
    static void BuildEditor()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject levelGrid, levelBuilder;
        TowersHelper towersHelper = MapPrefabs(Make("Prefabs", null, false).transform, out levelGrid, out levelBuilder);
        FakeGameController game = Make("FakeGameController", null).AddComponent<FakeGameController>();
        Set(game, "_levelGridPrefab", levelGrid);
        Set(game, "_levelBuilderPrefab", levelBuilder);
        Set(game, "_towersHelper", towersHelper);
    }

    /// <summary>
    /// The level grid and level builder prefabs with the map's parts, and the towers helper.
    /// </summary>
    static TowersHelper MapPrefabs(Transform prefabs, out GameObject levelGrid, out GameObject levelBuilder)
    {
        levelGrid = Make("LevelGrid", prefabs);
        levelGrid.AddComponent<EditorGrid>();
        levelBuilder = Make("LevelBuilder", prefabs);
        LevelBuilder2d builder = levelBuilder.AddComponent<LevelBuilder2d>();
        // Each name is a LevelBuilder2d field, set to a bare template of that name under the
        // inactive root.
        foreach (string part in new[] { "road", "block", "movePoint", "dot", "rock" })
            Set(builder, part, Make(part, prefabs));
        GameObject startPoint = Make("StartPoint", prefabs);
        startPoint.AddComponent<EnemySpawner>();
        // The arrow is a child of the start point, so copies of the start point carry it.
        GameObject arrow = Make("arrow", startPoint.transform);
        arrow.AddComponent<Image>();
        arrow.AddComponent<SmoothDestroyingImage>();
        Set(builder, "startPoint", startPoint);
        GameObject endPoint = Make("EndPoint", prefabs);
        endPoint.AddComponent<EndPoint>();
        Set(builder, "endPoint", endPoint);

        GameObject[] towers = new GameObject[4];
        // One template is made per tower type from 1 to 4 and stored at index type - 1. Adding an
        // enum to a string uses the type's name, so each template is named after its type followed
        // by Tower.
        for (int type = 1; type <= 4; type++)
        {
            towers[type - 1] = Make((TowerTypes)type + "Tower", prefabs);
            TowerController tower = towers[type - 1].AddComponent<TowerController>();
            Set(tower, "_towerType", (TowerTypes)type);
            // Each tower gets a hidden Selection child.
            Set(tower, "_selection", Make("Selection", towers[type - 1].transform, false));
        }
        // The helper is a root object outside the inactive root, and it holds the four tower
        // templates by index.
        TowersHelper towersHelper = new GameObject("TowersHelper").AddComponent<TowersHelper>();
        Set(towersHelper, "_towerPrefabs", towers);
        return towersHelper;
    }

    /// <summary>
    /// A screen over the HUD, closed by its Close button or the back key.
    /// </summary>
    static GameObject DeveloperScreen(string name, string text, GameObject hud)
    {
        // The screen is a root outside the HUD and starts hidden. The HUD canvas becomes the
        // object its HideByBackButton shows, and Close calls BackButton.
        GameObject screen = Make(name, null, false);
        Label("Text", screen.transform, text);
        HideByBackButton back = screen.AddComponent<HideByBackButton>();
        Set(back, "_gameObjectToShow", hud);
        ButtonWith("Close", screen.transform, back.BackButton);
        return screen;
    }

    /// <summary>
    /// A null parent makes a root object. The parent is set before the active state, and objects
    /// are active unless told otherwise.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.SetActive(active);
        return gameObject;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button ButtonWith(string name, Transform parent, Action onClick)
    {
        // Each button is new, so it has only the one listener added here.
        Button button = Make(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Sets a serialized field, as the engine does from a scene file.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        // Looks up an instance field, public or not, declared on the target's runtime type. A name
        // that matches no field makes GetField return null, so the call throws, and private fields
        // declared in a base class are not found this way.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
