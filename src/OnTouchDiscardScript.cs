/*
 * A modal panel that pauses time and gameplay while shown and closes on the next click. Closing
 * either resumes play or opens the next panel in a chain. A short real-time delay after each
 * enable keeps the click that opened it from also closing it.
 */
using UnityEngine;
using System.Collections;

public class OnTouchDiscardScript : MonoBehaviour {

    public GameObject nextItemToShow;
    public bool destroyObjectOnExit = false;
    public bool isRatePanel = false;
    public bool isSharePanel = false;

    public bool isTouchable = true;

    private float waitUntilCanTouch = 0.5f;
    private bool canTouch = false;

    private IEnumerator WaitUntilCanTouchFunc() { 
        float start = Time.realtimeSinceStartup;
        // Uses real time because the panel sets timeScale to 0, and under that a scaled wait would
        // never advance.
        while (Time.realtimeSinceStartup < start + waitUntilCanTouch) { 
            yield return null;
        }
    
        canTouch = true;
        Debug.Log("Now you can discard panel");
    }

    // Use this for initialization
    private void OnEnable() {
        if (isRatePanel) {
            Debug.Log("MARKET RATE SHOWED");
            if (StatsSingleton.Instance) {
                StatsSingleton.Instance.SendRateShow();
            }
        }

        if (isSharePanel) {
            Debug.Log("SHARE PANEL SHOWED");
            if (StatsSingleton.Instance) {
                StatsSingleton.Instance.SendShareShow();
            }
        }

        Time.timeScale = 0.0f;
        if(GamePlayController.getInstance()){
            GamePlayController.getInstance().setEnableGamePlay(false);
        }

        // to prevent touch pass trought the dialogs and selected any tower by mistake
        canTouch = false;
        StartCoroutine(WaitUntilCanTouchFunc());
    }
	
	private void Update() {
		// A mouse press anywhere counts, but goNext ignores it until the delay has passed.
		if (Input.GetMouseButtonDown(0) && isTouchable) {            
            goNext();
        }
    }

    public void goNext () {
        if (!canTouch) {
            return;
        }

        if (GamePlayController.getInstance()) { 
            GamePlayController.getInstance().setEnableGamePlay(true);
        }

        // When a following panel exists, time stays paused and that panel takes over; only the
        // last panel in a chain restores timeScale.
        if (nextItemToShow != null) {
            nextItemToShow.SetActive(true);
        } else {
            Time.timeScale = 1.0f;
        }

        this.gameObject.SetActive(false);

        if(destroyObjectOnExit) { 
            Destroy(this.gameObject);
        }
    }
}
