/*
 * Checks the lives kept in PlayerPrefs: the HUD counters and refill countdown, lives regained from
 * the stored time of the last lost life, and the tutorial and debug-build exemptions. It also
 * covers the reward and the options dialog's quit, restart and cancel paths. Each refill interval
 * is 20 minutes, as the 20:00 countdown shows, and refills and rewards stop at 3.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LivesTests : EngineTest {

    static HUDController hud() {
        HUDController hud = add<HUDController>("HUD");
        hud.moneyCounter = add<Text>("Money", hud.transform);
        hud.brainCounter = add<Text>("Brains", hud.transform);
        hud.lifesCounter = add<Text>("Lifes", hud.transform);
        hud.lifesTimerPanel = make("TimerPanel", hud.transform);
        hud.lifesTimer = add<Text>("Timer", hud.lifesTimerPanel.transform);
        return hud;
    }

    /// <summary>
    /// Stores the last lost life as DateTime ticks in a string, set secondsAgo before now.
    /// </summary>
    static void lastLifeWasted(double secondsAgo) {
        PlayerPrefs.SetString("LastLifeWasted", DateTime.Now.AddSeconds(-secondsAgo).Ticks.ToString());
    }

    [Fact]
    public void HUDShowsTheCountersAndTheCountdownToTheNextLife() {
        PlayerPrefs.SetInt("PlayerMoney", 300);
        PlayerPrefs.SetInt("PlayerBrains", 4000);
        PlayerPrefs.SetInt("PlayerLifes", 1);
        lastLifeWasted(75.5);
        HUDController counters = hud();
        run(0.1f);
        Assert.Equal("300", counters.moneyCounter.text);
        Assert.Equal("4000", counters.brainCounter.text);
        Assert.Equal("x 1", counters.lifesCounter.text);
        Assert.True(counters.lifesTimerPanel.activeSelf);
        // 20:00 less 75.5 s is 18:44.5, shown as 18:45.
        Assert.Equal("18:45", counters.lifesTimer.text);
    }

    [Fact]
    public void EachFullIntervalGivesALifeUpToThreeAndSendsARefuel() {
        make("Stats").AddComponent<StatsSingleton>();
        PlayerPrefs.SetInt("PlayerLifes", 0);
        // 2500 s holds two full 1200 s intervals, so 0 lives become 2 and the refuel event reports
        // 2; the leftover 100 s is dropped and the countdown restarts at 20:00.
        lastLifeWasted(2500);
        HUDController counters = hud();
        run(0.1f);
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerLifes"));
        Assert.Equal(2, lastEvent("Refuel")["EnergyRefueled"]);
        Assert.Equal("20:00", counters.lifesTimer.text);

        // The same gap again would give 4, but the count is capped at 3 and the countdown panel
        // hides.
        lastLifeWasted(2500);
        counters.updateHUD();
        run(0.1f);
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerLifes"));
        Assert.Equal("x 3", counters.lifesCounter.text);
        Assert.False(counters.lifesTimerPanel.activeSelf);
    }

    [Fact]
    public void LivesAreNeitherCheckedNorSpentInTheTutorial() {
        // Without afterTutorial, zero lives still count as enough and removeLife returns the
        // stored 2 unchanged.
        PlayerPrefs.SetInt("PlayerLifes", 0);
        Assert.True(HUDController.haveLifes());
        PlayerPrefs.SetInt("PlayerLifes", 2);
        Assert.Equal(2, HUDController.removeLife());
    }

    [Fact]
    public void LivesAreSpentDownToZeroButNotInADebugBuild() {
        GameObject canvas = rootCanvas();
        afterTutorial(1);
        // A debug build keeps the life, returning 1.
        Debug.isDebugBuild = true;
        Assert.Equal(1, HUDController.removeLife());
        Debug.isDebugBuild = false;
        Assert.True(HUDController.haveLifes());
        // haveLifes(n) asks for more than n lives, so 1 life fails haveLifes(1); the restart test
        // relies on this.
        Assert.False(HUDController.haveLifes(1));
        Assert.Equal(0, HUDController.removeLife());
        // Spending stops at 0, and running out adds the alert panel to the canvas.
        Assert.Equal(0, HUDController.removeLife());
        Assert.False(HUDController.haveLifes());
        Assert.NotNull(canvas.transform.Find("AlertFinishLifesPanel(Clone)"));
    }

    [Fact]
    public void RewardGivesTwoLivesCappedAtThree() {
        PlayerPrefs.SetInt("PlayerLifes", 0);
        // Each reward adds 2: 0 becomes 2, then 2 + 2 is capped at 3.
        Assert.Equal(2, HUDController.addLife());
        Assert.Equal(3, HUDController.addLife());
    }

    [Fact]
    public void OptionsDialogPunchesThenPausesAndOkSpendsALife() {
        afterTutorial(3);
        OptionDialogController options = add<OptionDialogController>("Options");
        // At 0.3 s the opening punch is still running and time is not yet paused; by 0.8 s the
        // scale has settled at 1 and time stops.
        run(0.3f);
        Assert.Equal(1, Time.timeScale);
        Assert.NotEqual(new Vector3(1, 1, 1), options.transform.localScale);
        run(0.5f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new Vector3(1, 1, 1), options.transform.localScale);
        // OK spends a life, 3 to 2, returns to level select and resumes time.
        options.okButtonPressed();
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerLifes"));
        Assert.Equal("Scenes/SelectLevel", scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RestartNeedsALifeToSpareAndCancelResumes() {
        SceneManager.LoadScene("Scenes/World1/Level8");
        rootCanvas();
        afterTutorial(1);
        OptionDialogController options = add<OptionDialogController>("Options");
        // With 1 life there is none to spare, so restart does nothing; with 2 it spends one,
        // reloads Level8 and destroys the dialog.
        options.restartButtonPressed();
        Assert.True(options);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerLifes"));

        PlayerPrefs.SetInt("PlayerLifes", 2);
        options.restartButtonPressed();
        Assert.False(options);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerLifes"));
        Assert.Equal("Level8", scene);

        options = add<OptionDialogController>("Options");
        Time.timeScale = 0;
        // Cancel closes the dialog and resumes from a pause.
        options.cancelButtonPressed();
        Assert.False(options);
        Assert.Equal(1, Time.timeScale);
    }
}
