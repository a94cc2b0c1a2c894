using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    /// <summary>
    /// Both cubes yoyo forever between their start and a point offset by (-2, 2, 0), once through
    /// DOMove and once through the generic getter/setter form.
    /// </summary>
    void Start()
    {
        // Optionally, override default settings like this before creating your first tween
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        cubeA.DOMove(new Vector3(-2, 2, 0), 1)
      .SetRelative()
      .SetLoops(-1, LoopType.Yoyo);

        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
          .SetRelative()
          .SetLoops(-1, LoopType.Yoyo);
    }
}
