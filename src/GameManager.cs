/*
 * Central game-flow controller for a Unity scene. Start sets the build's feature flags, migrates
 * stored skin data, schedules a frame-rate sample and an optional early interstitial ad, then
 * invokes InitiateGame, which shows the map screen as needed and calls StartNewLevel.
 * StartNewLevel sets up the theme and the other managers, then calls StartSubLevel to place the
 * stack, rings, tank and balls. Gameplay calls back into SubLevelClear or LevelFail; the
 * canAcceptCall flag makes each of these act once per sub-level until StartSubLevel or
 * ContinueGame reopens it.
 */
using UnityEngine;
using DG.Tweening;



/// <summary>
/// Holds its own state in fields and reaches every other manager through its static instance field.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Gate shared by SubLevelClear and LevelFail: set true when a sub-level starts or play
	/// continues, and cleared by whichever of the two runs first, so repeated or competing calls
	/// are ignored.
	/// </summary>
	private bool canAcceptCall;
	public int multiplier;
	/// <summary>
	/// Passed to VoodooSauce.OnGameFinished on both clear and fail.
	/// </summary>
	public long score = 0;
	public Transform CameraParent;

	public LPWAsset.LowPolyWaterScript LowPolyWater;

	//Level Themes
	public bool isFog = true;
	/// <summary>
	/// When true, InitiateGame opens the map on the level before the stored CurrentLevel and plays
	/// the clear effect; InitiateGame resets it to false.
	/// </summary>
	public bool isLevelCleared = false;
	/// <summary>
	/// Theme of the previous InitiateGame run; comparing it with currentTheme marks a theme change
	/// on the map screen.
	/// </summary>
	public int prevTheme;
	public int currentTheme;

    #region VERSION TRACKING
    //release version
	public bool isV15_Progression;
	public bool isV15_NearMiss;
	public bool isV15_3DShapes;
	public bool isV15_NoBarrier_Boss;
	public bool isV15_FireRate;
	public bool isV15_RedoTapStart;
	public bool isV15_RedBarrier;
	public bool isV15_ExplodeCannon;
	public bool isV16_FeverMode;
	public bool isV16_CannonSkins;
	public bool isV17_TNT;
	public bool isV17_IAPLives;
	public bool isV17_Splash;
	public bool isV17_IAPLives_Remote;
	public bool isV17_FruitShapes;
	public bool isV17_OtherShapes;
	public bool isV17_SharpShapes;
	public bool isV17_AnimalSkins;
	public bool isV17_FSAds;
	public bool isV17_Splash_StayLonger;
	public bool isV17_FeverMode_AutoExtended;
	public bool isV17_FeverMode_Auto;
	public bool isV17_FeverMode_Trigger;
	public bool isV18_SingleFireTrigger_Tap_Btn;
	public bool isV18_SingleFireTrigger_Instant;
	public bool isV18_SingleFireTrigger_Tap;
	public bool isV18_SingleFireTrigger_Instant_Auto;
	public bool isV18_SnowFallEveryLevel;
	public bool isV110_CharacterMove;
	public bool isV110_TowerDifferentDir;
	public bool isV110_RandomTowerSize;
	public bool isV110_NoFeverChest;
	public bool isV110_BiggerBalls;
	public bool isV110_MovementFaster;
	public bool isV110_FeverMode_GoldenBall;
	public bool isV110_FeverMode_GoldenBallFixedCount;
	public bool isV110_DiffTowerLength;
	public bool isV110_ShowPath;
	public bool isV110_CameraSmoothMovement;
	public bool isV110_PositionsOfButton;
	public bool isV110_NoBuyLivesCountinue;
    public bool isV112_ReduceObstacle;
    public bool isV112_FiveSec_Start_FSAd;
    public bool isV112_SixSec_Start_FSAd;
    public bool isV112_SevenSec_Start_FSAd;
    public bool isV112_EightSec_Start_FSAd;
    public bool isV112_NoFever;
    public bool isV112_SwallowFever;
    public bool isV112_NewSkins;
    public bool isV112_MapScreen_HomeBtn;
    public bool isV112_MapScreen_AsMainMenu;
    public bool isV112_MapScreen_WorldOver_CloundAnimation;
    public bool isV112_MapScreen_CompleteFirstWorld;
    public bool isV113_Skins;
	public bool isV114_MainMenuUI;
	public bool isV114_ProgressionBar_A;
	public bool isV114_ProgressionBar_B;
	public bool isV114_ProgressionBar_C;
	public bool isV114_ProgressionBar_D;
	public bool isV114_ProgressionBar_E;
	public bool isV114_ProgressionBar_F;

	#endregion

	/// <summary>
	/// One frames-per-second sample per slot; CheckDevicePerformance fills all 30 before averaging.
	/// </summary>
	private float[] FPS = new float[30];
	/// <summary>
	/// Index of the next FPS sample; it passes 29 once averaging has run, which stops further
	/// sampling.
	/// </summary>
	private int FPSCheckCounter;
	/// <summary>
	/// Remaining one-second attempts to show the start interstitial, set to 5 through 8 by the
	/// isV112_*_Start_FSAd flags.
	/// </summary>
	private int fsAdsCounter;


	public static GameManager instance;

	void Start ()
	{
		
		
		// The frame-rate cap is set before the identifier check, so it applies even when the rest
		// of Start returns early.
		Application.targetFrameRate = 60;
        // When the application identifier lacks the expected substring, Start stops here: no
        // singleton, no flags, no InitiateGame.
        if (!Application.identifier.Contains("com.TorbeRen.FireDots3D"))
			return;
		// Only the first GameManager to get here becomes the shared instance; later ones leave it
		// unchanged.
		if (instance == null)
			instance = this;
		Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;

		// Sampling starts three seconds after Start.
		Invoke ("CheckDevicePerformance", 3);

        // Reads the Inspector value of isV113_Skins, because the assignment further down that
        // forces it false has not run yet.
        if (isV113_Skins)
        {
            isV112_NewSkins = false;
        }

		#region VERSION_CONTROLLER

		//release version
		isV15_FireRate = true;
		isV15_NearMiss = true;
		isV15_RedBarrier = true;
		isV15_ExplodeCannon = true;
		isV15_RedoTapStart = false;
		isV15_NoBarrier_Boss = false;
		isV15_Progression = false;
		isV15_3DShapes = false;
		isV17_IAPLives = true;
		isV17_OtherShapes = true;
		isV17_Splash_StayLonger = true;
		isV17_Splash = false;
		isV17_FeverMode_Auto = false;
		isV17_FeverMode_AutoExtended = false;
		isV17_AnimalSkins = true;
		isV17_FruitShapes = true;
		isV18_SingleFireTrigger_Instant = false;
		isV18_SingleFireTrigger_Tap = false;
		isV17_FeverMode_Trigger = true;
		isV17_SharpShapes = true;
		isV18_SingleFireTrigger_Tap_Btn = false;
		isV17_FSAds = false;
		isV18_SingleFireTrigger_Instant_Auto = false;
		isV110_BiggerBalls = true;
		isV110_DiffTowerLength = true;
		isV110_MovementFaster = true;
		isV110_NoBuyLivesCountinue = true;
		isV110_PositionsOfButton = true;
		isV110_ShowPath = true;
		isV110_TowerDifferentDir = true;
		isV17_TNT = true;

		isV110_FeverMode_GoldenBall = false;
		isV110_FeverMode_GoldenBallFixedCount = false;
		isV110_CameraSmoothMovement = false;

		// isV112_SwallowFever is not assigned in Start, so this test and the next use its
		// Inspector value.
		if (isV110_FeverMode_GoldenBall || isV110_FeverMode_GoldenBallFixedCount || isV112_SwallowFever)
			isV17_FeverMode_Trigger = false;
		
        if(isV112_SwallowFever)
            isV110_NoFeverChest = true;

        isV112_NoFever = true;

		isV112_ReduceObstacle = true;

		isV112_MapScreen_AsMainMenu = true;

		isV110_RandomTowerSize = true;
		// Assigned true here whatever the isV112_SwallowFever branch above decided.
		isV110_NoFeverChest = true;

        isV110_CharacterMove = false;

        isV113_Skins = false;

        isV112_MapScreen_HomeBtn = false;
        isV112_MapScreen_WorldOver_CloundAnimation = false;
        isV112_MapScreen_CompleteFirstWorld = false;

		#region UI

		// The UI flags choose how the progression bar is presented; only C is on.
		isV114_ProgressionBar_A = false; //"ProgressionBar" control only...(Color)
		isV114_ProgressionBar_B = false; //"MainMenu UI" control only...(Scale)
		isV114_ProgressionBar_C = true; //Path, Current, Next... (Type)

		#endregion
	

		#endregion
        
        #region Aspect Screen
		/// <summary>
		/// /aspect screen expand////
		/// </summary>
		float aspectRatio = Screen.height / (float)Screen.width;
		// Height divided by width; for example 2340 by 1080 gives about 2.17, above 1.9, so the
		// field of view widens to 65.
		if (aspectRatio > 1.9f)
			Camera.main.fieldOfView = 65;
		/// <summary>
		/// /aspect screen expand////
		/// </summary>

		#endregion

		#region ANIMALS_SKINS_BUY
		if (isV17_AnimalSkins)
        {
            // With animal skins on, the default skin is marked unlocked and already selected on
            // every launch.
            PlayerPrefs.SetInt("Unlock_Cannon_DefaultSkin", 1);
            PlayerPrefs.SetInt("SelectedOnce_DefaultSkin", 1);
        }

		// One-time migration from index-based cannon keys to name-based skin keys; SkinSet is
		// written as 1 once the migration runs, so this block runs again only if that key is
		// cleared.
		if (PlayerPrefs.GetInt("SkinSet", 0) == 0)
		{
			if (PlayerPrefs.GetInt("Unlock_Cannon_0", 0) == 1)
			{
				PlayerPrefs.SetInt("Unlock_Cannon_DefaultSkin", 1);
				PlayerPrefs.SetInt("SelectedOnce_DefaultSkin", 1);
				// An old integer selection matching this index is replaced by the skin's name
				// under the same key.
				if (PlayerPrefs.GetInt("SelectedCannon", 0) == 0)
					PlayerPrefs.SetString("SelectedCannon", "DefaultSkin");
			}

			if (PlayerPrefs.GetInt("Unlock_Cannon_1", 0) == 1)
			{
				PlayerPrefs.SetInt("Unlock_Cannon_Pony", 1);
				PlayerPrefs.SetInt("SelectedOnce_Pony", 1);
				if (PlayerPrefs.GetInt("SelectedCannon", 0) == 1)
					PlayerPrefs.SetString("SelectedCannon", "Pony");
			}

			if (PlayerPrefs.GetInt("Unlock_Cannon_2", 0) == 1)
			{
				PlayerPrefs.SetInt("Unlock_Cannon_Whale", 1);
				PlayerPrefs.SetInt("SelectedOnce_Whale", 1);
				if (PlayerPrefs.GetInt("SelectedCannon", 0) == 2)
					PlayerPrefs.SetString("SelectedCannon", "Whale");
			}

			if (PlayerPrefs.GetInt("Unlock_Cannon_3", 0) == 1)
			{
				PlayerPrefs.SetInt("Unlock_Cannon_Octopus", 1);
				PlayerPrefs.SetInt("SelectedOnce_Octopus", 1);
				if (PlayerPrefs.GetInt("SelectedCannon", 0) == 3)
					PlayerPrefs.SetString("SelectedCannon", "Octopus");
			}

			if (PlayerPrefs.GetInt("Unlock_Cannon_4", 0) == 1)
			{
				PlayerPrefs.SetInt("Unlock_Cannon_Pig", 1);
				PlayerPrefs.SetInt("SelectedOnce_Pig", 1);
				if (PlayerPrefs.GetInt("SelectedCannon", 0) == 4)
					PlayerPrefs.SetString("SelectedCannon", "Pig");
			}

			if (PlayerPrefs.GetInt("Unlock_Cannon_5", 0) == 1)
			{
				PlayerPrefs.SetInt("Unlock_Cannon_Seahorse", 1);
				PlayerPrefs.SetInt("SelectedOnce_Seahorse", 1);
				if (PlayerPrefs.GetInt("SelectedCannon", 0) == 5)
					PlayerPrefs.SetString("SelectedCannon", "Seahorse");
			}

			PlayerPrefs.SetInt("SkinSet", 1);
			// An old selection that was not moved onto a skin name above is dropped.
			if (PlayerPrefs.GetString("SelectedCannon", "") == "")
				PlayerPrefs.DeleteKey("SelectedCannon");
		}

		#endregion

		/**********Start Fs Ads*************/
		if (isV112_FiveSec_Start_FSAd)
        {
            fsAdsCounter = 5;
            Invoke("CheckForFSAds", 1);
        }
        else if (isV112_SixSec_Start_FSAd)
        {
            fsAdsCounter = 6;
            Invoke("CheckForFSAds", 1);
        }
        else if (isV112_SevenSec_Start_FSAd)
        {
            fsAdsCounter = 7;
            Invoke("CheckForFSAds", 1);
        }
        else if (isV112_EightSec_Start_FSAd)
        {
            fsAdsCounter = 8;
            Invoke("CheckForFSAds", 1);
        }
		//Start New Players with a 100 Gems bonus
        if (isV112_NewSkins && PlayerPrefs.GetInt("FirstTimer_Gem", 0) == 0) {
			PlayerPrefs.SetInt ("Gem", 100);
			PlayerPrefs.SetInt ("FirstTimer_Gem", 1);
		}

        //Change Home Button to false sets AsMainMenu to true after complete first world
        if (isV112_MapScreen_CompleteFirstWorld)
        {
            // Seven levels per world: level 7 gives 6/7 and floors to 0, still the first world;
            // level 8 gives 7/7 = 1.
            int worldLevelsCompleted = Mathf.FloorToInt((PlayerPrefs.GetInt("CurrentLevel", 1) - 1) / 7f);

            if (worldLevelsCompleted == 0)
            {
                isV112_MapScreen_HomeBtn = true;
                isV112_MapScreen_AsMainMenu = false;
            }
            else
            {
                isV112_MapScreen_HomeBtn = false;
                isV112_MapScreen_AsMainMenu = true;
            }
        }

		// InitiateGame runs a tenth of a second after Start, through Invoke rather than a direct
		// call.
		Invoke("InitiateGame", 0.1f);
	}


	/// <summary>
	/// Returns true only when the VoodooSauce player cohort equals the given name, logging the
	/// match.
	/// </summary>
	private bool SetABTests(string _testName)
	{
		bool testStatus = false;

		if (VoodooSauce.GetPlayerCohort() == _testName)
		{
			testStatus = true;
			print(" Cohort enabled ====================  " + _testName);
		} else
			testStatus = false;

		return testStatus;
	}

	/// <summary>
	/// Takes one sample every 0.1 s, each as the reciprocal of the last frame's delta time (a 0.02
	/// s frame gives 50). The thirty-first call averages the samples instead of taking another,
	/// then the counter moves past 30 and no further call is scheduled.
	/// </summary>
	private void CheckDevicePerformance()
	{
		if (FPSCheckCounter < 30)
		{
			FPS[FPSCheckCounter] = 1f / Time.deltaTime;
			Invoke("CheckDevicePerformance", .1f);
		} else
		{
			float fpsSum = 0;

			for (int i = 0; i < FPS.Length; i++)
				fpsSum += FPS[i];

			SetDevicePerformance(fpsSum / FPS.Length);
		}
		FPSCheckCounter++;
	}

	/// <summary>
	/// An average of 50 or less selects quality level 1, stores QualityControl 1 and turns Haptic
	/// off; above 50 selects level 2 and stores QualityControl 2. Haptic is not changed in that
	/// case. For example, thirty samples of 45 average to 45 and take the low path.
	/// </summary>
	private void SetDevicePerformance(float averageFps)
	{
		print("Average FPS ======  " + averageFps);

		if (averageFps <= 50)
		{
			print("Decreasing Quality " + averageFps);
			// The level is only set when it differs, which avoids reapplying the same settings.
			if (QualitySettings.GetQualityLevel() != 1)
				QualitySettings.SetQualityLevel(1, true);
			
			PlayerPrefs.SetInt("QualityControl", 1);
			PlayerPrefs.SetInt("Haptic", 0);
		} else
		{
			print("Increasing Quality " + averageFps);
			if (QualitySettings.GetQualityLevel() != 2)
				QualitySettings.SetQualityLevel(2, true);
			
			PlayerPrefs.SetInt("QualityControl", 2);
		}
	}


	/// <summary>
	/// Each call uses up one attempt. With a counter of 5, failed calls leave 4, 3, 2, 1 and
	/// reschedule; the fifth leaves 0 and stops, so there are up to five tries one second apart.
	/// When an ad is available it is shown and any pending retry is cancelled.
	/// </summary>
	private void CheckForFSAds()
	{
		fsAdsCounter--;
		print("Is Interstitial Available : " + VoodooSauce.IsInterstitialAvailable());
		if (VoodooSauce.IsInterstitialAvailable())
		{
			VoodooSauce.ShowInterstitial(AdsShown, false);
			CancelInvoke("CheckForFSAds");
		} else
		{
			if (fsAdsCounter > 0)
				Invoke("CheckForFSAds", 1);
		}

	}

	void AdsShown() // calls after Ad shows, for analytics, etc.
	{
		print("Ad Show FS Start");
	}

	//CAll All necessary Initial Function
	public void InitiateGame()
	{
        
		// The theme comes from MapScreen for the stored level, which defaults to 1.
		currentTheme = MapScreen.instance.GetThemeNumber(PlayerPrefs.GetInt("CurrentLevel", 1));

        // Repeats Start's first-world check, so the map flags follow the stored level each time a
        // level begins, not only at launch.
        if (isV112_MapScreen_CompleteFirstWorld)
        {
            int worldLevelsCompleted = Mathf.FloorToInt((PlayerPrefs.GetInt("CurrentLevel", 1) - 1) / 7f);

            if (worldLevelsCompleted == 0)
            {
                isV112_MapScreen_HomeBtn = true;
                isV112_MapScreen_AsMainMenu = false;
            }
            else
            {
                isV112_MapScreen_HomeBtn = false;
                isV112_MapScreen_AsMainMenu = true;
            }
        }
        
        if (isV112_MapScreen_AsMainMenu)
        {
            if (isLevelCleared)
            {
                // A theme change is flagged only when the theme differs from the one recorded at
                // the previous run.
                if (prevTheme != currentTheme)
                    MapScreen.instance.isThemeChanged = true;
                // After a clear, the map opens on CurrentLevel - 1, the level before the stored
                // one, since EnableLevelClearScreeen advances CurrentLevel.
                MapScreen.instance.EnableScreen(PlayerPrefs.GetInt("CurrentLevel", 1) - 1);
                MapScreen.instance.ActivateLevelClearEffect(PlayerPrefs.GetInt("CurrentLevel", 1) - 1);
            }
            else
                MapScreen.instance.EnableScreen(PlayerPrefs.GetInt("CurrentLevel", 1));
        }
        else if (isV112_MapScreen_WorldOver_CloundAnimation)
        {
            // Without the map as main menu, the cloud-animation mode shows the map only when a
            // clear also changed the theme, hiding the HUD and menu.
            if (isLevelCleared && prevTheme != currentTheme)
            {
                MapScreen.instance.isThemeChanged = true;
                MapScreen.instance.EnableScreen(PlayerPrefs.GetInt("CurrentLevel", 1) - 1);
                MapScreen.instance.ActivateLevelClearEffect(PlayerPrefs.GetInt("CurrentLevel", 1) - 1);
                HUD_Manager.instance.EnableScreen(false);
                Menu.instance.EnableObj(false);
            }
        }
			
		// Records the theme and clears the flag before the level is built, ready for the next
		// comparison.
		prevTheme = currentTheme;
		isLevelCleared = false;

		StartNewLevel();


	}

	public void StartNewLevel()
	{
		if (isV110_CameraSmoothMovement)
			CameraManager.instance.DisableSmoothFollow();

		// Theme flags are rebuilt from currentTheme only in map-screen modes; otherwise
		// ThemeManager keeps whatever flags it already has.
		if (isV112_MapScreen_HomeBtn || isV112_MapScreen_AsMainMenu || isV112_MapScreen_CompleteFirstWorld || isV112_MapScreen_WorldOver_CloundAnimation)
		{
			ThemeManager.instance.isIceTheme = false;
			ThemeManager.instance.isSuperBowl = false;
			ThemeManager.instance.isGreenTheme = false;
			ThemeManager.instance.isDesertTheme = false;
			ThemeManager.instance.isForestTheme = false;
			ThemeManager.instance.isChocolateTheme = false;

			// Theme 0, and any value outside 1 to 5, leaves every theme flag false.
			switch (currentTheme)
			{
			case 0:
			
					break;
			case 1:
					ThemeManager.instance.isChocolateTheme = true;
					break;
			case 2:
					ThemeManager.instance.isIceTheme = true;
					break;
			case 3:
					ThemeManager.instance.isDesertTheme = true;
					break;
			case 4:
					ThemeManager.instance.isForestTheme = true;
					break;
			case 5:
					ThemeManager.instance.isSuperBowl = true;
					break;

			}


		}

		// The theme is applied before colors, rocks and the level layout are created, then the
		// HUD, bases and ball bar are reset.
		ThemeManager.instance.SetTheme();
		ColorManager.instance.SetColor();
		RockManager.instance.ResetRocks();
		LevelManager.instance.CreateNewLevel();
		HUD_Manager.instance.EnableScreen(true);
		HUD_Manager.instance.CreateDots();
		HUD_Manager.instance.UpdateScoreText();
		BaseManager.instance.SetAllBase();
		BallsManager.instance.ResetBar ();
		AudioManager_Pitch.instance.SetClipCounter();

		if (isV15_ExplodeCannon)
			TankAnimation.instance.EnableTank();

		if (isV17_AnimalSkins)
		{
			CameraManager.instance.AssignZoomedPos();
			TankAnimation.instance.PoseCharacter();
		} 

		if (isV17_FeverMode_AutoExtended)
			BallsManager.instance.isFeverExtended = false;

		// The sub-level starts after the level and bases exist, because it reads base positions by
		// pattern index.
		StartSubLevel();

		// Snowfall plays on the ice theme, or on every level when the snow flag is set.
		if (isV18_SnowFallEveryLevel || ThemeManager.instance.isIceTheme)
			Particles_Manager.instance.Play_SnowFallParticle();
		else
			Particles_Manager.instance.Stop_SnowParticle();


		VoodooSauce.OnGameStarted();

		// Analytics name the level as "Level_" plus the stored level number.
		Custom_Gameanalytics.instance.SendProgressionEvent(Custom_Gameanalytics.ProgressionState.Start, "Level_" + PlayerPrefs.GetInt("CurrentLevel", 1).ToString());
	}

	public void StartSubLevel()
	{
		// The stack and rings sit at the stack point of the base for the current pattern, the
		// rings half a unit lower.
		StackManager.instance.defaultPos = BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].StackPos.position;
		RingsManager.instance.transform.position = BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].StackPos.position + new Vector3 (0, -.5f, 0);

		// The tank is placed directly only on the first pattern; later patterns move it along the
		// path built in SubLevelClear.
		if (LevelManager.instance.currentPatternNo == 0)
		{
			TankAnimation.instance.AssignPosition(new Vector3[] {BaseManager.instance.BaseArray[0].TankPos.position});

		} 
		BallsManager.instance.transform.forward = TankAnimation.instance.transform.forward;
		// The ball spawner faces the same way as the tank and sits one unit behind it, then its
		// height is fixed at -1.75.
		BallsManager.instance.transform.position = TankAnimation.instance.transform.position - TankAnimation.instance.transform.forward.normalized;

		Vector3 ballsPos = BallsManager.instance.transform.position;
		ballsPos.y = -1.75f;
		BallsManager.instance.transform.position = ballsPos;

		BaseManager.instance.SetStaticCollider();
		// Reopens the clear/fail gate before rings and balls are generated.
		canAcceptCall = true;
		RingsManager.instance.GenerateRings();
		BallsManager.instance.GenerateBalls();
		HUD_Manager.instance.SetHitCountValues();

		// The tower skin cycles with the level: with 3 towers, level 5 gives (5 - 1) % 3 = 1.
		StackManager.instance.stackSkinsCounter = (PlayerPrefs.GetInt("CurrentLevel", 1) - 1) % StackManager.instance.StackTowerArray.Length;
		StackManager.instance.AssignCurrentTower(StackManager.instance.stackSkinsCounter, LevelManager.instance.HitValuesArray[LevelManager.instance.currentPatternNo]);

        //Haptic Trigger to signal the level start soon
        CustomHaptic.instance.Trigger_Medium();

        // With the ad flag on, the final sub-level (index subLevelCount - 1) shows the boss-level
        // popup.
        if(isV17_FSAds && LevelManager.instance.currentPatternNo == LevelManager.instance.subLevelCount-1)
            Popup.instance.EnableObj(true, Popup.PopUpEnum.ReadyForBossLevel);

        if (isV17_Splash_StayLonger)
            Particles_Manager.instance.ClearSplashLongParticle();
    }

	public void StartInput()
	{
		BallsManager.instance.StartInput();
	}

	/// <summary>
	/// Revives after a fail: reopens the gate, resumes the rings, refills the balls and restarts
	/// input, counting each revive in ReviveCounter.
	/// </summary>
	public void ContinueGame()
	{
		canAcceptCall = true;
		RingsManager.instance.UnpauseRingsRotation();
		BallsManager.instance.GenerateBalls_Continue();
		BallsManager.instance.StartInput();

		PlayerPrefs.SetInt("ReviveCounter", PlayerPrefs.GetInt("ReviveCounter", 0) + 1);

		if (isV15_ExplodeCannon)
			TankAnimation.instance.EnableTank();

		VoodooSauce.TrackCustomEvent ("CountinueBtnPress");
	}

	/// <summary>
	/// The clear screen appears after one second; finish and analytics events are sent at once.
	/// </summary>
	public void LevelClear()
	{
		Invoke("EnableLevelClearScreeen", 1);

		VoodooSauce.OnGameFinished(true, instance.score);
		Custom_Gameanalytics.instance.SendProgressionEvent(Custom_Gameanalytics.ProgressionState.Complete, "Level_" + PlayerPrefs.GetInt("CurrentLevel", 1).ToString());

		if (isV17_AnimalSkins)
		{
			Custom_Gameanalytics.instance.SendDesignEvent(TankAnimation.instance.CurrentTank.myName);
		}

	}




	/// <summary>
	/// Stops and lowers the rings and disables the static collider of the current pattern's base.
	/// </summary>
	public void StopRings()
	{
		RingsManager.instance.StopRingsRotation();

		RingsManager.instance.GoDown();
 
		BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].StaticCollider.gameObject.SetActive(false);
	}

	public void SubLevelClear()
	{
		if (canAcceptCall)
		{
			canAcceptCall = false;
			BallsManager.instance.StopInput();

			// CheckLevelClear decides between moving to the next base and finishing the level.
			bool isLevelComplete = LevelManager.instance.CheckLevelClear();
			if (isV110_CharacterMove)
				if (!isLevelComplete)
					TankAnimation.instance.SetDefaultPos_EverySubLevelClear();

			if (!isLevelComplete)
			{
				// The path runs from the previous base's stack point through the current base's
				// middle and tank points to its stack point. Indexing currentPatternNo - 1
				// requires currentPatternNo to be at least 1 here.
				Vector3[] tankPath = new Vector3[4];
				tankPath[0] = BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo-1].StackPos.position;
				tankPath[1] = BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].MiddlePos.position;
				tankPath[2] = BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].TankPos.position;
				tankPath[3] = BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].StackPos.position;
				TankAnimation.instance.AssignPosition(tankPath);
			} else
			{
				LevelClear();
			}

			HUD_Manager.instance.SubLevelClear();

            //Sub level haptic
            CustomHaptic.instance.Trigger_Heavy();
            // A second heavy pulse 0.4 s after the first gives a double haptic on each sub-level
            // clear.
            Invoke("DelayHapticTriggerHeavy", .4f);
        }
	}


    void DelayHapticTriggerHeavy()
    {
        CustomHaptic.instance.Trigger_Heavy();
    }
	
    

	public void LevelFail()
	{
		if (canAcceptCall)
		{
			canAcceptCall = false;
			// Counts every accepted fail in GetDestroyedCounter.
			PlayerPrefs.SetInt("GetDestroyedCounter", PlayerPrefs.GetInt("GetDestroyedCounter", 0) + 1);
			RingsManager.instance.StopRingsRotation();
			BallsManager.instance.StopInput();
			BallsManager.instance.StopAllBalls();
			// The continue popup waits two seconds when the exploding cannon is on, otherwise one.
			if(isV15_ExplodeCannon)
				Invoke("ShowCountinue", 2);
			else
				Invoke("ShowCountinue", 1);  

			VoodooSauce.OnGameFinished(false, instance.score);
			Custom_Gameanalytics.instance.SendProgressionEvent(Custom_Gameanalytics.ProgressionState.Fail, "Level_" + PlayerPrefs.GetInt("CurrentLevel", 1).ToString());
			 
			if (isV17_AnimalSkins)
			{
				Custom_Gameanalytics.instance.SendDesignEvent(TankAnimation.instance.CurrentTank.myName);
			}

            CustomHaptic.instance.Trigger_Heavy();
        }
	}

	void ShowCountinue()
	{
		CountinueScreen.instance.EnablePopup(true);
	}

	void EnableLevelClearScreeen()
	{
		// The leaderboard receives the level just cleared, before CurrentLevel is advanced below.
		Leaderboard.instance.SendScoreLeaderboard(PlayerPrefs.GetInt("CurrentLevel", 1));

		LevelClearScreen.instance.EnableObj(true);

		//for next level
		PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("CurrentLevel", 1) + 1);
	}

	/// <summary>
	/// DOKill(false) stops any running tweens on the camera parent without completing them, so
	/// repeated calls do not stack tweens. The new tween turns it a full 360 degrees every 30 s,
	/// linearly and without end (loops -1).
	/// </summary>
	public void StartCameraRotation()
	{
		CameraParent.DOKill(false);
		CameraParent.DOLocalRotate(new Vector3(0,360,0), 30, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
	}

	/// <summary>
	/// Input starts only after the stack is out, with the map screen hidden and the menu inactive;
	/// with animal skins on, the camera move must also be complete.
	/// </summary>
	public void StartGameFromMenu()
	{
		if (isV17_AnimalSkins)
		{
			if (!StackManager.instance.isStackOut)
				return;
			
			if (!CameraManager.instance.isMovementComplete)
				return;
			
			if (MapScreen.instance.gameObject.activeSelf)
				return;
			
			if (!Menu.instance.gameObject.activeSelf)
				StartInput();
		} else
		{
			if (!StackManager.instance.isStackOut)
				return;

			if (MapScreen.instance.gameObject.activeSelf)
				return;

			if (!Menu.instance.gameObject.activeSelf)
				StartInput();
		}
	}

	/// <summary>
	/// Shows an interstitial through VoodooSauce; the callback only logs.
	/// </summary>
	public void ShowInterstitial()
	{
		VoodooSauce.ShowInterstitial(MyInterstitialCompleteCallback, false);
	}
		
	void MyInterstitialCompleteCallback()
	{
		print("Interstitial Displayed");
	}
}
