/*
 * Loads a JSON string table from Resources into a dictionary held by one persistent instance. The
 * table is chosen by a language code read from PlayerPrefs. Awake keeps the first instance and
 * loads its table, and destroys the GameObjects of later duplicates. Callers then look up keys
 * through GetLocalizedValue, which returns null for unknown keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LocalizationData{
	public LocalizationItem[] items;
}
[System.Serializable]
public class LocalizationItem{
	public string key;
	public string value;
}
public class LocalizationManager : MonoBehaviour {

	public static string ZombieLangPref = "en";
	public static string defaultLang = "en";

	//========================
	public static LocalizationManager instance;
	private  Dictionary<string,string> localizedText;
	private bool isReady = false;
	private string missingTextString = "Localized text not found";

	//=======================
	void Awake() {

		if (instance == null)
		{
			instance = this;

			if (!isReady){
				LoadLocalizedDictionaries ();
			}



		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}	
		DontDestroyOnLoad (gameObject);


	}

	//========================
	public void LoadLocalizedDictionaries() {

		// In case not defined, load "en"
		string ZombieLang = PlayerPrefs.GetString (ZombieLangPref, defaultLang);

		LoadLocalizedDictionaries (ZombieLang);
	
	}

	//========================
	public void LoadLocalizedDictionaries(string key) {
		
		// For example, key "en" loads the TextAsset Resources/Strings/localizedText_en, whose JSON
		// must match LocalizationData.
		string language = "Strings/localizedText_" + key;

		TextAsset targetFile = Resources.Load (language) as TextAsset;

		string dataAsJson = targetFile.text;

		// The dictionary is rebuilt on every call, so switching languages drops the previous
		// table, while isReady stays true from any earlier successful load.
		localizedText = new Dictionary<string, string> ();

		if (dataAsJson.Length > 0) {
			LocalizationData loadedData = JsonUtility.FromJson<LocalizationData> (dataAsJson);

			for (int i = 0; i < loadedData.items.Length; i++) {
				// Dictionary.Add throws when two items share a key, so keys in a strings file must
				// be unique.
				localizedText.Add (loadedData.items [i].key, loadedData.items [i].value);
			}

			Debug.Log ("Data loaded, dictionary (" + key +") contains: " + localizedText.Count + " entries");

			isReady = true;

		} else {
			Debug.LogError ("STRINGS FILE VOID! " + language);

		}
	}
		
	//========================
	public string GetLocalizedValue(string key) {
		string result = null;

		if (localizedText.ContainsKey (key))
			result = localizedText [key];

		return result;

	}

	//========================
	public bool GetIsReady(){
		return isReady;
	}
}
