/*
 * Builds and animates a tower of stacked elements. Start chooses and shuffles the pool of
 * StackTower assets according to game flags. AssignCurrentTower picks one tower and either
 * generates it at once or first sinks the existing tower. GenerateStack instantiates the elements
 * under this transform, and StartEffect raises the tower into place before handing off to
 * StartInput and an endless slow spin. The removal methods take elements from the front of
 * stackList and lower the transform by one element height each, tracked in newPos. Vertical moves
 * are tagged "Stack_1" and spins "Stack_2", so each group can be killed separately.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using System;

/// <summary>
/// Array shuffle extensions; each swaps elements in place and returns nothing.
/// </summary>
public static class ShuffleManager
{
    /// <summary>
    /// This seed is replaced at the start of every Shuffle call, so it never decides an order.
    /// </summary>
    private static System.Random rng = new System.Random(0);
    /// <summary>
    /// Backward Fisher–Yates: k is drawn from 0..n-1 before n is decremented, so the last
    /// unshuffled slot can swap with itself or any earlier slot; for length 3, slot 2 swaps with
    /// 0..2, then slot 1 with 0..1.
    /// </summary>
    public static void Shuffle<T>(this T[] array)
    {
        // A new time-seeded generator on each call makes this order independent of
        // UnityEngine.Random and of any InitState seed.
        rng = new System.Random();
        int n = array.Length;
        while (n > 1)
        {
            int k = rng.Next(n);
            n--;
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }
    /// <summary>
    /// Forward Fisher–Yates on UnityEngine.Random, so the order repeats whenever that generator was
    /// seeded with the same value just before, as Start does.
    /// </summary>
    public static void ShuffleUnity<T>(this T[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            // The int overload of Range excludes its maximum, so otherIndex lies in i..Length-1;
            // the last pass swaps the final element with itself.
            int otherIndex = UnityEngine.Random.Range(i, array.Length);
            T temp = array[otherIndex];
            array[otherIndex] = array[i];
            array[i] = temp;
        }
    }
}


public class StackManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first StackManager to run Start; later instances leave it unchanged.
    /// </summary>
    public static StackManager instance;

    public GameObject StackPrefab;
    public Material SourceMat;
    public List<GameObject> stackList = new List<GameObject>();

    /// <summary>
    /// Rest position the intro animation returns to, captured from the local position at Start.
    /// </summary>
    [HideInInspector] public Vector3 defaultPos;
    /// <summary>
    /// Target of downward moves; reset to defaultPos on each generation and lowered by
    /// spaceDiffInHeight per removed element.
    /// </summary>
    private Vector3 newPos;

    /// <summary>
    /// Vertical spacing between elements, also the drop per removed element.
    /// </summary>
    private float spaceDiffInHeight = 0.55f;
    /// <summary>
    /// Either 1 or -1; sign of the tower spin, chosen per generation.
    /// </summary>
    private int stackRotateDir = 1;
    /// <summary>
    /// Either 1 or -1; sign of the per-level twist, equal or opposite to stackRotateDir.
    /// </summary>
    private int stackAngleDir = 1;

    public Material[] StackMaterials;
    public int stackSkinsCounter;

    /// <summary>
    /// Pool indexed by AssignCurrentTower; Start may replace it with a variant array or a
    /// concatenation, then shuffles it.
    /// </summary>
    public StackTower[] StackTowerArray;
    public StackTower[] StackTowerArrayV15AB;
    public StackTower[] StackTowerFruitsArrayV17AB;
    public StackTower[] StackTowerOtherArrayV17AB;
    public StackTower[] StackTowerSharpArrayV17AB;
    private StackTower CurrentTower;
    private int currentTowerNumber;

    public bool isStackOut;

    /// <summary>
    /// Branch order matters: the 3D-shapes flag wins, and V17 combinations match only as listed, so
    /// fruit plus sharp without other falls to the fruit-only branch. Variant branches seed with 0
    /// and the default keeps the inspector array with 14, so the shuffle and later random draws
    /// follow a fixed sequence per branch.
    /// </summary>
    public void Start()
    {
        if (instance == null)
            instance = this;

        defaultPos = this.transform.localPosition;

        if (GameManager.instance.isV15_3DShapes)
        {
            StackTowerArray = StackTowerArrayV15AB;
            UnityEngine.Random.InitState(0);
        }
        else if (GameManager.instance.isV17_FruitShapes && GameManager.instance.isV17_OtherShapes && GameManager.instance.isV17_SharpShapes)
        {
            // Order is fruits, then other, then sharp before the shuffle.
            StackTowerArray = StackTowerFruitsArrayV17AB.Concat(StackTowerOtherArrayV17AB)
                .Concat(StackTowerSharpArrayV17AB).ToArray();
            UnityEngine.Random.InitState(0);
        }
        else if (GameManager.instance.isV17_FruitShapes && GameManager.instance.isV17_OtherShapes)
        {
            StackTowerArray = StackTowerFruitsArrayV17AB.Concat(StackTowerOtherArrayV17AB).ToArray();
            UnityEngine.Random.InitState(0);
        }
        else if (GameManager.instance.isV17_FruitShapes)
        {
            StackTowerArray = StackTowerFruitsArrayV17AB;
            UnityEngine.Random.InitState(0);
        }
        else if (GameManager.instance.isV17_SharpShapes)
        {
            StackTowerArray = StackTowerSharpArrayV17AB;
            UnityEngine.Random.InitState(0);
        }
        else if (GameManager.instance.isV17_OtherShapes)
        {
            StackTowerArray = StackTowerOtherArrayV17AB;
            UnityEngine.Random.InitState(0);
        }
        else
        {
            UnityEngine.Random.InitState(14);
        }

        StackTowerArray.ShuffleUnity();
    }

    /// <summary>
    /// _number is stored so the regeneration after the sink animation can reuse it.
    /// </summary>
    public void AssignCurrentTower(int _index, int _number)
    {
        CurrentTower = StackTowerArray[_index];
        currentTowerNumber = _number;

        // An existing tower is sunk first and its replacement built when that tween completes;
        // otherwise the tower is built immediately.
        if (stackList.Count > 0)
        {
            StartDownEffect();
        }
        else
        {
            GenerateStack(_number);
        }
    }

    private void GenerateStack(int _number)
    {
        // Range(0, 2) yields 0 or 1, so each direction has equal odds.
        stackRotateDir = UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;
        // Range(1, 3) yields 1 or 2, so the twist follows the spin half the time and opposes it
        // otherwise.
        stackAngleDir = UnityEngine.Random.Range(1, 3) == 1 ? stackRotateDir : -stackRotateDir;

        // ClearStack also destroys every child already under this transform.
        stackList = new List<GameObject>();
        ClearStack();
        isStackOut = false;

        // Starts the tower one element height more than its count below rest; for 10 elements that
        // is 0.55 × 11 = 6.05 units down.
        this.transform.localPosition = new Vector3(defaultPos.x, defaultPos.y - (spaceDiffInHeight * (_number + 1)),
                    defaultPos.z);
        newPos = defaultPos;

        // Per-color copies of SourceMat so recoloring leaves the shared source untouched.
        int colCount = ColorManager.instance.CurrentColorObj.StackArray.Length;
        StackMaterials = new Material[colCount];
        for (int i = 0; i < colCount; i++)
        {
            StackMaterials[i] = new Material(SourceMat);
            StackMaterials[i].color = ColorManager.instance.CurrentColorObj.StackArray[i];
        }

        transform.localEulerAngles = Vector3.zero;
        BaseManager.instance.AssignParent(transform);

        // subLevelCount is used one-based here, so it must be at least 1.
        BaseManager.instance.GemList[LevelManager.instance.subLevelCount - 1].GetComponent<Gem>()
                        .AssignMat(StackMaterials);


        // Three cursors cycle colors, positions and scales independently, each wrapping to 0 at
        // its array's length; with 3 colors elements get 0,1,2,0,1…
        int materialIndex = 0;
        int PositionCounter = 0;
        int ScaleCounter = 0;
        // Element i sits at local height spaceDiffInHeight × i, so index 0 is the bottom.
        for (int i = 0; i < _number; i++)
        {
            GameObject obj = Instantiate(StackPrefab);
            obj.transform.parent = this.transform;
            stackList.Add(obj);

            if (materialIndex >= StackMaterials.Length)
                materialIndex = 0;
            // The enum value is a child index of the prefab; values past its child count fall back
            // to child 0.
            int stackType = (int)CurrentTower.StackType;
            if (stackType >= obj.transform.childCount)
                stackType = 0;

            if (PositionCounter >= CurrentTower.PositionArray.Length)
                PositionCounter = 0;

            // An empty PositionArray centers every element; an empty ScaleArray gives unit scale.
            if (CurrentTower.PositionArray.Length > 0)
            {
                obj.transform.localPosition = new Vector3(CurrentTower.PositionArray[PositionCounter].x, 
                    spaceDiffInHeight * i, CurrentTower.PositionArray[PositionCounter].z);
            }
            else
            {
                obj.transform.localPosition = new Vector3(0.0f, spaceDiffInHeight * i, 0.0f);
            }


            if (ScaleCounter >= CurrentTower.ScaleArray.Length)
                ScaleCounter = 0;
            if (CurrentTower.ScaleArray.Length > 0)
            {
                obj.transform.localScale = new Vector3(CurrentTower.ScaleArray[ScaleCounter].x,
                    CurrentTower.ScaleArray[ScaleCounter].y, CurrentTower.ScaleArray[ScaleCounter].z);
            }
            else
            {
                obj.transform.localScale = Vector3.one;
            }


            if (GameManager.instance.isV110_RandomTowerSize)
            {
                // The float Range includes both ends; x and z share the factor while height is
                // kept.
                float sizeFactor = UnityEngine.Random.Range(0.5f, 1.25f);
                obj.transform.localScale = new Vector3(sizeFactor, obj.transform.localScale.y, sizeFactor);
            }


            PositionCounter++;
            ScaleCounter++;
            // Each level turns AngleY further than the one below; with AngleY 10 and twist -1,
            // element 3 sits at -30 degrees.
            obj.transform.localEulerAngles = new Vector3(0, CurrentTower.AngleY * i * stackAngleDir, 0);

            obj.GetComponent<StackElement>().SetMatColors(stackType, StackMaterials[materialIndex]);
            materialIndex++;
        }

        StartEffect();
    }

    /// <summary>
    /// Destroy is deferred to frame end, so childCount does not shrink during the loop and every
    /// child is visited.
    /// </summary>
    public void ClearStack()
    {
        for (int i = 0; i < transform.childCount; i++)
            Destroy(transform.GetChild(i).gameObject);

        stackList.Clear();
    }

    /// <summary>
    /// Takes index 0, the bottom element, then lowers the tower one spacing so the rest settle into
    /// its place.
    /// </summary>
    public void RemoveLast()
    {
        if (stackList.Count <= 0)
            return;

        GameObject obj = stackList[0].gameObject;
        stackList.Remove(obj);

        StackElement elementScript = obj.GetComponent<StackElement>();

        // The burst copies the element's active mesh, color, yaw and scale at fixed world height
        // -1.9.
        Particles_Manager.instance.Play_RightHit_Particle(
            elementScript.CurrentActiveChild.GetComponent<MeshFilter>().sharedMesh, elementScript.myColor,
            obj.transform.eulerAngles.y, new Vector3(transform.position.x, -1.9f, transform.position.z),
            elementScript.CurrentActiveChild.transform.localScale);

        // Kill with false stops a running vertical tween without completing it or firing its
        // callbacks, so the drop starts from the current position.
        DOTween.Kill("Stack_1", false);
        newPos = newPos - new Vector3(0, spaceDiffInHeight, 0);
        transform.DOLocalMove(newPos, 0.12f).SetEase(Ease.InOutSine).SetId("Stack_1");

        // The 0.25 s shrink finishes before the destroy at 0.3 s.
        obj.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.Linear);
        Destroy(obj, 0.3f);
    }

    /// <summary>
    /// Removes _destroyNumber bottom elements, each with its own burst, then makes one combined
    /// drop; for 3 elements newPos falls 0.55 × 3 = 1.65.
    /// </summary>
    public void Remove_FireBallEffect(int _destroyNumber)
    {
        for (int i = 0; i < _destroyNumber; i++) {
            GameObject obj = stackList[0].gameObject;
            stackList.Remove(obj);

            StackElement elementScript = obj.GetComponent<StackElement>();

            // Burst at the element's own position raised 0.1, with 0.35 added to each scale axis.
            Particles_Manager.instance.Play_RightHit_Particle(
                elementScript.CurrentActiveChild.GetComponent<MeshFilter>().sharedMesh, 
                elementScript.myColor, obj.transform.eulerAngles.y, elementScript.transform.position +
                new Vector3(0.0f, 0.1f, 0.0f), elementScript.CurrentActiveChild.transform.localScale +
                new Vector3(0.35f, 0.35f, 0.35f));

            DOTween.Kill("Stack_1", false);
            obj.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.Linear);
            Destroy(obj, 0.3f);
        }

        newPos = newPos - new Vector3(0, spaceDiffInHeight * _destroyNumber, 0);
        this.transform.localScale = new Vector3(0.9f, 1, 0.9f);
        transform.DOLocalMove(newPos, 0.12f).SetEase(Ease.InOutSine).SetId("Stack_1");
    }

    /// <summary>
    /// Like Remove_FireBallEffect without particles or shrinking; removed objects linger 1 s before
    /// destruction.
    /// </summary>
    public void SwallowEffect(int _destroyNumber)
    {
        for (int i = 0; i < _destroyNumber; i++)
        {
            GameObject obj = stackList[0].gameObject;
            stackList.Remove(obj);

            DOTween.Kill("Stack_1", false);
            Destroy(obj, 1.0f);
        }

        newPos = newPos - new Vector3(0, spaceDiffInHeight * _destroyNumber, 0);
        this.transform.localScale = new Vector3(0.9f, 1, 0.9f);
        transform.DOLocalMove(newPos, 0.12f).SetEase(Ease.InOutSine).SetId("Stack_1");
    }

    /// <summary>
    /// Reports the element count to the HUD, then raises and spins the tower into place
    /// simultaneously.
    /// </summary>
    public void StartEffect()
    {
        HUD_Manager.instance.StartHitLabelAnim(stackList.Count);

        this.transform.localPosition = this.transform.localPosition + new Vector3(0.0f, 0.5f, 0.0f);
        if (GameManager.instance.isV110_MovementFaster)
        {
            // The rise ends in StartInput; the faster-movement flag shortens it from 2 s to 1.5 s.
            transform.DOLocalMove(defaultPos, 1.5f).SetEase(Ease.InOutQuad).OnComplete(StartInput).SetId("Stack_1");
        }
        else
        {
            transform.DOLocalMove(defaultPos, 2.0f).SetEase(Ease.InOutQuad).OnComplete(StartInput).SetId("Stack_1");
        }




        // Ensures only one rotation tween holds the "Stack_2" id.
        DOTween.Kill("Stack_2", false);
        if (GameManager.instance.isV110_MovementFaster)
        {
            // FastBeyond360 makes 360 a full turn rather than no rotation; the spin lasts as long
            // as the rise.
            transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.InOutSine).
            OnComplete(StartSlowRotate).SetId("Stack_2");
        }
        else
        {
            transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), 2.0f, RotateMode.FastBeyond360).SetEase(Ease.InOutSine).
            OnComplete(StartSlowRotate).SetId("Stack_2");
        }
    }

    /// <summary>
    /// Runs when the intro spin ends; resets the angle left at 360, then starts an endless 18
    /// s-per-turn spin.
    /// </summary>
    private void StartSlowRotate()
    {
        DOTween.Kill("Stack_2", false);
        transform.localEulerAngles = Vector3.zero;

        if (!GameManager.instance.isV110_TowerDifferentDir)
        {
            transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), 18.0f, RotateMode.FastBeyond360).
           SetEase(Ease.Linear).SetLoops(-1).SetId("Stack_2");
        }
        else
        {
            // Even and odd children spin opposite ways; LocalAxisAdd adds to each child's existing
            // twist instead of overwriting it.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (i % 2 == 0)
                {
                    transform.GetChild(i).transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), 
                        18.0f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetId("Stack_2");
                }
                else
                {
                    transform.GetChild(i).transform.DOLocalRotate(new Vector3(0, -360 * stackRotateDir, 0), 
                        18.0f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetId("Stack_2");
                }
            }
        }
    }

    /// <summary>
    /// Sinks the tower by its count plus one spacing over 1 s while spinning; the completion
    /// callback regenerates with currentTowerNumber, and GenerateStack clears old elements itself.
    /// </summary>
    private void StartDownEffect()
    {
        transform.DOLocalMove(new Vector3(defaultPos.x, defaultPos.y - (spaceDiffInHeight * (stackList.Count + 1)),
                    defaultPos.z), 1.0f).SetEase(Ease.OutSine).OnComplete(ClearStack)
                    .OnComplete(() =>
                    {
                        GenerateStack(currentTowerNumber);
                    }).SetId(1);

        transform.DOLocalRotate(new Vector3(0, 360 * stackRotateDir, 0), 
            1.0f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetId("Stack_2");
    }

    /// <summary>
    /// Without child spins, DOKill stops every tween on the tower, vertical moves included, and
    /// squares it up; otherwise only child spins stop and their angles stay.
    /// </summary>
    public void StopRotation()
    {
        if (!GameManager.instance.isV110_TowerDifferentDir)
        {
            transform.DOKill(false);
            transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).transform.DOKill(false);
            }
        }
    }

    /// <summary>
    /// Either value of the map-screen flag leads to StartGameFromMenu.
    /// </summary>
    public void StartInput()
    {
        isStackOut = true;

        if (GameManager.instance.isV112_MapScreen_AsMainMenu)
        {
            GameManager.instance.StartGameFromMenu();
        }
        else if (!GameManager.instance.isV112_MapScreen_AsMainMenu)
        {
            GameManager.instance.StartGameFromMenu();
        }
    }
}
