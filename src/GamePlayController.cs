/*
 * Runs one level. Start records the attempt under a world-level key and gathers the tagged
 * zombies. Each touch on a press frame drops a waypoint for every living zombie, and static
 * methods called from elsewhere add points and recruits and end the level. All static entry points
 * go through the instance set in Awake, so they need a controller that has awoken.
 * LaunchYouWinDialog acts only once: it stops the timer and input, updates the saved win counts
 * and shows the result dialog with the score.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level scene's controller: sends the army where the board is touched, keeps the score and
/// ends the level once with the result dialog.
/// </summary>
public class GamePlayController : MonoBehaviour {

    /// <summary>
    /// Saved keys are these prefixes followed by world-level, so the retries for world 1 level 2
    /// live under "LevelRetries1-2".
    /// </summary>
    public const string LEVEL_RETRY_PREFIX = "LevelRetries";
    public const string LEVEL_WINS_PREFIX = "LevelWins";
    public const string LEVEL_FIRSTWIN_PREFIX = "LevelFirstWinRetry";

    // The level being played.
    public static int worldName = 1;
    public static int level = 1;

    // Set by the level scene.
    public int sceneWorld = 1;
    public int sceneLevel = 1;
    public TimerController timer;
    public YouWinDialogController youWinDialog;

    /// <summary>
    /// Set in Awake; the static methods dereference it and throw NullReferenceException while it is
    /// null.
    /// </summary>
    private static GamePlayController instance;
    private List<GameObject> army = new List<GameObject>();
    private bool enableGamePlay = true;
    private bool isFinished;
    private int puntuation;
    private int movements;

    public static GamePlayController getInstance() {
        return instance;
    }

    void Awake() {
        instance = this;
    }

    void Start() {
        worldName = sceneWorld;
        level = sceneLevel;

        string levelKey = worldName + "-" + level;
        // Counts each start of the level as an attempt: the first play stores 1 and the third
        // stores 3.
        PlayerPrefs.SetInt(LEVEL_RETRY_PREFIX + levelKey, PlayerPrefs.GetInt(LEVEL_RETRY_PREFIX + levelKey, 0) + 1);

        if (StatsSingleton.Instance) {
            StatsSingleton.Instance.SendStartLevelStats(worldName, level);
        }

        army.AddRange(GameObject.FindGameObjectsWithTag("ZombieArmy"));
    }

    void Update() {
        if (!enableGamePlay || !Input.GetMouseButtonDown(0)) {
            return;
        }

        // The ground point under the touch becomes a waypoint for each living zombie.
        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        point.y = 0;

        foreach (GameObject zombie in army) {
            if (isAlive(zombie)) {
                GameObject waypoint = new GameObject("Waypoint");
                waypoint.transform.position = point;
                zombie.GetComponent<ZombieUnit>().addPointToPath(waypoint);
            }
        }

        movements++;
        Debug.Log("Army sent to " + point);
    }

    public void setEnableGamePlay(bool enable) {
        enableGamePlay = enable;
    }

    /// <summary>
    /// Zombies destroyed since joining compare equal to null through Unity's overloaded ==, so they
    /// count as dead.
    /// </summary>
    private static bool isAlive(GameObject zombie) {
        return zombie != null && !zombie.GetComponent<Health>().isDead();
    }

    public static void addPuntuation(int points, Vector3 position) {
        instance.puntuation += points;
        Debug.Log("Points: " + points + " at " + position + ", score " + instance.puntuation);
    }

    public static void addNewZombie(GameObject zombie) {
        instance.army.Add(zombie);
    }

    public static void check4GameOver() {
        // An empty army counts as lost too, since Exists finds nothing.
        if (!instance.army.Exists(isAlive)) {
            Debug.Log("GAME OVER: YOU LOSE");
            LaunchYouWinDialog(false);
        }
    }

    public static void LaunchYouWinDialog(bool isWin) {
        GamePlayController controller = instance;

        // The level ends once; later calls change nothing.
        if (controller.isFinished) {
            return;
        }
        controller.isFinished = true;
        controller.timer.CancelTimer();
        controller.setEnableGamePlay(false);

        string levelKey = worldName + "-" + level;
        if (isWin) {
            int wins = PlayerPrefs.GetInt(LEVEL_WINS_PREFIX + levelKey, 0);
            PlayerPrefs.SetInt(LEVEL_WINS_PREFIX + levelKey, wins + 1);
            // Only the first win stores the attempt count. Won on the third attempt,
            // LevelFirstWinRetry1-2 holds 3, and later wins leave it unchanged.
            if (wins == 0) {
                PlayerPrefs.SetInt(LEVEL_FIRSTWIN_PREFIX + levelKey, PlayerPrefs.GetInt(LEVEL_RETRY_PREFIX + levelKey, 0));
            }
        }

        if (StatsSingleton.Instance) {
            StatsSingleton.Instance.SendFinishLevelStats(worldName, level, controller.timer.timeRemaining, isWin, controller.movements);
        }

        controller.youWinDialog.gameObject.SetActive(true);
        controller.youWinDialog.setPuntuation(0, controller.puntuation, isWin);
        controller.youWinDialog.startAnimation();
    }

} // class GamePlayController
