using UnityEngine;
using DG.Tweening;

/// <summary>
/// The gameplay camera's two poses: a close-up of the character posing on the menu, and the play
/// view it moves back to when the game starts. Poses are local to the camera's parent.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager instance;

    public Vector3 PlayPos;
    public Vector3 PlayRot;
    public Vector3 ZoomedPos;
    public Vector3 ZoomedRot;
    public float movementDuration = 1f;

    public bool isMovementComplete;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void AssignZoomedPos()
    {
        transform.DOKill(false);
        isMovementComplete = false;
        transform.localPosition = ZoomedPos;
        transform.localEulerAngles = ZoomedRot;
    }

    public void StartMovement()
    {
        transform.DOKill(false);
        isMovementComplete = false;
        transform.DOLocalRotate(PlayRot, movementDuration).SetEase(Ease.InOutSine);
        transform.DOLocalMove(PlayPos, movementDuration).SetEase(Ease.InOutSine).OnComplete(MovementComplete);
    }

    void MovementComplete()
    {
        isMovementComplete = true;
        // The game waited for the camera; it starts now if the tower is out too.
        GameManager.instance.StartGameFromMenu();
    }

    public void DisableSmoothFollow()
    {
        SmoothFollowCSharp follow = GetComponent<SmoothFollowCSharp>();
        if (follow != null)
            follow.enabled = false;
    }
}
