using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: tests run one at a time, each from a fresh start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest {

    /// <summary>
    /// xUnit creates a new instance for each test, so the reset runs before every test.
    /// </summary>
    protected EngineTest() {
        Host.Reset();
    }

    protected static GameObject make(string name, Transform parent = null) {
        GameObject go = new GameObject(name);
        // Because worldPositionStays is false, the local position stays zero and the new object
        // sits exactly at its parent's position, or at the origin when it has no parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    protected static T add<T>(string name, Transform parent = null) where T : Component {
        return make(name, parent).AddComponent<T>();
    }

    // Frames of 0.1 s; the animator's part, where a test plays it, runs after each.
    protected static void run(float seconds, Action afterFrame = null) {
        // The frame count is seconds / 0.1, rounded. For example, run(1) gives 10 frames, and
        // anything below 0.05 s gives none.
        for (int i = 0; i < Math.Round(seconds / 0.1f); i++) {
            Host.Frame(0.1f);
            if (afterFrame != null) afterFrame();
        }
    }

    protected static string scene { get { return SceneManager.GetActiveScene().path; } }

    /// <summary>
    /// Gives event names in the order they were sent, including repeats.
    /// </summary>
    protected static List<string> events { get { return Analytics.sent.Select(e => e.Key).ToList(); } }

    protected static IDictionary<string, object> lastEvent(string name) {
        // Returns the data of the latest event with that name, and throws if no such event was
        // sent.
        return Analytics.sent.Last(e => e.Key == name).Value;
    }

    protected static void afterTutorial(int lifes) {
        PlayerPrefs.SetInt(HUDController.lastLevelTutorial, 1);
        PlayerPrefs.SetInt("PlayerLifes", lifes);
    }

    protected static GameObject rootCanvas() {
        GameObject canvas = make("Canvas");
        canvas.tag = "RootCanvas";
        return canvas;
    }

    protected static ZombieUnit zombie(string name) {
        GameObject go = make(name);
        go.tag = "ZombieArmy";
        go.AddComponent<Health>();
        go.AddComponent<Animator>();
        go.AddComponent<CharacterController>();
        ZombieUnit unit = go.AddComponent<ZombieUnit>();
        unit.sounds = go.AddComponent<AudioSource>();
        return unit;
    }

    protected static YouWinDialogController resultDialog() {
        GameObject go = make("YouWinDialog");
        // The object is deactivated before the controller is added, so AddComponent does not wake
        // the controller while the dialog is hidden.
        go.SetActive(false);
        go.AddComponent<AudioSource>();
        YouWinDialogController dialog = go.AddComponent<YouWinDialogController>();
        dialog.star1 = make("Star1", go.transform);
        dialog.star2 = make("Star2", go.transform);
        dialog.star3 = make("Star3", go.transform);
        // All three stars start hidden.
        foreach (GameObject star in new[] { dialog.star1, dialog.star2, dialog.star3 }) star.SetActive(false);
        dialog.titleText = add<Text>("Title", go.transform);
        dialog.moneyPuntuationText = add<Text>("Money", go.transform);
        dialog.brainPuntuationText = add<Text>("Score", go.transform);
        dialog.nextButton = add<Button>("Next", go.transform);
        dialog.nextButton.interactable = false;
        return dialog;
    }

    // A level as its scene holds it: camera, army, timer, hidden result dialog and controller.
    protected static GamePlayController level(int zombies) {
        GameObject camera = make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 50, 0);
        for (int i = 0; i < zombies; i++) zombie("Zombie" + i);
        TimerController timer = add<TimerController>("Timer");
        add<Text>("TimerText", timer.transform);
        GamePlayController controller = add<GamePlayController>("GamePlay");
        controller.timer = timer;
        // The controller's fields are set only after AddComponent has run, so any work the
        // controller does on waking sees them unset.
        controller.youWinDialog = resultDialog();
        return controller;
    }
}
