/*
 * Serializable unlock settings: an activation flag, a test name, a gem count, an achievement index
 * and value, and a LockBased kind.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[System.Serializable]
public class UnlockValues
{
	public bool isActivate;
	public string ABTestName;

	public int GemCount;

	public int AchvmentArrayNumber;
	public int AchvmentValue;

	public LockBased lockBase;
	public enum LockBased {
		GemBased, 
		AchievementBased,
		SpecialPackage,
		GemOrAchievement,
		WatchVideo,
		CrossPromo
	};

}//CLASS END
