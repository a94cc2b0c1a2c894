/*
 * Acts as the single HUD instance for a level. At Start it turns on one progression bar chosen by
 * GameManager flags and forwards hit, level-text and clear events to it. It tracks the remaining
 * hits for the current sub-level, counting the reward hits too, and writes that number to the
 * base's hit label. It also slides the fire-ball bar in and out, spawns near-miss popups and
 * animates the fever label. GameManager.instance and LevelManager.instance must already exist when
 * Start and SetHitCountValues run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HUD_Manager : MonoBehaviour
{
    public static HUD_Manager instance;
    /// <summary>
    /// hitCount is the number of hits left, including the reward tail. rewardHitCount is the size
    /// of that tail, taken from LevelManager.
    /// </summary>
    int hitCount, rewardHitCount;
    public Text scoreText, gemText, FeverText;
    public GameObject DotParent;
    public GameObject FireBallBarObj;
    Vector3 DefaultPosFireBallBtn;
    public GameObject NearMissPrefab;
    public Color32 FeverTextStartColor, FeverTextEndColor;
    public AnimationCurve FeverAnimCurve;
    public Text NewUILevelNumberText;
    public ProgressionBar[] ProgressionBarArray;
    ProgressionBar currentProgressionBar;
    int finalHitNum, hitAnimCounter;

    #region Unity Functions

    // Start is called before the first frame update
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        DefaultPosFireBallBtn = FireBallBarObj.transform.localPosition;
        // Every bar is hidden first, so only the one chosen below stays visible.
        for (int i = 0; i < ProgressionBarArray.Length; i++)
            ProgressionBarArray[i].gameObject.SetActive(false);
        // The first flag that is set wins; with both A and C set, the bar at index 1 is used.
        if (GameManager.instance.isV114_ProgressionBar_A)
        {
            currentProgressionBar = ProgressionBarArray[1];
        }
        else if (GameManager.instance.isV114_ProgressionBar_B)
        {
            currentProgressionBar = ProgressionBarArray[2];
        }
        else if (GameManager.instance.isV114_ProgressionBar_C)
        {
            currentProgressionBar = ProgressionBarArray[3];
        }
        else if (GameManager.instance.isV114_ProgressionBar_E)
        {
            currentProgressionBar = ProgressionBarArray[5];
        }
        else if (GameManager.instance.isV114_ProgressionBar_F)
        {
            currentProgressionBar = ProgressionBarArray[6];
        }
        else
        {
            currentProgressionBar = ProgressionBarArray[0];
        }
        currentProgressionBar.gameObject.SetActive(true);
    }

    #endregion

    #region Other Functions
    public void EnableScreen(bool _isEnable)
    {
        this.gameObject.SetActive(_isEnable);
        // The main-menu UI variant swaps the bar's level text, the score and the dots for a
        // standalone label. PlayMenuBtn reverses this swap.
        if (_isEnable && GameManager.instance.isV114_MainMenuUI)
        {
            NewUILevelNumberText.text = LocalizationManager.instance.GetLocalizedValue("LEVEL") + " " + PlayerPrefs.GetInt("CurrentLevel", 1).ToString();
            NewUILevelNumberText.transform.parent.gameObject.SetActive(true);
            currentProgressionBar.LevelText.gameObject.SetActive(false);
            scoreText.gameObject.SetActive(false);
            DotParent.gameObject.SetActive(false);
        }
    }
    public void PlayMenuBtn()
    {
        if (GameManager.instance.isV114_MainMenuUI)
        {
            NewUILevelNumberText.transform.parent.gameObject.SetActive(false);
            currentProgressionBar.LevelText.gameObject.SetActive(true);
            scoreText.gameObject.SetActive(true);
            DotParent.gameObject.SetActive(true);
        }
    }
    public void CreateDots()
    {
        currentProgressionBar.CreateDots();
        UpdateGemText();
    }

    public void SetHitCountValues()
    {
        // This relies on LevelManager.SetPatterns having filled both arrays for the current
        // pattern. For example, 40 hits plus 20 reward hits gives hitCount 60.
        hitCount = LevelManager.instance.HitValuesArray[LevelManager.instance.currentPatternNo];
        rewardHitCount = LevelManager.instance.RewardHitValuesArray[LevelManager.instance.currentPatternNo];
        hitCount += rewardHitCount;
        currentProgressionBar.SetHitCountValues(hitCount);
        currentProgressionBar.SetLevelText();
    }
    public void BallHit(int _decreaseNumber)
    {
        hitCount -= _decreaseNumber;
        UpdateHitText();
        // The check uses equality, so it fires on the hit that lands exactly on the reward count;
        // with 60 and 20, that is the hit leaving 20.
        if (hitCount == rewardHitCount)
        {
            GameManager.instance.StopRings();
        }
        currentProgressionBar.BallHit(hitCount);
    }

    public void SubLevelClear()
    {
        currentProgressionBar.SubLevelClear();
    }
    public void MainLevelClear()
    {
        currentProgressionBar.MainLevelClear();
    }
    public int GetHitCount()
    {
        return hitCount;
    }
    public void UpdateHitText()
    {
        BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].HitText.text = hitCount.ToString();
    }
    public void UpdateScoreText()
    {
        scoreText.text = GameManager.instance.score.ToString();
    }
    public void UpdateGemText()
    {
        gemText.text = PlayerPrefs.GetInt("Gem", 0).ToString();
    }
    public void StartHitLabelAnim(int _tempHitNumb)
    {
        // Counts the label up from 0 to the current hitCount.
        hitAnimCounter = 0;
        finalHitNum = hitCount;
        SetHitTextAnim();
    }
    void SetHitTextAnim()
    {
        BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].HitText.text = hitAnimCounter.ToString();
        // The label stops at finalHitNum; with finalHitNum 0 it shows 0 and nothing is scheduled.
        if (hitAnimCounter < finalHitNum)
        {
            hitAnimCounter++;
            // Each step waits 2 / finalHitNum seconds, so the whole count takes about two seconds;
            // with 40 hits, each step is 0.05 s.
            Invoke("SetHitTextAnim", 2f / finalHitNum);
        }
    }
    /// <summary>
    /// Showing the bar slides it from its default spot to 66 units right in 0.3 s. Hiding it slides
    /// it back and deactivates it when the slide ends.
    /// </summary>
    public void SetFireBallBarObj(bool _isEnable)
    {
        Vector3 startPos = DefaultPosFireBallBtn + new Vector3(66, 0, 0);
        Vector3 endPos = DefaultPosFireBallBtn;
        // Killing any running slide keeps a quick show-then-hide from having two tweens fight over
        // the position.
        FireBallBarObj.transform.DOKill(false);
        if (_isEnable)
        {
            FireBallBarObj.SetActive(_isEnable);
            startPos = DefaultPosFireBallBtn;
            endPos = DefaultPosFireBallBtn + new Vector3(66, 0, 0);
            FireBallBarObj.transform.localPosition = startPos;
            FireBallBarObj.transform.DOLocalMove(endPos, 0.3f).SetEase(Ease.InOutSine);
        }
        else
        {
            FireBallBarObj.transform.localPosition = startPos;
            FireBallBarObj.transform.DOLocalMove(endPos, 0.3f).SetEase(Ease.InOutSine).OnComplete(DisableFireBallBtn);
        }
    }
    void DisableFireBallBtn()
    {
        FireBallBarObj.SetActive(false);
    }
    public void GenerateNearMissObj(Vector3 _pos, int _score)
    {
        // The popup is parented to the HUD at local (0, 80, 0), and NearMissEffect destroys it
        // after its fade.
        GameObject NearMissObj = GameObject.Instantiate(NearMissPrefab);
        NearMissObj.transform.SetParent(this.transform);
        NearMissObj.transform.localPosition = new Vector3(0, 80, 0);
        NearMissObj.transform.localScale = Vector3.one;
        NearMissObj.GetComponent<NearMissEffect>().SetText(_score);
    }

    public void ActivateFeverText(bool _isActivate)
    {
        if (_isActivate)
        {
            // Activation kills and restarts the color yoyo and the curve-driven pulse.
            // Deactivation only hides the text.
            FeverText.DOKill(false);
            FeverText.color = FeverTextStartColor;
            FeverText.DOColor(FeverTextEndColor, 0.5f).SetLoops(-1, LoopType.Yoyo);
            FeverText.transform.localScale = Vector3.one;
            FeverText.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetLoops(-1, LoopType.Restart).SetEase(FeverAnimCurve);
        }
        FeverText.gameObject.SetActive(_isActivate);
    }
    #endregion
}
