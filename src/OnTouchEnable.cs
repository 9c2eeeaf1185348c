/*
 * Button handlers that show a panel while hiding hint panels and resuming time, quit the app, or
 * report a rate click and open the store page.
 */
using UnityEngine;

public class OnTouchEnable : MonoBehaviour {

	public GameObject itemToShow;
	public Transform atPosition;


	public void OnClickShow() {

        // Collected before any instantiation, so a newly made copy is never in this list.
        GameObject[] hintsPanel = GameObject.FindGameObjectsWithTag("HintPanel");

		if (itemToShow != null && atPosition != null && GameObject.Find(itemToShow.name) == null) {
			GameObject instPanel = Instantiate (itemToShow, atPosition.position, atPosition.rotation, atPosition);
			// Dropping the Clone suffix lets the GameObject.Find check above see this copy and
			// skip making another.
			instPanel.name = itemToShow.name;
		}

        foreach (GameObject hintPanel in hintsPanel) {
            hintPanel.SetActive(false);
        }

        Time.timeScale = 1.0f;

        if (itemToShow != null && !itemToShow.activeSelf) {
            itemToShow.SetActive(true);
        }
	}

    public void OnClickExit() {
        Application.Quit();
    }

    public void OnClickRate() {
        Debug.Log("MARKET RATE CLICKED: " + (Application.loadedLevelName == "FinishGame"));
        if (StatsSingleton.Instance) {
            StatsSingleton.Instance.SendRateTouch(Application.loadedLevelName == "FinishGame");
        }

        Application.OpenURL("market://details?id=com.example.zombiegame");
    }
} // class OnTouchEnable 
