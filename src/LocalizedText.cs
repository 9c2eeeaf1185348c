/*
 * At Start, sets the sibling Text to the localized string for key, adding a LocalizationManager
 * here if none exists, and leaves the text unchanged for unknown keys.
 */
using UnityEngine;
using UnityEngine.UI;


public class LocalizedText : MonoBehaviour
{
    public string key;

    // Use this for initialization
    void Start ()
	{
        updateText();
	}

    public void updateText()
    {
		Text text = GetComponent<Text> ();


        if (!LocalizationManager.instance)
        {
            gameObject.AddComponent(typeof(LocalizationManager));
        }

        string localizedStr = LocalizationManager.instance.GetLocalizedValue(key);

        if (localizedStr != null)
        {
            text.text = localizedStr;
        }

    }
}
