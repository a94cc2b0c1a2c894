/*
 * Shows a settings panel of five toggles and saves them as 0/1 flags in PlayerPrefs. Start
 * registers the first instance as the shared `instance` and hides the panel. EnableScreen shows or
 * hides it and sets each toggle from its stored key, where a missing key reads as off.
 * SaveBtnClick hides the panel, writes every toggle back under the same key names and reloads
 * scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ABTestScreen : MonoBehaviour
{
    public static ABTestScreen instance;

    public Toggle HomeBtnToggle;
    public Toggle AsMainMenuToggle;
    public Toggle CloudAnimToggle;
    public Toggle FirstWorldToggle;
    public Toggle NewSkinsToggle;
    // Use this for initialization
    void Start()
    {
        if(instance == null)
        {
            instance = this;
        }
        // The panel starts hidden and only appears through EnableScreen.
        gameObject.SetActive(false);
    }
    public void EnableScreen(bool _isEnable)
    {
        gameObject.SetActive(_isEnable);

        // The key strings here must match the ones in SaveBtnClick exactly, or a saved value is
        // never read back.
        NewSkinsToggle.isOn = PlayerPrefs.GetInt("NewSkinsToggle", 0) == 1;
        HomeBtnToggle.isOn = PlayerPrefs.GetInt("HomeBtnToggle", 0) == 1;
        AsMainMenuToggle.isOn = PlayerPrefs.GetInt("AsMainMenuToggle", 0) == 1;
        CloudAnimToggle.isOn = PlayerPrefs.GetInt("CloudAnimToggle", 0) == 1;
        FirstWorldToggle.isOn = PlayerPrefs.GetInt("FirstWorldToggle", 0) == 1;
    }
    public void SaveBtnClick()
    {
        gameObject.SetActive(false);

        int tempInt = HomeBtnToggle.isOn ? 1 : 0;
        PlayerPrefs.SetInt("HomeBtnToggle", tempInt);

        tempInt = AsMainMenuToggle.isOn ? 1 : 0;
        PlayerPrefs.SetInt("AsMainMenuToggle", tempInt);

        tempInt = CloudAnimToggle.isOn ? 1 : 0;
        PlayerPrefs.SetInt("CloudAnimToggle", tempInt);

        tempInt = FirstWorldToggle.isOn ? 1 : 0;
        PlayerPrefs.SetInt("FirstWorldToggle", tempInt);
        
        tempInt = NewSkinsToggle.isOn ? 1 : 0;
        PlayerPrefs.SetInt("NewSkinsToggle", tempInt);

        // The scene reloads after all five keys are written, so the reloaded scene starts with the
        // saved values already stored.
        SceneManager.LoadScene(0);
    }
}
