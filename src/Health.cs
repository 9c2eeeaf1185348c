/*
 * Hit points that doDamage lowers; at zero or below the holder counts as dead.
 */
using UnityEngine;

public class Health : MonoBehaviour {

    public int hitPoints = 10;
    public bool canBeInfected = true;

    public void doDamage(int damage) {
        hitPoints -= damage;
    }

    public bool isDead() {
        return hitPoints <= 0;
    }

} // class Health
