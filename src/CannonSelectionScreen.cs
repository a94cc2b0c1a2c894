/*
 * Builds a horizontal strip of cannon skins, lets the player scroll it, and turns the centred skin
 * into one action button chosen by its unlock state. Start keeps only the elements listed by one
 * of three TankAnimation index arrays, picked by GameManager flags, and destroys the rest.
 * ActivateCannonSelection opens the screen, resets the layout and centres on the saved or recently
 * unlocked skin. After that, centerOnChild calls CenterOn whenever a child is centred, which sets
 * curr_CannonElement and rebuilds the buttons. SelectBtnClick acts on whichever button is visible,
 * and selection and unlock state persist in PlayerPrefs keyed by each tankElement.myName.
 */
using DG.Tweening;
using UnityEngine;

public class CannonSelectionScreen : MonoBehaviour
{
	/// <summary>
	/// Set by the first Start to run; later copies leave it unchanged.
	/// </summary>
	public static CannonSelectionScreen instance;

	public GameObject UiRootObj;

	public UICenterOnChild centerOnChild;

	/// <summary>
	/// The element centred now and the one centred before it; CenterOn uses the pair to deselect
	/// the old element once the centre moves.
	/// </summary>
	public CannonElement_Selection curr_CannonElement;

	public CannonElement_Selection prev_CannonElement;

	/// <summary>
	/// After Start this holds only the shown skins, in display order, and each slot index equals
	/// that element's myNumber.
	/// </summary>
	public CannonElement_Selection[] CannonElementsArray;

	public UILabel AchivementText;

	public UILabel GemText;

	public GameObject Gem;

	public GameObject Lock;

	public GameObject Select;

	public GameObject SpecialPackage;

	public GameObject ExplainObj;

	public GameObject WatchVideoObj;

	public GameObject CrossPromoBtnObj;

	/// <summary>
	/// Localization keys, indexed by each lock's AchvmentArrayNumber.
	/// </summary>
	public string[] AchivementTextKeysArray;

	public ShakeEffect shakeCamera;

	public UILabel TotalGemText;

	/// <summary>
	/// Last result of CheckForUnlock, parallel to CannonElementsArray.
	/// </summary>
	private bool[] achievementsArray;

	public void Start()
	{
		if (instance == null)
		{
			instance = this;
		}
		// Every element is copied and hidden first, so that only the ones picked below are
		// re-activated and the activeSelf test afterwards can find the leftovers.
		CannonElement_Selection[] allElements = new CannonElement_Selection[CannonElementsArray.Length];
		for (int i = 0; i < allElements.Length; i++)
		{
			allElements[i] = CannonElementsArray[i];
			allElements[i].gameObject.SetActive(false);
		}
		if (GameManager.instance.isV112_NewSkins)
		{
			// Each entry of the chosen index array is a position in allElements, and the array's
			// order becomes the display order: entries {3, 0} put element 3 first and element 0
			// second. A repeated index places the same element in two slots.
			CannonElementsArray = new CannonElement_Selection[TankAnimation.instance.NewSkinsArray.Length];
			for (int i = 0; i < TankAnimation.instance.NewSkinsArray.Length; i++)
			{
				CannonElementsArray[i] = allElements[TankAnimation.instance.NewSkinsArray[i]];
				CannonElementsArray[i].gameObject.SetActive(true);
			}
		}
		else if (GameManager.instance.isV113_Skins)
		{
			CannonElementsArray = new CannonElement_Selection[TankAnimation.instance.Skins_V13Array.Length];
			for (int i = 0; i < TankAnimation.instance.Skins_V13Array.Length; i++)
			{
				CannonElementsArray[i] = allElements[TankAnimation.instance.Skins_V13Array[i]];
				CannonElementsArray[i].gameObject.SetActive(true);
			}
		}
		else
		{
			CannonElementsArray = new CannonElement_Selection[TankAnimation.instance.DefaultSkinsArray.Length];
			for (int i = 0; i < TankAnimation.instance.DefaultSkinsArray.Length; i++)
			{
				CannonElementsArray[i] = allElements[TankAnimation.instance.DefaultSkinsArray[i]];
				CannonElementsArray[i].gameObject.SetActive(true);
			}
		}
		// Elements still inactive were not picked by the chosen index array and are destroyed;
		// Unity applies Destroy at the end of the frame.
		for (int i = 0; i < allElements.Length; i++)
		{
			if (!allElements[i].gameObject.activeSelf)
			{
				Object.Destroy(allElements[i].gameObject);
			}
		}
		// Kept elements are laid out 175 units apart along x, so slot 2 sits at x = 350, and
		// hierarchy order is matched to slot order. The saved unlock flag only ever sets
		// isUnlocked to true here, never false.
		for (int i = 0; i < CannonElementsArray.Length; i++)
		{
			CannonElementsArray[i].myNumber = i;
			CannonElementsArray[i].tankElement.multiplier = 55;
			CannonElementsArray[i].tankElement.myNumber = "CharacterScreen_" + i;
			CannonElementsArray[i].transform.localPosition = new Vector3(175 * i, 0f, 0f);
			CannonElementsArray[i].transform.SetSiblingIndex(i);
			if (PlayerPrefs.GetInt("Unlock_Cannon_" + CannonElementsArray[i].tankElement.myName, 0) == 1)
			{
				CannonElementsArray[i].isUnlocked = true;
			}
		}
		// Start leaves the screen hidden; ActivateCannonSelection(true) shows it.
		gameObject.SetActive(false);
		UiRootObj.SetActive(false);
	}

	/// <summary>
	/// CenterOn stays subscribed only while this object is active, so centring events are not
	/// handled while the screen is hidden.
	/// </summary>
	private void OnEnable()
	{
		centerOnChild.onCenter += CenterOn;
	}

	private void OnDisable()
	{
		centerOnChild.onCenter -= CenterOn;
	}

	/// <summary>
	/// Every toggle reapplies numbers, positions and unlock flags (but not sibling order) and
	/// refreshes the gem total from PlayerPrefs. Centring is deferred 0.02 s through Invoke instead
	/// of running inside this call.
	/// </summary>
	public void ActivateCannonSelection(bool _isEnable)
	{
		gameObject.SetActive(_isEnable);
		UiRootObj.SetActive(_isEnable);
		TankAnimation.instance.DoKillEverything();
		for (int i = 0; i < CannonElementsArray.Length; i++)
		{
			CannonElementsArray[i].myNumber = i;
			CannonElementsArray[i].tankElement.multiplier = 55;
			CannonElementsArray[i].tankElement.myNumber = "CharacterScreen_" + i;
			CannonElementsArray[i].transform.localPosition = new Vector3(175 * i, 0f, 0f);
			if (PlayerPrefs.GetInt("Unlock_Cannon_" + CannonElementsArray[i].tankElement.myName, 0) == 1)
			{
				CannonElementsArray[i].isUnlocked = true;
			}
		}
		TotalGemText.text = PlayerPrefs.GetInt("Gem", 0).ToString();
		Invoke("CenterOnObj", 0.02f);
	}

	/// <summary>
	/// Centres on the saved cannon unless some element is flagged as recently unlocked; the first
	/// such element in slot order wins.
	/// </summary>
	private void CenterOnObj()
	{
		Transform target = GetCurrentCannon().transform;
		for (int i = 0; i < CannonElementsArray.Length; i++)
		{
			if (CannonElementsArray[i].isRecentlyUnlocked)
			{
				target = CannonElementsArray[i].transform;
				break;
			}
		}
		centerOnChild.CenterOn(target);
	}

	/// <summary>
	/// Matches the saved SelectedCannon name, defaulting to DefaultSkin, against each element's
	/// tankElement.myName. If none matches, slot 0 is returned, so the array must not be empty.
	/// </summary>
	public CannonElement_Selection GetCurrentCannon()
	{
		for (int i = 0; i < CannonElementsArray.Length; i++)
		{
			if (PlayerPrefs.GetString("SelectedCannon", "DefaultSkin") == CannonElementsArray[i].tankElement.myName)
			{
				return CannonElementsArray[i];
			}
		}
		return CannonElementsArray[0];
	}

	/// <summary>
	/// Called by centerOnChild with the centred child, which must carry a CannonElement_Selection.
	/// CurrentSelected runs on the new element before the old one is deselected, and centring again
	/// on the same element skips Deselect.
	/// </summary>
	private void CenterOn(GameObject g)
	{
		curr_CannonElement = g.GetComponent<CannonElement_Selection>();
		curr_CannonElement.CurrentSelected();
		if (prev_CannonElement != null && curr_CannonElement != prev_CannonElement)
		{
			prev_CannonElement.Deselect();
		}
		prev_CannonElement = curr_CannonElement;
		ActivateBtnAccordingly();
	}

	/// <summary>
	/// Everything is hidden first, so afterwards at most one of Select, Gem, Lock, SpecialPackage,
	/// WatchVideoObj or CrossPromoBtnObj is visible; SelectBtnClick reads that to decide what a tap
	/// means.
	/// </summary>
	private void ActivateBtnAccordingly()
	{
		Select.SetActive(false);
		Gem.SetActive(false);
		Lock.SetActive(false);
		SpecialPackage.SetActive(false);
		AchivementText.gameObject.SetActive(false);
		ExplainObj.SetActive(false);
		WatchVideoObj.SetActive(false);
		CrossPromoBtnObj.SetActive(false);
		if (curr_CannonElement.isUnlocked)
		{
			Select.SetActive(true);
			// The explanation shows for a just-unlocked skin or for one never confirmed through
			// SelectBtnClick, which is the only place here that writes SelectedOnce_ to 1.
			if (curr_CannonElement.isRecentlyUnlocked || PlayerPrefs.GetInt("SelectedOnce_" + curr_CannonElement.tankElement.myName, 0) == 0)
			{
				ExplainObj.SetActive(true);
			}
		}
		else if (curr_CannonElement.currentObj.lockBase == UnlockValues.LockBased.GemBased)
		{
			Gem.SetActive(true);
			GemText.text = "X " + curr_CannonElement.currentObj.GemCount;
		}
		else if (curr_CannonElement.currentObj.lockBase == UnlockValues.LockBased.AchievementBased)
		{
			Lock.SetActive(true);
			// The literal "10" in the localized text is replaced by the lock's AchvmentValue, so
			// with AchvmentValue 25 the text shows 25 there. AchvmentArrayNumber must be a valid
			// index into AchivementTextKeysArray.
			string localizedValue = LocalizationManager.instance.GetLocalizedValue(AchivementTextKeysArray[curr_CannonElement.currentObj.AchvmentArrayNumber]);
			localizedValue = localizedValue.Replace("10", curr_CannonElement.currentObj.AchvmentValue.ToString());
			AchivementText.text = localizedValue;
			AchivementText.gameObject.SetActive(true);
		}
		else if (curr_CannonElement.currentObj.lockBase == UnlockValues.LockBased.SpecialPackage)
		{
			SpecialPackage.SetActive(true);
		}
		else if (curr_CannonElement.currentObj.lockBase == UnlockValues.LockBased.GemOrAchievement)
		{
			Gem.SetActive(true);
			GemText.text = "X " + curr_CannonElement.currentObj.GemCount;
			string localizedValue = LocalizationManager.instance.GetLocalizedValue(AchivementTextKeysArray[curr_CannonElement.currentObj.AchvmentArrayNumber]);
			localizedValue = localizedValue.Replace("10", curr_CannonElement.currentObj.AchvmentValue.ToString());
			AchivementText.text = localizedValue;
			AchivementText.gameObject.SetActive(true);
		}
		else if (curr_CannonElement.currentObj.lockBase == UnlockValues.LockBased.WatchVideo)
		{
			WatchVideoObj.SetActive(true);
			string localizedValue = LocalizationManager.instance.GetLocalizedValue(AchivementTextKeysArray[curr_CannonElement.currentObj.AchvmentArrayNumber]);
			localizedValue = localizedValue.Replace("10", curr_CannonElement.currentObj.AchvmentValue.ToString());
			AchivementText.text = localizedValue;
			AchivementText.gameObject.SetActive(true);
		}
		else if (curr_CannonElement.currentObj.lockBase == UnlockValues.LockBased.CrossPromo)
		{
			CrossPromoBtnObj.SetActive(true);
			string localizedValue = LocalizationManager.instance.GetLocalizedValue(AchivementTextKeysArray[curr_CannonElement.currentObj.AchvmentArrayNumber]);
			localizedValue = localizedValue.Replace("10", curr_CannonElement.currentObj.AchvmentValue.ToString());
			AchivementText.text = localizedValue;
			AchivementText.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Acts on whichever action button ActivateBtnAccordingly left visible, checking them in this
	/// fixed order.
	/// </summary>
	public void SelectBtnClick()
	{
		if (Select.activeSelf)
		{
			PlayerPrefs.SetString("SelectedCannon", curr_CannonElement.tankElement.myName);
			Debug.Log(PlayerPrefs.GetString("SelectedCannon", "DefaultSkin"));
			TankAnimation.instance.SetTankTemporary();
			TankAnimation.instance.PoseCharacter();
			PlayerPrefs.SetInt("SelectedOnce_" + curr_CannonElement.tankElement.myName, 1);
			Custom_Gameanalytics.instance.SendDesignEvent(curr_CannonElement.tankElement.myName + "_selected");
			BackBtn();
		}
		else if (Gem.activeSelf)
		{
			// Buying needs the stored Gem count to be at least the price. With 120 gems and
			// GemCount 100, 20 remain and the skin unlocks; with 80 gems nothing is spent and the
			// camera shakes.
			if (PlayerPrefs.GetInt("Gem", 0) >= curr_CannonElement.currentObj.GemCount)
			{
				PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem", 0) - curr_CannonElement.currentObj.GemCount);
				TotalGemText.text = PlayerPrefs.GetInt("Gem", 0).ToString();
				HUD_Manager.instance.UpdateGemText();
				UnlockParticularCharacter();
			}
			else
			{
				shakeCamera.EnableShake_Small();
			}
		}
		else if (Lock.activeSelf)
		{
			shakeCamera.EnableShake_Small();
		}
		else if (SpecialPackage.activeSelf)
		{
			Menu.instance.EnableSpecialPack();
		}
		else if (WatchVideoObj.activeSelf)
		{
			ShowRewardedVideoAdForUnlockCharacter();
		}
		else if (CrossPromoBtnObj.activeSelf)
		{
			Popup.instance.EnableObj(true, Popup.PopUpEnum.CrossPromo);
		}
	}

	/// <summary>
	/// Asks each element whether its unlock condition is met and returns the answers in slot order.
	/// </summary>
	public bool[] CheckForUnlock()
	{
		achievementsArray = new bool[CannonElementsArray.Length];
		for (int i = 0; i < CannonElementsArray.Length; i++)
		{
			achievementsArray[i] = CannonElementsArray[i].CheckForUnlock();
		}
		return achievementsArray;
	}

	public void ShowRewardedVideoAdForUnlockCharacter()
	{
		VoodooSauce.ShowRewardedVideo(SuccessRewardedVideoAd);
	}

	/// <summary>
	/// Unlocks only when the ad callback reports success; a failed video changes nothing.
	/// </summary>
	private void SuccessRewardedVideoAd(bool _isSuccess)
	{
		if (_isSuccess)
		{
			UnlockParticularCharacter();
		}
	}

	/// <summary>
	/// Unlocks and selects the centred skin at once, then rebuilds the buttons so Select replaces
	/// the lock button. SelectedOnce_ stays unset, so the explanation also shows unless the skin
	/// was confirmed before.
	/// </summary>
	public void UnlockParticularCharacter()
	{
		PlayerPrefs.SetString("SelectedCannon", curr_CannonElement.tankElement.myName);
		PlayerPrefs.SetInt("Unlock_Cannon_" + curr_CannonElement.tankElement.myName, 1);
		curr_CannonElement.isUnlocked = true;
		ActivateBtnAccordingly();
		Custom_Gameanalytics.instance.SendDesignEvent(curr_CannonElement.tankElement.myName + "_unlocked");
	}

	/// <summary>
	/// Closes the screen and hands control back to the menu, stopping each element's tank tweens.
	/// </summary>
	public void BackBtn()
	{
		gameObject.SetActive(false);
		UiRootObj.SetActive(false);
		TankAnimation.instance.PoseCharacter();
		Menu.instance.CanvasObj.SetActive(true);
		Menu.instance.EnableObj(true);
		for (int i = 0; i < CannonElementsArray.Length; i++)
		{
			CannonElementsArray[i].tankElement.DoKillEverything();
		}
		VoodooSauce.ShowCrossPromo(null, null);
	}
}
