/*
 * Shows this hint only when both the tutorial-level pref and the hint pref are 0, then sets the
 * hint pref so it is not shown again; otherwise it hides the hint and resets the time scale to 1.
 */
using UnityEngine;

public class FirstTutorialHintController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Debug.Log ("FirstHintLevelTutorial: " + PlayerPrefs.GetInt ("FirstHintLevelTutorial", 0)) ;

		if (PlayerPrefs.GetInt (HUDController.lastLevelTutorial, 0) == 0 && PlayerPrefs.GetInt ("FirstHintLevelTutorial", 0) == 0) {
			this.gameObject.SetActive (true);
			PlayerPrefs.SetInt ("FirstHintLevelTutorial", 1);
		} else {
			this.gameObject.SetActive (false);
			Time.timeScale = 1;
		}
	}

}
