/*
 * Controls the player's tank: Start reorders AllTankArray by the active skin list,
 * SetTankTemporary activates one tank, and AssignPosition drives this transform along waypoints
 * until it calls GameManager.StartSubLevel. Most other public methods forward to CurrentTank.
 * isDestroyTankCalled lets the destroy effect run once until EnableTank resets it.
 */
using UnityEngine;
using DG.Tweening;

public class TankAnimation : MonoBehaviour
{
    public static TankAnimation instance;

    private Vector3[] posGlobalArray;
    private int moveCounter;

    private bool isDestroyTankCalled;

    [HideInInspector] public TankElement CurrentTank;
    public TankElement[] AllTankArray;
    public int[] PonyDefaultArray, WhaleDefaultArray, OctopusDefaultArray, PigDefaultArray, SeahorseDefaultArray;
    public int[] NewSkinsArray, Skins_V13Array, DefaultSkinsArray;

    public void Start()
    {
        if (instance == null)
            instance = this;

        // The copy is needed because AllTankArray is replaced below while the index lists refer to
        // the original order.
        TankElement[] TempTankArray = new TankElement[AllTankArray.Length];
        for (int i = 0; i < TempTankArray.Length; i++)
        {
            TempTankArray[i] = AllTankArray[i];
        }

        if (GameManager.instance.isV112_NewSkins)
        {
            AllTankArray = new TankElement[NewSkinsArray.Length];
            for (int i = 0; i < NewSkinsArray.Length; i++)
            {
                // Each entry indexes the original array; a list {3, 0} yields original tanks 3
                // then 0.
                AllTankArray[i] = TempTankArray[NewSkinsArray[i]];
            }
        }
        else if (GameManager.instance.isV113_Skins)
        {
            AllTankArray = new TankElement[Skins_V13Array.Length];
            for (int i = 0; i < Skins_V13Array.Length; i++)
            {
                AllTankArray[i] = TempTankArray[Skins_V13Array[i]];
            }
        }
        else 
        {
            AllTankArray = new TankElement[DefaultSkinsArray.Length];
            for (int i = 0; i < DefaultSkinsArray.Length; i++)
            {
                AllTankArray[i] = TempTankArray[DefaultSkinsArray[i]];
            }
        }

        SetTankTemporary();
    }

    public void EnableTank()
    {
        Particles_Manager.instance.ClearPlayerTankParticle();
        isDestroyTankCalled = false;
        CurrentTank.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Only CurrentTank stays active; each tank is renamed "GamePlay_" plus its new index.
    /// </summary>
    public void SetTankTemporary()
    {
        if (GameManager.instance.isV17_AnimalSkins)
        {
            CurrentTank = GetCurrentCannon();
        }
        else
        {
            CurrentTank = AllTankArray[0];
        }

        for (int i = 0; i < AllTankArray.Length; i++)
        {
            AllTankArray[i].gameObject.SetActive(false);

            if (CurrentTank == AllTankArray[i])
                AllTankArray[i].gameObject.SetActive(true);

            AllTankArray[i].myNumber = "GamePlay_" + i.ToString();
        }
    }

    /// <summary>
    /// Matches the saved "SelectedCannon" name, default "DefaultSkin", against each myName and
    /// falls back to the first tank.
    /// </summary>
    public TankElement GetCurrentCannon()
    {
        for (int i = 0; i < AllTankArray.Length; i++)
        {
            if (PlayerPrefs.GetString("SelectedCannon", "DefaultSkin") == AllTankArray[i].myName)
            {
                return AllTankArray[i];
            }
        }

        return AllTankArray[0];
    }

    /// <summary>
    /// Only the first call after EnableTank hides the tank, fires heavy haptics and plays
    /// destruction particles.
    /// </summary>
    public void DestroyTankParticle()
    {
        if (isDestroyTankCalled)
            return;

        CustomHaptic.instance.Trigger_Heavy();
        isDestroyTankCalled = true;

        CurrentTank.gameObject.SetActive(false);
        Particles_Manager.instance.Play_DestroyTank(CurrentTank.transform.position,
            CurrentTank.MyColor, CurrentTank.isAnimated);
    }

    public void TankAnim_Start()
    {
        CurrentTank.TankAnim_Start();
    }

    /// <summary>
    /// Waypoints are copied with y fixed at -1.65; one point places the tank there facing forward,
    /// longer paths start moving from index 0.
    /// </summary>
    public void AssignPosition(Vector3[] _posGlobalArray)
    {
        posGlobalArray = new Vector3[_posGlobalArray.Length];
        for (int i = 0; i < posGlobalArray.Length; i++)
        {
            posGlobalArray[i] = _posGlobalArray[i];
            posGlobalArray[i] = new Vector3(posGlobalArray[i].x, -1.65f, posGlobalArray[i].z);
        }

        if (posGlobalArray.Length == 1)
        {
            transform.position = posGlobalArray[0];
            transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            moveCounter = 0;
            StartMovement();

            if (GameManager.instance.isV17_AnimalSkins && CurrentTank.isAnimated)
            {
                CurrentTank.StartJumping();
            }
        }
    }

    /// <summary>
    /// The first segment eases in and the one targeting index Length-2 eases out; in a two-point
    /// path only segment 0 runs and InSine wins.
    /// </summary>
    private void StartMovement()
    {
        Ease easeType = Ease.Linear;
        if (moveCounter == 0)
            easeType = Ease.InSine;
        else if (moveCounter == posGlobalArray.Length - 2)
            easeType = Ease.OutSine;

        if (GameManager.instance.isV110_MovementFaster)
        {
            // SetSpeedBased makes 11 or 8 a speed in units per second rather than a duration.
            transform.DOMove(posGlobalArray[moveCounter], 11.0f).SetEase(easeType)
            .OnComplete(MoveComplete).SetSpeedBased(true);
        }
        else
        {
            transform.DOMove(posGlobalArray[moveCounter], 8.0f).SetEase(easeType)
            .OnComplete(MoveComplete).SetSpeedBased(true);
        }



        // Faces the waypoint, turning at 383.04 or 288 degrees per second.
        Vector3 relativePos = posGlobalArray[moveCounter] - transform.position;
        Quaternion rotation = Quaternion.LookRotation(relativePos, Vector3.up);
        if (GameManager.instance.isV110_MovementFaster)
        {
            transform.DORotateQuaternion(rotation, 383.04f).SetEase(easeType).SetSpeedBased(true);
        }
        else
        {
            transform.DORotateQuaternion(rotation, 288).SetEase(easeType).SetSpeedBased(true);
        }



    }

    private void MoveComplete()
    {
        // Stops once moveCounter reaches Length-1, so with 4 points the tank targets indices 0, 1
        // and 2.
        moveCounter++;
        if (moveCounter >= posGlobalArray.Length - 1)
        {
            ReachFinalDestination();
        }
        else
        {
            StartMovement();
        }
    }

    private void ReachFinalDestination()
    {
        GameManager.instance.StartSubLevel();
        CurrentTank.ReachFinalDestination();
    }

    /// <summary>
    /// Stops tweens on every tank except the current one.
    /// </summary>
    public void PoseCharacter()
    {
        CurrentTank.PoseCharacter();

        for (int i = 0; i < AllTankArray.Length; i++)
        {
            if (CurrentTank != AllTankArray[i])
            {
                AllTankArray[i].transform.DOKill(false);
            }
        }
    }

    public void AllignedToPerfectPos()
    {
        CurrentTank.AllignedToPerfectPos();
    }

    public void DoKillEverything()
    {
        CurrentTank.DoKillEverything();
    }

    public void StartFever()
    {
        CurrentTank.StartFever();
    }

    public void StopFever()
    {
        CurrentTank.StopFever();
    }

    public void StopFever_GameOver()
    {
        CurrentTank.StopFever_GameOver();
    }

    public void MoveTankParent(float _distance)
    {
        CurrentTank.MoveTankParent(_distance);
    }

    public void SetDefaultPos_EverySubLevelClear()
    {
        CurrentTank.SetDefaultPos_EverySubLevelClear();
    }
}
