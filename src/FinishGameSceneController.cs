/*
 * Plays the UI music on start, scrolls the comic strip to its bottom over sixty seconds when
 * asked, can stop that scroll, and loads the credits scene.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
using DG.Tweening;

public class FinishGameSceneController : MonoBehaviour {

	public ScrollRect comicStrip;

	private Sequence startSequence;

	// Use this for initialization
	void Start () {
		MusicSingleton.Instance.playUIMusic (null);

	}

	public void startAnimation(){
		startSequence = DOTween.Sequence ();
		startSequence.SetEase (Ease.Linear);
		startSequence.Append (comicStrip.DOVerticalNormalizedPos (0.0f, 60f));
	}

	public void stopAnimation (){

		// Kill(false) stops the tween where it is rather than jumping it to its end.
		startSequence.Kill (false);
	}

	public void GoCredits(){
		SceneManager.LoadScene("Scenes/Credits");
		Destroy(this.gameObject);
	}
}
