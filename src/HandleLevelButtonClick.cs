/*
 * Loads the level named by the clicked button, after a star gate and a lives check. Names such as
 * World1_Level3 split on the underscore into a scene folder and file, giving Scenes/World1/Level3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class HandleLevelButtonClick : MonoBehaviour {

    public void OnClickLevelButton() {
        string levelToLoad = EventSystem.current.currentSelectedGameObject.name;
        Debug.Log("Level Button clicked: " + EventSystem.current.currentSelectedGameObject.name);
        string [] s = levelToLoad.Split('_');

        // if last level
        if (s[1].EndsWith("15")) {
            // For a level ending in 15, sums the stars saved under Level1-0Stars through
            // Level1-14Stars; with fewer than 40 it shows a talk panel instead of loading.
            int totalStars = 0;
            int levelW = 1;
            for (int levelL = 0; levelL < 15; levelL++) {
                totalStars += PlayerPrefs.GetInt("Level" + levelW + "-" + levelL + "Stars", 0);
            }

            Debug.Log("STAR COUNTER: " + totalStars);
            if (totalStars < 40) {
                Debug.Log("NOT ALLOWED TO GO NEXT LEVEL!");
                GameObject rootCanvas = GameObject.FindGameObjectWithTag("RootCanvas");
                Instantiate(Resources.Load("gui/PanelTalk", typeof(GameObject)), rootCanvas.transform.position, rootCanvas.transform.rotation, rootCanvas.transform);
                return;
            }

        }

        if (HUDController.haveLifes()) {
            Time.timeScale = 1;
            SceneManager.LoadScene("Scenes/" + s[0] + "/" + s[1]);
        }
    }

} // class 
