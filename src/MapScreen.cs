/*
 * Runs the level map: it lays the world objects out in a ring along z around the player's current
 * part, rotates that ring as the camera is dragged across it, and shows progress markers, lights,
 * fog and cloud while the map is open. EnableScreen builds the ring and shows the screen.
 * ChangeMap, called by MapCamera on each background hit, moves one world from one end of the ring
 * to the other. DeactivateMapScreen undoes the scene changes. A cleared level runs a chain:
 * ActivateLevelClearEffect, DelayLevelClearEffect, the base's animation, MoveCamera, then
 * EnableMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapScreen : MonoBehaviour
{
    public static MapScreen instance;
    public MapScreen_World[] AllWorldsArray;
    public GameObject MapScreen_HomeBtnObj;
    public GameObject MapScreen_MainMenuObj;
    public Text CurrentLevelText;
    /// <summary>
    /// Same world objects as AllWorldsArray, ordered by their place along z; each world's myNumber
    /// is its slot here.
    /// </summary>
    public MapScreen_World[] RepositionedWorldsArray;
    /// <summary>
    /// Background of the last touch; ChangeMap compares against it to notice when the finger
    /// crosses into another world, and it is null until the first hit after a layout.
    /// </summary>
    public GameObject prevTouchBG;
    /// <summary>
    /// World of the last background hit; MapCamera reads its LevelThemeNumber and gap to clamp the
    /// camera.
    /// </summary>
    public MapScreen_World currentMap;
    public GameObject CloudObj;
    /// <summary>
    /// Unwrapped part of the player's level, (level - 1) / 7 rounded down, so unlike the wrapped
    /// index it keeps growing past 5.
    /// </summary>
    public int currentPartNumber;
    private int scrollingPartNumber;
    public Transform CurrentLevelParticleObj;
    public Material NormalColorMat;
    public Material BlackWhiteMat;
    public Material RingNormalMat;
    [HideInInspector] public bool isThemeChanged = false;

    public Light MapLight;
    public Light DefaultLight;

    public Color32 MapFogColor;
    /// <summary>
    /// Fog colour in place when the map opened, put back by DeactivateMapScreen.
    /// </summary>
    private Color32 prevFogColor;

    // Use this for initialization
    void Start()
    {
        if (MapScreen.instance == null)
        {
            MapScreen.instance = this;
        }

        // Height over width: 1920 by 1080 gives 1.78 and keeps 60, while 2340 by 1080 gives 2.17
        // and widens to 70.
        float camRatio = (float)Screen.height / Screen.width;
        if (camRatio < 1.4f)
        {
            MapCamera.instance.thisCamera.fieldOfView = 60;
        }
        else if (camRatio > 1.9f)
        {
            MapCamera.instance.thisCamera.fieldOfView = 70;
        }
        else
        {
            MapCamera.instance.thisCamera.fieldOfView = 60;
        }

        // Hidden until EnableScreen turns it back on; the rest of Start still runs.
        gameObject.SetActive(false);

        RepositionedWorldsArray = new MapScreen_World[AllWorldsArray.Length];
        for (int i = 0; i < AllWorldsArray.Length; i++)
        {
            RepositionedWorldsArray[i] = AllWorldsArray[i];
            // myNumber starts as the authored index, and each gap is this world's z minus the
            // previous world's; the first world has none before it and gets -56.
            AllWorldsArray[i].GetComponent<MapScreen_World>().myNumber = i;
            if (i - 1 >= 0)
            {
                AllWorldsArray[i].GetComponent<MapScreen_World>().myDifferenceInZ = AllWorldsArray[i].transform.localPosition.z - AllWorldsArray[i - 1].transform.localPosition.z;
            }
            else
            {
                AllWorldsArray[i].GetComponent<MapScreen_World>().myDifferenceInZ = -56;
            }
        }
    }

    public int GetThemeNumber(int _currentLevelNumber)
    {
        int partNumber = 0; //Number range 0-5

        // E.g. level 15 gives 14 / 7 = 2, and level 43 gives 6, which the wrap below turns into 0.
        partNumber = Mathf.FloorToInt((_currentLevelNumber - 1) / 7f);

        //somehow when on second map, theme number is more than 5. Because the series is like: beach(4), forest(5),mid forest(0)...
        partNumber = partNumber % 6;

        return partNumber;
    }

    public void EnableScreen(int _currentLevelNumber)
    {
        BlinkEffect.instance.ActivateBlinkEffect();
        int partNumber = 0; //Number range 0-5
        int levelNumber = 0; //Number range 0-6

        // Seven levels per part; levelNumber below picks the base inside it, so level 10 gives
        // part 1, base 2.
        currentPartNumber = Mathf.FloorToInt((_currentLevelNumber - 1) / 7f);

        //somehow when on second map, theme number is more than 5. Because the series is like: beach(4), forest(5),mid forest(0)...
        partNumber = currentPartNumber % 6;
        levelNumber = (_currentLevelNumber - 1) % 7;
        scrollingPartNumber = currentPartNumber;
        int worldIndex = partNumber;
        // Slot 3 onward takes the current part and the worlds after it, with theme numbers
        // counting up from currentPartNumber. The next worlds in AllWorldsArray fill slots 0-2
        // with the three numbers below it. E.g. with six worlds and level 10, slots 3-5 hold
        // worlds 1, 2, 3 as themes 1, 2, 3, and slots 0-2 hold worlds 4, 5, 0 as themes -2, -1, 0.
        for (int i = 3; i < RepositionedWorldsArray.Length; i++)
        {
            RepositionedWorldsArray[i] = AllWorldsArray[worldIndex];
            worldIndex++;
            if (worldIndex >= AllWorldsArray.Length)
            {
                worldIndex = 0;
            }
            RepositionedWorldsArray[i].LevelThemeNumber = scrollingPartNumber + (i - 3);
        }

        for (int i = 0; i < 3; i++)  //behind world. these are 3 world behind.
        {
            RepositionedWorldsArray[i] = AllWorldsArray[worldIndex];
            worldIndex++;
            if (worldIndex >= AllWorldsArray.Length)
            {
                worldIndex = 0;
            }
            RepositionedWorldsArray[i].LevelThemeNumber = scrollingPartNumber + (i - 3);
        }

        //reposition all worlds
        for (int i = 0; i < RepositionedWorldsArray.Length; i++)
        {
            Vector3 pos = RepositionedWorldsArray[i].transform.localPosition;
            if (i == 0)  //Dont worry about first number//Only change Z coordinate for other numbers
            {
                pos.z = 0;
            }
            else
            {
                // Each world sits its own gap beyond the slot before it, counting from z 0 in slot
                // 0; SetTheme then renumbers its bases from the theme number set above.
                pos.z = RepositionedWorldsArray[i - 1].transform.localPosition.z + RepositionedWorldsArray[i].GetComponent<MapScreen_World>().myDifferenceInZ;
            }
            RepositionedWorldsArray[i].transform.localPosition = pos;
            RepositionedWorldsArray[i].myNumber = i;
            RepositionedWorldsArray[i].SetTheme(_currentLevelNumber);
        }
        // The worlds are laid out afresh, so the next touch is not compared with one from the old layout.
        prevTouchBG = null;

        // The layout loop has already moved this world, so its circle's z is the new one.
        MapCamera.instance.transform.position = new Vector3(499, 21, AllWorldsArray[partNumber].AllBase[levelNumber].GreenCircle.transform.position.z - 10);
        MapScreen_HomeBtnObj.SetActive(false);
        MapScreen_MainMenuObj.SetActive(false);
        // The flag combination decides which button shows; in main-menu mode the menu stays hidden
        // once the level is cleared.
        if (GameManager.instance.isV112_MapScreen_HomeBtn || GameManager.instance.isV112_MapScreen_WorldOver_CloundAnimation)
        {
            MapScreen_HomeBtnObj.SetActive(true);
        }
        else if (GameManager.instance.isV112_MapScreen_AsMainMenu)
        {
            if(!GameManager.instance.isLevelCleared)
            {
                MapScreen_MainMenuObj.SetActive(true);
            }
        }
        else
        {
            MapScreen_HomeBtnObj.SetActive(false);
            MapScreen_MainMenuObj.SetActive(false);
        }
        // The label uses the saved CurrentLevel (default 1), not the argument.
        CurrentLevelText.text = LocalizationManager.instance.GetLocalizedValue("LEVEL") + " " + PlayerPrefs.GetInt("CurrentLevel",1).ToString();

        CameraManager.instance.gameObject.SetActive(false);

        DefaultLight.gameObject.SetActive(false);
        MapLight.gameObject.SetActive(true);

        // Runs 0.05 s later through Invoke, so prevFogColor is captured then and not here.
        Invoke("ChangeFogColor", 0.05f);

        SetCloud();

        // On a theme change the cloud, just placed at the current theme, is put back at the
        // previous theme and animated forward; the flag is cleared so this happens once.
        if (isThemeChanged)
        {
            RemoveCloud();
            isThemeChanged = false;
        }

        ActivateCurrentLevelParticle();

        gameObject.SetActive(true);
    }

    void ChangeFogColor()
    {
        prevFogColor = RenderSettings.fogColor;
        RenderSettings.fogColor = MapFogColor;
    }

    void ActivateCurrentLevelParticle()
    {
        int partNumber = 0; //Number range 0-5
        int levelNumber = 0; //Number range 0-6

        // Same part and base split as EnableScreen, but read from the saved level; the particle
        // sits 0.05 below that base's green circle.
        partNumber = Mathf.FloorToInt((PlayerPrefs.GetInt("CurrentLevel", 1) - 1) / 7f);

        //somehow when on second map, theme number is more than 5. Because the series is like: beach(4), forest(5),mid forest(0)...
        partNumber = partNumber % 6;
        levelNumber = (PlayerPrefs.GetInt("CurrentLevel", 1) - 1) % 7;
        Vector3 newPos = AllWorldsArray[partNumber].AllBase[levelNumber].GreenCircle.transform.position;

        newPos.y -= 0.05f;
        CurrentLevelParticleObj.position = newPos;
        CurrentLevelParticleObj.gameObject.SetActive(true);
    }

    private int levelNumberOnEffect;

    public void ActivateLevelClearEffect(int _levelNumberOnEffect)
    {
        // The particle is hidden now, and the clear animation starts 1 s later from the stored
        // level.
        CurrentLevelParticleObj.gameObject.SetActive(false);
        levelNumberOnEffect = _levelNumberOnEffect;
        Invoke("DelayLevelClearEffect", 1f);
    }

    void DelayLevelClearEffect()
    {
        int partNumber = 0; //Number range 0-5
        int levelNumber = 0; //Number range 0-6

        partNumber = Mathf.FloorToInt((levelNumberOnEffect - 1) / 7f);

        //somehow when on second map, theme number is more than 5. Because the series is like: beach(4), forest(5),mid forest(0)...
        partNumber = partNumber % 6;
        levelNumber = (levelNumberOnEffect - 1) % 7;
        // E.g. level 7 gives part 0, base 6; indexing AllWorldsArray finds the world wherever the
        // ring has moved it.
        AllWorldsArray[partNumber].ClearLevelEffect(levelNumber);
    }

    public void MoveCamera()
    {
        int partNumber = 0; //Number range 0-5
        int levelNumber = 0; //Number range 0-6

        // This split skips the -1, so it lands on the level after the cleared one: clearing 7
        // gives part 1, base 0.
        partNumber = Mathf.FloorToInt(levelNumberOnEffect / 7f);

        //somehow when on second map, theme number is more than 5. Because the series is like: beach(4), forest(5),mid forest(0)...
        partNumber = partNumber % 6;
        levelNumber = levelNumberOnEffect % 7;

        Vector3 newPos = new Vector3(499, 21, AllWorldsArray[partNumber].AllBase[levelNumber].GreenCircle.transform.position.z - 10);
        // EnableMenu runs once the 1 s camera tween finishes.
        MapCamera.instance.transform.DOMove(newPos, 1f).SetEase(Ease.InOutSine).OnComplete(EnableMenu);
    }

    void EnableMenu()
    {
        // Outside main-menu mode nothing follows the move; here the next base gets colour
        // materials and the particle is placed again from the saved level.
        if (GameManager.instance.isV112_MapScreen_AsMainMenu)
        {
            HUD_Manager.instance.EnableScreen(true);
            Menu.instance.EnableObj(true);
            int partNumber = 0; //Number range 0-5
            int levelNumber = 0; //Number range 0-6

            partNumber = Mathf.FloorToInt(levelNumberOnEffect / 7f);

            //somehow when on second map, theme number is more than 5. Because the series is like: beach(4), forest(5),mid forest(0)...
            partNumber = partNumber % 6;
            levelNumber = levelNumberOnEffect % 7;

            AllWorldsArray[partNumber].AllBase[levelNumber].AssignColorMats();
            ActivateCurrentLevelParticle();
        }
    }

    public void DeactivateMapScreen()
    {
        // Stops every base tween before the map is hidden, then hands the view back to
        // CameraManager, restores the fog and swaps the lights back.
        for (int i = 0; i < AllWorldsArray.Length; i++)
        {
            AllWorldsArray[i].KillEverythingInWorld();
        }
        CameraManager.instance.gameObject.SetActive(true);
        MapScreen_HomeBtnObj.SetActive(false);
        MapScreen_MainMenuObj.SetActive(false);
        gameObject.SetActive(false);

        RenderSettings.fogColor = prevFogColor;

        MapLight.gameObject.SetActive(false);
        DefaultLight.gameObject.SetActive(true);
    }

    public void BackBtnClick()
    {
        HUD_Manager.instance.EnableScreen(true);
        DeactivateMapScreen();
        Menu.instance.EnableObj(true);
    }

    public void ChangeMap(GameObject currentBackground)
    {
        // The hit collider's parent holds the world script.
        currentMap = currentBackground.transform.parent.GetComponent<MapScreen_World>();
        if (prevTouchBG == null)
        {
            prevTouchBG = currentBackground;
        }

        if (prevTouchBG != currentBackground)
        {
            MapScreen_World prevMap = prevTouchBG.transform.parent.GetComponent<MapScreen_World>();
            //Previous background is behind of new this background.
            if (prevMap.myNumber < currentMap.myNumber)
            {
                // A crossing into a later slot rotates the ring forward by one: slot 0's world
                // goes to the far end.
                MapScreen_World firstWorld = RepositionedWorldsArray[0];

                for (int i = 0; i < RepositionedWorldsArray.Length - 1; i++)
                {
                    RepositionedWorldsArray[i] = RepositionedWorldsArray[i + 1];
                }
                RepositionedWorldsArray[RepositionedWorldsArray.Length - 1] = firstWorld;
                //RePosition Numbers
                for (int i = 0; i < RepositionedWorldsArray.Length; i++)
                {
                    RepositionedWorldsArray[i].GetComponent<MapScreen_World>().myNumber = i;
                }

                int repositionedIndex = RepositionedWorldsArray.Length - 1;
                //RePosition new last world
                var newPos = RepositionedWorldsArray[repositionedIndex - 1].transform.localPosition;
                // The new last world sits its own gap beyond the world now before it; its x and y
                // are kept.
                newPos.z += RepositionedWorldsArray[repositionedIndex].myDifferenceInZ;
                newPos.x = RepositionedWorldsArray[repositionedIndex].transform.localPosition.x;
                newPos.y = RepositionedWorldsArray[repositionedIndex].transform.localPosition.y;
                RepositionedWorldsArray[repositionedIndex].transform.localPosition = newPos;

                // E.g. a world at theme -2 becomes 4, with bases for levels 29-35; SetTheme then
                // checks them against the saved level.
                RepositionedWorldsArray[repositionedIndex].LevelThemeNumber += 6;  
                RepositionedWorldsArray[repositionedIndex].SetTheme(PlayerPrefs.GetInt("CurrentLevel", 1));

            }
            else  //Previous background is ahead of new this background
            {
                // A crossing into an earlier or equal slot rotates the other way: the last world
                // moves in front of the old first one.
                MapScreen_World lastWorld = RepositionedWorldsArray[RepositionedWorldsArray.Length - 1];

                for (int i = RepositionedWorldsArray.Length - 1; i > 0; i--)
                {
                    RepositionedWorldsArray[i] = RepositionedWorldsArray[i - 1];
                }
                RepositionedWorldsArray[0] = lastWorld;
                //RePosition Numbers
                for (int i = 0; i < RepositionedWorldsArray.Length; i++)
                {
                    RepositionedWorldsArray[i].GetComponent<MapScreen_World>().myNumber = i;
                }

                int repositionedIndex = 0;
                //RePosition new this first world
                var newPos = RepositionedWorldsArray[repositionedIndex + 1].transform.localPosition;
                // The old first world, now in slot 1, holds the gap measured from the slot before
                // it, so subtracting it places the new first world.
                newPos.z -= RepositionedWorldsArray[repositionedIndex + 1].myDifferenceInZ;
                newPos.x = RepositionedWorldsArray[repositionedIndex].transform.localPosition.x;
                newPos.y = RepositionedWorldsArray[repositionedIndex].transform.localPosition.y;
                RepositionedWorldsArray[repositionedIndex].transform.localPosition = newPos;

                // E.g. 5 becomes -1, whose bases are levels -6 to 0, so all of them show as
                // cleared.
                RepositionedWorldsArray[repositionedIndex].LevelThemeNumber -= 6;                
                RepositionedWorldsArray[repositionedIndex].SetTheme(PlayerPrefs.GetInt("CurrentLevel", 1));
            }
            // Updated only after a crossing, so each crossing rotates the ring once.
            prevTouchBG = currentBackground;

        }
    }

    /// <summary>
    /// Finds the world whose LevelThemeNumber matches the given part number; returns null when
    /// none does.
    /// </summary>
    public Transform RepositionedObject(int _partNumber)
    {
        for (int i = 0; i < RepositionedWorldsArray.Length; i++)
        {
            if (RepositionedWorldsArray[i].LevelThemeNumber == _partNumber)
            {
                return RepositionedWorldsArray[i].transform;
            }
        }
        return null;
    }

    void SetCloud()
    {
        Vector3 pos = CloudObj.transform.localPosition;
        // Indexed in authored order; the cloud goes 27 behind that world's z for DesertTheme and
        // 20 for any other.
        if (AllWorldsArray[GameManager.instance.currentTheme].themeName == "DesertTheme")
        {
            pos.z = AllWorldsArray[GameManager.instance.currentTheme].transform.localPosition.z - 27f;
        }
        else
        {
            pos.z = AllWorldsArray[GameManager.instance.currentTheme].transform.localPosition.z - 20f;
        }
        CloudObj.transform.localPosition = pos;
    }

    void RemoveCloud()
    {
        Vector3 pos = CloudObj.transform.localPosition;

        // Starting from the previous theme's spot lets the tween show the cloud moving.
        if (AllWorldsArray[GameManager.instance.prevTheme].themeName == "DesertTheme")
        {
            pos.z = AllWorldsArray[GameManager.instance.prevTheme].transform.localPosition.z - 27f;
        }
        else
        {
            pos.z = AllWorldsArray[GameManager.instance.prevTheme].transform.localPosition.z - 20f;
        }
        CloudObj.transform.localPosition = pos;

        Vector3 newPos = CloudObj.transform.localPosition;

        if (AllWorldsArray[GameManager.instance.currentTheme].themeName == "DesertTheme")
        {
            newPos.z = AllWorldsArray[GameManager.instance.currentTheme].transform.localPosition.z - 27f;
        }
        else
        {
            newPos.z = AllWorldsArray[GameManager.instance.currentTheme].transform.localPosition.z - 20f;
        }

        // Waits 1 s, then moves over 1 s.
        CloudObj.transform.DOLocalMove(newPos, 1f).SetEase(Ease.InOutSine).SetDelay(1f);
        // Raised after EnableScreen laid out the ring with the old value; MapCamera's clamp reads
        // the new one.
        currentPartNumber++;

    }
}
