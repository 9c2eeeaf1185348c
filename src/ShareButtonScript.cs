using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ShareButtonScript : MonoBehaviour {

	private void Update () {
		// Compares the whole date, so the button stays off only for the rest of the day of a share.
		if (PlayerPrefs.GetString("lastShareDate", "") == System.DateTime.Now.ToString("yyyy-MM-dd")) {
			GetComponent<Button>().interactable = false;
			Destroy(GetComponent<EventTrigger>());
		}
	}
}
