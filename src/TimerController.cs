/*
 * Counts down once per second from timeRemaining and shows the value in a child Text. At 0 it
 * launches the end dialog with false and stops repeating.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerController : MonoBehaviour {

    Text timerText;
    public int timeRemaining = 60;

    // Use this for initialization
    void Start () {
        InvokeRepeating("decreaseTimeRemaining", 1.0f, 1.0f);
        timerText = GetComponentInChildren<Text>();
        timerText.text = "" + timeRemaining;
    }

    public void CancelTimer() {
        CancelInvoke();
    }

    private void decreaseTimeRemaining() {
        timeRemaining--;
        timerText.text = "" + timeRemaining;

        if (timeRemaining == 0) {
            GamePlayController.LaunchYouWinDialog(false);
            CancelTimer();
        }
    }

} // class TimerController 
