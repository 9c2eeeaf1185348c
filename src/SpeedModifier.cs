using UnityEngine;

/// <summary>
/// A speed zone: a zombie inside it walks with this change added to its speed.
/// </summary>
public class SpeedModifier : MonoBehaviour {

    public float speedChange = 4f;

    public float getSpeedModifier() {
        return speedChange;
    }

} // class SpeedModifier
