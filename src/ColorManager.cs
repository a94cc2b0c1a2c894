/*
 * Picks a palette for the current level, copies it into a working ColorClass and notifies
 * listeners through the static changeColor event. Boost mode overwrites two colors of that working
 * copy, and deactivation restores every field from the level's palette. Deactivation reads
 * counter, which only SetColor assigns, so SetColor should run first.
 */
using UnityEngine;

[System.Serializable]
public class ColorManager : MonoBehaviour {
    public static ColorManager instance;
    public ColorClass BoostTheme;
    public GameObject BoostLightObj;
    public ColorClass[] AllColors;
    public int[] ColorIndexes;
    int counter;
    public ColorClass CurrentColorObj;
    int prevColorClassIndex;

    public delegate void ChangeColor ();
    public static event ChangeColor changeColor;
    void Awake () {
        if (instance == null) {
            instance = this;
        }
        // Creating a fresh instance means CopyObjects and boost mode change this copy and leave
        // the palette assets in AllColors untouched.
        CurrentColorObj = (ColorClass) ScriptableObject.CreateInstance ("ColorClass");
    }

  public void SetColor()
    {
        // Levels cycle through ColorIndexes: level 5 with three indexes gives (5 - 1) % 3 = 1, so
        // AllColors[ColorIndexes[1]] is used.
        counter = (PlayerPrefs.GetInt ("CurrentLevel", 1) - 1) % ColorIndexes.Length;

        CopyObjects(CurrentColorObj, AllColors[ColorIndexes[counter]]);
        if (changeColor != null)
        {
            
            changeColor();
            // The blink effect runs only when at least one listener is subscribed.
            BlinkEffect.instance.ActivateBlinkEffect(null);
        }
    }
   
   // Boost mode
      public void ActivateBoostMode()
    {
        for (int i = 0; i < AllColors.Length; i++)
        {
            if (CurrentColorObj == AllColors[i])
            {
                prevColorClassIndex = i;
                break;
            }
        }

        CurrentColorObj.BaseColor = BoostTheme.BaseColor;
        CurrentColorObj.ColliderParentColor = BoostTheme.ColliderParentColor;

        if (changeColor != null)
        {
            changeColor();
        }
    }

      public void DeactivateBoostMode()
    {
        CopyObjects(CurrentColorObj, AllColors[ColorIndexes[counter]]);
        if (changeColor != null)
        {
            changeColor();
        }
    }

    void CopyObjects (ColorClass _Destin, ColorClass _Source) {
        _Destin.BaseColor = _Source.BaseColor;
        _Destin.ColliderColor = _Source.ColliderColor;
        _Destin.ColliderParentColor = _Source.ColliderParentColor;
        _Destin.FogColor = _Source.FogColor;
        _Destin.GroundColor = _Source.GroundColor;
        _Destin.LightColor = _Source.LightColor;
        _Destin.PillarColor = _Source.PillarColor;
        _Destin.PlayerBallColor = _Source.PlayerBallColor;
        _Destin.PlayerColor = _Source.PlayerColor;
        _Destin.StoneColor = _Source.StoneColor;
        _Destin.UIColor1 = _Source.UIColor1;
        _Destin.WaterColor = _Source.WaterColor;

        // A new array is allocated so the working copy does not share the source asset's
        // StackArray.
        _Destin.StackArray = new Color32[_Source.StackArray.Length];

        for (int i = 0; i < _Destin.StackArray.Length; i++) {
            _Destin.StackArray[i] = _Source.StackArray[i];
        }
    }
    /// <summary>
    /// Sets the layer on the object and, recursively, on every descendant.
    /// </summary>
    public void ChangeLayers (GameObject go, int layer) {
        go.layer = layer;
        foreach (Transform child in go.transform) {
            ChangeLayers (child.gameObject, layer);
        }
    }

}
