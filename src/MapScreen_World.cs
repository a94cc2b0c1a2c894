/*
 * Holds one world's bases and its slot in MapScreen's ring; SetTheme numbers bases seven levels
 * per theme step (theme 2 gives 15, 16 and so on) and refreshes them.
 */
using UnityEngine;

public class MapScreen_World : MonoBehaviour {

    public MapScreen_BaseElement[] AllBase;
    public int myNumber;
    public float myDifferenceInZ;
    public string themeName;
    /// <summary>
    /// May go negative or past 5, since ChangeMap shifts it by 6.
    /// </summary>
    public int LevelThemeNumber;

	// Use this for initialization
	void Start () {
	
	}

    public void KillEverythingInWorld()
    {
        for (int i = 0; i < AllBase.Length; i++)
        {
            AllBase[i].DoKillEverything();
        }
    }

    public void SetTheme(int _currentLevelNumber)
    {

        for (int i = 0; i < AllBase.Length; i++)
        {
            AllBase[i].levelNumber = i + 1 + (LevelThemeNumber * 7);
            AllBase[i].SetLevel(_currentLevelNumber);
        }
    }

    public void ClearLevelEffect(int _baseIndex)
    {
        AllBase[_baseIndex].ClearLevelEffect();
    }
}
