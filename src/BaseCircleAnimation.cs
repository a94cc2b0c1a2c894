/*
 * Plays a pulse on this transform: ScaleAnimation shrinks it from 0.64 to 0.1 over 0.5 s,
 * ScaleBack returns it to 0.64 in 0.07 s, and only then are the ring parts cleared. DOKill before
 * each step cancels any running tween, so a restart mid-pulse begins fresh.
 */
using UnityEngine;
using DG.Tweening;

public class BaseCircleAnimation : MonoBehaviour
{
    public static BaseCircleAnimation instance;

    private void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void ScaleAnimation()
    {
        transform.DOKill();
        transform.localScale = new Vector3(0.64f, 0.64f, 1);

        transform.DOScale(new Vector3(0.1f, 0.1f, 1), 0.5f).SetEase(Ease.OutSine).OnComplete(ScaleBack);
    }

    void ScaleBack()
    {
        transform.DOKill();
        transform.localScale = new Vector3(0.1f, 0.1f, 1);

        transform.DOScale(new Vector3(0.64f, 0.64f, 1), 0.07f).SetEase(Ease.InOutSine).OnComplete(AnimComplete);
    }

    void AnimComplete()
    {
        RingsManager.instance.ClearParts();
    }
}
