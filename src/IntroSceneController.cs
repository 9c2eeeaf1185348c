/*
 * Plays the intro comic by scrolling its strip, and offers buttons to go to level select or the
 * main scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroSceneController : MonoBehaviour {

    public ScrollRect comicStrip;

    private Sequence startSequence;
    public int scrollVelocity = 15;

    void Start() {
        MusicSingleton.Instance.playUIMusic();
        startAnimation();

    }

    public void startAnimation() {
        startSequence = DOTween.Sequence();
        startSequence.SetEase(Ease.Linear);

        // Tweens linearly to the bottom of the strip; scrollVelocity is the duration in seconds,
        // so a larger value scrolls more slowly.
        startSequence.Append(comicStrip.DOVerticalNormalizedPos(0, scrollVelocity, false));
    }

    public void stopAnimation() {
        startSequence.Kill(false);
    }

    public void StartGame() {
        SceneManager.LoadScene("Scenes/SelectLevel");
        Destroy(gameObject);
    }

    public void GoMain() {
        SceneManager.LoadScene("Scenes/Main");
        Destroy(gameObject);
    }

} // class IntroSceneController 
