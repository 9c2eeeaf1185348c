using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ShareButtonScript : MonoBehaviour {

	private void Update () {
		// Compares only the day of the month, so a share on the same day number of another month
		// also disables the button.
		if (PlayerPrefs.GetInt("lastShareDate", 0) == System.DateTime.Now.Day) {
			GetComponent<Button>().interactable = false;
			Destroy(GetComponent<EventTrigger>());
		}
	}
}
