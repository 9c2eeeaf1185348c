/*
 * Speeds the game to four times normal on press and back to normal on release, leaving a paused
 * time scale of 0 untouched.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class FastForwardButton : MonoBehaviour {


	public void fastForwardStart(){

		if(!Debug.isDebugBuild)
		Analytics.CustomEvent ("FastForwardUsed", null);

		if(Time.timeScale != 0)
			Time.timeScale = 4;

	}

	public void fastForwardEnd(){

		if(Time.timeScale != 0)
			Time.timeScale = 1;

	}
}
