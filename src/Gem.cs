/*
 * Drives a hittable tower target that is either a gem or a body with a door. Each Hit lowers
 * hitCount and plays a hit particle, and only the hit that reaches zero ends the target. A gem
 * then adds one to the saved "Gem" total and asks GameManager to clear the sub-level. A non-gem
 * target instead runs a chain of tween callbacks: StartRotating, then BackToNormalPos, then
 * OpenDoor, then StartGemAnim. That chain awards the bonus gems and clears the level one second
 * later.
 */
using UnityEngine;
using DG.Tweening;

public class Gem : MonoBehaviour
{
    public bool isGem;
    public GameObject DoorSkeleton, DoorMiddle, DoorInside;
    public GameObject BodySkeleton, BodyMiddle;
    public int hitCount;

    Vector3 defaultPos, UpperPos;
    public GameObject[] GemsForAnimArray;

    /// <summary>
    /// Copy of the current color stack with alpha set to 200, used in turn for each hit particle;
    /// colorCounter is the next index. It is filled only for non-gem targets.
    /// </summary>
    Color32[] particleColorArray; int colorCounter;
    #region Unity Methods

    void Start()
    {
        SetAnimPos();
        if (!isGem)
        {
            particleColorArray = new Color32[ColorManager.instance.CurrentColorObj.StackArray.Length];
            for (int i = 0; i < particleColorArray.Length; i++)
            {
                particleColorArray[i] = ColorManager.instance.CurrentColorObj.StackArray[i];
                particleColorArray[i].a = 200;
            }
        }
    }

    #endregion

    #region Other Methods

    public void SetAnimPos()
    {
        defaultPos = this.transform.localPosition;
        // The raised point sits 0.5 units above the captured local position, so SetAnimPos must
        // run before StartPosAnim uses either value.
        UpperPos = defaultPos + new Vector3(0, 0.5f, 0);
    }

    /// <summary>
    /// Index 0 goes to the skeleton parts and index 1 to the middle and inside parts, so the array
    /// needs at least two entries; gems ignore the call.
    /// </summary>
    public void AssignMat(Material[] _matArray)
    {
        if (!isGem)
        {
            DoorSkeleton.GetComponent<MeshRenderer>().material = _matArray[0];
            DoorMiddle.GetComponent<MeshRenderer>().material = _matArray[1];
            DoorInside.GetComponent<MeshRenderer>().material = _matArray[1];
            BodySkeleton.GetComponent<MeshRenderer>().material = _matArray[0];
            BodyMiddle.GetComponent<MeshRenderer>().material = _matArray[1];
        }
    }

    public void Hit()
    {
        hitCount--;
        if (!isGem)
        {
            // Non-gem hits use the shared cube mesh, at a fixed height of -1.2 and a scale of 2.1,
            // tinted with the next stack color.
            Particles_Manager.instance.Play_RightHit_Particle(
                Particles_Manager.instance.CubeParticleRef.GetComponent<MeshFilter>().sharedMesh, particleColorArray[colorCounter],
                this.transform.eulerAngles.y, 
                new Vector3(this.transform.position.x, -1.2f, this.transform.position.z),
                 new Vector3(2.1f, 2.1f, 2.1f));
            // The counter wraps, so with three colors successive hits use colors 0, 1, 2, 0, and
            // so on.
            colorCounter++;
            if(colorCounter >= particleColorArray.Length)
                colorCounter = 0;
        }
        else
        {
            Particles_Manager.instance.Play_RightHit_Particle(GetComponent<MeshFilter>().sharedMesh, Color.cyan, this.transform.eulerAngles.y, this.transform.position, this.transform.localScale);
        }
        // Only the hit that brings the count to zero clears; later hits in flight do not rerun it.
        if (hitCount == 0)
        {
            StackManager.instance.StopRotation();
            if (isGem)
            {
                // The total is saved before UpdateGemText, because that method reads the same
                // "Gem" key.
                PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem", 0) + 1);
                HUD_Manager.instance.UpdateGemText();
                // Unity defers Destroy to the end of the frame, so the calls after it still run.
                Destroy(this.gameObject);
                SentForLevelClear();
                // If any fever-mode flag is set, the fire button is switched via
                // ActivateFireBtn(false, true).
                if (GameManager.instance.isV16_FeverMode || GameManager.instance.isV17_FeverMode_AutoExtended || GameManager.instance.isV17_FeverMode_Auto||
                     GameManager.instance.isV17_FeverMode_Trigger || GameManager.instance.isV110_FeverMode_GoldenBall|| GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
                    BallsManager.instance.ActivateFireBtn(false, true);
            }
            else
            {
                // The non-gem path stops input and notifies the HUD at once, while the level clear
                // waits for the end of the door animation.
                StartRotating();
                HUD_Manager.instance.MainLevelClear();
                BallsManager.instance.StopInput();
                BallsManager.instance.ActivateFireBtn(false, true);
            }
        }
    }

    /// <summary>
    /// Kills running tweens and snaps back to defaultPos, then bobs up and down forever, taking one
    /// second each way.
    /// </summary>
    void StartPosAnim()
    {
        this.transform.DOKill(false);
        transform.localPosition = defaultPos;
        this.transform.DOLocalMove(UpperPos, 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    void StartRotating()
    {
        // Id 50 tags the spin tween, so killing it first keeps a repeated start from stacking two
        // spins.
        DOTween.Kill(50);
        this.transform.localEulerAngles = Vector3.zero;
        if (GameManager.instance.isV110_MovementFaster)
        {
            // 1695 degrees with FastBeyond360 is about 4.7 turns. The lift ends slightly before
            // the spin (0.9849 s against 1.005 s here, 1.47 s against 1.5 s below), so the drop
            // begins as the spin finishes. The faster mode runs at about 0.67 of the normal
            // duration.
            this.transform.DOLocalRotate(new Vector3(0, 1695, 0), 1.005f, RotateMode.FastBeyond360).SetEase(Ease.InSine).SetId(50);
            this.transform.DOLocalMove(this.transform.localPosition + new Vector3(0, 2.5f, 0), 0.9849f).SetEase(Ease.InSine).OnComplete(BackToNormalPos);
        }
        else
        {
            this.transform.DOLocalRotate(new Vector3(0, 1695, 0), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.InSine).SetId(50);
            this.transform.DOLocalMove(this.transform.localPosition + new Vector3(0, 2.5f, 0), 1.47f).SetEase(Ease.InSine).OnComplete(BackToNormalPos);
        }
    }

    /// <summary>
    /// Drops back by the same 2.5 units from wherever the lift ended, very quickly, and then opens
    /// the door.
    /// </summary>
    void BackToNormalPos()
    {
        if (GameManager.instance.isV110_MovementFaster)
            this.transform.DOLocalMove(this.transform.localPosition - new Vector3(0, 2.5f, 0), 0.0335f).SetEase(Ease.InSine).OnComplete(OpenDoor);
        else
            this.transform.DOLocalMove(this.transform.localPosition - new Vector3(0, 2.5f, 0), 0.05f).SetEase(Ease.InSine).OnComplete(OpenDoor);
    }

    void OpenDoor()
    {
        CustomHaptic.instance.Trigger_Heavy();
        CameraManager.instance.GetComponent<ShakeEffect>().EnableLiteShake();
        if (GameManager.instance.isV110_MovementFaster)
            DoorSkeleton.transform.DOLocalRotate(new Vector3(0, 0, 240), 0.335f, RotateMode.Fast).SetEase(Ease.OutSine);
        else
            DoorSkeleton.transform.DOLocalRotate(new Vector3(0, 0, 240), 0.5f, RotateMode.Fast).SetEase(Ease.OutSine);
        // The method is invoked by its name as a string, so renaming StartGemAnim would stop the
        // call without any compile error.
        Invoke("StartGemAnim", 0.3f);
    }

    void StartGemAnim()
    {
        GemsForAnimArray[0].transform.parent.gameObject.SetActive(false);
        // The int overload of Random.Range excludes the upper bound, so this adds 5 to 9 gems.
        PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem", 0) + Random.Range(5, 10));
        HUD_Manager.instance.UpdateGemText();
        Invoke("SentForLevelClear", 1);
        // Turning off the collider stops further hits on a target that is already cleared.
        GetComponent<BoxCollider>().enabled = false;
        Particles_Manager.instance.Play_DiamondCollect(this.transform.position + new Vector3(0, 1, 0));
        Particles_Manager.instance.Play_ConfettiParticles(BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].ConfettiParticlePos);
        AudioManager.instance.PlayLevelClearSound();
    }

    void SentForLevelClear()
    {
        GameManager.instance.SubLevelClear();
    }
    #endregion
}
