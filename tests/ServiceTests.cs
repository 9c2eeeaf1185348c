/*
 * Checks the small service components: the button that shows a help prefab, the rate and exit
 * buttons, fast forward, and the stats singleton. For the stats singleton it covers its silence in
 * a debug build and how it buckets values for analytics.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

public class ServiceTests : EngineTest {

    [Fact]
    public void ShowPlacesOneCopyHidesTheHintsAndResumes() {
        GameObject canvas = rootCanvas();
        GameObject hint = make("Hint");
        hint.tag = "HintPanel";
        OnTouchEnable button = add<OnTouchEnable>("HelpButton");
        button.itemToShow = Host.RegisterPrefab("gui/Help", new GameObject("Help"));
        button.atPosition = canvas.transform;
        Time.timeScale = 0;
        // Two clicks still leave one Help copy on the canvas; showing it also hides objects tagged
        // HintPanel and resumes a paused game.
        button.OnClickShow();
        button.OnClickShow();
        Assert.Equal("Help", Assert.Single(canvas.transform.Cast<Transform>()).name);
        Assert.False(hint.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RateOpensTheStoreAndExitEndsTheSession() {
        make("Stats").AddComponent<StatsSingleton>();
        SceneManager.LoadScene("Scenes/FinishGame");
        OnTouchEnable buttons = add<OnTouchEnable>("Buttons");
        buttons.OnClickRate();
        Assert.Equal(true, lastEvent("RateTouched")["IsFinishScreen"]);
        Assert.StartsWith("market://", Application.lastOpenedURL);
        buttons.OnClickExit();
        Assert.Contains("PlaySessionEnd", events);
    }

    [Fact]
    public void FastForwardRunsFourTimesFasterWhileHeldButLeavesAPauseAlone() {
        FastForwardButton button = add<FastForwardButton>("FastForward");
        button.fastForwardStart();
        Assert.Equal(4, Time.timeScale);
        Assert.Contains("FastForwardUsed", events);
        button.fastForwardEnd();
        Assert.Equal(1, Time.timeScale);
        // Fast forward only replaces a normal speed: from a pause, start and end leave timeScale
        // at 0.
        Time.timeScale = 0;
        button.fastForwardStart();
        button.fastForwardEnd();
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void StatsSingletonRecordsTheLaunchAndStartsTheSessionOnce() {
        StatsSingleton stats = make("Stats").AddComponent<StatsSingleton>();
        // The copy does not replace the instance, the instance survives a scene load, and only one
        // session start is sent; total time starts as the string 0.
        make("Copy").AddComponent<StatsSingleton>();
        SceneManager.LoadScene("Scenes/SelectLevel");
        Assert.Same(stats, StatsSingleton.Instance);
        Assert.True(stats);
        Assert.Equal("PlaySessionStart", Assert.Single(events));
        Assert.True(PlayerPrefs.HasKey(StatsSingleton.firstTimeLaunchPref));
        Assert.Equal("0", PlayerPrefs.GetString(StatsSingleton.totalTimePlayed));
    }

    [Fact]
    public void NothingIsSentToAnalyticsInADebugBuild() {
        Debug.isDebugBuild = true;
        StatsSingleton stats = make("Stats").AddComponent<StatsSingleton>();
        stats.SendRateShow();
        // None of these three calls reaches Analytics.sent in a debug build.
        stats.SendFinishLevelStats(1, 1, 10, true, 2);
        add<FastForwardButton>("FastForward").fastForwardStart();
        Assert.Empty(Analytics.sent);
    }

    [Fact]
    public void BucketsPutEachEdgeInTheLowerBucket() {
        StatsSingleton stats = make("Stats").AddComponent<StatsSingleton>();
        // Each edge stays in the lower bucket: 5 fps is 0-5, 60 s is under a minute, 1440 minutes
        // is under a day, 120 minutes is under 2 h and 5 s is under 5 s; one more moves up a
        // bucket.
        Assert.Equal("0-5", stats.discretizeAvgFPS(5));
        Assert.Equal(">40", stats.discretizeAvgFPS(40.5f));
        Assert.Equal("<1m", stats.discretizeSessionDuration(60));
        Assert.Equal("<5m", stats.discretizeSessionDuration(61));
        Assert.Equal("<1d", stats.discretizeTimeSinceFirstAppStart(1440));
        Assert.Equal("<5d", stats.discretizeTimeSinceFirstAppStart(1441));
        Assert.Equal("<2h", stats.discretizeTimeMinutesPlayed(120));
        Assert.Equal(">4h", stats.discretizeTimeMinutesPlayed(241));
        Assert.Equal("<5s", stats.discretizeTimeRemaining(5));
        Assert.Equal("<15s", stats.discretizeTimeRemaining(6));
    }
}
