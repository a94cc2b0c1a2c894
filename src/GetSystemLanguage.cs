/*
 * Picks a localization file from the device's system language when the component starts and asks
 * the shared LocalizationManager.instance to load it. Ten languages map to their own resource, and
 * every other language falls back to English. Because it calls through the static instance, which
 * LocalizationManager sets in Awake, a manager must already be in the scene and awake before this
 * Start runs.
 */
using UnityEngine;

public class GetSystemLanguage : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        GetLanguage();
    }//
	
	void GetLanguage()
    {
        // This is called only from Start, so the language is read and its text loaded once for
        // this component's lifetime.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:            // 1
            LocalizationManager.instance.LoadLocalizedText("Localization_English");
            break;

            case SystemLanguage.ChineseSimplified:  // 2
            LocalizationManager.instance.LoadLocalizedText("Localization_ChineseSimplified");
            break;

            case SystemLanguage.French:             // 3
            LocalizationManager.instance.LoadLocalizedText("Localization_French");
            break;

            case SystemLanguage.Portuguese:         // 4
            LocalizationManager.instance.LoadLocalizedText("Localization_Portuguese");
            break;

            case SystemLanguage.Russian:            // 5
            LocalizationManager.instance.LoadLocalizedText("Localization_Russian");
            break;

            case SystemLanguage.Spanish:            // 6
            LocalizationManager.instance.LoadLocalizedText("Localization_Spanish");
            break;

            case SystemLanguage.ChineseTraditional: // 7
            LocalizationManager.instance.LoadLocalizedText("Localization_ChineseTraditional");
            break;

            case SystemLanguage.Japanese:           // 8
            LocalizationManager.instance.LoadLocalizedText("Localization_Japanese");
            break;

            case SystemLanguage.German:             // 9
            LocalizationManager.instance.LoadLocalizedText("Localization_German");
            break;

            case SystemLanguage.Italian:            // 10
            LocalizationManager.instance.LoadLocalizedText("Localization_Italian");
            break;

            // Any unlisted value, including SystemLanguage.Unknown, loads the English file, so a
            // file is requested for every possible language.
            default:
            LocalizationManager.instance.LoadLocalizedText("Localization_English");
            break;
            
        }
    }//
}//CLASS END
