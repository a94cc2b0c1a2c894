/*
 * Asset holding one color palette with fog, scene-object, player and UI colors, plus an array of
 * stack colors; ColorManager copies these fields into its own working instance.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewTheme", menuName = "Theme")]
public class ColorClass : ScriptableObject
{
    public Color32 FogColor = Color.white;
    public Color32 BaseColor= Color.white,
        PillarColor= Color.white,
        StoneColor= Color.white,
        WaterColor= Color.white,
        GroundColor= Color.white,
        LightColor= Color.white,
        ColliderColor= Color.white,
        ColliderParentColor= Color.white,
        PlayerColor= Color.white,
        PlayerBallColor= Color.white,
        UIColor1= Color.white;
    public Color32[] StackArray;
}
