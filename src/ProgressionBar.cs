/*
 * Lays out and updates a row of sub-level markers for a UI progress bar, in a style picked by
 * progressionBarType. CreateDots places the dots (and, for some styles, circles and level labels)
 * centred on zero using LevelManager's subLevelCount and the spacing dist, and builds the
 * ForgroundImages array. SetHitCountValues then stores the hit total that BallHit divides by, and
 * BallHit drains the current dot's fill. SubLevelClear and MainLevelClear recolour markers as
 * LevelManager's currentPatternNo advances, and SetLevelText fills the labels from the saved
 * CurrentLevel value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProgressionBar : MonoBehaviour
{
    /// <summary>
    /// Chooses which branch each method's switch takes. A value that has no case in a switch leaves
    /// the bar untouched by that call.
    /// </summary>
    public enum ProgressionBarTypes
    {
        Default,
        A,
        B,
        C,
        D,
        E,
        F
    }

    public Text LevelText;
    public Text NextLevelText;
    /// <summary>
    /// Hit total for the current sub-level. SetHitCountValues stores it and BallHit uses it as the
    /// divisor, so it must be set before any hit is reported.
    /// </summary>
    private int totalHit;
    public List<GameObject> DotsList;
    public List<GameObject> CirclesList;
    public Image CurrentLevelImage;
    public Image NextLevelImage;
    public Color32 CurrentLevelColor;
    public Color32 NextLevelColor;
    /// <summary>
    /// One fill Image per active dot, indexed by sub-level number. CreateDots rebuilds it for every
    /// style except Default, and BallHit indexes it with currentPatternNo.
    /// </summary>
    Image[] ForgroundImages;
    public ProgressionBarTypes progressionBarType;
    /// <summary>
    /// Horizontal spacing between adjacent dots in local units. The A-style labels are also placed
    /// one dist step beyond each end of the row.
    /// </summary>
    public float dist = 15;

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Lays out the markers for the current sub-level count. Call it after subLevelCount is set and
    /// before BallHit. DotsList must hold at least subLevelCount entries, because circle placement
    /// reads DotsList[i] and DotsList[i - 1]. B also indexes CirclesList[subLevelCount], so its
    /// list needs one more entry than there are dots.
    /// </summary>
    public void CreateDots()
    {
        // Starting x of the first marker, chosen so the visible markers sit centred on zero. Odd
        // count 5 with dist 15: startX = -2*15 = -30, giving -30, -15, 0, 15, 30. Even count 4:
        // startX = 7.5 - 30 = -22.5, giving -22.5, -7.5, 7.5, 22.5.
        float startX = 0;
        if (LevelManager.instance.subLevelCount % 2 != 0)
        {
            int halfCount = LevelManager.instance.subLevelCount / 2;
            startX = -halfCount * dist;
        }

        else
        {
            int halfCount = LevelManager.instance.subLevelCount / 2;
            startX = (dist / 2) - (halfCount * dist);
        }

        switch (progressionBarType)
        {
            case ProgressionBarTypes.Default:
                // Dots beyond subLevelCount are parked at x 2048, far outside the centred row.
                // This lets one prefab list serve any count up to its length.
                for (int i = 0; i < DotsList.Count; i++)
                {
                    if (i < LevelManager.instance.subLevelCount)
                    {
                        DotsList[i].transform.localPosition = new Vector3(startX + (i * dist), 0, 0);
                    }

                    else
                    {
                        DotsList[i].transform.localPosition = new Vector3(2048, 0, 0);
                    }
                }
                break;


            case ProgressionBarTypes.A:

                // Sized to the active count only. Slot i holds the fill Image of dot i, found
                // through the child named Forground.
                ForgroundImages = new Image[LevelManager.instance.subLevelCount];
                for (int i = 0; i < DotsList.Count; i++)
                {
                    if (i < LevelManager.instance.subLevelCount)
                    {
                        // Keeps the dot's existing y, so the scene decides vertical placement and
                        // only x is recomputed.
                        DotsList[i].transform.localPosition = new Vector3(startX + (i * dist), DotsList[i].transform.localPosition.y, 0);
                        ForgroundImages[i] = DotsList[i].transform.Find("Forground").GetComponent<Image>();
                        ForgroundImages[i].color = CurrentLevelColor;
                        ForgroundImages[i].fillAmount = 0;
                        // Background shows the unfilled colour under the Forground fill. The fill
                        // starts at 0, so no progress shows until BallHit sets it.
                        DotsList[i].transform.Find("Background").GetComponent<Image>().color = NextLevelColor;
                    }

                    else
                    {
                        DotsList[i].transform.localPosition = new Vector3(2048, 0, 0);
                    }
                }


                // Each label goes one dist step beyond its end of the row, plus a 3.5 margin. With
                // 3 dots and dist 15, startX is -15. LevelText's parent moves to -15 - 15 - 3.5 =
                // -33.5 and NextLevelText's parent to -15 + 45 + 3.5 = 33.5, mirroring each other.
                Vector3 labelPos = LevelText.transform.parent.localPosition;
                labelPos.x = startX + (-1 * dist) - 3.5f;
                LevelText.transform.parent.localPosition = labelPos;

                labelPos = NextLevelText.transform.parent.localPosition;
                labelPos.x = startX + (LevelManager.instance.subLevelCount * dist) + 3.5f;
                NextLevelText.transform.parent.localPosition = labelPos;

                NextLevelImage.color = NextLevelColor;
                CurrentLevelImage.color = CurrentLevelColor;
                break;

            case ProgressionBarTypes.B:
                ForgroundImages = new Image[LevelManager.instance.subLevelCount];

                for (int i = 0; i < DotsList.Count; i++)
                {
                    if (i < LevelManager.instance.subLevelCount)
                    {
                        DotsList[i].transform.localPosition = new Vector3(startX + (i * dist), DotsList[i].transform.localPosition.y, 0);
                        ForgroundImages[i] = DotsList[i].transform.Find("Forground").GetComponent<Image>();
                        ForgroundImages[i].color = CurrentLevelColor;
                        ForgroundImages[i].fillAmount = 0;
                        DotsList[i].transform.Find("Background").GetComponent<Image>().color = NextLevelColor;
                    }

                    else
                    {
                        DotsList[i].transform.localPosition = new Vector3(2048, DotsList[i].transform.localPosition.y, 0);
                    }
                }

                // Runs after the dot loop because circle positions are read from the dots just
                // placed. Circle i sits 22.5 left of dot i, and circle subLevelCount sits 22.5
                // right of the last dot. With 3 dots at -15, 0 and 15, the circles land at -37.5,
                // -22.5, -7.5 and 37.5.
                for (int i = 0; i < CirclesList.Count; i++)
                {
                    // Uses <= rather than <, so one more circle than dots stays in the row: the
                    // trailing one.
                    if (i <= LevelManager.instance.subLevelCount)
                    {
                        if (i == LevelManager.instance.subLevelCount)
                        {
                            CirclesList[i].transform.localPosition = DotsList[i - 1].transform.localPosition + new Vector3(22.5f, 0, 0);
                        }

                        else
                        {
                            CirclesList[i].transform.localPosition = DotsList[i].transform.localPosition - new Vector3(22.5f, 0, 0);
                        }

                        CirclesList[i].GetComponent<Image>().color = NextLevelColor;
                    }

                    else
                    {
                        CirclesList[i].transform.localPosition = new Vector3(2048, CirclesList[i].transform.localPosition.y, 0);
                    }
                }

                // Reparenting and then zeroing localPosition centres each label on its circle.
                // LevelText goes on the first circle and NextLevelText on the trailing one.
                LevelText.transform.SetParent(CirclesList[0].transform);
                LevelText.transform.localPosition = Vector3.zero;


                NextLevelText.transform.SetParent(CirclesList[LevelManager.instance.subLevelCount].transform);
                NextLevelText.transform.localPosition = Vector3.zero;
                break;

            case ProgressionBarTypes.C:
                ForgroundImages = new Image[LevelManager.instance.subLevelCount];
                for (int i = 0; i < DotsList.Count; i++)
                {
                    if (i < LevelManager.instance.subLevelCount)
                    {
                        DotsList[i].transform.localPosition = new Vector3(startX + (i * dist), DotsList[i].transform.localPosition.y, 0);
                        ForgroundImages[i] = DotsList[i].transform.Find("Forground").GetComponent<Image>();
                        ForgroundImages[i].color = CurrentLevelColor;
                        ForgroundImages[i].fillAmount = 0;
                        DotsList[i].transform.Find("Background").GetComponent<Image>().color = NextLevelColor;
                    }

                    else
                    {
                        DotsList[i].transform.localPosition = new Vector3(2048, DotsList[i].transform.localPosition.y, 0);
                    }
                }

                // Here the labels sit on the first and last dots themselves instead of on separate
                // circles.
                LevelText.transform.SetParent(DotsList[0].transform);
                LevelText.transform.localPosition = Vector3.zero;

                NextLevelText.transform.SetParent(DotsList[LevelManager.instance.subLevelCount - 1].transform);
                NextLevelText.transform.localPosition = Vector3.zero;
                break;

            case ProgressionBarTypes.E:

                ForgroundImages = new Image[LevelManager.instance.subLevelCount];
                for (int i = 0; i < DotsList.Count; i++)
                {
                    if (i < LevelManager.instance.subLevelCount)
                    {
                        DotsList[i].transform.localPosition = new Vector3(startX + (i * dist), DotsList[i].transform.localPosition.y, 0);
                        ForgroundImages[i] = DotsList[i].transform.Find("Forground").GetComponent<Image>();
                        ForgroundImages[i].color = CurrentLevelColor;
                        ForgroundImages[i].fillAmount = 0;
                        DotsList[i].transform.Find("Background").GetComponent<Image>().color = NextLevelColor;
                    }

                    else
                    {
                        DotsList[i].transform.localPosition = new Vector3(2048, DotsList[i].transform.localPosition.y, 0);
                    }
                }

                // Every circle first has both its Chest and Gem children hidden, so parked circles
                // show neither. Then the trailing circle shows Chest and the in-row circles show
                // Gem.
                for (int i = 0; i < CirclesList.Count; i++)
                {
                    CirclesList[i].transform.Find("Chest").gameObject.SetActive(false);
                    CirclesList[i].transform.Find("Gem").gameObject.SetActive(false);
                    if (i <= LevelManager.instance.subLevelCount)
                    {

                        if (i == LevelManager.instance.subLevelCount)
                        {
                            CirclesList[i].transform.localPosition = DotsList[i - 1].transform.localPosition + new Vector3(22.5f, 0, 0);
                            CirclesList[i].transform.Find("Chest").gameObject.SetActive(true);
                        }

                        else
                        {
                            CirclesList[i].transform.localPosition = DotsList[i].transform.localPosition - new Vector3(22.5f, 0, 0);
                            CirclesList[i].transform.Find("Gem").gameObject.SetActive(true);
                        }

                        CirclesList[i].GetComponent<Image>().color = NextLevelColor;
                    }

                    else
                    {
                        CirclesList[i].transform.localPosition = new Vector3(2048, CirclesList[i].transform.localPosition.y, 0);
                    }
                }
                break;

            case ProgressionBarTypes.F:

                ForgroundImages = new Image[LevelManager.instance.subLevelCount];
                for (int i = 0; i < DotsList.Count; i++)
                {
                    if (i < LevelManager.instance.subLevelCount)
                    {
                        DotsList[i].transform.localPosition = new Vector3(startX + (i * dist), DotsList[i].transform.localPosition.y, 0);
                        ForgroundImages[i] = DotsList[i].transform.Find("Forground").GetComponent<Image>();
                        ForgroundImages[i].color = CurrentLevelColor;
                        ForgroundImages[i].fillAmount = 0;
                        DotsList[i].transform.Find("Background").GetComponent<Image>().color = NextLevelColor;
                    }

                    else
                    {
                        DotsList[i].transform.localPosition = new Vector3(2048, DotsList[i].transform.localPosition.y, 0);
                    }
                }

                // Same circle layout as the previous style, but only the trailing circle gets its
                // Chest shown and no Gem is enabled.
                for (int i = 0; i < CirclesList.Count; i++)
                {
                    CirclesList[i].transform.Find("Chest").gameObject.SetActive(false);
                    CirclesList[i].transform.Find("Gem").gameObject.SetActive(false);
                    if (i <= LevelManager.instance.subLevelCount)
                    {

                        if (i == LevelManager.instance.subLevelCount)
                        {
                            CirclesList[i].transform.localPosition = DotsList[i - 1].transform.localPosition + new Vector3(22.5f, 0, 0);
                            CirclesList[i].transform.Find("Chest").gameObject.SetActive(true);
                        }

                        else
                        {
                            CirclesList[i].transform.localPosition = DotsList[i].transform.localPosition - new Vector3(22.5f, 0, 0);
                        }

                        CirclesList[i].GetComponent<Image>().color = NextLevelColor;
                    }

                    else
                    {
                        CirclesList[i].transform.localPosition = new Vector3(2048, CirclesList[i].transform.localPosition.y, 0);
                    }
                }

                // Only LevelText is attached, to the first circle; NextLevelText stays where it
                // was.
                LevelText.transform.SetParent(CirclesList[0].transform);
                LevelText.transform.localPosition = Vector3.zero;
                break;
        }
    }

    /// <summary>
    /// Stores the hit total for BallHit and marks the current sub-level. B, E and F paint circle
    /// currentPatternNo in CurrentLevelColor, the same step SubLevelClear performs.
    /// </summary>
    public void SetHitCountValues(int _totalHit)
    {
        totalHit = _totalHit;

        switch (progressionBarType)
        {
            case ProgressionBarTypes.Default:
                // Dots up to and including currentPatternNo get the theme's UIColor1 at full
                // alpha, and later dots get the same colour at alpha 128. With 4 sub-levels and
                // currentPatternNo 1, dots 0 and 1 are solid and dots 2 and 3 are half
                // transparent.
                for (int i = 0; i < LevelManager.instance.subLevelCount; i++)
                {
                    if (i <= LevelManager.instance.currentPatternNo)
                    {
                        DotsList[i].GetComponent<Image>().color = ColorManager.instance.CurrentColorObj.UIColor1;
                    }

                    else
                    {
                        Color32 color = ColorManager.instance.CurrentColorObj.UIColor1;
                        color.a = 128;
                        DotsList[i].GetComponent<Image>().color = color;
                    }
                }
                break;


            case ProgressionBarTypes.A:
                
                break;

            case ProgressionBarTypes.B:
                CirclesList[LevelManager.instance.currentPatternNo].GetComponent<Image>().color = CurrentLevelColor;
                break;

            case ProgressionBarTypes.C:
                break;

            case ProgressionBarTypes.E:
                CirclesList[LevelManager.instance.currentPatternNo].GetComponent<Image>().color = CurrentLevelColor;
                break;

            case ProgressionBarTypes.F:
                CirclesList[LevelManager.instance.currentPatternNo].GetComponent<Image>().color = CurrentLevelColor;
                break;
        }
    }

    /// <summary>
    /// Recolours the current sub-level's circle for B, E and F. The other styles take no action
    /// here.
    /// </summary>
    public void SubLevelClear()
    {
        switch (progressionBarType)
        {
            case ProgressionBarTypes.Default:
                break;

            case ProgressionBarTypes.A:
                break;

            case ProgressionBarTypes.B:
                CirclesList[LevelManager.instance.currentPatternNo].GetComponent<Image>().color = CurrentLevelColor;
                break;
 
            case ProgressionBarTypes.C:
                break;

            case ProgressionBarTypes.E:
                CirclesList[LevelManager.instance.currentPatternNo].GetComponent<Image>().color = CurrentLevelColor;
                break;

            case ProgressionBarTypes.F:
                CirclesList[LevelManager.instance.currentPatternNo].GetComponent<Image>().color = CurrentLevelColor;
                break;
        }
    }

    /// <summary>
    /// Acts only on the last sub-level, when subLevelCount equals currentPatternNo + 1 (e.g. count
    /// 4 and pattern 3). A then recolours NextLevelImage, while B, E and F recolour the trailing
    /// circle at index subLevelCount.
    /// </summary>
    public void MainLevelClear()
    {
        switch (progressionBarType)
        {
            case ProgressionBarTypes.Default:
                break;

            case ProgressionBarTypes.A:
                if (LevelManager.instance.subLevelCount == LevelManager.instance.currentPatternNo + 1)
                {
                    NextLevelImage.color = CurrentLevelColor;
                }
                break;

            case ProgressionBarTypes.B:
                if (LevelManager.instance.subLevelCount == LevelManager.instance.currentPatternNo + 1)
                {
                    CirclesList[LevelManager.instance.currentPatternNo + 1].GetComponent<Image>().color = CurrentLevelColor;
                }
                break;

            case ProgressionBarTypes.C:
                break;

            case ProgressionBarTypes.E:
                if (LevelManager.instance.subLevelCount == LevelManager.instance.currentPatternNo + 1)
                {
                    CirclesList[LevelManager.instance.currentPatternNo + 1].GetComponent<Image>().color = CurrentLevelColor;
                }
                break;

            case ProgressionBarTypes.F:
                if (LevelManager.instance.subLevelCount == LevelManager.instance.currentPatternNo + 1)
                {
                    CirclesList[LevelManager.instance.currentPatternNo + 1].GetComponent<Image>().color = CurrentLevelColor;
                }
                break;
        }
    }

    /// <summary>
    /// Sets the current dot's fill to 1 minus the hit fraction. With _hitCount 3 and totalHit 12,
    /// fill is 1 - 0.25 = 0.75. The float cast stops integer division from giving 0 here.
    /// ForgroundImages must already have been built by CreateDots for the non-Default styles.
    /// </summary>
    public void BallHit(int _hitCount)
    {
        float fill = (float)_hitCount / totalHit;
        fill = 1 - fill;
        switch (progressionBarType)
        {
            case ProgressionBarTypes.Default:
                break;

            case ProgressionBarTypes.A:
                ForgroundImages[LevelManager.instance.currentPatternNo].fillAmount = fill;
                break;

            case ProgressionBarTypes.B:
                ForgroundImages[LevelManager.instance.currentPatternNo].fillAmount = fill;
                break;

            case ProgressionBarTypes.C:
                ForgroundImages[LevelManager.instance.currentPatternNo].fillAmount = fill;
                break;

            case ProgressionBarTypes.E:
                ForgroundImages[LevelManager.instance.currentPatternNo].fillAmount = fill;
                break;

            case ProgressionBarTypes.F:
                ForgroundImages[LevelManager.instance.currentPatternNo].fillAmount = fill;
                break;
        }
    }

    /// <summary>
    /// Reads the saved CurrentLevel preference, which defaults to 1 when absent. Default shows the
    /// localized LEVEL word followed by the number. A, B and C show the number and the one after
    /// it. F sets only LevelText, and E changes neither label.
    /// </summary>
    public void SetLevelText()
    {
        switch (progressionBarType)
        {
            case ProgressionBarTypes.Default:
                LevelText.text = LocalizationManager.instance.GetLocalizedValue("LEVEL") + " " + PlayerPrefs.GetInt("CurrentLevel", 1).ToString();
                break;

            case ProgressionBarTypes.A:
                LevelText.text = PlayerPrefs.GetInt("CurrentLevel", 1).ToString();
                NextLevelText.text = (PlayerPrefs.GetInt("CurrentLevel", 1) + 1).ToString();
                break;

            case ProgressionBarTypes.B:
                LevelText.text = PlayerPrefs.GetInt("CurrentLevel", 1).ToString();
                NextLevelText.text = (PlayerPrefs.GetInt("CurrentLevel", 1) + 1).ToString();
                break;

            case ProgressionBarTypes.C:
                LevelText.text = PlayerPrefs.GetInt("CurrentLevel", 1).ToString();
                NextLevelText.text = (PlayerPrefs.GetInt("CurrentLevel", 1) + 1).ToString();
                break;

            case ProgressionBarTypes.E:
                break;

            case ProgressionBarTypes.F:
                LevelText.text = PlayerPrefs.GetInt("CurrentLevel", 1).ToString();
                break;
        }
    }
}
