/*
 * Builds the level-select grid for one world, with Start laying out debugLevelsCreated buttons row
 * by row. instantiateNewLevel places each button and picks the tutorial or normal prefab. It locks
 * the button until the previous level has a saved entry and lights its stars. It also names the
 * button so that HandleLevelButtonClick can derive the scene from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WorldLevelDialogScript : MonoBehaviour {

    public GameObject content;
    public GameObject levelPrefab;
    public GameObject tutorialLevelPrefab;
    public GameObject nextWorldButton;
    public GameObject prevWorldButton;

    public string world = "1";
    public int columns = 5;
    public int tutorialLevels = 6;

    public int debugLevelsCreated = 15;

    private Vector2 contentBounds;
    private Vector2 levelBounds;

    // Use this for initialization
    private void Start() {
        contentBounds = content.GetComponent<RectTransform>().sizeDelta;
        Debug.Log("Content bounds: " + contentBounds);

        int posx = 0, posy = 0;
        // posx wraps to a new row after the number of columns; with 5 columns, button 6 lands at
        // (0, 1).
        for (int i = 1; i <= debugLevelsCreated; i++) {
            // Check if it is the end of a row, then increase pos y and continue
            if (posx >= columns) {
                posy++;
                posx = 0;
            }

            Debug.Log("Create level " + i + " at position (" + posx + ", " + posy + ")");

            instantiateNewLevel(posx, posy);
            posx++;
        }

        if (MusicSingleton.Instance) {
            MusicSingleton.Instance.playUIMusic();
        }
    }

    private GameObject instantiateNewLevel(int pPosx, int pPosy) {
        GameObject prefabToInst = levelPrefab;

        // A zero-based grid index, so the first tutorialLevels buttons use the tutorial prefab.
        if ((pPosy * columns + pPosx) < tutorialLevels) {
            prefabToInst = tutorialLevelPrefab;
        }

        GameObject levelButton =
            Instantiate(prefabToInst, content.transform.position, content.transform.rotation, content.transform);

        // The size is read from the first button and reused for all the others.
        if (levelBounds == Vector2.zero) {
            levelBounds = levelButton.GetComponent<RectTransform>().sizeDelta;
            Debug.Log("Level bounds: " + levelBounds);
        }

        Vector3 pos = levelButton.transform.position;
        // Centres each button in its column. With content 500 wide, 5 columns and buttons 80 wide,
        // a cell is 100 and x = posx*100 + 40 + 10, so column 2 sits at 250.
        pos.x = pPosx * (contentBounds.x / columns) + levelBounds.x / 2 + ((contentBounds.x / columns) - levelBounds.x) / 2;
        // Rows run downward with a 5-unit gap above each; with a height of 80, row 1 sits at -(5 +
        // 85 + 40) = -130.
        pos.y = -(5 + pPosy * (levelBounds.y + 5) + levelBounds.y / 2);

        Debug.Log("Intantiated and moved Level to position: " + pos);
        levelButton.transform.localPosition = pos;

        int levelRealIndex = 1 + pPosx + pPosy * columns;

        // if level not found and it isn't the first
        if (levelRealIndex > 1 && !Debug.isDebugBuild && PlayerPrefs.GetInt("Level" + world + "-" + (levelRealIndex - 1), -1) == -1) {
            levelButton.GetComponent<Button>().interactable = false;
        }

        // get level
        int stars = PlayerPrefs.GetInt("Level" + world + "-" + levelRealIndex + "Stars", 0);

        if (stars > 0) {
            levelButton.transform.Find("LevelStar1").gameObject.SetActive(true);
        }

        if (stars > 1) {
            levelButton.transform.Find("LevelStar2").gameObject.SetActive(true);
        }

        if (stars > 2) {
            levelButton.transform.Find("LevelStar3").gameObject.SetActive(true);
        }

        // set text level
        levelButton.transform.Find("Text").gameObject.GetComponentInChildren<Text>().text = "" + levelRealIndex;

        // set name
        levelButton.name = "World" + world + "_Level" + levelRealIndex;

        return levelButton;
    }

    public void LoadMainScreen () {
        SceneManager.LoadScene("Scenes/Main");
        Destroy(this.gameObject);
    }

} // class WorldLevelDialogScript 
