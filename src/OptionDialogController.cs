/*
 * A pause dialog with a pop-in animation, whose buttons quit to level select, restart the level or
 * close the dialog. Quitting and restarting each cost a life through HUDController.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;


public class OptionDialogController : MonoBehaviour {


    // Use this for initialization
    private void Start() {
        Sequence optionSequence = DOTween.Sequence();

        // Create grow effect
        optionSequence.Append(transform.DOPunchScale(new Vector3(
            transform.localScale.x - 0.8f,
            transform.localScale.y - 0.8f,
            transform.localScale.z - 0.8f), 0.5f, 4, 0.1f));

        // Time is stopped only once the punch ends, because the tween runs on scaled time and
        // would freeze if time were stopped first.
        optionSequence.OnComplete(finishAnimation);
    }

    public void okButtonPressed() {
        Debug.Log("OK BUTTON");
        HUDController.removeLife();
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("Scenes/SelectLevel");
    }

    public void restartButtonPressed() {
        int totalLifes = PlayerPrefs.GetInt("PlayerLifes", HUDController.maxLifes);
        Debug.Log("RESTART BUTTON: you have " + totalLifes + " lifes");

        // Requires a life left after paying, so with 1 life outside the tutorial the restart is
        // refused and the out-of-lives alert appears.
        if (HUDController.haveLifes(1)) {
            HUDController.removeLife();
            Time.timeScale = 1.0f;
            SceneManager.LoadScene(Application.loadedLevelName);
        }
    }

    public void cancelButtonPressed() {
        Debug.Log("CANCEL BUTTON");
        Destroy(this.gameObject);
        Time.timeScale = 1.0f;
    }

    private void finishAnimation() {
        Time.timeScale = 0;
    }

} // class OptionDialogController 
