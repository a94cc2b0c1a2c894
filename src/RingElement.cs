/*
 * Animates one ring's transform with DOTween and swaps the material and visibility of its child
 * meshes. Each movement method kills running tweens first, so a new animation does not run
 * alongside an earlier one. StopFever also cancels the self-repeating StartBlinking invoke and
 * re-enables the renderers.
 */
using UnityEngine;
using DG.Tweening;

public class RingElement : RotateRing_Editor
{
    bool isRingRenderEnable = true;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void RingScaleAnimation()
    {
        transform.DOKill();
        transform.localScale = new Vector3(0.05f, 0.05f, 1);
        transform.DOScale(new Vector3(0.64f, 0.64f, 1), 0.05f).SetEase(Ease.InOutBounce);
    }

    public void GoDown()
    {
        transform.DOKill();
        Vector3 t = transform.localPosition;
        // A relative drop of 0.51; when the move finishes, the ring destroys itself.
        t.y -= 0.51f;
        transform.DOLocalMove(t, 0.5f).SetEase(Ease.Linear).OnComplete(()=> { Destroy(gameObject); });
    }

    public void GoUp()
    {
        transform.DOKill();
        Vector3 t = transform.localPosition;
        // Sets an absolute y, unlike GoDown's relative drop, and starts only after a 1.5 s delay.
        t.y = 0.51f;
        transform.DOLocalMove(t, 0.5f).SetEase(Ease.Linear).SetDelay(1.5f);
    }

    public void StartFever()
    {
        ChangeMat(RingsManager.instance.ColliderGlassMat);
    }

    public void StopFever()
    {
        ChangeMat(RingsManager.instance.ColliderMat);
        CancelInvoke("StartBlinking");
        ChangeRenderer(true);
    }

    void StartBlinking()
    {
        isRingRenderEnable = !isRingRenderEnable;
        ChangeRenderer(isRingRenderEnable);
        // Re-schedules itself every 0.1 s, toggling visibility until CancelInvoke stops it.
        Invoke("StartBlinking", 0.1f);
    }

    public void ChangeMat(Material _mat)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<MeshRenderer>().sharedMaterial = _mat;
        }
    }

    public void ChangeRenderer(bool _isEnable)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<MeshRenderer>().enabled = _isEnable;
        }
    }
}
