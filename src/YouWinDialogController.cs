/*
 * Drives the end-of-level dialog. setPuntuation adds money and brains to PlayerPrefs, then either
 * marks the level done and keeps its best star count or takes a life. startAnimation then chains
 * tweens: the panel grows, the title and scores scramble in, and on a win each star pops while the
 * score clears its threshold. The button handlers rely on the isWin and puntuation values set
 * earlier.
 */
using DG.Tweening;
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class YouWinDialogController : MonoBehaviour
{
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;

	public Button nextButton;

	public Text brainPuntuationText;
	public Text moneyPuntuationText;
	public Text titleText;

	int money;
	int puntuation;

	/// <summary>
	/// Stars follow the score: more than 1999 earns two, more than 3999 earns three, anything else
	/// one.
	/// </summary>
	int star2puntuation = 1999;
	int star3puntuation = 3999;

	bool isWin = true;

	AudioSource sound;
	public AudioClip starSound;

	public void setPuntuation(int pMoney, int pPuntuation, bool pIsWin) {
		money = pMoney;
		puntuation = pPuntuation;
		isWin = pIsWin;

		money = 100;

		// Update global Money and Puntuation
		PlayerPrefs.SetInt("PlayerMoney", PlayerPrefs.GetInt("PlayerMoney", 0) + money);
		PlayerPrefs.SetInt("PlayerBrains", PlayerPrefs.GetInt("PlayerBrains", 0) + puntuation);


		if (isWin) {

			string levelKey = "Level" + GamePlayController.worldName +"-"+ GamePlayController.level;

			PlayerPrefs.SetInt(levelKey, 1);

			// The stored count only rises, except that 3 is always written above 3999; e.g. a
			// score of 2500 with 3 saved leaves 3, and with 1 saved writes 2.
			int lastStars = PlayerPrefs.GetInt (levelKey + "Stars", 0);

			// Assign stars...
			if (puntuation > star3puntuation) {
				PlayerPrefs.SetInt(levelKey + "Stars", 3);
			} else if ((puntuation > star2puntuation) && (lastStars < 2)) {
				PlayerPrefs.SetInt(levelKey + "Stars", 2);
			} else if ((puntuation <= star2puntuation) && (lastStars < 1)) {
				PlayerPrefs.SetInt(levelKey + "Stars", 1);
			}

			nextButton.interactable = true;
		} else {
			// A failed level costs its life here, so replayLevel only removes another one after a
			// win.
			HUDController.removeLife ();
		}
	}

	public void startAnimation() {

		sound = GetComponent<AudioSource> ();
		sound.Play ();

		// Init with no scale
		Transform myTransform = transform;
		// The tweens capture the current scale as their target before localScale is zeroed, so the
		// panel grows from nothing to its authored size over 1.5 seconds.
		Sequence seq = DOTween.Sequence();
		seq.Append( myTransform.DOScaleX (myTransform.localScale.x , 1.5f ));
		seq.Join( myTransform.DOScaleY (myTransform.localScale.y , 1.5f ));

		myTransform.localScale = new Vector3 (0, 0, 1);

		seq.OnComplete(pointsAnimation);
	}

	// Show money and puntuation...
	void pointsAnimation() {

		// Set Title
		string titleString = "LEVEL COMPLETED";

		if (!isWin) {
			titleString = "LEVEL FAILED";
		}

		titleText.DOText(titleString, 2.0f ,false, ScrambleMode.All);

		Sequence seq = DOTween.Sequence();
		seq.Append(moneyPuntuationText.DOText (money + "", 2.0f ,false, ScrambleMode.Numerals));
		seq.Append(brainPuntuationText.DOText (puntuation + "", 2.0f ,false, ScrambleMode.Numerals));

		// Stars play only on a win, and each star chains to the next using the same thresholds as
		// when saving; e.g. a score of 3000 shows two stars.
		if (isWin) {
			seq.OnComplete (star1Animation);
		}
	}

	void star1Animation() {

		sound.clip = starSound;
		sound.PlayDelayed (0.3f);

		Transform myTransform = star1.transform;

		star1.SetActive (true);
		Sequence seq = DOTween.Sequence();
		seq.Append( myTransform.DOPunchScale ( new Vector3 (myTransform.localScale.x, myTransform.localScale.y, myTransform.localScale.z), 0.7f , 2 , 1.0f  ));

		if (puntuation > star2puntuation) {
			seq.OnComplete(star2Animation);
		}
	}

	void star2Animation() {

		sound.clip = starSound;
		sound.PlayDelayed (0.3f);

		Transform myTransform = star2.transform;

		star2.SetActive (true);
		Sequence seq = DOTween.Sequence();
		seq.Append( myTransform.DOPunchScale ( new Vector3 (myTransform.localScale.x, myTransform.localScale.y, myTransform.localScale.z), 0.7f , 2 , 1.0f  ));

		if (puntuation > star3puntuation) {
			seq.OnComplete(star3Animation);
		}
	}

	void star3Animation() {

		sound.clip = starSound;
		sound.PlayDelayed (0.3f);

		Transform myTransform = star3.transform;

		star3.SetActive (true);
		myTransform.DOPunchScale ( new Vector3 (myTransform.localScale.x, myTransform.localScale.y, myTransform.localScale.z), 0.7f , 2 , 1.0f  );
	}


	public void replayLevel() {
		// After a win, replay checks haveLifes(1) and then removes a life; after a loss it checks
		// haveLifes(0) and removes nothing.
		int substractLifes = isWin ? 1 : 0;

		if (HUDController.haveLifes(substractLifes)) {
			if (isWin) {
				HUDController.removeLife ();
			}
			Debug.Log("REPLAY SCENE: " + Application.loadedLevelName);
			SceneManager.LoadScene(Application.loadedLevelName);
		}
	}

	public void backHome() {
		Debug.Log ("HOME SCENE");

		SceneManager.LoadScene("Scenes/SelectLevel");
	}

	public void nextLevel() {

		if (!isWin) {
			return;
		}

		// World 1, level 15.
		if(GamePlayController.level == 15) {
			SceneManager.LoadScene("FinishGame");
			return;
		}

		// World 1, level 14. If less than 40 estrellas, cannot pass...
		if (GamePlayController.level == 14) {
			// Sums the stars stored under Level1-0 through Level1-14, whatever the current world
			// name is. A total below 40 opens the PanelTalk prefab under RootCanvas and stays on
			// this dialog.
			int countStars = 0;
			int countWorld = 1;

			for (int i = 0; i < 15; i++) {
				countStars += PlayerPrefs.GetInt ("Level" + countWorld + "-" + i + "Stars", 0);

			}

			Debug.Log ("STAR COUNTER: " + countStars);

			if (countStars < 40) {
				Debug.Log ("NOT ALLOWED TO GO NEXT LEVEL!");

				GameObject canvas = GameObject.FindGameObjectWithTag ("RootCanvas");
				Instantiate (Resources.Load ("gui/PanelTalk", typeof(GameObject)) , canvas.transform.position , canvas.transform.rotation , canvas.transform );
				return;
			} 
		} else if (!HUDController.haveLifes (0)) {
			return;
		}

		GamePlayController.level = GamePlayController.level + 1;

		// For example, worldName 1 at level 4 becomes level 5 and loads Scenes/World1/Level5.
		string leveltoload = "World" + GamePlayController.worldName + "/Level" + GamePlayController.level;
		Debug.Log("NEXT SCENE: " + leveltoload);

		SceneManager.LoadScene("Scenes/" + leveltoload);


	}

	public void sharePuntuation() {
		// Stats reporting is skipped when no StatsSingleton instance exists.
		if (StatsSingleton.Instance) {
			StatsSingleton.Instance.SendShareTouch ();
		}

		// ShareButtonScript turns the share button off while today's date is stored.
		PlayerPrefs.SetString ("lastShareDate", System.DateTime.Now.ToString ("yyyy-MM-dd"));

		// Opens the phone's share sheet with an ACTION_SEND text intent from Unity's activity.
		AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent");
		intent.Call<AndroidJavaObject> ("setAction", "android.intent.action.SEND");
		intent.Call<AndroidJavaObject> ("setType", "text/plain");
		intent.Call<AndroidJavaObject> ("putExtra", "android.intent.extra.TEXT",
			"I scored " + puntuation + " brains in level " + GamePlayController.worldName + "-" + GamePlayController.level + "!");

		// These JNI calls only resolve when running on Android.
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intent);
	}

}
