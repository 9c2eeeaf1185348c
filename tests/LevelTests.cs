/*
 * Drives the level result dialog, the level controller, zombie units and pause popups through the
 * EngineTest helpers, then reads the outcome back from PlayerPrefs, the loaded scene, recorded
 * events and component state. Tests move time forward with run, so an assertion after run(t) sees
 * the game t seconds on. The static GamePlayController.worldName and level fields are shared by
 * the dialog and the controller. Tests set them through playAt before asking the dialog to score,
 * save or navigate, and later calls in the same test see whatever was set last.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : EngineTest {

    /// <summary>
    /// Counts objects named Waypoint among untagged ones, which is where the markers placed by a
    /// touch are found; tests compare the count after Host.Press to see how many markers one touch
    /// placed.
    /// </summary>
    static int waypoints() {
        return GameObject.FindGameObjectsWithTag("Untagged").Count(go => go.name == "Waypoint");
    }

    /// <summary>
    /// Both fields are static, so the values hold until the next playAt; the refusal test relies on
    /// this by switching from level 14 to 15 on the same dialog.
    /// </summary>
    static void playAt(int world, int level) {
        GamePlayController.worldName = world;
        GamePlayController.level = level;
    }

    [Fact]
    public void LevelResultAddsTheEarningsAndStoresAWin() {
        playAt(1, 3);
        PlayerPrefs.SetInt("PlayerBrains", 500);
        YouWinDialogController dialog = resultDialog();
        // The first argument is 0, yet money ends at 100, and brains grow by the score, 500 + 2500
        // = 3000; 2500 falls in the two-star band.
        dialog.setPuntuation(0, 2500, true);
        Assert.Equal(100, PlayerPrefs.GetInt("PlayerMoney"));
        Assert.Equal(3000, PlayerPrefs.GetInt("PlayerBrains"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level1-3"));
        Assert.Equal(2, PlayerPrefs.GetInt("Level1-3Stars"));
        Assert.True(dialog.nextButton.interactable);
    }

    /// <summary>
    /// Bands traced from the rows: under 2000 gives 1 star, 2000 to 3999 gives 2, and 4000 and up
    /// gives 3. A stored count above the band is kept, e.g. stored 3 with score 2500 stays 3.
    /// </summary>
    [Theory]
    [InlineData(0, 1999, 1)]
    [InlineData(0, 2000, 2)]
    [InlineData(1, 3999, 2)]
    [InlineData(0, 4000, 3)]
    [InlineData(3, 2500, 3)]
    [InlineData(2, 100, 2)]
    public void StarsFollowTheScoreAndAreOnlyRaised(int stored, int score, int stars) {
        playAt(1, 3);
        PlayerPrefs.SetInt("Level1-3Stars", stored);
        resultDialog().setPuntuation(0, score, true);
        Assert.Equal(stars, PlayerPrefs.GetInt("Level1-3Stars"));
    }

    [Fact]
    public void LostLevelSpendsALifeAndAnimatesNoStars() {
        playAt(1, 3);
        afterTutorial(3);
        YouWinDialogController dialog = resultDialog();
        // The loss spends a life, 3 becoming 2, writes no win flag for 1-3 and leaves the next
        // button off even with a score of 4500.
        dialog.setPuntuation(0, 4500, false);
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerLifes"));
        Assert.False(PlayerPrefs.HasKey("Level1-3"));
        Assert.False(dialog.nextButton.interactable);
        dialog.startAnimation();
        // Even after the animation has run, a lost level shows the failed title and no star
        // despite scoring 4500.
        run(10);
        Assert.Equal("LEVEL FAILED", dialog.titleText.text);
        Assert.False(dialog.star1.activeSelf);
    }

    [Fact]
    public void ResultDialogGrowsThenCountsUpThenPunchesInTheStars() {
        YouWinDialogController dialog = resultDialog();
        dialog.gameObject.SetActive(true);
        // Starting from (2, 2, 1) rather than one shows that the grow step returns to the dialog's
        // own scale.
        dialog.transform.localScale = new Vector3(2, 2, 1);
        dialog.setPuntuation(0, 4500, true);
        dialog.startAnimation();
        // startAnimation collapses x and y to zero at once and keeps z.
        Assert.Equal(new Vector3(0, 0, 1), dialog.transform.localScale);
        run(0.8f);
        // About 0.8 s in, the grow is under way, so the scale lies between its ends.
        Assert.InRange(dialog.transform.localScale.x, 0.5f, 1.5f);
        run(1);
        Assert.Equal(new Vector3(2, 2, 1), dialog.transform.localScale);
        // Then, about 3.8 s in, the title and money are set with no star yet; by 5.8 s the brains
        // have counted up to 4500 and the first star is on; by 7.8 s the third star is on.
        run(2);
        Assert.Equal("LEVEL COMPLETED", dialog.titleText.text);
        Assert.Equal("100", dialog.moneyPuntuationText.text);
        Assert.False(dialog.star1.activeSelf);
        run(2);
        Assert.Equal("4500", dialog.brainPuntuationText.text);
        Assert.True(dialog.star1.activeSelf);
        Assert.False(dialog.star2.activeSelf);
        run(2);
        Assert.True(dialog.star3.activeSelf);
    }

    [Fact]
    public void ResultButtonsReplayGoHomeAndGoToTheNextLevel() {
        // The scene is loaded first so that replay has something to reload; it comes back as the
        // short name Level3, while backHome and nextLevel load full paths.
        SceneManager.LoadScene("Scenes/World1/Level3");
        playAt(1, 3);
        afterTutorial(2);
        YouWinDialogController dialog = resultDialog();
        dialog.setPuntuation(0, 100, true);
        // After afterTutorial(2), replay spends one life, leaving 1.
        dialog.replayLevel();
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerLifes"));
        Assert.Equal("Level3", scene);
        dialog.backHome();
        Assert.Equal("Scenes/SelectLevel", scene);
        // Next from level 3 of world 1 loads level 4 of the same world.
        dialog.nextLevel();
        Assert.Equal("Scenes/World1/Level4", scene);
    }

    [Fact]
    public void NextLevelIsRefusedUnderFortyStarsAfterALossAndWithoutLives() {
        // Refusals add a talk or alert panel under this canvas instead of loading a scene.
        GameObject canvas = rootCanvas();
        playAt(1, 14);
        YouWinDialogController dialog = resultDialog();
        dialog.setPuntuation(0, 100, true);
        // The level after 14 is the last one, which needs forty stars; with none stored a
        // PanelTalk is added and scene stays empty, meaning nothing was loaded.
        dialog.nextLevel();
        Assert.NotNull(canvas.transform.Find("PanelTalk(Clone)"));
        Assert.Equal("", scene);
        // From level 15 there is no further level, so next goes to FinishGame.
        playAt(1, 15);
        dialog.nextLevel();
        Assert.Equal("FinishGame", scene);

        // From here on scene keeps reading FinishGame, so an unchanged scene is how each later
        // refusal shows.
        rootCanvas();
        playAt(1, 5);
        // Zero lives after the tutorial refuse the move from level 5.
        afterTutorial(0);
        dialog.nextLevel();
        Assert.Equal("FinishGame", scene);
        afterTutorial(3);
        // With lives restored, a lost result still refuses, and the static level stays 5.
        YouWinDialogController lost = resultDialog();
        lost.setPuntuation(0, 100, false);
        lost.nextLevel();
        Assert.Equal("FinishGame", scene);
        Assert.Equal(5, GamePlayController.level);
    }

    [Fact]
    public void SharingSendsTheScoreAndTurnsTheShareButtonOffForTheDay() {
        make("Stats").AddComponent<StatsSingleton>();
        playAt(1, 2);
        YouWinDialogController dialog = resultDialog();
        dialog.setPuntuation(0, 1500, true);
        GameObject share = make("Share");
        share.AddComponent<Button>();
        share.AddComponent<EventTrigger>();
        share.AddComponent<ShareButtonScript>();
        // One frame lets the share button set itself up; it starts interactable.
        run(0.1f);
        Assert.True(share.GetComponent<Button>().interactable);
        // Sharing builds an Android SEND intent whose extra carries the score 1500, and its last
        // call starts the intent from the current activity.
        dialog.sharePuntuation();
        Assert.Contains("ShareTouched", events);
        Assert.Contains("android.content.Intent.setAction(android.intent.action.SEND)", AndroidJavaObject.calls);
        Assert.Contains(AndroidJavaObject.calls, call => call.Contains("putExtra") && call.Contains("1500"));
        Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", AndroidJavaObject.calls.Last());
        // A frame later the button is disabled and its EventTrigger removed, so it cannot be
        // pressed again.
        run(0.1f);
        Assert.False(share.GetComponent<Button>().interactable);
        Assert.Null(share.GetComponent<EventTrigger>());
    }

    [Fact]
    public void LevelCountsTheTrySendsTheArmyAndEndsOnce() {
        make("Stats").AddComponent<StatsSingleton>();
        // level(2) gives a two-zombie level. The sceneLevel set before the first frame becomes the
        // static level 4 once run starts. That first frame also counts the try under the 1-4 retry
        // key and sends the start event.
        GamePlayController controller = level(2);
        controller.sceneLevel = 4;
        run(0.1f);
        Assert.Equal(4, GamePlayController.level);
        Assert.Equal(1, PlayerPrefs.GetInt(GamePlayController.LEVEL_RETRY_PREFIX + "1-4"));
        Assert.Contains("Screen_1-4_start", events);
        // A press at (5, 20) places two markers, the first found at (5, 0, 20).
        Host.Press(5, 20);
        run(0.1f);
        Assert.Equal(2, waypoints());
        Assert.Equal(new Vector3(5, 0, 20), GameObject.Find("Waypoint").transform.position);
        // With gameplay disabled the same touch adds nothing, so the count stays 2 and only one
        // movement is recorded.
        controller.setEnableGamePlay(false);
        Host.Press(5, 20);
        run(0.1f);
        Assert.Equal(2, waypoints());

        // The first launch wins; the second, a loss, is ignored, so the finish event appears once
        // with IsWin true and the 700 brains added just before.
        GamePlayController.addPuntuation(700, Vector3.zero);
        GamePlayController.LaunchYouWinDialog(true);
        GamePlayController.LaunchYouWinDialog(false);
        run(2);
        Assert.True(controller.youWinDialog.gameObject.activeSelf);
        Assert.Equal(700, PlayerPrefs.GetInt("PlayerBrains"));
        // The timer still reads 60 two seconds later, so ending the level stops the countdown.
        Assert.Equal("60", controller.timer.GetComponentInChildren<Text>().text);
        Assert.Single(events, "Screen_1-4");
        var finish = lastEvent("Screen_1-4");
        Assert.Equal(true, finish["IsWin"]);
        // MovementsUsed is 1 because only the touch made while gameplay was enabled counts; Wins
        // and FirstWinRetry are 1 because this first try won.
        Assert.Equal(1, finish["MovementsUsed"]);
        Assert.Equal(1, finish["Wins"]);
        Assert.Equal(1, finish["FirstWinRetry"]);
    }

    [Fact]
    public void LevelIsLostWhenNoZombieIsLeftAlive() {
        // Two zombies: the level is lost only once neither is left.
        GamePlayController controller = level(2);
        run(0.1f);
        // Zombie0 takes 10 damage, but Zombie1 still stands, so the check shows no dialog.
        GameObject.Find("Zombie0").GetComponent<Health>().doDamage(10);
        GamePlayController.check4GameOver();
        Assert.False(controller.youWinDialog.gameObject.activeSelf);
        Object.Destroy(GameObject.Find("Zombie1"));
        GamePlayController.check4GameOver();
        Assert.True(controller.youWinDialog.gameObject.activeSelf);
        // No wins key for 1-1 is written, so the dialog that appeared is a loss.
        Assert.False(PlayerPrefs.HasKey(GamePlayController.LEVEL_WINS_PREFIX + "1-1"));
    }

    // The animator's part: a zombie that has somewhere to go runs, one that has not stands idle.
    static void runOrIdle() {
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("ZombieArmy")) {
            Animator anim = go.GetComponent<Animator>();
            anim.Play(anim.GetFloat("SpeedForward") > 0 ? "Run" : "Idle");
        }
    }

    [Fact]
    public void ZombieWalksItsWaypointsInTurnFasterInsideASpeedZone() {
        ZombieUnit unit = zombie("Zombie");
        GameObject zone = make("Zone");
        // A trigger box 4 units wide at the origin with a SpeedModifier acts as the fast zone.
        BoxCollider box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 4, 4);
        zone.AddComponent<SpeedModifier>();
        GameObject first = make("First");
        first.transform.position = new Vector3(0, 0, 10);
        GameObject second = make("Second");
        second.transform.position = new Vector3(10, 0, 10);
        unit.addPointToPath(first);
        unit.addPointToPath(second);
        // run is given runOrIdle so the zombie's animator switches between Run and Idle while time
        // passes.
        run(0.4f, runOrIdle);
        // Going from 3 to 3.6 in 0.1 s is the plain pace, 6 units a second; the first 0.4 s cover
        // 3, more than the 2.4 that pace gives, which is the zone's boost.
        Assert.Equal(3, unit.transform.position.z, 3);
        run(0.1f, runOrIdle);
        Assert.Equal(3.6f, unit.transform.position.z, 3);
        run(5, runOrIdle);
        // Reached waypoints are destroyed, and with none left SpeedForward drops to 0.
        Assert.False(first);
        Assert.False(second);
        Assert.Equal(0, unit.GetComponent<Animator>().GetFloat("SpeedForward"));
        Assert.InRange(Vector3.Distance(unit.transform.position, new Vector3(10, 0, 10)), 0, 5);
    }

    [Fact]
    public void ZombieKillsAndInfectsAHumanThatJoinsTheArmy() {
        level(1);
        // The infected human turns into this WeakZombie prefab.
        Host.RegisterPrefab("ZombieArmy/WeakZombie", zombie("WeakZombie").gameObject);
        ZombieUnit unit = GameObject.Find("Zombie0").GetComponent<ZombieUnit>();
        // A 0.3 s wait between attacks: 0.2 s after the hit no attack is playing, and by 0.5 s the
        // next one has begun.
        unit.attackWait = 0.3f;
        Animator anim = unit.GetComponent<Animator>();
        GameObject human = make("Human");
        Health health = human.AddComponent<Health>();
        human.transform.position = new Vector3(0, 0, 3);
        run(0.1f);
        // Once told of the human 3 units away, the unit is in Attack a frame later.
        unit.addPotentialTarget(human);
        run(0.1f);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Attack"));
        // Forcing Idle first makes the later Attack checks see a new attack rather than the one
        // already playing.
        anim.Play("Idle");
        // Sending AttackFinished lands the hit; the first leaves 5 hit points, and the second
        // kills and starts Infect.
        unit.gameObject.SendMessage("AttackFinished");
        Assert.Equal(5, health.hitPoints);
        run(0.2f);
        Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("Attack"));
        run(0.3f);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Attack"));
        unit.gameObject.SendMessage("AttackFinished");
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Infect"));
        // finishInfect removes the human and adds a zombie, so the army counts 2 and a touch gives
        // two markers.
        unit.gameObject.SendMessage("finishInfect");
        Assert.False(human);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("ZombieArmy").Length);
        Host.Press(0, 10);
        run(0.1f);
        Assert.Equal(2, waypoints());
        GamePlayController.LaunchYouWinDialog(true);
        Assert.Equal(1000, PlayerPrefs.GetInt("PlayerBrains"));
    }

    [Fact]
    public void DyingZombieSoundsTurnsItsCollidersOffAndLosesItsPath() {
        level(1);
        ZombieUnit unit = GameObject.Find("Zombie0").GetComponent<ZombieUnit>();
        // A single clip leaves Die only one sound to play.
        unit.dieFX = new[] { new AudioClip("Die") };
        GameObject point = make("Point");
        unit.addPointToPath(point);
        run(0.1f);
        // Dying plays that clip, disables the CharacterController and destroys the point on the
        // path.
        unit.Die();
        Assert.True(unit.sounds.isPlaying);
        Assert.Equal("Die", unit.sounds.clip.name);
        Assert.False(unit.GetComponent<CharacterController>().enabled);
        Assert.False(point);
        // A loss with no score leaves brains at -100, so the count can go below zero.
        GamePlayController.LaunchYouWinDialog(false);
        Assert.Equal(-100, PlayerPrefs.GetInt("PlayerBrains"));
    }

    [Fact]
    public void FirstZombieAtTheGoalWinsTheLevelOnce() {
        make("Stats").AddComponent<StatsSingleton>();
        GamePlayController controller = level(2);
        // A trigger at z 30 with pointsForWin 3000 serves as the goal.
        GameObject goal = make("Goal");
        goal.transform.position = new Vector3(0, 0, 30);
        goal.AddComponent<BoxCollider>().isTrigger = true;
        goal.AddComponent<WinGameChecker>().pointsForWin = 3000;
        run(0.1f);
        // Moving Zombie0 into the goal wins with 3000 brains; Zombie1 arriving later sends no
        // second finish event.
        GameObject.Find("Zombie0").transform.position = new Vector3(0, 0, 30);
        run(0.1f);
        Assert.True(controller.youWinDialog.gameObject.activeSelf);
        Assert.Equal(3000, PlayerPrefs.GetInt("PlayerBrains"));
        Assert.Equal(true, lastEvent("Screen_1-1")["IsWin"]);
        GameObject.Find("Zombie1").transform.position = new Vector3(0, 0, 30);
        run(0.1f);
        Assert.Single(events, "Screen_1-1");
    }

    [Fact]
    public void CountdownTicksEachSecondAndLosesTheLevelOnceAtZero() {
        make("Stats").AddComponent<StatsSingleton>();
        GamePlayController controller = level(1);
        // With 3 seconds on the clock, it reads 3 at 0.1 s and 2 at 1.6 s, one step per whole
        // second.
        controller.timer.timeRemaining = 3;
        Text text = controller.timer.GetComponentInChildren<Text>();
        run(0.1f);
        Assert.Equal("3", text.text);
        run(1.5f);
        Assert.Equal("2", text.text);
        // At zero the level is lost once; the display stays 0 and no second finish event follows.
        run(2);
        Assert.Equal("0", text.text);
        Assert.Equal(false, lastEvent("Screen_1-1")["IsWin"]);
        run(2);
        Assert.Equal("0", text.text);
        Assert.Single(events, "Screen_1-1");
    }

    /// <summary>
    /// The popup starts inactive so that what it does on being shown happens when the test
    /// activates it.
    /// </summary>
    static OnTouchDiscardScript popup(string name) {
        GameObject go = make(name);
        go.SetActive(false);
        return go.AddComponent<OnTouchDiscardScript>();
    }

    [Fact]
    public void PopupPausesUntilATouchAfterHalfASecondOfRealTime() {
        make("Stats").AddComponent<StatsSingleton>();
        level(1);
        run(0.1f);
        OnTouchDiscardScript rate = popup("Rate");
        OnTouchDiscardScript next = popup("Next");
        rate.isRatePanel = true;
        rate.nextItemToShow = next.gameObject;
        // Showing the rate panel pauses the game and sends RateShowed.
        rate.gameObject.SetActive(true);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("RateShowed", events);
        // A touch within the first half second is ignored: the panel stays and the level places no
        // marker.
        Host.Press(0, 10);
        run(0.1f);
        Assert.True(rate.gameObject.activeSelf);
        Assert.Equal(0, waypoints());
        // timeScale is 0 throughout, so this half second has to pass in real time, not game time.
        run(0.5f);
        Host.Press(0, 10);
        run(0.1f);
        // The accepted touch hides the rate panel and shows the next item, which keeps the pause;
        // closing that one restores speed 1.
        Assert.False(rate.gameObject.activeSelf);
        Assert.True(next.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        run(0.6f);
        Host.Press(0, 10);
        run(0.1f);
        Assert.False(next.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // Shown again, it waits its half second once more before a touch closes it.
        next.gameObject.SetActive(true);
        Host.Press(0, 10);
        run(0.1f);
        Assert.True(next.gameObject.activeSelf);
    }
}
