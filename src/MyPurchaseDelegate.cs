/*
 * Registers itself with VoodooSauce on Awake and grants rewards when a purchase completes, by
 * comparing the product id with entries in Custom_IDN's product id lists. The three checks are
 * independent, so one id could match more than one of them. Rewards are written to PlayerPrefs and
 * the menu and popups are updated. Initialisation and failure callbacks do nothing.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// this is used for checking on purchase complete and on purchase failure
/// </summary>
class MyPurchaseDelegate : MonoBehaviour, IPurchaseDelegate
{
    void Awake()
    {
        VoodooSauce.RegisterPurchaseDelegate(this);
    }

    public void OnInitializeSuccess()
    {
    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {

    }

    public void OnPurchaseComplete(string productId)
    {
        // The first non-consumable product is the one Menu.BuyBtnBuyPopUp buys. It enables
        // premium, unlocks a cannon and closes the buy popup.
        if (productId == Custom_IDN.NonConsumableProductIDs_Google[0]) // remove ads
        {
            VoodooSauce.EnablePremium();
            PlayerPrefs.SetInt("Unlock_Cannon_Rendeer", 1);

            Menu.instance.BuyPopupObj.SetActive(false);

            Popup.instance.EnableObj(true, Popup.PopUpEnum.PurchaseSuccess);
        }
        if (productId == Custom_IDN.ConsumableProductIDs_Google[0])
        {
            // Each consumable purchase adds 10 lives to the saved count.
            PlayerPrefs.SetInt("Lives", PlayerPrefs.GetInt("Lives", 0) + 10);

            Popup.instance.EnableObj(true, Popup.PopUpEnum.PurchaseSuccess);

            // The continue screen's icons are refreshed only while that screen is showing.
            if (CountinueScreen.instance.gameObject.activeSelf)
                CountinueScreen.instance.SetIcons(false);
        }
        if (productId == Custom_IDN.NonConsumableProductIDs_Google[1]) // special pack
        {
            PlayerPrefs.SetInt("Lives", PlayerPrefs.GetInt("Lives", 0) + 20);
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem", 0) + 500);

            PlayerPrefs.SetInt("Unlock_Cannon_Pony", 1);
            PlayerPrefs.SetInt("Unlock_Cannon_Rendeer", 1);
            VoodooSauce.EnablePremium();
            // The flag is set before Menu.EnableObj runs, so that call takes the already-purchased
            // branch: it hides the pack button and does not advance the special pack counter.
            PlayerPrefs.SetInt("PremiumPackPurchase", 1);

            Menu.instance.EnableObj(true);
            HUD_Manager.instance.UpdateGemText();
            Menu.instance.CloseSpecialPack();
            CartScreen.instance.BackBtnClick();

            Popup.instance.EnableObj(true, Popup.PopUpEnum.PurchaseSuccess);
        }
    }


    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
    {
    }
}
