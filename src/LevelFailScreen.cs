/*
 * Runs the game-over panel. EnableObj(true) shows the finished score, updates the saved best score
 * and then resets the score and multiplier. The replay and main-menu handlers each hide the panel,
 * clear the stack, restart the game and reopen the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelFailScreen : MonoBehaviour {

	public static LevelFailScreen instance;

	public Text scoreText;
	public Text BestScoreText;
	public Button RateBtn;
	public Button LeaderboardBtn;

	void Start()
	{
		if(instance == null)
		{
			// Only the first instance registers itself; any later copy still hides itself below.
			instance = this;
		}
		// The screen starts hidden and only appears through EnableObj(true).
		this.gameObject.SetActive (false);

		RateBtn.gameObject.SetActive(true);
		LeaderboardBtn.gameObject.SetActive(false);
	}

	public void EnableObj(bool isEnable)
	{
		this.gameObject.SetActive (isEnable);

		if (isEnable) {
			scoreText.text = GameManager.instance.score.ToString ();

			// The best score is saved as text and parsed to a long. For example, a saved "120" and
			// a score of 150 saves "150" and shows 150.
			long bestScore = System.Convert.ToInt64(PlayerPrefs.GetString ("BestScore", "0"));
			if (bestScore <= GameManager.instance.score) {
				bestScore = GameManager.instance.score;
				PlayerPrefs.SetString ("BestScore", GameManager.instance.score.ToString ());
			}
			BestScoreText.text = LocalizationManager.instance.GetLocalizedValue("BEST") 
				+ " : " + bestScore.ToString ();
			
			// The reset comes after the texts are set, so the panel still shows the finished run's
			// score.
			GameManager.instance.score = 0;
			GameManager.instance.multiplier = 1;
		}
	}

	public void ReplayBtn()
	{
		this.EnableObj (false);
		StackManager.instance.ClearStack ();
		GameManager.instance.InitiateGame ();
		Menu.instance.EnableObj (true);

		if (!GameManager.instance.isV17_FSAds) {
			GameManager.instance.ShowInterstitial ();
		}

	}

	public void RateBtnClick()
	{
		Application.OpenURL(Custom_IDN.GetRateLink());
	}

	/// <summary>
	/// Takes the same steps as ReplayBtn.
	/// </summary>
	public void MainMenuBtn()
	{
		this.EnableObj (false);
		StackManager.instance.ClearStack ();
		GameManager.instance.InitiateGame ();
		Menu.instance.EnableObj (true);
		if (!GameManager.instance.isV17_FSAds) {
			GameManager.instance.ShowInterstitial ();
		}

	}
}
