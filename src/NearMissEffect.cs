/*
 * Shows a near-miss popup: a localized "NEARMISS" line and a "+score" line in white, outlined in
 * the current pillar color at half alpha. After a one-second delay, both lines fade over half a
 * second while the label rises 60 units over 1.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NearMissEffect : MonoBehaviour
{
    public Text text, scoreText;
    public Outline textOutline, scoreTextOutline;

    #region Unity Methods

    void Start()
    {
        
    }

    #endregion

    #region Other Methods

    public void SetText(int _score)
    {
        text.text = LocalizationManager.instance.GetLocalizedValue("NEARMISS");
        scoreText.text = "+" + _score.ToString();
        StartEffect();
        Color32 tempColor = Color.white;
        text.color = tempColor;
        scoreText.color = tempColor;
        tempColor = ColorManager.instance.CurrentColorObj.PillarColor;
        tempColor.a = 128;
        textOutline.effectColor = tempColor;
        scoreTextOutline.effectColor = tempColor;
    }

    void StartEffect()
    {
        // The object is destroyed when the main text's fade completes, 1.5 s after start, which is
        // when the score fade also ends.
        text.DOFade(0, 0.5f).SetDelay(1.0f).SetEase(Ease.OutCubic).
            OnComplete(() =>
            {
                Destroy(this.gameObject);
            });
        scoreText.DOFade(0, 0.5f).SetDelay(1.0f).SetEase(Ease.OutCubic);
        text.transform.DOLocalMove(this.transform.localPosition + new Vector3(0, 60, 0), 1.5f).SetEase(Ease.OutCubic);
    }
    #endregion
}
