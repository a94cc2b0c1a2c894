/*
 * Decides whether one cannon unlocks, using the UnlockValues entry whose ABTestName matches the
 * player cohort, or the first entry if none matches. The rule is either a gem count or an
 * achievement counter read from PlayerPrefs. OpenCharacter sets the unlock flag and sends an
 * analytics event only if the cannon was never selected.
 */
using UnityEngine;
using DG.Tweening;

public class CannonElement_Selection : MonoBehaviour {

	public TankElement tankElement;
	public Transform Rotator;
	public int myNumber;
	public bool isUnlocked;
	public bool isRecentlyUnlocked;

	public UnlockValues currentObj;
	public UnlockValues[] UnlockValuesArray;
	void Awake() {
		currentObj = UnlockValuesArray[0];
		// Later matches overwrite earlier ones, so the last matching entry wins.
		for (int i = 0; i < UnlockValuesArray.Length; i++) {
			if (VoodooSauce.GetPlayerCohort () == UnlockValuesArray [i].ABTestName) {
				currentObj = UnlockValuesArray [i];
			}
		}
	}
	void Start () {
		
	}
	
	public void CurrentSelected() {
		tankElement.PoseCharacter ();
	}
	public void Deselect() {
		tankElement.AllignedToPerfectPos_CharacterScreen ();
	}

	public bool CheckForUnlock() {
		// Needs strictly more gems than GemCount: 100 passes only at 101. Returns true without
		// writing unlock prefs.
		if(currentObj.lockBase == UnlockValues.LockBased.GemBased && currentObj.GemCount < PlayerPrefs.GetInt("Gem",0) && !isUnlocked) {
			return true;
		}
		else if(currentObj.lockBase == UnlockValues.LockBased.AchievementBased || currentObj.lockBase == UnlockValues.LockBased.GemOrAchievement) {
			return CheckForAchievements();
		}
		else {
			if(PlayerPrefs.GetInt("SelectedOnce_"+tankElement.myName,0) == 1) {
				return false;
			}
			return false;
		}
	}

	public bool CheckForAchievements() {
		// Numbers 6 and 12 compare the level strictly, so value 5 needs level 6. Others pass on
		// equality, and unknown numbers return false.
		if(currentObj.AchvmentArrayNumber == 6) {
			if(currentObj.AchvmentValue < PlayerPrefs.GetInt("CurrentLevel",1)) {
				return OpenCharacter();
			}
		}
		else if(currentObj.AchvmentArrayNumber == 7) {
			if(currentObj.AchvmentValue <= PlayerPrefs.GetInt("NearMissCounter",0)) {
				return OpenCharacter();
			}
		}
		else if(currentObj.AchvmentArrayNumber == 8) {
			if(currentObj.AchvmentValue <= PlayerPrefs.GetInt("GetDestroyedCounter",0)) {
				return OpenCharacter();
			}
		}
		else if(currentObj.AchvmentArrayNumber == 4) {
			if(currentObj.AchvmentValue <= PlayerPrefs.GetInt("PlayDaysInRow",1)) {
				return OpenCharacter();
			}
		}
		else if(currentObj.AchvmentArrayNumber == 10) {
			if(currentObj.AchvmentValue <= PlayerPrefs.GetInt("ReviveCounter",0)) {
				return OpenCharacter();
			}
		}
		else if(currentObj.AchvmentArrayNumber == 12) {
			if(currentObj.AchvmentValue < PlayerPrefs.GetInt("CurrentLevel",1)) {
				return OpenCharacter();
			}
		}

		return false;
	}

	public bool OpenCharacter() {
		// A cannon already selected once clears isRecentlyUnlocked and sends no event.
		if(PlayerPrefs.GetInt("SelectedOnce_"+tankElement.myName,0) == 0) {
			isRecentlyUnlocked = true;
			PlayerPrefs.SetInt("Unlock_Cannon_"+tankElement.myName,1);
			Custom_Gameanalytics.instance.SendDesignEvent(tankElement.myName+"_unlocked");

			return true;
		}
		else {
			isRecentlyUnlocked = false;
			return false;
		}
	}
}
