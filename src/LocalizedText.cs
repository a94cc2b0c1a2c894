/*
 * On Start, sets the attached Text, or failing that the UILabel, to the manager's value for key;
 * an empty or null key leaves the text as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {

	public string key;
	// Use this for initialization
	public void Start ()
	{
		if(key == string.Empty || key == null)
		{
			return;
		}

		if(GetComponent<Text>())
		{
			Text _text = GetComponent<Text>();
			
			_text.text = LocalizationManager.instance.GetLocalizedValue(key);
		}
		else if(GetComponent<UILabel>())   // NGUI ENGINE
        {
            GetComponent<UILabel>().text = LocalizationManager.instance.GetLocalizedValue(key);
        }
	}//
}//CLASS END
