/*
 * Drives the main menu: on scene start it records first-open and last-play dates in PlayerPrefs,
 * updates a play-days streak, and shows or hides button sets according to GameManager's layout
 * flags (v110 button positions, v114 new main menu UI). EnableObj is the central toggle that the
 * menu's own handlers call before handing control to other screens (game start, skins, cart, map),
 * and that callers outside it call to bring the menu back. Settings, sound and haptic state live
 * in PlayerPrefs, and the cross icons are refreshed from them. Purchases and ads are requested
 * through VoodooSauce, and the purchase results are handled in MyPurchaseDelegate.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;


/// <summary>
/// this script is attached on Menu Object and handle the menu functionality
/// </summary>
public class Menu : MonoBehaviour
{

    public static Menu instance;
    public Image VolumeCross;
    public Image HapticCross;
    public Image VolumeCrossAB;
    public Image HapticCrossAB;
    public GameObject SettingsPanel;
    public GameObject SettingsPanelAB;
    public Button GDPRBtnObj;
    public Button LeaderboardBtnObj;
    public Button RemoveAdsBtnObj;
    public Button SkinsBtnObj;
    public Button SkinsBtnObjAB;
    public Button CartBtnObj;
    public Button LeaderboardBtnObjAB;
    public Button GDPRBtnObjAB;
    public GameObject BuyPopupObj;
    public GameObject PlayBtnObj;
    public GameObject CanvasObj;
    public GameObject HeartBtnObj;
    public GameObject ExclimationObj;
    public GameObject SpecialPackObj;
    public GameObject SpecialPackBtnObj;
    public Button ABTestBtn;
    public Button MapBtn;

    public GameObject OldUIPlayBtnObj;
    public GameObject OldUISettingsBtnObj;
    public GameObject OldUISkinBtnObj;
    public GameObject OldUIShopBtnObj;

    public GameObject NewUIPlayBtnObj;
    public GameObject NewUISettingsBtnObj;
    public GameObject NewUISkinBtnObj;
    public GameObject NewUIShopBtnObj;

    public GameObject NewUISettingsPanel;
    public GameObject NewUISettingsPanelAB;
    public GameObject WhiteGradientObj;

    /// <summary>
    /// Counts menu enables since this instance was created. It is not saved, so it starts again at
    /// zero on each scene load.
    /// </summary>
    int SpecialPackCount;

    /// <summary>
    /// Reads a date saved in the round-trip form, which every device language and region reads
    /// alike. A date saved earlier in the device's own format is read in that format; one that
    /// neither reads counts as long ago.
    /// </summary>
    static DateTime ReadDate(string key)
    {
        // A missing key falls back to the current time in the same round-trip form, so a first
        // read of an unsaved date yields "now".
        string saved = PlayerPrefs.GetString(key, DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
        DateTime date;
        if (!DateTime.TryParseExact(saved, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
            DateTime.TryParse(saved, out date);
        return date;
    }

    /// <summary>
    /// this function call on the start of the scene
    /// </summary>
    void Start()
    {
        // assigning the instance 
        if (instance == null)
        {
            instance = this;
        }

        // for the first time when game is open
        if (PlayerPrefs.GetInt("FirstTimeGameOpen", 0) == 0)
        {
            PlayerPrefs.SetInt("FirstTimeGameOpen", 1);  // setting flag that game is open
            PlayerPrefs.SetString("FirstDateTime", DateTime.Now.ToString("o", CultureInfo.InvariantCulture)); // setting  time of game open
        }

        // Hours since the first recorded launch. For example, a first open 30 hours ago gives 30 >
        // 24, so the special pack button is hidden; at 10 hours it is shown.
        TimeSpan t = DateTime.Now - ReadDate("FirstDateTime");
        if (t.TotalHours > 24)
            SpecialPackBtnObj.SetActive(false);
        else
            SpecialPackBtnObj.SetActive(true);

        // last play time
        DateTime lastPlayTime = ReadDate("LastDateTime");

        // The streak logic only runs when the last play fell on an earlier calendar day. On the
        // very first launch LastDateTime is unsaved, ReadDate returns now, and nothing changes.
        if (lastPlayTime.Date < DateTime.Now.Date)
        {
            t = DateTime.Now - lastPlayTime;

            // A gap of at most 48 hours counts as consecutive. For example, last play yesterday at
            // 23:00 and now 08:00 the next day is a 9-hour gap, so the streak goes up. The default
            // of 1 makes the first increment yield 2.
            if (t.TotalHours <= 48)
            {
                PlayerPrefs.SetInt("PlayDaysInRow", PlayerPrefs.GetInt("PlayDaysInRow", 1) + 1);
            }
        }
        // Saved after the comparison so the next launch measures against this one.
        PlayerPrefs.SetString("LastDateTime", DateTime.Now.ToString("o", CultureInfo.InvariantCulture));

        // Makes the cross icons match the saved Sound and Haptic values before the user sees the
        // menu.
        SetVolumeBtn();
        SetHapticBtn();

        // The callback shows the GDPR button only when GDPR applies, and touches only the variant
        // that matches the current layout flag.
        VoodooSauce.RequestGdprApplicability((bool is_applicable) =>
        {
            if (is_applicable)
            {
                if (GameManager.instance.isV110_PositionsOfButton)
                    GDPRBtnObjAB.gameObject.SetActive(true);
                else
                    GDPRBtnObj.gameObject.SetActive(true);
            }
            else
            {
                if (GameManager.instance.isV110_PositionsOfButton)
                    GDPRBtnObjAB.gameObject.SetActive(false);
                else
                    GDPRBtnObj.gameObject.SetActive(false);
            }
        });

        // Invoke finds the method by its name string, so renaming EnableBanner would silently stop
        // the banner after the one-second delay.
        Invoke("EnableBanner", 1);

        if (GameManager.instance.isV15_RedoTapStart)
        {
            // Replaces the first EventTrigger entry on the play button with a PointerClick entry,
            // so PlayBtn runs on a full click. The trigger list must hold at least one entry, or
            // RemoveAt throws.
            PlayBtnObj.GetComponent<EventTrigger>().triggers.RemoveAt(0);
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener(delegate (BaseEventData eventData)
            {
                instance.PlayBtn();
            });
            PlayBtnObj.GetComponent<EventTrigger>().triggers.Add(entry);
        }

        // The v110 layout swaps which set of buttons is visible. ExclimationObj is re-pointed to
        // the "ExclamationMark" child of whichever skins button is shown. If that child is absent,
        // Find returns null and reading .gameObject throws.
        if (GameManager.instance.isV110_PositionsOfButton)
        {
            LeaderboardBtnObj.gameObject.SetActive(false);
            RemoveAdsBtnObj.gameObject.SetActive(false);
            SkinsBtnObj.gameObject.SetActive(false);
            HeartBtnObj.SetActive(false);

            SkinsBtnObjAB.gameObject.SetActive(true);
            CartBtnObj.gameObject.SetActive(true);

            ExclimationObj = SkinsBtnObjAB.transform.Find("ExclamationMark").gameObject;
            LeaderboardBtnObjAB.gameObject.SetActive(false);
        }
        else
        {
            LeaderboardBtnObj.gameObject.SetActive(true);
            RemoveAdsBtnObj.gameObject.SetActive(true);
            SkinsBtnObj.gameObject.SetActive(true);
            HeartBtnObj.SetActive(true);

            SkinsBtnObjAB.gameObject.SetActive(false);
            CartBtnObj.gameObject.SetActive(false);

            ExclimationObj = SkinsBtnObj.transform.Find("ExclamationMark").gameObject;
            // The leaderboard button enabled a few lines above ends inactive, so in both layouts
            // no leaderboard button is visible after Start.
            LeaderboardBtnObj.gameObject.SetActive(false);
        }

        // The old and new main-menu button sets are driven by the same flag with opposite values,
        // so exactly one set is active.
        OldUIPlayBtnObj.SetActive(!GameManager.instance.isV114_MainMenuUI);
        OldUIShopBtnObj.SetActive(!GameManager.instance.isV114_MainMenuUI);
        OldUISkinBtnObj.SetActive(!GameManager.instance.isV114_MainMenuUI);
        OldUISettingsBtnObj.SetActive(!GameManager.instance.isV114_MainMenuUI);


        NewUIPlayBtnObj.SetActive(GameManager.instance.isV114_MainMenuUI);
        NewUIShopBtnObj.SetActive(GameManager.instance.isV114_MainMenuUI);
        NewUISkinBtnObj.SetActive(GameManager.instance.isV114_MainMenuUI);
        NewUISettingsBtnObj.SetActive(GameManager.instance.isV114_MainMenuUI);


        WhiteGradientObj.SetActive(GameManager.instance.isV114_MainMenuUI);

        if (GameManager.instance.isV114_MainMenuUI)
        {
            // This must run after the layout branch above, because it overrides that branch's
            // exclamation target with the new-UI skin button's child.
            ExclimationObj = NewUISkinBtnObj.transform.Find("ExclamationMark").gameObject;
        }

        // When remote settings arrive, RemoteSettingsUpdated re-applies the heart button rule, so
        // a remotely enabled lives offer can appear without reopening the menu.
        RemoteSettings.Updated += RemoteSettingsUpdated;

        // When the app's identifier equals this exact value, the AB test button is hidden.
        if (Application.identifier == "com.TorbeRen.FireDots3D")
            ABTestBtn.gameObject.SetActive(false);

        if (GameManager.instance.isV112_MapScreen_HomeBtn || GameManager.instance.isV112_MapScreen_WorldOver_CloundAnimation)
            MapBtn.gameObject.SetActive(true);
        else
            MapBtn.gameObject.SetActive(false);


        // This first enable also counts toward SpecialPackCount, so Start contributes one of the
        // five enables that open the special pack popup.
        EnableObj(true);

    }
    public void EnableBanner()
    {
        VoodooSauce.ShowBanner(MyBannerDisplayedCallback);
    }
    void MyBannerDisplayedCallback(float _bannerHeight)
    {
        print("Banner Displayed");
    }

    /// <summary>
    /// Repeats the heart button rule from EnableObj. It is raised by the RemoteSettings.Updated
    /// event that Start subscribes to.
    /// </summary>
    public void RemoteSettingsUpdated()
    {
        print("remote callback " + GameManager.instance.isV17_IAPLives_Remote);
        if (GameManager.instance.isV17_IAPLives || GameManager.instance.isV17_IAPLives_Remote)
        {
            if (!GameManager.instance.isV110_PositionsOfButton) // v110 : Positions of Map Buttons
            {
                Vector3 heartPos = HeartBtnObj.transform.localPosition;
                heartPos.y = -110f;
                HeartBtnObj.transform.localPosition = heartPos;
                HeartBtnObj.SetActive(true);
            }
        }
        else
            HeartBtnObj.SetActive(false);
    }

    /// <summary>
    /// Shows or hides the whole menu and re-applies the per-flag state on each call. Other screens
    /// call it with true to return here.
    /// </summary>
    public void EnableObj(bool _isEnable)
    {
        gameObject.SetActive(_isEnable);

        // The heart button is moved to y = -110 and shown only in the non-v110 layout. In the v110
        // layout it is left as Start set it, which is inactive.
        if (GameManager.instance.isV17_IAPLives || GameManager.instance.isV17_IAPLives_Remote)
        {
            if (!GameManager.instance.isV110_PositionsOfButton) // v110 : Positions of Map Buttons
            {
                Vector3 heartPos = HeartBtnObj.transform.localPosition;
                heartPos.y = -110f;
                HeartBtnObj.transform.localPosition = heartPos;
                HeartBtnObj.SetActive(true);
            }
        }
        else
            HeartBtnObj.SetActive(false);

        // Re-points the settings panel fields, so SettingsBtn and CloseSettingsBtn work on the
        // new-UI panels once this has run.
        if (GameManager.instance.isV114_MainMenuUI)
        {
            SettingsPanel = NewUISettingsPanel;
            SettingsPanelAB = NewUISettingsPanelAB;
        }


        // special pack 
        if (PlayerPrefs.GetInt("PremiumPackPurchase", 0) == 1) // allready purhcased
        {
            // Once the premium pack has been bought, its button is hidden and the enable counter
            // no longer advances.
            SpecialPackBtnObj.SetActive(false);
        }
        else // if not purchased
        {
            if (_isEnable) // only count when game is ended and menu is enabled
            {
                SpecialPackCount++;
                // The popup opens only when the count equals 5 exactly. For example, Start counts
                // 1, four returns to the menu reach 5 and open it, and later counts of 6 and up do
                // not reopen it.
                if (SpecialPackCount == 5)
                {
                    EnableSpecialPack();

                }
            }
        }


        // card msg error

        ExclimationObj.SetActive(false);

        // The exclamation mark shows if any unlock flag is true. An empty array leaves it hidden.
        bool[] unlockFlags = CannonSelectionScreen.instance.CheckForUnlock();

        for (int i = 0; i < unlockFlags.Length; i++)
        {
            if (unlockFlags[i])
            {
                ExclimationObj.SetActive(true);
                break;
            }
        }

        if (_isEnable)
        {
            VoodooSauce.ShowCrossPromo(null, null);
        }
        else
        {
            VoodooSauce.HideCrossPromo();
        }
    }

    /// <summary>
    /// this function call on play button click
    /// </summary>
    public void PlayBtn()
    {
        // When the map serves as the main menu, it is closed and the HUD is switched to play
        // before the game starts.
        if (GameManager.instance.isV112_MapScreen_AsMainMenu) // Map As Main Menu
        {
            BlinkEffect.instance.ActivateBlinkEffect();
            MapScreen.instance.DeactivateMapScreen();
            HUD_Manager.instance.PlayMenuBtn();
        }

        // disable button
        EnableObj(false);
        // Closing settings resets the panel children to zero scale, so the next open animates them
        // again.
        CloseSettingsBtn();  // close settings btn

        if (GameManager.instance.isV17_AnimalSkins) // if card purchase from shop and player start game from menu it will automatically apply to the card
        {
            CameraManager.instance.StartMovement();
            TankAnimation.instance.AllignedToPerfectPos();
        }

        // start game
        GameManager.instance.StartGameFromMenu();
    }


    /// <summary>
    /// this function call on settings button click and show settings panel 
    /// </summary>
    public void SettingsBtn()
    {
        // Acts as a toggle: a second press on an open panel closes it instead.
        if (GameManager.instance.isV110_PositionsOfButton) // v110 : Positions of Map Buttons
        {
            if (SettingsPanelAB.activeSelf)
            {
                CloseSettingsBtn();
                return;
            }

            SettingsPanelAB.SetActive(true);
            // Active children are stacked 40 units apart starting at y = -40. Inactive children
            // take no slot, but their animation delay still uses their index. For example, with
            // children 0 active, 1 inactive and 2 active, the positions are -40 and -80 and the
            // delays are 0 and 0.16 s.
            int yPos = -40;

            for (int i = 0; i < SettingsPanelAB.transform.childCount; i++)
            {
                // Each child grows from its current scale to one over 0.15 s, started 0.08 s after
                // the previous child index.
                SettingsPanelAB.transform.GetChild(i).DOScale(Vector3.one, 0.15f).SetDelay(i * 0.08f).SetEase(Ease.Linear);

                Transform child = SettingsPanelAB.transform.GetChild(i);

                if (child.gameObject.activeSelf)
                {
                    child.localPosition = new Vector3(0, yPos, 0);
                    yPos = yPos - 40;
                }
            }
        }
        else
        {
            if (SettingsPanel.activeSelf)
            {
                CloseSettingsBtn();
                return;
            }

            SettingsPanel.SetActive(true);
            int yPos = -40;

            for (int i = 0; i < SettingsPanel.transform.childCount; i++)
            {
                SettingsPanel.transform.GetChild(i).DOScale(Vector3.one, 0.15f).SetDelay(i * 0.08f).SetEase(Ease.Linear);

                Transform child = SettingsPanel.transform.GetChild(i);

                if (child.gameObject.activeSelf)
                {
                    child.localPosition = new Vector3(0, yPos, 0);
                    yPos = yPos - 40;
                }
            }
        }
    }

    /// <summary>
    /// this function call to close the settings buttons
    /// </summary>
    private void CloseSettingsBtn()
    {
        // Setting the scale to zero here is what gives the DOScale in SettingsBtn something to
        // grow from.
        if (GameManager.instance.isV110_PositionsOfButton) // v110 : Positions of Map Buttons
        {
            SettingsPanelAB.SetActive(false);

            for (int i = 0; i < SettingsPanelAB.transform.childCount; i++)
            {
                SettingsPanelAB.transform.GetChild(i).transform.localScale = Vector3.zero;
            }
        }
        else
        {
            SettingsPanel.SetActive(false);

            for (int i = 0; i < SettingsPanel.transform.childCount; i++)
            {
                SettingsPanel.transform.GetChild(i).transform.localScale = Vector3.zero;
            }
        }
    }


    /// <summary>
    /// this function call on the skin button click
    /// </summary>
    public void SkinBtn()
    {
        EnableObj(false);
        SkinScreen.instance.EnableScreen(true);
    }


    /// <summary>
    /// this function call on ball skin button
    /// </summary>
    public void BallSkinBtn()
    {
        // Without the animal-skins flag, a coming-soon screen is shown in place of the cannon
        // selection.
        if (GameManager.instance.isV17_AnimalSkins)
        {
            CanvasObj.SetActive(false);
            CannonSelectionScreen.instance.ActivateCannonSelection(true);
        }
        else
            ComingSoonScreen.instance.EnableScreen(true);

        VoodooSauce.HideCrossPromo();
    }


    /// <summary>
    /// this function call on leaderboard button click
    /// </summary>
    public void LeaderboardBtn()
    {
        Leaderboard.instance.ShowLeaderboard();
    }


    /// <summary>
    /// this function call on rate button click
    /// </summary>
    public void RateBtn()
    {
        Application.OpenURL(Custom_IDN.GetRateLink());
    }


    /// <summary>
    /// this function call on volume button click
    /// </summary>
    public void VolumeBtn()
    {
        // Any stored value other than 1 is treated as off, and pressing turns it on. The default
        // of 1 means sound starts on.
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 1);
        }
        SetVolumeBtn();
    }


    /// <summary>
    /// this function call to set volume button image
    /// </summary>
    public void SetVolumeBtn()
    {
        // The cross icon is shown when sound is off. Only the icon of the current layout is
        // changed.
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            if (GameManager.instance.isV110_PositionsOfButton)// v110 : Positions of Map Buttons
                VolumeCrossAB.gameObject.SetActive(false);
            else
                VolumeCross.gameObject.SetActive(false);
        }
        else
        {
            if (GameManager.instance.isV110_PositionsOfButton)// v110 : Positions of Map Buttons
                VolumeCrossAB.gameObject.SetActive(true);
            else
                VolumeCross.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// this function call on haptic button click
    /// </summary>
    public void HapticBtn()
    {
        // Same toggle rule as VolumeBtn, applied to the Haptic key.
        if (PlayerPrefs.GetInt("Haptic", 1) == 1)
        {
            PlayerPrefs.SetInt("Haptic", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Haptic", 1);
        }
        SetHapticBtn();
    }


    /// <summary>
    /// this function call to set haptic button image
    /// </summary>
    public void SetHapticBtn()
    {
        if (PlayerPrefs.GetInt("Haptic", 1) == 1)
        {
            if (GameManager.instance.isV110_PositionsOfButton) // v110 : Positions of Map Buttons
                HapticCrossAB.gameObject.SetActive(false);
            else
                HapticCross.gameObject.SetActive(false);
        }
        else
        {
            if (GameManager.instance.isV110_PositionsOfButton)// v110 : Positions of Map Buttons
                HapticCrossAB.gameObject.SetActive(true);
            else
                HapticCross.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// this function call for no ads button click
    /// </summary>
    public void NoAdsBtn()
    {
        BuyPopupObj.SetActive(true);
    }


    public void BuyBtnBuyPopUp()
    {
        // Buys the first non-consumable product. The reward is granted in
        // MyPurchaseDelegate.OnPurchaseComplete when the purchase completes.
        VoodooSauce.Purchase(Custom_IDN.NonConsumableProductIDs_Google[0]);
    }

    public void CancelBtnBuyPopUp()
    {
        BuyPopupObj.SetActive(false);
    }

    public void RestoreBtn()
    {
        VoodooSauce.RestorePurchases();
    }

    public void GDPRBtn()
    {
        VoodooSauce.ShowGDPRSettings();
    }


    public void HeartBtn()
    {
        Popup.instance.EnableObj(true, Popup.PopUpEnum.BuyLives);
    }

    public void EnableSpecialPack()
    {
        SpecialPackObj.SetActive(true);
    }
    public void CloseSpecialPack()
    {
        SpecialPackObj.SetActive(false);
    }

    public void BuySpecialPackBtn()
    {
        // The second non-consumable product is the special pack. Its completion sets
        // PremiumPackPurchase, which EnableObj checks.
        VoodooSauce.Purchase(Custom_IDN.NonConsumableProductIDs_Google[1]);
    }

    public void CartBtnClick()
    {
        CartScreen.instance.EnableScreen();

        EnableObj(false);
    }

    public void ShowRewardedVideoAdForGems()
    {
        VoodooSauce.ShowRewardedVideo(SuccessRewardedVideoAd);
    }

    void SuccessRewardedVideoAd(bool _isSuccess)
    {
        if (_isSuccess)
        {
            //give coins to the player
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem", 0) + 50);
            // The gem text is refreshed after adding 50 gems, and only when the video succeeded.
            HUD_Manager.instance.UpdateGemText();
        }
    }

    public void MapScreenBtn()
    {
        EnableObj(false);
        HUD_Manager.instance.EnableScreen(false);
        // The map opens at the saved current level, which defaults to 1.
        MapScreen.instance.EnableScreen(PlayerPrefs.GetInt("CurrentLevel", 1));
    }

    public void RightBtnClick()
    {
        // Advances the saved level by one and reinitialises the game. No upper limit is applied
        // here.
        PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("CurrentLevel", 1) + 1);

        GameManager.instance.InitiateGame();
    }
    public void LeftBtnClick()
    {
        // Keeps the level at 1 or above, so pressing at level 1 does nothing.
        if (PlayerPrefs.GetInt("CurrentLevel", 1) > 1)
        {
            PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("CurrentLevel", 1) - 1);

            GameManager.instance.InitiateGame();
        }
    }

    public void ABTestBtnClick()
    {
        VoodooSauce.HideCrossPromo();
        ABTestScreen.instance.EnableScreen(true);
    }

    // Assignments
    public void AssignInstance()
    {
        // Unlike Start, which sets instance only when it is null, this overwrites any existing
        // instance.
        instance = this;
    }
}
