/*
 * Exposes a damage value set in the inspector, 5 by default.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {

	public int power = 5;

	public int getPowerDamage(){
		return power;
	}
}
