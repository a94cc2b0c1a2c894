// Stand-in for VoodooSauce, the publisher's ad, billing, analytics, consent and cross-promo SDK
// (its static API and IPurchaseDelegate), with Unity IAP's two failure enums. Each call prints one
// line of what the device would show through Host.Device. Ads are available (unless a test has set
// NoRewardedVideo) and succeed;
// premium (EnablePremium) is kept in PlayerPrefs, as the SDK keeps it across launches, and stops
// interstitials and the banner. Billing answers unpaid: a purchase fails with PaymentDeclined unless
// a test has set VoodooSauce.PayNextPurchase, which makes the next purchase succeed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason { }

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}
}

/// <summary>Receives the store's answers; registered with VoodooSauce.RegisterPurchaseDelegate.</summary>
public interface IPurchaseDelegate
{
	void OnInitializeSuccess();
	void OnInitializeFailure(InitializationFailureReason reason);
	void OnPurchaseComplete(string productId);
	void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
	const string PremiumKey = "VoodooSauce_Premium";

	static IPurchaseDelegate purchaseDelegate;

	/// <summary>Test hook: when set, the next Purchase is paid (OnPurchaseComplete) and the flag clears.</summary>
	public static bool PayNextPurchase;

	/// <summary>Test hook: when set, no rewarded video is ready.</summary>
	public static bool NoRewardedVideo;

	static bool IsPremium { get { return PlayerPrefs.GetInt(PremiumKey, 0) == 1; } }

	// ---- premium and A/B cohort
	public static void EnablePremium()
	{
		PlayerPrefs.SetInt(PremiumKey, 1);
		Host.Device("ads", "premium: no more interstitials or banner");
	}

	/// <summary>The A/B cohort the SDK assigned: none (null), so no cohort name matches.</summary>
	public static string GetPlayerCohort()
	{
		return null;
	}

	// ---- ads
	public static bool IsInterstitialAvailable()
	{
		return !IsPremium;
	}

	public static void ShowInterstitial(Action onComplete, bool ignoreConditions = false)
	{
		if (IsPremium)
		{
			Host.Device("ads", "interstitial skipped (premium)");
			return;
		}
		Host.Device("ads", "interstitial shown");
		if (onComplete != null) onComplete();
	}

	public static bool IsRewardedVideoAvailable()
	{
		return !NoRewardedVideo;
	}

	public static void ShowRewardedVideo(Action<bool> onComplete)
	{
		Host.Device("ads", "rewarded video shown, watched to the end");
		if (onComplete != null) onComplete(true);
	}

	public static void ShowBanner(Action<float> onDisplayed = null)
	{
		if (IsPremium)
		{
			Host.Device("ads", "banner not shown (premium)");
			return;
		}
		Host.Device("ads", "banner shown");
		if (onDisplayed != null) onDisplayed(150f);
	}

	// ---- cross-promo
	public static void ShowCrossPromo(Action onDisplayed = null, Action onError = null)
	{
		Host.Device("crosspromo", "shown");
		if (onDisplayed != null) onDisplayed();
	}

	public static void HideCrossPromo()
	{
		Host.Device("crosspromo", "hidden");
	}

	// ---- analytics
	public static void OnGameStarted()
	{
		Host.Device("analytics", "game started");
	}

	public static void OnGameFinished(bool levelComplete, float score)
	{
		Host.Device("analytics", "game finished: " + (levelComplete ? "won" : "lost") + ", score " + score);
	}

	public static void TrackCustomEvent(string eventName, Dictionary<string, object> eventProperties = null)
	{
		string props = eventProperties == null || eventProperties.Count == 0 ? ""
			: " {" + string.Join(", ", eventProperties.Select(p => p.Key + ": " + p.Value)) + "}";
		Host.Device("analytics", "event " + eventName + props);
	}

	// ---- consent
	public static void RequestGdprApplicability(Action<bool> onResult)
	{
		Host.Device("gdpr", "applies");
		if (onResult != null) onResult(true);
	}

	public static void ShowGDPRSettings()
	{
		Host.Device("gdpr", "settings shown");
	}

	// ---- billing
	public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate)
	{
		VoodooSauce.purchaseDelegate = purchaseDelegate;
		Host.Device("billing", "store initialised");
		if (purchaseDelegate != null) purchaseDelegate.OnInitializeSuccess();
	}

	public static void Purchase(string productId)
	{
		if (PayNextPurchase)
		{
			PayNextPurchase = false;
			Host.Device("billing", "purchase paid: " + productId);
			if (purchaseDelegate != null) purchaseDelegate.OnPurchaseComplete(productId);
			return;
		}
		Host.Device("billing", "purchase refused: " + productId + " (" + PurchaseFailureReason.PaymentDeclined + ")");
		if (purchaseDelegate != null) purchaseDelegate.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
	}

	public static void RestorePurchases()
	{
		Host.Device("billing", "restore: nothing to restore");
	}
}
