/*
 * Builds a key-to-string table from a JSON TextAsset under Resources/Localization and answers
 * lookups from it, returning a fixed fallback string for unknown keys. The first instance to run
 * Awake becomes the static instance. LoadLocalizedText must run before GetLocalizedValue, because
 * the dictionary stays null until the first load.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : MonoBehaviour {

	public static LocalizationManager instance;

	// Use this for initialization
	void Awake ()
	{
		if(instance == null)
		{
			instance = this;
		}
	}//

	Dictionary<string, string> localizedText;

	bool isReady = false;

	public void LoadLocalizedText(string fileName)
	{
		localizedText = new Dictionary<string, string>();

        TextAsset jsonAsset = Resources.Load("Localization/" + fileName) as TextAsset;
        string dataAsJson = jsonAsset.text;

		LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);

		for (int i = 0; i < loadedData.items.Length; ++i)
		{
			// Dictionary.Add throws on a repeated key, so each key may appear only once per file.
			localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
		}

		Debug.Log("Data loaded, dictionary contains: " + localizedText.Count + " entries");

		isReady = true;
	}//






	string missingTextString = "Localized text not found";

	public string GetLocalizedValue(string key)
	{
		string result = missingTextString;
		if(localizedText.ContainsKey(key))
		{
			result = localizedText[key];
		}

		return result;
	}//

	public bool GetIsReady()
	{
		return isReady;
	}//

}//CLASS END
