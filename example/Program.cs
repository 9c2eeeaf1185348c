// The start: plays the engine's part on the Unity stand-in. It builds each scene's objects as the
// scene files would hold them, steps frames, presses the pointer, clicks buttons and fires the
// animator's events, then prints what the scripts log and what shows. No game logic lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {

    /// <summary>
    /// Registered assets, handed to the select-level dialog and the options button whenever those
    /// scenes are built.
    /// </summary>
    static GameObject levelPrefab, tutorialLevelPrefab, optionDialogPrefab;
    /// <summary>
    /// For each zombie's animator, the state seen on the last frame and the seconds spent in it;
    /// animate uses it to end the Attack and Infect clips.
    /// </summary>
    static Dictionary<Animator, KeyValuePair<string, float>> states = new Dictionary<Animator, KeyValuePair<string, float>>();
    /// <summary>
    /// Zombie and human pairs already reported as in reach. A pair is added once and never removed,
    /// so a human who leaves and comes back is not reported again.
    /// </summary>
    static HashSet<(GameObject, GameObject)> inReach = new HashSet<(GameObject, GameObject)>();

    public static void Main() {
        // The button and dialog prefabs are registered before the first scene loads, so a
        // Resources.Load of these paths returns these objects rather than a blank placeholder.
        levelPrefab = levelButton("gui/LevelButton");
        tutorialLevelPrefab = levelButton("gui/TutorialLevelButton");
        optionDialogPrefab = Host.RegisterPrefab("gui/OptionDialog", new GameObject("OptionDialog"));
        optionDialogPrefab.AddComponent<OptionDialogController>();
        // The army's spawnable unit gets the same parts as the level's own zombie.
        GameObject weakZombie = Host.RegisterPrefab("ZombieArmy/WeakZombie", new GameObject("WeakZombie"));
        zombie(weakZombie);
        // SceneManager.LoadScene destroys the root objects and raises this event at once. Each
        // scene, including those the scripts load, is therefore built before its next frame.
        SceneManager.sceneLoaded += (scene, mode) => buildScene(scene.name);

        load("Scenes/Intro");
        // Three seconds are thirty frames of 0.1 s, in which the intro's scripts get Start and
        // Update.
        run(3);
        show("comic strip position", find<ScrollRect>("ComicStrip").verticalNormalizedPosition);
        find<IntroSceneController>("IntroController").StartGame();
        run(0.1f);
        // Lists each child of Content with its label and whether its Button takes clicks.
        foreach (Transform button in GameObject.Find("Content").transform) {
            show(button.name, "label " + button.Find("Text").GetComponent<Text>().text + ", usable " + button.GetComponent<Button>().interactable);
        }

        click("World1_Level1");
        run(0.5f);
        show("timer", find<Text>("TimerText").text);
        Debug.Log("-- touch the board beside the human");
        // The camera sits at height 50 looking down, so screen (0, 30) maps to world (0, 50, 30).
        // The controller drops y to 0, so the army heads for (0, 0, 30), two units past the human
        // at z 28.
        Host.Press(0, 30);
        // animate offers the human as a target once a zombie comes within 6 units of it.
        run(9);
        show("zombies", GameObject.FindGameObjectsWithTag("ZombieArmy").Length);
        Debug.Log("-- touch the board at the goal");
        // Screen (0, 60) becomes world (0, 0, 60), the centre of the goal trigger built in
        // level().
        Host.Press(0, 60);
        run(7);
        show("title while it comes in", find<Text>("Title").text);
        run(7);
        show("title", find<Text>("Title").text);
        show("money", find<Text>("Money").text);
        show("score", find<Text>("Score").text);
        // A star counts as shown when GameObject.Find returns it; level() starts all three
        // inactive.
        show("stars", string.Join(", ", new[] { "Star1", "Star2", "Star3" }.Select(s => s + (GameObject.Find(s) ? " shown" : " hidden"))));
        show("next button", find<Text>("NextLabel").text);

        find<YouWinDialogController>("YouWinDialog").nextLevel();
        run(0.5f);
        find<OnTouchEnable>("OptionsButton").OnClickShow();
        run(1);
        show("time scale", Time.timeScale);
        find<OptionDialogController>("OptionDialog").okButtonPressed();
        run(0.1f);
        show("World1_Level2 usable", find<Button>("World1_Level2").interactable);
        // Counts the level button's LevelStar children that are active themselves; levelButton
        // starts all three inactive.
        show("World1_Level1 stars", Enumerable.Range(1, 3).Count(i => GameObject.Find("World1_Level1").transform.Find("LevelStar" + i).gameObject.activeSelf));
        find<OnTouchEnable>("ExitButton").OnClickExit();
    }

    static void load(string scene) {
        Debug.Log("== load " + scene);
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Called from sceneLoaded with the scene's file name, so the path "Scenes/Intro" arrives as
    /// "Intro". A name that matches no branch builds nothing.
    /// </summary>
    static void buildScene(string scene) {
        Debug.Log("== scene " + scene);
        if (scene == "Intro") {
            make("Stats").AddComponent<StatsSingleton>();
            GameObject music = make("Music");
            music.AddComponent<AudioSource>();
            music.AddComponent<MusicSingleton>().menuMusic = new AudioClip("MenuMusic");
            make("Localization").AddComponent<LocalizationManager>();
            make("IntroController").AddComponent<IntroSceneController>().comicStrip = add<ScrollRect>("ComicStrip", canvas());
        } else if (scene == "SelectLevel") {
            Transform root = canvas();
            hud(root);
            GameObject content = make("Content", root);
            content.AddComponent<RectTransform>().sizeDelta = new Vector2(500, 300);
            WorldLevelDialogScript dialog = add<WorldLevelDialogScript>("WorldLevelDialog", root);
            dialog.content = content;
            dialog.levelPrefab = levelPrefab;
            dialog.tutorialLevelPrefab = tutorialLevelPrefab;
            add<OnTouchEnable>("ExitButton", root);
        } else if (scene.StartsWith("Level")) {
            // The text after the five letters of "Level" is the level number: "Level2" gives 2,
            // and any non-digit text there makes int.Parse throw.
            level(int.Parse(scene.Substring(5)));
        } else if (scene == "FinishGame") {
            make("FinishGameController").AddComponent<FinishGameSceneController>().comicStrip = add<ScrollRect>("ComicStrip", canvas());
        }
    }

    /// <summary>
    /// Lays the level out along world z: zombie at 0, speed zone over z 7 to 13, human at 28 and
    /// goal over z 55 to 65.
    /// </summary>
    static void level(int number) {
        Transform root = canvas();
        hud(root);
        GameObject camera = make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // At height 50, ScreenToWorldPoint puts every touch at y 50; GamePlayController then sets
        // y to 0.
        camera.transform.position = new Vector3(0, 50, 0);

        zombie(make("Zombie"));
        GameObject human = make("Human");
        human.tag = "Human";
        human.AddComponent<Health>();
        human.transform.position = new Vector3(0, 0, 28);
        trigger("SpeedZone", new Vector3(0, 0, 10), new Vector3(10, 4, 6)).AddComponent<SpeedModifier>();
        // A zombie's CharacterController reaches 0.5 units in z, so it overlaps the goal once its
        // centre passes z 54.5 (60 minus 5 minus 0.5).
        trigger("Goal", new Vector3(0, 0, 60), new Vector3(10, 4, 10)).AddComponent<WinGameChecker>().pointsForWin = 3000;

        TimerController timer = add<TimerController>("Timer", root);
        add<Text>("TimerText", timer.transform);

        GameObject dialogObject = make("YouWinDialog", root);
        // Kept inactive until GamePlayController.LaunchYouWinDialog activates it at the end of the
        // level.
        dialogObject.SetActive(false);
        dialogObject.AddComponent<AudioSource>();
        YouWinDialogController dialog = dialogObject.AddComponent<YouWinDialogController>();
        dialog.star1 = make("Star1", dialogObject.transform);
        dialog.star2 = make("Star2", dialogObject.transform);
        dialog.star3 = make("Star3", dialogObject.transform);
        foreach (GameObject star in new[] { dialog.star1, dialog.star2, dialog.star3 }) star.SetActive(false);
        dialog.starSound = new AudioClip("Star");
        dialog.titleText = add<Text>("Title", dialogObject.transform);
        dialog.moneyPuntuationText = add<Text>("Money", dialogObject.transform);
        dialog.brainPuntuationText = add<Text>("Score", dialogObject.transform);
        dialog.nextButton = add<Button>("NextButton", dialogObject.transform);
        dialog.nextButton.interactable = false;
        Text nextLabel = add<Text>("NextLabel", dialog.nextButton.transform);
        nextLabel.gameObject.AddComponent<LocalizedText>().key = "next";

        GamePlayController controller = make("GamePlay").AddComponent<GamePlayController>();
        // Start copies these into GamePlayController's static world and level. Those key the saved
        // retries and wins, here "1-" plus the number.
        controller.sceneWorld = 1;
        controller.sceneLevel = number;
        controller.timer = timer;
        controller.youWinDialog = dialog;

        OnTouchEnable options = add<OnTouchEnable>("OptionsButton", root);
        options.itemToShow = optionDialogPrefab;
        options.atPosition = root;
    }

    /// <summary>
    /// Gives an object the ZombieArmy tag that GamePlayController.Start and animate search for,
    /// plus health, animator, body collider and unit. Used for both the level's zombie and the
    /// registered WeakZombie prefab.
    /// </summary>
    static GameObject zombie(GameObject go) {
        go.tag = "ZombieArmy";
        go.AddComponent<Health>();
        go.AddComponent<Animator>();
        go.AddComponent<CharacterController>();
        ZombieUnit unit = go.AddComponent<ZombieUnit>();
        unit.sounds = go.AddComponent<AudioSource>();
        unit.attackWait = 0.5f;
        return go;
    }

    /// <summary>
    /// Each button prefab has three hidden LevelStar children and a Text child, the names Main
    /// reads back.
    /// </summary>
    static GameObject levelButton(string path) {
        GameObject button = Host.RegisterPrefab(path, new GameObject("LevelButton"));
        button.AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
        button.AddComponent<Button>();
        button.AddComponent<HandleLevelButtonClick>();
        for (int i = 1; i <= 3; i++) make("LevelStar" + i, button.transform).SetActive(false);
        add<Text>("Text", button.transform);
        return button;
    }

    /// <summary>
    /// Each call makes a new root canvas tagged RootCanvas and a fresh EventSystem object. Both are
    /// scene roots, so the next LoadScene destroys them.
    /// </summary>
    static Transform canvas() {
        GameObject root = make("Canvas");
        root.tag = "RootCanvas";
        add<EventSystem>("EventSystem");
        return root.transform;
    }

    static void hud(Transform root) {
        HUDController hud = add<HUDController>("HUD", root);
        hud.moneyCounter = add<Text>("MoneyCounter", hud.transform);
        hud.brainCounter = add<Text>("BrainCounter", hud.transform);
        hud.lifesCounter = add<Text>("LifesCounter", hud.transform);
        hud.lifesTimerPanel = make("LifesTimerPanel", hud.transform);
        hud.lifesTimer = add<Text>("LifesTimer", hud.lifesTimerPanel.transform);
    }

    static GameObject trigger(string name, Vector3 position, Vector3 size) {
        GameObject go = make(name);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return go;
    }

    /// <summary>
    /// With no parent the object is a scene root, which LoadScene destroys unless it is kept across
    /// scenes.
    /// </summary>
    static GameObject make(string name, Transform parent = null) {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static T add<T>(string name, Transform parent = null) where T : Component {
        return make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Expects the object to exist: a null from GameObject.Find ends in a NullReferenceException
    /// here.
    /// </summary>
    static T find<T>(string name) {
        return GameObject.Find(name).GetComponent<T>();
    }

    // A button press: the event system selects the button and its handler runs.
    static void click(string name) {
        GameObject button = GameObject.Find(name);
        Debug.Log("-- click " + name);
        EventSystem.current.SetSelectedGameObject(button);
        // The handler is called directly after the selection is set, so it runs with this button
        // selected.
        button.GetComponent<HandleLevelButtonClick>().OnClickLevelButton();
    }

    static void show(string what, object value) {
        Console.WriteLine("   [shows] " + what + ": " + value);
    }

    /// <summary>
    /// Steps whole frames of 0.1 s, the count being seconds / 0.1 rounded: 0.5 gives 5 frames and
    /// 0.1 gives one. With Time.timeScale below 1, the scripts see less game time than asked.
    /// </summary>
    static void run(float seconds) {
        for (int i = 0; i < Math.Round(seconds / 0.1f); i++) {
            Host.Frame(0.1f);
            // The Play calls made by animate are seen by the scripts from the next frame.
            animate();
        }
    }

    // The animator's part: run and idle states, the clips' events, and each zombie's action area.
    static void animate() {
        GameObject[] humans = GameObject.FindGameObjectsWithTag("Human");
        foreach (GameObject zombie in GameObject.FindGameObjectsWithTag("ZombieArmy")) {
            Animator anim = zombie.GetComponent<Animator>();
            // The first of the four names the animator reports. Any other state gives null, which
            // neither branch below handles.
            string state = new[] { "Attack", "Infect", "Run", "Idle" }.FirstOrDefault(s => anim.GetCurrentAnimatorStateInfo(0).IsName(s));
            // Seconds add up while the state stays the same and restart at 0 when it changes or
            // the animator is new. Entering Attack at 0 and adding 0.1 each frame reaches the
            // one-second length after about ten frames; with a time scale of 0 it never does.
            float seconds = states.ContainsKey(anim) && states[anim].Key == state ? states[anim].Value + Time.deltaTime : 0;
            states[anim] = new KeyValuePair<string, float>(state, seconds);
            if ((state == "Attack" || state == "Infect") && seconds >= anim.GetCurrentAnimatorStateInfo(0).length) {
                // Idle is entered before the message goes out, so a handler that starts a new clip
                // is not overwritten.
                anim.Play("Idle");
                zombie.SendMessage(state == "Attack" ? "AttackFinished" : "finishInfect");
            } else if (state == "Idle" || state == "Run") {
                // Between Idle and Run, the SpeedForward float decides: above zero runs, zero or
                // less idles.
                anim.Play(anim.GetFloat("SpeedForward") > 0 ? "Run" : "Idle");
            }
            foreach (GameObject human in humans) {
                bool near = Vector3.Distance(human.transform.position, zombie.transform.position) < 6;
                // HashSet.Add returns false for a known pair, so addPotentialTarget is called once
                // per zombie and human.
                if (near && inReach.Add((zombie, human))) zombie.GetComponent<ZombieUnit>().addPotentialTarget(human);
            }
        }
    }
}
