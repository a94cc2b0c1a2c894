/*
 * Applies the active color palette to shared materials, the directional light, fog and the camera
 * background whenever ColorManager raises its changeColor event. Every value is read from
 * ColorManager.instance.CurrentColorObj, so that object must be filled before the event fires.
 */
using UnityEngine;
using UnityEngine.UI;
public class ColorAssigner : MonoBehaviour
{
    public Material BaseMat, PillarMat, StoneMat, WaterMat, GroundMat, ColliderMat, ColliderParentMat, PlayerMat, PlayerBallMat, MaskMat;
    public Light DirectionalLight;
    public Image BarImage, FireBallBtnImage;
    void Start()
    {

    }
    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled or destroyed assigner
        // from being called by the static event.
        ColorManager.changeColor += SelectType;
    }

    private void OnDisable()
    {
        ColorManager.changeColor -= SelectType;
    }

    void SelectType()
    {
        BaseMat.color = ColorManager.instance.CurrentColorObj.BaseColor;
        // The mask material takes the same base color, so it blends with the base.
        MaskMat.color = ColorManager.instance.CurrentColorObj.BaseColor;
        PillarMat.color = ColorManager.instance.CurrentColorObj.PillarColor;
        GroundMat.color = ColorManager.instance.CurrentColorObj.GroundColor;

        // The ice theme forces stones to white and ignores the palette's StoneColor.
        if (ThemeManager.instance.isIceTheme)
        {
            StoneMat.color = Color.white;
        }
        else
        {
            StoneMat.color = ColorManager.instance.CurrentColorObj.StoneColor;
        }
       
        // This flag replaces the palette's collider color with a fixed red.
        if (GameManager.instance.isV15_RedBarrier)
        {
            ColliderMat.color = new Color32(240, 44, 44, 255);
        }
        else
        {
            ColliderMat.color = ColorManager.instance.CurrentColorObj.ColliderColor;
        }

        ColliderParentMat.color = ColorManager.instance.CurrentColorObj.ColliderParentColor;
        PlayerMat.color = ColorManager.instance.CurrentColorObj.PlayerColor;
        PlayerBallMat.color = ColorManager.instance.CurrentColorObj.PlayerBallColor;
        WaterMat.color = ColorManager.instance.CurrentColorObj.WaterColor;
        DirectionalLight.color = ColorManager.instance.CurrentColorObj.LightColor;
        RenderSettings.fogColor = ColorManager.instance.CurrentColorObj.FogColor;

        // Under the green theme the camera background keeps its existing color; otherwise it
        // matches the fog.
        if (!ThemeManager.instance.isGreenTheme)
        {
            CameraManager.instance.GetComponent<Camera>().backgroundColor = ColorManager.instance.CurrentColorObj.FogColor;
        }
    }
}
