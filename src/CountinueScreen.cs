/*
 * Runs the continue-or-end prompt after a run ends: a circular fill counts down four seconds while
 * the player may watch a rewarded video or spend a stored life to continue. EnablePopup resets
 * tweens and layout and stores the best score, and SetIcons chooses between buying and using lives
 * from the Lives count. When the fill finishes, FillComplete either ends the run through CloseBtn
 * or, in the lives modes, shrinks the video button and moves the lives button to the centre.
 * Continuing calls GameManager.ContinueGame, while ending resets score and multiplier and returns
 * to the menu.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CountinueScreen : MonoBehaviour
{
	public static CountinueScreen instance;

	public Image CircleFill;

	private float counter;

	public Image[] HeartIcon;

	public GameObject VideoAdObj;

	public GameObject LivesObj;

	public GameObject BuyObj;

	public GameObject UseLivesObj;

	public Text HeartText;

	public Text BuyText;

	public Text UseText;

	public Text scoreText;

	public Text BestScoreText;

	private void Start()
	{
		if (instance == null)
		{
			instance = this;
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Stops the endless heart pulse tweens whenever the popup is hidden.
	/// </summary>
	private void OnDisable()
	{
		for (int i = 0; i < HeartIcon.Length; i++)
		{
			HeartIcon[i].transform.DOKill();
		}
	}

	public void EnablePopup(bool isEnable)
	{
		// Running tweens are killed before anything else so a repeated call does not leave a
		// second countdown or pulse running; killing the fill also drops its pending OnComplete.
		CircleFill.DOKill();
		gameObject.SetActive(isEnable);
		for (int i = 0; i < HeartIcon.Length; i++)
		{
			HeartIcon[i].transform.DOKill();
		}
		if (isEnable)
		{
			counter = 1f;
			for (int i = 0; i < HeartIcon.Length; i++)
			{
				HeartIcon[i].transform.localScale = Vector3.one;
				// Each heart pulses to 1.15 scale over 0.45 s and back, looping until killed.
				HeartIcon[i].transform.DOScale(new Vector3(1.15f, 1.15f, 1f), 0.45f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InExpo);
			}
			if (GameManager.instance.isV17_IAPLives || GameManager.instance.isV17_IAPLives_Remote)
			{
				SetIcons(_isFromEnable: true);
			}
			else
			{
				VideoAdObj.transform.DOKill();
				VideoAdObj.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
				VideoAdObj.transform.localPosition = new Vector3(0f, -10f, 0f);
				LivesObj.SetActive(false);
			}
			CircleFill.fillAmount = 1f;
			// The fill runs a four-second linear countdown from full to empty, then calls
			// FillComplete.
			CircleFill.DOFillAmount(0f, 4f).SetEase(Ease.Linear).OnComplete(FillComplete);
			BuyText.text = LocalizationManager.instance.GetLocalizedValue("BUY") + "?";
			UseText.text = LocalizationManager.instance.GetLocalizedValue("USE") + "?";
			scoreText.text = GameManager.instance.score.ToString();
			// Best score is kept as a string in PlayerPrefs; an equal score also rewrites it.
			long bestScore = Convert.ToInt64(PlayerPrefs.GetString("BestScore", "0"));
			if (bestScore <= GameManager.instance.score)
			{
				bestScore = GameManager.instance.score;
				PlayerPrefs.SetString("BestScore", GameManager.instance.score.ToString());
			}
			BestScoreText.text = LocalizationManager.instance.GetLocalizedValue("BEST") + " : " + bestScore;
			// When no rewarded video is ready, the timeout path runs at once instead of waiting,
			// after the best score is kept.
			if (!VoodooSauce.IsRewardedVideoAvailable())
			{
				FillComplete();
			}
		}
	}

	/// <summary>
	/// Lives at or below zero shows the buy option; otherwise the use option shows with the count.
	/// Layout changes only when called from EnablePopup.
	/// </summary>
	public void SetIcons(bool _isFromEnable)
	{
		if (PlayerPrefs.GetInt("Lives", 0) <= 0)
		{
			BuyObj.SetActive(true);
			UseLivesObj.SetActive(false);
		}
		else
		{
			BuyObj.SetActive(false);
			UseLivesObj.SetActive(true);
			HeartText.text = PlayerPrefs.GetInt("Lives", 0).ToString();
		}
		if (!_isFromEnable)
		{
			return;
		}
		// With no lives and isV110_NoBuyLivesCountinue set, only the video button shows, centred
		// at 1.3 scale. Otherwise the video and lives buttons sit side by side at x = -62 and 62.
		if (PlayerPrefs.GetInt("Lives", 0) <= 0 && GameManager.instance.isV110_NoBuyLivesCountinue)
		{
			VideoAdObj.transform.DOKill();
			VideoAdObj.transform.localScale = Vector3.one;
			LivesObj.transform.DOKill();
			Vector3 videoPos = VideoAdObj.transform.localPosition;
			videoPos.x = 0f;
			VideoAdObj.transform.localPosition = videoPos;
			VideoAdObj.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
			VideoAdObj.SetActive(true);
			LivesObj.SetActive(false);
		}
		else
		{
			VideoAdObj.transform.DOKill();
			VideoAdObj.transform.localScale = Vector3.one;
			LivesObj.transform.DOKill();
			LivesObj.transform.localScale = Vector3.one;
			VideoAdObj.transform.localPosition = new Vector3(-62f, -10f, 0f);
			LivesObj.transform.localPosition = new Vector3(62f, -10f, 0f);
			VideoAdObj.SetActive(true);
			LivesObj.SetActive(true);
		}
	}

	public void CountinueBtnClick()
	{
		VoodooSauce.ShowRewardedVideo(AdShowSuccess);
	}

	/// <summary>
	/// When the buy option is visible, this starts a purchase of the first consumable product ID
	/// and returns. Otherwise it spends one life, and SetIcons offers that option only when Lives
	/// is above zero.
	/// </summary>
	public void CountinueLivesBtnClick()
	{
		if (BuyObj.activeSelf)
		{
			VoodooSauce.Purchase(Custom_IDN.ConsumableProductIDs_Google[0]);
			return;
		}
		PlayerPrefs.SetInt("Lives", PlayerPrefs.GetInt("Lives", 0) - 1);
		HeartText.text = PlayerPrefs.GetInt("Lives", 0).ToString();
		EnablePopup(isEnable: false);
		GameManager.instance.ContinueGame();
	}

	/// <summary>
	/// Under isV110_NoBuyLivesCountinue with no lives left nothing happens, and the popup stays
	/// open with only the video button.
	/// </summary>
	public void FillComplete()
	{
		if (GameManager.instance.isV17_IAPLives || GameManager.instance.isV17_IAPLives_Remote)
		{
			if (GameManager.instance.isV110_NoBuyLivesCountinue)
			{
				if (PlayerPrefs.GetInt("Lives", 0) > 0)
				{
					CircleFill.DOKill();
					VideoAdObj.transform.DOScale(Vector3.zero, 0.25f);
					Vector3 livesPos = LivesObj.transform.localPosition;
					livesPos.x = 0f;
					LivesObj.transform.DOLocalMove(livesPos, 0.25f);
					LivesObj.transform.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.25f);
				}
			}
			else
			{
				CircleFill.DOKill();
				VideoAdObj.transform.DOScale(Vector3.zero, 0.25f);
				Vector3 livesPos = LivesObj.transform.localPosition;
				livesPos.x = 0f;
				LivesObj.transform.DOLocalMove(livesPos, 0.25f);
				LivesObj.transform.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.25f);
			}
		}
		else
		{
			CloseBtn();
		}
	}

	/// <summary>
	/// A failed video ends the run just as the close button does.
	/// </summary>
	public void AdShowSuccess(bool _isSuccess)
	{
		if (_isSuccess)
		{
			EnablePopup(isEnable: false);
			GameManager.instance.ContinueGame();
		}
		else
		{
			CloseBtn();
		}
	}

	/// <summary>
	/// Ends the run: score resets to 0 and multiplier to 1, and the stack is cleared and the game
	/// restarted before the menu returns. An interstitial follows unless isV17_FSAds is set.
	/// </summary>
	public void CloseBtn()
	{
		EnablePopup(isEnable: false);
		GameManager.instance.score = 0;
		GameManager.instance.multiplier = 1;
		StackManager.instance.ClearStack();
		GameManager.instance.InitiateGame();
		Menu.instance.EnableObj(_isEnable: true);
		if (!GameManager.instance.isV17_FSAds)
		{
			GameManager.instance.ShowInterstitial();
		}
	}
}
