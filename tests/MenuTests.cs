/*
 * Covers the menu scenes and shared helpers: the intro and ending comic scrolls, the level-select
 * grid built from registered button prefabs, and level buttons that load scenes or refuse. It also
 * covers the once-only tutorial hint, localized text, the language toggle, the music singleton and
 * a type check. Menu components are built with make and add. Prefabs are registered with Host
 * under gui/ names before the grid needs them.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest {

    /// <summary>
    /// The menu clip set here is what playUIMusic plays when given none.
    /// </summary>
    static MusicSingleton music() {
        GameObject go = make("Music");
        go.AddComponent<AudioSource>();
        MusicSingleton singleton = go.AddComponent<MusicSingleton>();
        singleton.menuMusic = new AudioClip("Menu");
        return singleton;
    }

    [Fact]
    public void IntroScrollsTheStripUntilStoppedAndStartsTheGame() {
        MusicSingleton menu = music();
        IntroSceneController intro = add<IntroSceneController>("Intro");
        ScrollRect strip = intro.comicStrip = add<ScrollRect>("Strip");
        // 7.6 s into the intro the strip is halfway and the menu music is playing; stopAnimation
        // then holds it there.
        run(7.6f);
        Assert.True(menu.GetComponent<AudioSource>().isPlaying);
        Assert.InRange(strip.verticalNormalizedPosition, 0.49f, 0.51f);
        intro.stopAnimation();
        run(1);
        Assert.InRange(strip.verticalNormalizedPosition, 0.49f, 0.51f);
        // StartGame loads level select and destroys the intro object.
        intro.StartGame();
        Assert.Equal("Scenes/SelectLevel", scene);
        Assert.False(intro);
    }

    [Fact]
    public void FinishGameScrollsToTheEndInSixtySecondsAndGoesToCredits() {
        MusicSingleton menu = music();
        FinishGameSceneController finish = add<FinishGameSceneController>("Finish");
        ScrollRect strip = finish.comicStrip = add<ScrollRect>("Strip");
        run(0.1f);
        // The scroll begins with startAnimation and reaches 0, the bottom, just after 60 s, still
        // above it at 59 s.
        finish.startAnimation();
        run(59);
        Assert.True(menu.GetComponent<AudioSource>().isPlaying);
        Assert.True(strip.verticalNormalizedPosition > 0);
        run(1.1f);
        Assert.Equal(0, strip.verticalNormalizedPosition);
        finish.GoCredits();
        Assert.Equal("Scenes/Credits", scene);
    }

    /// <summary>
    /// The content is 500 by 300 and each button 80 by 80, the sizes the grid lays out against.
    /// </summary>
    static WorldLevelDialogScript grid() {
        GameObject content = make("Content");
        content.AddComponent<RectTransform>().sizeDelta = new Vector2(500, 300);
        WorldLevelDialogScript dialog = add<WorldLevelDialogScript>("Dialog");
        dialog.content = content;
        dialog.levelPrefab = button("Level");
        dialog.tutorialLevelPrefab = button("Tutorial");
        return dialog;
    }

    /// <summary>
    /// Registers a prefab under gui/ plus the tag, tagged the same so each built button shows which
    /// prefab it came from; it holds three hidden star children and a Text for the number.
    /// </summary>
    static GameObject button(string tag) {
        GameObject prefab = Host.RegisterPrefab("gui/" + tag, new GameObject(tag));
        prefab.tag = tag;
        prefab.AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
        prefab.AddComponent<Button>();
        for (int i = 1; i <= 3; i++) make("LevelStar" + i, prefab.transform).SetActive(false);
        add<Text>("Text", prefab.transform);
        return prefab;
    }

    [Fact]
    public void LevelGridLaysOutFifteenButtonsWithLocksAndStars() {
        MusicSingleton menu = music();
        // Level 1 won with 2 stars: the first button shows two stars, level 2 opens and level 3
        // stays locked.
        PlayerPrefs.SetInt("Level1-1", 1);
        PlayerPrefs.SetInt("Level1-1Stars", 2);
        WorldLevelDialogScript dialog = grid();
        run(0.1f);
        Transform[] buttons = dialog.content.transform.Cast<Transform>().ToArray();
        // Fifteen buttons, six from the tutorial prefab; each is named World1_LevelN and labelled
        // N, so index 6 is level 7.
        Assert.Equal(15, buttons.Length);
        Assert.Equal(6, buttons.Count(b => b.tag == "Tutorial"));
        Assert.Equal("World1_Level7", buttons[6].name);
        Assert.Equal("7", buttons[6].Find("Text").GetComponent<Text>().text);
        Assert.Equal(new Vector3(150, -130, 0), buttons[6].localPosition);
        Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => buttons[0].Find("LevelStar" + i).gameObject.activeSelf));
        Assert.True(buttons[1].GetComponent<Button>().interactable);
        Assert.False(buttons[2].GetComponent<Button>().interactable);
        Assert.True(menu.GetComponent<AudioSource>().isPlaying);
        dialog.LoadMainScreen();
        Assert.Equal("Scenes/Main", scene);
    }

    [Fact]
    public void DebugBuildLocksNoLevel() {
        // In a debug build every button is interactable whatever is stored.
        Debug.isDebugBuild = true;
        WorldLevelDialogScript dialog = grid();
        run(0.1f);
        Assert.All(dialog.content.transform.Cast<Transform>(), b => Assert.True(b.GetComponent<Button>().interactable));
    }

    /// <summary>
    /// The handler reads the clicked button from the EventSystem selection, so the button is
    /// selected before the call; its name gives the world and level that load.
    /// </summary>
    static void click(string name) {
        GameObject button = make(name);
        HandleLevelButtonClick handler = button.AddComponent<HandleLevelButtonClick>();
        EventSystem.current.SetSelectedGameObject(button);
        handler.OnClickLevelButton();
    }

    [Fact]
    public void LevelButtonLoadsItsLevelAtNormalSpeed() {
        add<EventSystem>("EventSystem");
        // A paused game is resumed when a level loads.
        Time.timeScale = 0;
        click("World1_Level3");
        Assert.Equal("Scenes/World1/Level3", scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LevelButtonRefusesTheLastLevelUnderFortyStarsAndWithoutLives() {
        add<EventSystem>("EventSystem");
        GameObject canvas = rootCanvas();
        // Level 15 with no stars is refused with a talk panel; 14 levels at 3 stars make 42, at
        // least forty, and then it loads.
        click("World1_Level15");
        Assert.NotNull(canvas.transform.Find("PanelTalk(Clone)"));
        for (int i = 1; i <= 14; i++) PlayerPrefs.SetInt("Level1-" + i + "Stars", 3);
        click("World1_Level15");
        Assert.Equal("Scenes/World1/Level15", scene);

        canvas = rootCanvas();
        // With zero lives after the tutorial, level 8 is refused with the alert panel and the
        // scene stays at level 15.
        afterTutorial(0);
        click("World1_Level8");
        Assert.NotNull(canvas.transform.Find("AlertFinishLifesPanel(Clone)"));
        Assert.Equal("Scenes/World1/Level15", scene);
    }

    [Fact]
    public void FirstTutorialHintShowsOnceEver() {
        GameObject first = make("Hint");
        first.AddComponent<FirstTutorialHintController>();
        run(0.1f);
        Assert.True(first.activeSelf);
        // A second hint hides itself and resets a paused timeScale to 1.
        GameObject second = make("Hint");
        second.AddComponent<FirstTutorialHintController>();
        Time.timeScale = 0;
        run(0.1f);
        Assert.False(second.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LocalizedTextShowsTheStoredLanguageAndKeepsUnknownKeys() {
        Text title = add<Text>("Title");
        // English shows by default; an unknown key leaves the text as it was.
        title.gameObject.AddComponent<LocalizedText>().key = "level_failed";
        Text other = add<Text>("Other");
        other.text = "kept";
        other.gameObject.AddComponent<LocalizedText>().key = "no_such_key";
        run(0.1f);
        Assert.Equal("LEVEL FAILED", title.text);
        Assert.Equal("kept", other.text);

        // Loading the Spanish table and calling updateText changes text already on screen.
        LocalizationManager.instance.LoadLocalizedDictionaries("es");
        title.GetComponent<LocalizedText>().updateText();
        Assert.Equal("NIVEL FALLIDO", title.text);

        // After Reset, a stored es preference is picked up by the new manager; the second manager
        // is destroyed and the first stays the instance.
        Host.Reset();
        PlayerPrefs.SetString(LocalizationManager.ZombieLangPref, "es");
        make("Localization").AddComponent<LocalizationManager>();
        make("Copy").AddComponent<LocalizationManager>();
        Assert.Equal("Siguiente", LocalizationManager.instance.GetLocalizedValue("next"));
        Assert.False(GameObject.Find("Copy"));
    }

    [Fact]
    public void LanguageToggleCannotBeSwitchedOffByClickingItAgain() {
        GameObject group = make("Languages");
        Toggle english = add<Toggle>("English", group.transform);
        group.AddComponent<LanguajeToggleGroup>();
        run(0.1f);
        // Turning the toggle on disables it so a second click cannot turn it off; turning it off
        // again enables it.
        english.isOn = true;
        Assert.False(english.enabled);
        english.isOn = false;
        Assert.True(english.enabled);
    }

    [Fact]
    public void UIMusicPlaysTheMenuClipOrTheOneGivenAcrossScenes() {
        MusicSingleton menu = music();
        // The second singleton does not replace the first.
        music();
        Assert.Same(menu, MusicSingleton.Instance);
        menu.playUIMusic();
        AudioSource source = menu.GetComponent<AudioSource>();
        Assert.Equal("Menu", source.clip.name);
        Assert.True(source.isPlaying && source.loop);
        // The singleton survives a scene load, and a given clip replaces the menu clip on the same
        // source.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/SelectLevel");
        Assert.True(menu);
        menu.playUIMusic(new AudioClip("Credits"));
        Assert.Equal("Credits", source.clip.name);
    }

    [Fact]
    public void PluginDemoCallsTheNotificationPlugin() {
        add<TestScript>("Demo").shareTextDemo();
        // The only effect checked from the demo is this plugin call.
        Assert.Contains("es.ixrotix.unitynotificationplugin.Notificator.setNotification2()", AndroidJavaObject.calls);
    }

    [Fact]
    public void TypeCheckAcceptsTheTypeAndItsSubclasses() {
        ZombieUnit unit = zombie("Zombie");
        // The exact type and a base type both pass; Health, unrelated to Unit, fails.
        Assert.True(unit.IsSameOrSubclassOf<Unit>());
        Assert.True(unit.IsSameOrSubclassOf<ZombieUnit>());
        Assert.False(unit.GetComponent<Health>().IsSameOrSubclassOf<Unit>());
    }
}
