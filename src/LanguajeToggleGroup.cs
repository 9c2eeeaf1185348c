using UnityEngine;
using UnityEngine.UI;

public class LanguajeToggleGroup : MonoBehaviour {

	public void Start(){
		foreach (Transform child in gameObject.transform){
			Toggle toggle = child.gameObject.GetComponent<Toggle>();
			//Add listener for when the state of the Toggle changes, to take action
			toggle.onValueChanged.AddListener(delegate (bool isSelected) {
                // Disabling the selected toggle stops it from being switched off by a second
                // click.
                toggle.enabled = !isSelected;
                Debug.Log("TOGGLE LAUNCH: " + toggle + " in " + isSelected);
			});
		}
	}

} // class
