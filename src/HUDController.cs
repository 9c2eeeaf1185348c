/*
 * Keeps the player's lives in PlayerPrefs and shows them on the HUD, along with money, brains and
 * a countdown to the next life. Every frame checkLife compares the stored LastLifeWasted tick
 * count with the current time. It adds one life for each full interval, capped at maxLifes, and
 * restarts the count from now. The static haveLifes, removeLife and addLife read and write the
 * same keys directly, so other scripts can gate, spend or reward lives without an instance. While
 * the last tutorial level's key holds 0, lives are neither required nor spent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public class HUDController : MonoBehaviour {

    public Slider energySlider;
    public Text moneyCounter;
    public Text brainCounter;
    public Text lifesCounter;
    public Text lifesTimer;
    public GameObject lifesTimerPanel;

    public static int maxLifes = 3;
    private static int rewardInLifes = 2;

    private long lastLifeWasted;
    private string lifesPrefix = "x ";

    private int lifes = 3;
    // how many seconds wait until get a new life
    private int secondsIntervalToNewLife = 1200;

    public static string lastLevelTutorial = "Level1-6";

    private string finishEnergyTutorial = "Durante el tutorial "
        + "recargaremoz eza energía para que puedaz completarlo, "
        + "pero ezto ze acabará al dezbloquear el nivel 7.";

	// Use this for initialization
	void Start () {

        if (moneyCounter) {
            moneyCounter.text = "" + PlayerPrefs.GetInt("PlayerMoney", 0);
        }

        if (brainCounter) {
            brainCounter.text = "" + PlayerPrefs.GetInt("PlayerBrains", 0);
        }

        lifes = PlayerPrefs.GetInt("PlayerLifes", 3);
        // On first run no key exists, so regeneration is timed from now; writing it back at once
        // fixes that starting point for later sessions.
        lastLifeWasted = Convert.ToInt64(PlayerPrefs.GetString("LastLifeWasted", DateTime.Now.Ticks.ToString()));

        PlayerPrefs.SetString("LastLifeWasted", lastLifeWasted.ToString());
    }

    protected void Update() {
        checkLife();

        if (lifesTimerPanel) {
            if (lifesCounter) {
                lifesCounter.text = lifesPrefix + lifes;
            }

            if (lifes < HUDController.maxLifes && lifesTimerPanel) {
                lifesTimerPanel.SetActive(true);
                long NowTicks = DateTime.Now.Ticks;

                // The time left is the interval minus the elapsed time. For example, 130 s elapsed
                // gives 20 - 2 - 1 = 17 minutes and 60 - 10 = 50 seconds, which is 17:50, the 1070
                // s left of 1200.
                long TimeDiffSeconds = (NowTicks - lastLifeWasted) / StatsSingleton.secondsInTicks;
                int TimeMinutes = (int)(secondsIntervalToNewLife / 60 - TimeDiffSeconds / 60) - 1;
                int TimeSeconds = (int)(60 - TimeDiffSeconds % 60);
                // On an exact minute, such as 120 s elapsed, the seconds come out as 60 and the
                // minutes as 17, so this turns the display into 18:00.
                if (TimeSeconds == 60) {
                    TimeMinutes += 1;
                    TimeSeconds = 0;
                }

                lifesTimer.text = TimeMinutes.ToString("D2") + ":" + TimeSeconds.ToString("D2");
            }
            else if (lifesTimerPanel) {
                lifesTimerPanel.SetActive(false);
            }
        }
    }

    /*
     * Update the HUD info
     */
    public void updateHUD() {
        if (moneyCounter) {
            moneyCounter.text = "" + PlayerPrefs.GetInt("PlayerMoney", 0);
        }

        if (brainCounter) {
            brainCounter.text = "" + PlayerPrefs.GetInt("PlayerBrains", 0);
        }

        lifes = PlayerPrefs.GetInt("PlayerLifes", HUDController.maxLifes);
        lastLifeWasted = Convert.ToInt64(PlayerPrefs.GetString("LastLifeWasted", DateTime.Now.Ticks.ToString()));
    }

    public void checkLife() {
        // get how many life by time wasted
        long NowTicks = DateTime.Now.Ticks;
        long TimeDiffSeconds = (NowTicks - lastLifeWasted) / StatsSingleton.secondsInTicks;

        // Integer division counts only whole intervals, so 2500 s gives 2 lives; the timestamp
        // then moves to now so those seconds are not counted again.
        int totalLifesGained = (int)(TimeDiffSeconds / secondsIntervalToNewLife);
        if (totalLifesGained > 0) {
            lastLifeWasted = NowTicks;
            // Builds on the stored value rather than the field, so lives spent through the static
            // methods are kept; the clamp holds the result within 0..maxLifes.
            lifes = Mathf.Clamp(
                PlayerPrefs.GetInt("PlayerLifes", HUDController.maxLifes) + totalLifesGained,
                0,
                HUDController.maxLifes
            );
            PlayerPrefs.SetInt("PlayerLifes", lifes);
            PlayerPrefs.SetString("LastLifeWasted", lastLifeWasted.ToString());

			Debug.Log ("Add New Life!  " + totalLifesGained + " done");

            // send statistic
            if (StatsSingleton.Instance) {
                StatsSingleton.Instance.SendRefuel(totalLifesGained);
            }
        }
    }

    /*
     * Comporta de que tengan vidas delante si estas en el tutorial
     */
    public static bool haveLifes(int substractLifes = 0) { 
        if (PlayerPrefs.GetInt(HUDController.lastLevelTutorial, 0) == 0) {
            return true;
        }

        // With substractLifes a caller can require lives left after paying; a value of 1 blocks
        // entry when only one life remains. A blocked entry shows the out-of-lives alert under the
        // RootCanvas object.
        if (PlayerPrefs.GetInt("PlayerLifes", HUDController.maxLifes) - substractLifes <= 0) {
            Debug.Log("NOT ALLOWED TO ENTER ANY LEVEL!");
            GameObject rootCanvas = GameObject.FindGameObjectWithTag("RootCanvas");
            GameObject dialogFinishLifes = (GameObject)Instantiate(
                Resources.Load("gui/AlertFinishLifesPanel", typeof(GameObject)),
                rootCanvas.transform.position,
                rootCanvas.transform.rotation,
                rootCanvas.transform
            );
            dialogFinishLifes.SetActive(true);
            return false;
        }

        return true;
    }

    public static int removeLife() {
        // Tutorial play and debug builds cost nothing and only report the current count.
        if (PlayerPrefs.GetInt(HUDController.lastLevelTutorial, 0) == 0 || Debug.isDebugBuild) {
            return PlayerPrefs.GetInt("PlayerLifes", HUDController.maxLifes);
        }
		Debug.Log ("REMOVE LIFE!!");

        int oldLifes = PlayerPrefs.GetInt("PlayerLifes", HUDController.maxLifes);
        int currLifes = Mathf.Clamp(oldLifes - 1, 0, oldLifes);
        PlayerPrefs.SetInt("PlayerLifes", currLifes);

        return currLifes;
    }

    public static int addLife() { 
        // Adds rewardInLifes but caps the total at maxLifes, so 2 lives become 3, not 4.
        int currLifes = Mathf.Clamp(PlayerPrefs.GetInt("PlayerLifes", HUDController.maxLifes) + HUDController.rewardInLifes, 0, HUDController.maxLifes);
        PlayerPrefs.SetInt("PlayerLifes", currLifes);

        Debug.Log ("New Life! total: " + currLifes);

        return currLifes;
    }

} // class HUDController
