/*
 * The first time a collider tagged ZombieArmy enters this trigger, awards pointsForWin and opens
 * the win dialog; isWin blocks any repeat.
 */
using UnityEngine;

public class WinGameChecker : MonoBehaviour {

	public int pointsForWin;
	private bool isWin;

	void OnTriggerEnter (Collider other) {
		if (other.tag == "ZombieArmy" && !isWin) {
			isWin = true;
			Debug.Log ("GAME OVER: YOU WIN!!!");
			GamePlayController.addPuntuation(pointsForWin, other.transform.position);
			GamePlayController.LaunchYouWinDialog (true);
		}
	}

}
