/*
 * Shows one of four popup panels on a single shared object, picked by the enum passed to
 * EnableObj, and hides the popup again from button handlers. Start stores the first instance in a
 * static field and deactivates the object, so other code opens it through instance. Each EnableObj
 * call turns every panel off, then activates only the requested one and shows or hides the
 * cross-promo.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class Popup : MonoBehaviour
{
    public static Popup instance;
    public PopUpEnum popUpEnum;
    /// <summary>
    /// CrossPromoObj is always toggled through its parent object, not itself.
    /// </summary>
    public GameObject BuyLivesObj,PurchaseSuccessObj,ReadyBossObj,CrossPromoObj;
    public Text BuyLivesText;
    public RectTransform voodooCrossPromo_Obj;
    void Start()
    {
        
        // Only the first Popup to start becomes instance; any later one still hides itself but is
        // never registered.
        if (instance == null)
        {
            instance = this;
        }

        this.gameObject.SetActive(false);
    }

    public void EnableObj(bool _isEnable, PopUpEnum _popupEnum)
    {
        this.gameObject.SetActive(_isEnable);
        popUpEnum = _popupEnum;
        // Resetting all panels first keeps a panel from an earlier call visible only when it is
        // requested again.
        BuyLivesObj.SetActive(false);
        PurchaseSuccessObj.SetActive(false);
        ReadyBossObj.SetActive(false);
        CrossPromoObj.transform.parent.gameObject.SetActive(false);

        switch (popUpEnum)
        {
            case PopUpEnum.BuyLives:
                // The label is the localized "BUY" value followed by a fixed count of 10.
                BuyLivesText.text = LocalizationManager.instance.GetLocalizedValue("BUY") + " 10";
                BuyLivesObj.SetActive(true);
                VoodooSauce.HideCrossPromo();
                
                break;

            case PopUpEnum.PurchaseSuccess:
                PurchaseSuccessObj.SetActive(true);
                VoodooSauce.HideCrossPromo();
                break;

            case PopUpEnum.ReadyForBossLevel:

                ReadyBossObj.SetActive(true);
                VoodooSauce.HideCrossPromo();
                break;

            case PopUpEnum.CrossPromo:

                CrossPromoObj.transform.parent.gameObject.SetActive(true);
                VoodooSauce.ShowCrossPromo(null, null);
                // The anchors are centered before the position is set, so the offset is measured
                // from the parent's center.
                voodooCrossPromo_Obj.anchorMin = new Vector2(0.5f, 0.5f);
                voodooCrossPromo_Obj.anchorMax = new Vector2(0.5f, 0.5f);
                voodooCrossPromo_Obj.localPosition = new Vector3(-215f, -150f, 0f);
                break;
        }
    }

    public void BuyLivesBtn()
    {
        VoodooSauce.Purchase(Custom_IDN.ConsumableProductIDs_Google[0]);
    }

    public void CancelBuyLivesBtn()
    {
        DisableObj();
    }

    public void OkBtn()
    {
        DisableObj();
    }

    public void DisableObj()
    {
        this.gameObject.SetActive(false);
    }
   
    public void BossLevelBtnClick()
    {
        DisableObj();

        GameManager.instance.ShowInterstitial();
    }

    public void CrossPromoBtnClick()
    {
        // The click is ignored unless the cannon selection screen is active.
        if (!CannonSelectionScreen.instance.gameObject.activeSelf)
            return;

        CannonSelectionScreen.instance.UnlockParticularCharacter();
    }

    public void DisableCrossPromoPopup()
    {
        voodooCrossPromo_Obj.anchorMin = new Vector2(1f, 0.5f);
        voodooCrossPromo_Obj.anchorMax = new Vector2(1f, 0.5f);
        voodooCrossPromo_Obj.anchoredPosition = new Vector3(-412f, 65f, 0f);

        // Invoke finds the method by its name string, so renaming HideVoodooCrossPromo makes this
        // call fail.
        Invoke("HideVoodooCrossPromo", 0.01f);
    }

    void HideVoodooCrossPromo()
    {
        VoodooSauce.HideCrossPromo();
        CrossPromoObj.transform.parent.gameObject.SetActive(false);
        DisableObj();
    }

    public enum PopUpEnum
    { 
        BuyLives,
        PurchaseSuccess,
        ReadyForBossLevel,
        CrossPromo
    }
}
