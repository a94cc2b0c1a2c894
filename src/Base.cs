/*
 * Holds one base's anchor transforms, texts and path-arrow image. On Start it builds the boss
 * label from two localized keys and shows the arrows when the show-path flag is set.
 * ChangeColorOfArrow, called from BallsManager's path check, switches between the two inspector
 * colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class Base : MonoBehaviour
{
    public Transform TankPos;
    public Transform StackPos;
    public Transform MiddlePos;

    // For raycast from tank's fire point
    public Transform StaticCollider;

    public Text HitText;
    public Text BossLevelText;

    public Image ArrowsImage;

    public Transform[] ConfettiParticlePos;

    public Color Arrow_HighlightColor;
    public Color Arrow_DullColor;

    private void Start()
    {
        BossLevelText.text = LocalizationManager.instance.GetLocalizedValue("BOSS") + "\n" + LocalizationManager.instance.GetLocalizedValue("LEVEL");


        // To show path
        if (GameManager.instance.isV110_ShowPath)
        {
            ArrowsImage.gameObject.SetActive(true);
        }
    }

    public void ChangeColorOfArrow(bool _isPathClear)
    {
        if (_isPathClear)
        {
            ArrowsImage.color = Arrow_HighlightColor;
        }
        else
        {
            ArrowsImage.color = Arrow_DullColor;
        }
    }
}
