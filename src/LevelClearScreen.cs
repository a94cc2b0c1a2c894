/*
 * Shows the level-cleared result with the current level, score and best score, and routes the
 * player onward. NextLevelBtn flags the level as cleared, clears the stack, may show an
 * interstitial, picks the next screen from GameManager flags and then restarts the game.
 * MainMenuBtn does the same without the flag and always returns to the menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class LevelClearScreen : MonoBehaviour
{
	public static LevelClearScreen instance;

	public Text LevelClearText;

	public Text scoreText;

	public Text BestScoreText;

	public Button RateBtn;

	public Button LeaderboardBtn;

	private void Start()
	{
		if (instance == null)
		{
			instance = this;
		}
		gameObject.SetActive(false);
		// The rate button starts visible and the leaderboard button hidden.
		RateBtn.gameObject.SetActive(true);
		LeaderboardBtn.gameObject.SetActive(false);
	}

	public void EnableObj(bool isEnable)
	{
		gameObject.SetActive(isEnable);
		if (isEnable)
		{
			string localizedValue = LocalizationManager.instance.GetLocalizedValue("LEVELCLEARED");
			// The literal "10" in the localized text becomes the current level, which defaults to
			// 1; at level 4 that part reads 4.
			localizedValue = localizedValue.Replace("10", PlayerPrefs.GetInt("CurrentLevel", 1).ToString());
			LevelClearText.text = localizedValue;
			scoreText.text = GameManager.instance.score.ToString();
			long bestScore = Convert.ToInt64(PlayerPrefs.GetString("BestScore", "0"));
			if (bestScore <= GameManager.instance.score)
			{
				bestScore = GameManager.instance.score;
				PlayerPrefs.SetString("BestScore", GameManager.instance.score.ToString());
			}
			BestScoreText.text = LocalizationManager.instance.GetLocalizedValue("BEST") + " : " + bestScore;
		}
	}

	public void NextLevelBtn()
	{
		GameManager.instance.isLevelCleared = true;
		EnableObj(isEnable: false);
		StackManager.instance.ClearStack();
		if (!GameManager.instance.isV17_FSAds)
		{
			GameManager.instance.ShowInterstitial();
		}
		// Under isV112_NewSkins the menu changes only when CurrentLevel is 2, where the ball skin
		// screen opens; at other levels no menu call is made.
		if (GameManager.instance.isV112_NewSkins)
		{
			if (PlayerPrefs.GetInt("CurrentLevel", 1) == 2)
			{
				Menu.instance.BallSkinBtn();
			}
		}
		else if (GameManager.instance.isV112_MapScreen_AsMainMenu)
		{
			Menu.instance.EnableObj(_isEnable: false);
			HUD_Manager.instance.EnableScreen(_isEnable: false);
		}
		else
		{
			Menu.instance.EnableObj(_isEnable: true);
		}
		GameManager.instance.InitiateGame();
	}

	public void RateBtnClick()
	{
		Application.OpenURL(Custom_IDN.GetRateLink());
	}

	public void MainMenuBtn()
	{
		EnableObj(isEnable: false);
		StackManager.instance.ClearStack();
		GameManager.instance.InitiateGame();
		Menu.instance.EnableObj(_isEnable: true);
		if (!GameManager.instance.isV17_FSAds)
		{
			GameManager.instance.ShowInterstitial();
		}
	}
}
