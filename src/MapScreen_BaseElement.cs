/*
 * Shows one level on the map as a base: a tower with spinning rings while the level is still
 * ahead, or a raised flag on a green circle once it is cleared, in colour or in black and white.
 * SetLevel picks both by comparing the base's level with the player's. The Raise and Reduce
 * helpers animate the switch with DOTween, killing any tween on the same transform first so a new
 * animation replaces a running one. ClearLevelEffect is the played-out version: sound and confetti
 * once the tower is down, then MapScreen.MoveCamera once the flag is up.
 */
using UnityEngine;
using DG.Tweening;

public class MapScreen_BaseElement : MonoBehaviour
{

    public GameObject TowerObj;
    public GameObject[] RingsObjsArray;
    public GameObject Flag;
    public GameObject GreenCircle;
    public GameObject Base;
    /// <summary>
    /// Absolute level shown by this base, set by MapScreen_World.SetTheme before SetLevel.
    /// </summary>
    public int levelNumber;

    // Use this for initialization
    void Start()
    {

    }

    public void SetLevel(int _currentLevelNumber)
    {
        // E.g. with the player on level 9, base 8 gets the flag and colour, base 9 the tower and
        // colour, and base 10 the tower in black and white.
        if (levelNumber < _currentLevelNumber)
        {
            StartFlagAnimation();
        }
        else
        {
            StartTowerAnimation();
        }

        if (levelNumber > _currentLevelNumber)
        {
            AssignBlackWhiteMats();
        }
        else
        {
            AssignColorMats();
        }
    }

    public void AssignColorMats()
    {
        // Writes sharedMaterial, so MapScreen's material assets are used directly; the base
        // renderer has two slots to fill.
        TowerObj.GetComponent<MeshRenderer>().sharedMaterial = MapScreen.instance.NormalColorMat;
        Base.GetComponent<MeshRenderer>().sharedMaterials = new Material[]{
            MapScreen.instance.NormalColorMat,
            MapScreen.instance.NormalColorMat,
        };
        for (int j = 0; j < RingsObjsArray.Length; j++)
        {
            RingsObjsArray[j].GetComponent<MeshRenderer>().sharedMaterial = MapScreen.instance.RingNormalMat;
        }
    }

    public void AssignBlackWhiteMats()
    {
        TowerObj.GetComponent<MeshRenderer>().sharedMaterial = MapScreen.instance.BlackWhiteMat;
        Base.GetComponent<MeshRenderer>().sharedMaterials = new Material[]{
            MapScreen.instance.BlackWhiteMat,
            MapScreen.instance.BlackWhiteMat,
        };
        for (int j = 0; j < RingsObjsArray.Length; j++)
        {
            RingsObjsArray[j].GetComponent<MeshRenderer>().sharedMaterial = MapScreen.instance.BlackWhiteMat;
        }
    }

    public void StartTowerAnimation()
    {
        // A level still ahead shows no flag or circle.
        GreenCircle.SetActive(false);
        Flag.SetActive(false);
        RaiseRings();
        RaiseTower();
    }

    public void StartFlagAnimation()
    {
        RaiseFlag();
        ReduceTower();
        ReduceRings();
    }

    void RaiseTower()
    {
        TowerObj.transform.DOKill();
        Vector3 upPos = TowerObj.transform.localPosition;
        // Snaps to -4 and rises to 0.64 in 0.5 s while spinning two turns; FastBeyond360 keeps 720
        // from collapsing to 0.
        upPos.y = -4;
        TowerObj.transform.localPosition = upPos;
        upPos.y = 0.64f;
        TowerObj.transform.DOLocalMove(upPos, 0.5f).SetEase(Ease.OutSine);

        Vector3 rot = TowerObj.transform.localEulerAngles;
        rot.y = 0;
        TowerObj.transform.localEulerAngles = rot;
        rot.y = 720;
        TowerObj.transform.DOLocalRotate(rot, 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutSine).OnComplete(RotateIdleTower);
    }

    void RotateIdleTower()
    {
        // Clears the finished rise tweens, then loops one turn every 4 s, restarting from 0.
        TowerObj.transform.DOKill();
        Vector3 rot = TowerObj.transform.localEulerAngles;
        rot.y = 0;
        TowerObj.transform.localEulerAngles = rot;
        rot.y = 360;
        TowerObj.transform.DOLocalRotate(rot, 4f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
    }

    void RaiseRings()
    {
        for (int i = 0; i < RingsObjsArray.Length; i++)
        {
            RingsObjsArray[i].transform.DOKill();
            Vector3 upPos = RingsObjsArray[i].transform.localPosition;
            upPos.y = 0.62f;
            RingsObjsArray[i].transform.localPosition = upPos;
            upPos.y = 0.85f;
            RingsObjsArray[i].transform.DOLocalMove(upPos, 0.5f).SetEase(Ease.OutSine);

            Vector3 rot = RingsObjsArray[i].transform.localEulerAngles;
            rot.y = 0;
            RingsObjsArray[i].transform.localEulerAngles = rot;
            // Each ring turns a random way with a period of Random.Range(20, 60) * 0.1, i.e. 2.0
            // to 5.9 s, since the int range excludes 60.
            int randomSide = Random.Range(0, 2) == 0 ? 1 : -1;
            rot.y = 360 * randomSide;
            RingsObjsArray[i].transform.DOLocalRotate(rot, Random.Range(20, 60) * 0.1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }
    }

    void ReduceTower()
    {
        // Also ends the idle loop; the tower sinks to -4 while adding two turns to its present
        // angle.
        TowerObj.transform.DOKill();
        Vector3 downPos = TowerObj.transform.localPosition;
        downPos.y = -4;
        TowerObj.transform.DOLocalMove(downPos, 0.5f).SetEase(Ease.OutSine);
        Vector3 rot = TowerObj.transform.localEulerAngles;
        rot.y += 720;
        TowerObj.transform.DOLocalRotate(rot, 0.5f, RotateMode.FastBeyond360).SetEase(Ease.InSine);
    }

    void ReduceRings()
    {
        for (int i = 0; i < RingsObjsArray.Length; i++)
        {
            // Ends each ring's endless spin and drops it back to 0.62.
            RingsObjsArray[i].transform.DOKill();
            Vector3 downPos = RingsObjsArray[i].transform.localPosition;
            downPos.y = 0.62f;
            RingsObjsArray[i].transform.DOLocalMove(downPos, 0.4f).SetEase(Ease.InSine);
        }
    }

    void RaiseFlag()
    {
        Flag.SetActive(true);
        Flag.transform.DOKill();
        Vector3 upPos = Flag.transform.localPosition;
        upPos.y = -1;
        Flag.transform.localPosition = upPos;
        upPos.y = 1.8f;
        GreenCircle.SetActive(true);
        // The 0.5 s delay lets the tower finish sinking before the flag rises from -1 to 1.8.
        Flag.transform.DOLocalMove(upPos, 0.5f).SetEase(Ease.OutSine).SetDelay(0.5f);
    }

    public void ClearLevelEffect()
    {
        ReduceTower_Animated();
        ReduceRings_Animated();
        RaiseFlag_Animation();
    }

    void ReduceTower_Animated()
    {
        TowerObj.transform.DOKill();
        Vector3 downPos = TowerObj.transform.localPosition;
        downPos.y = -4;
        TowerObj.transform.DOLocalMove(downPos, 0.5f).SetEase(Ease.OutSine);
        Vector3 rot = TowerObj.transform.localEulerAngles;
        rot.y += 720;
        // PlayParticle fires when the 0.5 s spin ends, with the tower down.
        TowerObj.transform.DOLocalRotate(rot, 0.5f, RotateMode.FastBeyond360).SetEase(Ease.InSine).OnComplete(PlayParticle);
    }

    void ReduceRings_Animated()
    {
        for (int i = 0; i < RingsObjsArray.Length; i++)
        {
            RingsObjsArray[i].transform.DOKill();
            Vector3 downPos = RingsObjsArray[i].transform.localPosition;
            downPos.y = 0.62f;
            RingsObjsArray[i].transform.DOLocalMove(downPos, 0.4f).SetEase(Ease.InSine);
        }
    }

    void PlayParticle()
    {
        AudioManager.instance.PlayMapLevelClearSound();
        Particles_Manager.instance.Play_SingleConffetiParticle(GreenCircle.transform);
    }

    void RaiseFlag_Animation()
    {
        Flag.SetActive(true);
        Flag.transform.DOKill();
        Vector3 upPos = Flag.transform.localPosition;
        upPos.y = -1;
        Flag.transform.localPosition = upPos;
        upPos.y = 1.8f;
        GreenCircle.SetActive(true);
        // Rises after 1 s, then moves the camera on to end the clear sequence.
        Flag.transform.DOLocalMove(upPos, 0.5f).SetEase(Ease.OutSine).SetDelay(1f).OnComplete(MoveCamera);
    }

    void MoveCamera()
    {
        MapScreen.instance.MoveCamera();
    }

    public void DoKillEverything()
    {
        // GreenCircle is never tweened, so only tower, flag and rings are stopped.
        TowerObj.transform.DOKill();
        Flag.transform.DOKill();
        for (int i = 0; i < RingsObjsArray.Length; i++)
        {
            RingsObjsArray[i].transform.DOKill();
        }
    }
}
