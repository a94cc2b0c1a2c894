/*
 * Creates the balls for each level pattern as children of this object and fires them in list
 * order, with counter as the index of the next ball to fire. Update runs whichever routine
 * thisUpdate points to. StartInput sets it to GetInput, which fires on a frame countdown while the
 * pointer is held and fills a fever bar. The fever paths swap it to LiftFinger_FireBall,
 * StartFiring_Fever or PowerBallsFire_Auto, or clear it. When the bar is full, GetInput calls
 * ActivateFireBtn, which uses GameManager flags to pick between a fire button, an energy gather, a
 * swallow or golden-ball auto fire; in fever modes, calling it with false ends fever and restarts
 * input unless it is game over. counter, perfectCount, barCounter, timer and fireRateDecrease are
 * shared by all these routines, and GenerateBalls must fill BallsList before any firing routine
 * indexes it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class BallsManager : MonoBehaviour
{
    /// <summary>
    /// Instantiated for each ball by GenerateBalls unless the SuperBowl theme is on, which uses
    /// RugbyPrefab instead; GenerateBalls_Continue uses this prefab in every theme.
    /// </summary>
    public GameObject dotPrefab;
    public GameObject RugbyPrefab;
    /// <summary>
    /// Balls in firing order. Entries before counter have been fired or removed and may already be
    /// destroyed, so loops over the whole list test each entry for null.
    /// </summary>
    public List<GameObject> BallsList = new List<GameObject>();
    /// <summary>
    /// Set by the first Start that runs; a later instance leaves it pointing at the first.
    /// </summary>
    public static BallsManager instance;
    public delegate void ThisUpdate();

    /// <summary>
    /// Index in BallsList of the next ball to fire. Each firing routine and RemoveBalls checks
    /// counter &lt; BallsList.Count before indexing, so once it reaches the end, further shots are
    /// skipped.
    /// </summary>
    public int counter;
    /// <summary>
    /// Per-frame routine run by Update; null stops all per-frame input. Assigning it replaces the
    /// previous routine, so only one of GetInput, LiftFinger_FireBall, StartFiring_Fever or
    /// PowerBallsFire_Auto runs at a time.
    /// </summary>
    public ThisUpdate thisUpdate;
    /// <summary>
    /// Shot countdown in frames, not seconds: each frame subtracts 1, and a shot fires at 0 or
    /// below, after which it is reset to fireRateDecrease.
    /// </summary>
    float timer = 0;
    public Image BarImage;
    /// <summary>
    /// Fever bar fill. Rises 0.01 per held frame and falls 0.0033 per released frame while below 1.
    /// Once it reaches 1 it no longer drains and stays full until a fever routine resets it to 0.
    /// </summary>
    float barCounter = 0;

    public GameObject V15Canvas;
    public GameObject V16Canvas;

    public Image FireBallBtnImage;
    public Text PercentageText;

    /// <summary>
    /// Shots in the current streak, passed to BallElement.Fire. GenerateBalls and every released
    /// frame reset it to 0; in fixed-count golden fever it is also reset at fever start, so it
    /// counts fever balls.
    /// </summary>
    public int perfectCount;
    /// <summary>
    /// Frames between shots. Fixed at 4, except under the V15 fire-rate flag, where it starts at 5
    /// on each press and shrinks by 0.1 per shot down to 3.
    /// </summary>
    float fireRateDecrease;

    Vector2 prevMousePosition;
    Vector3 currentWorldPos;
    Vector3 prevWorldPos;
    RaycastHit hit;

    int frameCount;

    Vector3 firePos;
    Vector3 baseColliderPos;

    int layerMask;

    float powerGatherTimer;
    /// <summary>
    /// Used only in the V17 auto-extended mode: while true, the next held frame of GetInput forces
    /// the bar full. It is set on a game-over deactivation and cleared when fever ends any other
    /// way.
    /// </summary>
    public bool isFeverExtended;

    /// <summary>
    /// Reads GameManager directly, and TankAnimation in the V15 branch, so those singletons must
    /// already exist. BarImage is reassigned from whichever canvas is chosen. The same flag list
    /// appears again in StartInput and StopInput.
    /// </summary>
    public void Start()
    {
        if (instance == null)
        {
            instance = this;
        }

        // For the path arrows indication
        layerMask = LayerMask.GetMask("Ignore Raycast");

        // If v17
        if (GameManager.instance.isV17_AnimalSkins ||
            GameManager.instance.isV17_FeverMode_Auto ||
            GameManager.instance.isV17_FeverMode_Trigger ||
            GameManager.instance.isV17_FeverMode_AutoExtended ||
            GameManager.instance.isV18_SingleFireTrigger_Tap_Btn ||
            GameManager.instance.isV18_SingleFireTrigger_Instant ||
            GameManager.instance.isV18_SingleFireTrigger_Tap ||
            GameManager.instance.isV18_SingleFireTrigger_Instant_Auto ||
            GameManager.instance.isV110_FeverMode_GoldenBall ||
            GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
        {
            // If V17
            V16Canvas.gameObject.SetActive(true);
            V15Canvas.gameObject.SetActive(false);

            BarImage = V16Canvas.transform.Find("Bar").GetComponent<Image>();
        }
        else
        {
            // If V15
            V16Canvas.gameObject.SetActive(false);
            // The V15 canvas is reparented under the tank's fire nozzle so its bar moves with the
            // tank.
            V15Canvas.gameObject.SetActive(true);

            // Parenting Bar BG
            V15Canvas.transform.SetParent(TankAnimation.instance.CurrentTank.FireNozzle.transform);
            BarImage = V15Canvas.transform.Find("Bar").GetComponent<Image>();
        }

        // This check runs after both branches, so it hides both canvases; BarImage is still
        // assigned, so later fillAmount writes still have a target.
        if (GameManager.instance.isV112_NoFever)
        {
            V16Canvas.gameObject.SetActive(false);
            V15Canvas.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the balls for the current pattern. The count is the pattern's hit value plus its
    /// reward hit value: for example, 20 + 5 gives 25 balls, all parented here at local (0, -50,
    /// -10) and added in order, with counter and perfectCount back at 0.
    /// </summary>
    public void GenerateBalls()
    {
        // Destroy takes effect at frame end, but ClearBalls empties BallsList at once, so the new
        // balls start at index 0.
        ClearBalls();
        counter = 0;
        perfectCount = 0;

        // Generates balls at hit value + reward hit value
        int hitValue = LevelManager.instance.HitValuesArray[LevelManager.instance.currentPatternNo] + LevelManager.instance.RewardHitValuesArray[LevelManager.instance.currentPatternNo];
        for (int i = 0; i < hitValue; i++)
        {
            GameObject newDotGO = null;

            if (ThemeManager.instance.isSuperBowl)
            {
                newDotGO = Instantiate(RugbyPrefab) as GameObject;
            }
            else
            {
                newDotGO = Instantiate(dotPrefab) as GameObject;
            }
            newDotGO.transform.parent = this.transform;
            newDotGO.transform.localPosition = new Vector3(0, -50, -10);

            BallsList.Add(newDotGO);
        }

        // Starting shot interval: 5 frames under the V15 fire-rate flag, otherwise 4.
        if(GameManager.instance.isV15_FireRate)
        {
            fireRateDecrease = 5;
        }
        else
        {
            fireRateDecrease = 4;
        }
    }

    /// <summary>
    /// Rebuilds the unfired balls for a continued run. counter is first set to the list size before
    /// any removal; then children on layers other than 8 are dropped from the list and destroyed.
    /// Finally counter is lowered by the HUD hit count, and that many new dotPrefab balls are
    /// appended at local (0, 0, -10).
    /// </summary>
    public void GenerateBalls_Continue()
    {
        counter = BallsList.Count;

        // Destroy is deferred to frame end, so childCount and the child indices stay fixed while
        // this loop runs.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.layer != 8)
            {
                BallsList.Remove(transform.GetChild(i).gameObject);

                Destroy(transform.GetChild(i).gameObject);
            }
        }

        int currHitValue = HUD_Manager.instance.GetHitCount();
        
        counter -= currHitValue;

        for (int i = 0; i < currHitValue; i++)
        {
            GameObject newDotGO = Instantiate(dotPrefab) as GameObject;
            newDotGO.transform.parent = this.transform;
            newDotGO.transform.localPosition = new Vector3(0, 0, -10);

            BallsList.Add(newDotGO);
        }
    }

    /// <summary>
    /// Discards up to _numberOfBalls unfired balls starting at counter and stops at the end of the
    /// list; zero or a negative count does nothing. Destroyed entries stay in BallsList as null
    /// references.
    /// </summary>
    public void RemoveBalls(int _numberOfBalls)
    {
        for (int i = 0; i < _numberOfBalls && counter < BallsList.Count; i++)
        {
            // Frees the next unfired balls by advancing counter, as many as are left.
            Destroy(BallsList[counter]);
            counter++;
        }
    }

    public void ClearBalls()
    {
        // Destroy is deferred, so indexing up to childCount reaches every child.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        BallsList.Clear();
    }

    /// <summary>
    /// Starts hold-to-fire by pointing thisUpdate at GetInput; in the listed fever modes it also
    /// shows the bar.
    /// </summary>
    public void StartInput()
    {
        thisUpdate = GetInput;

        // If V17
        if (GameManager.instance.isV17_AnimalSkins ||
            GameManager.instance.isV17_FeverMode_Auto ||
            GameManager.instance.isV17_FeverMode_Trigger ||
            GameManager.instance.isV17_FeverMode_AutoExtended ||
            GameManager.instance.isV18_SingleFireTrigger_Tap_Btn ||
            GameManager.instance.isV18_SingleFireTrigger_Instant ||
            GameManager.instance.isV18_SingleFireTrigger_Tap ||
            GameManager.instance.isV18_SingleFireTrigger_Instant_Auto ||
            GameManager.instance.isV110_FeverMode_GoldenBall ||
            GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
        {
            ActivateBarImage(true);
        }
    }

    /// <summary>
    /// Clears thisUpdate so Update does nothing. In the listed fever modes it also hides the bar,
    /// stops the gather particles and ends the tank's fever animation.
    /// </summary>
    public void StopInput()
    {
        thisUpdate = null;

        // If V17
        if (GameManager.instance.isV17_AnimalSkins ||
            GameManager.instance.isV17_FeverMode_Auto ||
            GameManager.instance.isV17_FeverMode_Trigger ||
            GameManager.instance.isV17_FeverMode_AutoExtended ||
            GameManager.instance.isV18_SingleFireTrigger_Tap_Btn ||
            GameManager.instance.isV18_SingleFireTrigger_Instant ||
            GameManager.instance.isV18_SingleFireTrigger_Tap ||
            GameManager.instance.isV18_SingleFireTrigger_Instant_Auto ||
            GameManager.instance.isV110_FeverMode_GoldenBall ||
            GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
        {
            ActivateBarImage(false);

            Particles_Manager.instance.PlayGatherFeverPaticles(false);
            TankAnimation.instance.StopFever_GameOver();
        }
    }

    public void StopAllBalls()
    {
        for (int i = 0; i < BallsList.Count; i++)
        {
            // Skips entries already destroyed by RemoveBalls or SwallowFire.
            if (BallsList[i])
            {
                BallsList[i].GetComponent<BallElement>().StopBall();
            }
        }
    }

    private void Update()
    {
        if (thisUpdate != null)
        {
            thisUpdate();
        }
    }

    /// <summary>
    /// Runs each frame in normal play. While the pointer is held, it fills the bar, reacts to a
    /// full bar, fires on the frame countdown and moves the tank; while released, it drains the bar
    /// and ends the streak.
    /// </summary>
    void GetInput()
    {
        // Because it counts frames rather than time, the fire rate follows the frame rate: with
        // fireRateDecrease at 4, a ball fires on every 4th held frame.
        timer -= 1;
        frameCount++;

        // SHow Path of tank on Base
        if (GameManager.instance.isV110_ShowPath && frameCount % 2 == 0)
        {
            // Every second frame, this casts from the tank's fire position toward this pattern's
            // base collider and colours the arrows by the result.
            firePos = TankAnimation.instance.CurrentTank.FirePos.position;
            baseColliderPos = BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].StaticCollider.position;

            // Both points are flattened to y = -1.8 so the cast is horizontal. The direction is
            // the unit vector from firePos toward baseColliderPos, with radius 0.1 and range 10
            // against the Ignore Raycast mask; a hit dims the arrows, and no hit highlights them.
            firePos.y = baseColliderPos.y = -1.8f;

            Vector3 lookAtNorm = firePos - baseColliderPos;
            lookAtNorm = -lookAtNorm.normalized;

            // SPHERECAST Instead of RAYCAST for better results
            if (Physics.SphereCast(firePos, 0.1f, lookAtNorm, out hit, 10, layerMask))
            {
                BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].ChangeColorOfArrow(false);
            }
            else
            {
                BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].ChangeColorOfArrow(true);
            }
        }

        if (Input.GetMouseButton(0))
        {
            // Check for UI Touch
            if (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
            {
                print("In over GUI ");

                // Returning skips the rest of this frame, so while the touch is over UI the bar
                // does not fill, nothing fires and the tank does not move.
                return;
            }


            // Pushing barCounter to 2 makes the full-bar branch below run on this same frame.
            if (GameManager.instance.isV17_FeverMode_AutoExtended && isFeverExtended) // If true
                barCounter = 2f;


            // From empty, 100 held frames fill the bar. The text shows the floored percentage of
            // fillAmount; for example, 0.537 gives 53%.
            barCounter += 0.01f;
            BarImage.fillAmount = barCounter;
            PercentageText.text = Mathf.FloorToInt(BarImage.fillAmount * 100) + "%";

            // Small Leaving
            if (barCounter >= 1)
            {
                // This branch runs on every held frame with a full bar, but ActivateFireBtn
                // ignores a repeated value, so only a change acts. With the no-fever-chest flag,
                // fever is withheld near the end: before the last pattern when at most one unfired
                // ball remains, and on the last pattern when at most 20 remain. For example, 50
                // balls with counter 30 gives 30 >= 30, so the button stays off.
                if (GameManager.instance.isV110_NoFeverChest) // True
                {
                    if (LevelManager.instance.currentPatternNo < LevelManager.instance.subLevelCount - 1 && counter >= BallsList.Count - 1) // Not last
                    {
                        ActivateFireBtn(false, false);
                    }
                    else if (LevelManager.instance.currentPatternNo == LevelManager.instance.subLevelCount - 1 && counter >= BallsList.Count - 20) // Last
                    {
                        ActivateFireBtn(false, false);
                    }
                    else
                    {
                        ActivateFireBtn(true, false);
                    }
                }
                else if (counter < BallsList.Count) // Kind of a fix, for processing all coroutine in BallElements
                {
                    // Without that flag, fever is granted only while unfired balls remain.
                    ActivateFireBtn(true, false);
                }
                else
                {
                    ActivateFireBtn(false, false);
                }


                // Only v17 / 18 Auto
                if (GameManager.instance.isV17_FeverMode_Auto ||
                    GameManager.instance.isV17_FeverMode_AutoExtended ||
                    GameManager.instance.isV18_SingleFireTrigger_Tap ||
                    GameManager.instance.isV18_SingleFireTrigger_Instant_Auto ||
                    GameManager.instance.isV110_FeverMode_GoldenBall ||
                    GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
                {
                    // In these auto fever modes, a full bar returns before the normal shot and the
                    // drag, except in the same near-end cases, where normal firing goes on.
                    if (LevelManager.instance.currentPatternNo < LevelManager.instance.subLevelCount - 1 && counter >= BallsList.Count - 1) // Not last
                    {

                    }
                    else if (LevelManager.instance.currentPatternNo == LevelManager.instance.subLevelCount - 1 && counter >= BallsList.Count - 20) // Last
                    {

                    }
                    else
                    {
                        return;
                    }
                }
            }

            if (timer <= 0)
            {
                timer = fireRateDecrease;

                // Fire Ball Function (Only v15, in v17, fireball is triggered by button)
                if (counter < BallsList.Count)
                {
                    // Fires the next ball with the current streak count, then advances counter and
                    // the streak.
                    BallsList[counter].GetComponent<BallElement>().Fire(perfectCount);
                    counter++;

                    TankAnimation.instance.TankAnim_Start();

                    perfectCount++;

                    // Under V15 the interval drops by 0.1 per shot, with a floor of 3; otherwise
                    // it stays at 4. Because timer falls by whole frames and fires at 0 or below,
                    // the real gap is the interval rounded up: 4.9 gives 5 frames (3.9, 2.9, 1.9,
                    // 0.9, -0.1), and 3 gives 3.
                    if (GameManager.instance.isV15_FireRate)
                    {
                        fireRateDecrease -= 0.1f;
                    }
                    else
                    {
                        fireRateDecrease = 4;
                    }

                    if(GameManager.instance.isV15_FireRate)
                    {
                        if (fireRateDecrease < 3)
                        {
                            fireRateDecrease = 3;
                        }
                    }
                    else
                    {
                        fireRateDecrease = 4;
                    }
                }
            }

            if (GameManager.instance.isV110_CharacterMove)
            {
                // Character Movement
                currentWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
                // Both positions are projected at depth 10 from the camera, so deltaX is the
                // world-space horizontal drag since the last frame; a zero delta is not passed on.
                prevWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(prevMousePosition.x, prevMousePosition.y, 10));
                float deltaX = currentWorldPos.x - prevWorldPos.x;

                if (deltaX > 0 || deltaX < 0)
                {
                    TankAnimation.instance.MoveTankParent(deltaX);
                }

                prevMousePosition = Input.mousePosition;
            }
        }
        else
        {
            // A full bar (1 or more) is not drained. Below that it loses 0.0033 per released
            // frame, about 300 frames from nearly full to empty, clamped at 0.
            if (barCounter < 1)
            {
                barCounter -= 0.0033f;
                if (barCounter < 0)
                {
                    barCounter = 0;
                }

                BarImage.fillAmount = barCounter;
                PercentageText.text = Mathf.FloorToInt(BarImage.fillAmount * 100) + "%";
            }

            // Each new press starts again at the slower V15 interval of 5.
            if(GameManager.instance.isV15_FireRate)
            {
                fireRateDecrease = 5;
            }

            if (GameManager.instance.isV110_CharacterMove)
            {
                // Character Movement
                currentWorldPos = prevWorldPos = Vector3.zero;

                // Updated on released frames too, so the first pressed frame measures no jump from
                // an old position.
                prevMousePosition = Input.mousePosition;
            }

            

            perfectCount = 0;
        }
    }

    /// <summary>
    /// Button handler that does nothing unless GetInput is the active routine and the bar is full.
    /// The V17 trigger mode and the two V18 button-style modes start the energy gather and hide the
    /// fire-ball bar; any other mode fires one fire ball at once.
    /// </summary>
    public void FireBtnClick()
    {
        // Only while input is active
        if(thisUpdate != GetInput)
        {
            return;
        }

        // Bar is not full
        if (barCounter < 1)
            return;

        if (GameManager.instance.isV17_FeverMode_Trigger)
        {
            StartGatherEnergy();

            // Deactivate Ball Bar
            HUD_Manager.instance.SetFireBallBarObj(false);

            // Button Stuffs
            FireBallBtnImage.transform.localScale = Vector3.one;
            // Scale is set back to 1 and the looping pulse tween from ActivateFireBtn is killed.
            FireBallBtnImage.transform.DOKill();
        }
        else if(GameManager.instance.isV18_SingleFireTrigger_Tap_Btn)
        {
            StartGatherEnergy();

            // Deactivate Ball Bar
            HUD_Manager.instance.SetFireBallBarObj(false);

            // Button Stuffs
            FireBallBtnImage.transform.localScale = Vector3.one;
            FireBallBtnImage.transform.DOKill();
        }
        else if (GameManager.instance.isV18_SingleFireTrigger_Instant)
        {
            StartGatherEnergy();

            // Deactivate Ball Bar
            HUD_Manager.instance.SetFireBallBarObj(false);

            // Button Stuffs
            FireBallBtnImage.transform.localScale = Vector3.one;
            FireBallBtnImage.transform.DOKill();
        }
        else
        {
            TriggerFireBall();
        }
    }

    /// <summary>
    /// Fires the next ball as a fire ball, empties the bar and stops input. With no balls left,
    /// nothing happens, and the bar and input stay as they were.
    /// </summary>
    public void TriggerFireBall()
    {
        // Fire Ball Function
        if (counter < BallsList.Count)
        {
            barCounter = 0;

            BallsList[counter].GetComponent<BallElement>().isFireBall = true;
            Particles_Manager.instance.PlayFireBallParticle(BallsList[counter].transform);

            BallsList[counter].GetComponent<BallElement>().Fire(perfectCount);
            counter++;

            TankAnimation.instance.TankAnim_Start();

            // Remove Input
            StopInput();
        }
    }

    /// <summary>
    /// Turns the fire button off, except in the V17 trigger mode, where it leaves the state alone.
    /// </summary>
    public void DeactivateFireBtn()
    {
        if (GameManager.instance.isV17_FeverMode_Trigger)
        {
        }
        else
        {
            ActivateFireBtn(false, false);
        }
    }

    /// <summary>
    /// Empties the bar and its text without touching fever state.
    /// </summary>
    public void ResetBar()
    {
        barCounter = 0;
        BarImage.fillAmount = barCounter;
        PercentageText.text = Mathf.FloorToInt(BarImage.fillAmount * 100) + "%";
    }

    /// <summary>
    /// Last value acted on by ActivateFireBtn, starting false. A call with the same value returns
    /// early, so only changes take effect, and a first call with false does nothing.
    /// </summary>
    bool isPrevEnable;
    /// <summary>
    /// Works in two parts. The first shows or hides the fire-ball bar and resets the button pulse,
    /// except in modes without a button. The second starts fever on enable; on disable in fever
    /// modes, it ends fever and restarts input, or leaves input off when _isGameOver is true.
    /// </summary>
    public void ActivateFireBtn(bool _isEnable, bool _isGameOver)
    {
        // New Fever Mode
        if(GameManager.instance.isV112_NoFever)
        {
            // With no fever, the method exits before isPrevEnable is updated.
            return;
        }

        if (isPrevEnable == _isEnable)
        {
            return;
        }
        isPrevEnable = _isEnable;

        // Remove Fire Btns in V16
        if (GameManager.instance.isV16_FeverMode ||
            GameManager.instance.isV17_FeverMode_AutoExtended ||
            GameManager.instance.isV17_FeverMode_Auto ||
            GameManager.instance.isV18_SingleFireTrigger_Tap ||
            GameManager.instance.isV18_SingleFireTrigger_Instant_Auto ||
            GameManager.instance.isV110_FeverMode_GoldenBall ||
            GameManager.instance.isV110_FeverMode_GoldenBallFixedCount ||
            GameManager.instance.isV112_SwallowFever)
        {

        }
        else if (GameManager.instance.isV17_FeverMode_Trigger)
        {
            HUD_Manager.instance.SetFireBallBarObj(_isEnable);

            // Button Stuffs
            FireBallBtnImage.transform.localScale = Vector3.one;
            FireBallBtnImage.transform.DOKill();
        }
        else
        {
            HUD_Manager.instance.SetFireBallBarObj(_isEnable);

            // Button Stuffs
            FireBallBtnImage.transform.localScale = Vector3.one;
            FireBallBtnImage.transform.DOKill();
        }


        // Second Part
        if (_isEnable)
        {
            // If v17
            if (GameManager.instance.isV16_FeverMode ||
                GameManager.instance.isV17_FeverMode_AutoExtended ||
                GameManager.instance.isV17_FeverMode_Auto ||
                GameManager.instance.isV18_SingleFireTrigger_Tap ||
                GameManager.instance.isV18_SingleFireTrigger_Instant_Auto)
            {
                // Enabling starts the fever: an energy gather in the auto modes, an immediate
                // swallow, or direct golden-ball auto fire. Other modes only pulse the button and
                // wait for FireBtnClick.
                StartGatherEnergy();
            }
            else if (GameManager.instance.isV112_SwallowFever)
            {
                SwallowFire();
            }
            else if(GameManager.instance.isV110_FeverMode_GoldenBall || GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
            {
                barCounter = 0;

                GatherEnergyFinish();
            }
            else
            {
                // Pulses to 1.2 scale over 0.4 s, looping back and forth until a DOKill.
                FireBallBtnImage.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.4f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            // If v17
            if (GameManager.instance.isV16_FeverMode ||
                GameManager.instance.isV17_FeverMode_AutoExtended ||
                GameManager.instance.isV17_FeverMode_Trigger ||
                GameManager.instance.isV17_FeverMode_Auto ||
                GameManager.instance.isV110_FeverMode_GoldenBall ||
                GameManager.instance.isV110_FeverMode_GoldenBallFixedCount ||
                GameManager.instance.isV112_SwallowFever)
            {
                // Ending the fever clears the extended flag; at game over the flag is set again,
                // and thisUpdate is cleared instead of input being restarted.
                if (GameManager.instance.isV17_FeverMode_AutoExtended)
                {
                    isFeverExtended = false;
                }

                if (_isGameOver)
                {
                    thisUpdate = null;

                    if (GameManager.instance.isV17_FeverMode_AutoExtended)
                    {
                        isFeverExtended = true;
                    }
                }
                else
                {
                    StartInput();
                }

                // Undoes the fever effects started by GatherEnergyFinish or SwallowFire.
                if(GameManager.instance.isV110_FeverMode_GoldenBall || GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
                {
                    RingsManager.instance.StopFever();
                }

                Particles_Manager.instance.PlayBoostEffect(false);
                ColorManager.instance.DeactivateBoostMode();

                HUD_Manager.instance.ActivateFeverText(false);

                Particles_Manager.instance.PlayGatherFeverPaticles(false);
                TankAnimation.instance.StopFever_GameOver();

                // Haptic
                CustomHaptic.instance.Trigger_Heavy();
            }
        }
    }

    /// <summary>
    /// Begins the energy gather: it empties the bar, starts the effects and the tank's fever
    /// animation, and takes per-frame control away from GetInput, so no normal shots fire
    /// meanwhile.
    /// </summary>
    void StartGatherEnergy()
    {
        barCounter = 0;

        Particles_Manager.instance.PlayGatherFeverPaticles(true);

        // Haptic
        CustomHaptic.instance.Trigger_Heavy();

        // Animate tank
        TankAnimation.instance.StartFever();

        
        powerGatherTimer = 1f;   // Hardcoded Timer

        

        // The tap mode first waits for the finger that filled the bar to lift; otherwise
        // StartFiring_Fever would read that same held press as the release press.
        if (GameManager.instance.isV18_SingleFireTrigger_Tap)
        {
            thisUpdate = LiftFinger_FireBall;
        }
        else
        {
            thisUpdate = StartFiring_Fever;
        }

        // Shake
        if (GameManager.instance.isV18_SingleFireTrigger_Tap_Btn || GameManager.instance.isV18_SingleFireTrigger_Tap)
        {
            // Tap modes shake until StartFiring_Fever stops it; other modes shake for a set time.
            CameraManager.instance.GetComponent<ShakeEffect>().ShakeUnlimited();
        }
        else
        {
            CameraManager.instance.GetComponent<ShakeEffect>().ShakeForSomeTime();
        }

        // v17
        if(GameManager.instance.isV17_FeverMode_Trigger)
        {
            RingsManager.instance.SlowMovement();
        }
    }

    /// <summary>
    /// Reads touches only, and moves on to StartFiring_Fever when the first touch ends or is
    /// cancelled.
    /// </summary>
    void LiftFinger_FireBall()
    {
        if(Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                thisUpdate = StartFiring_Fever;
            }
        }
    }

    /// <summary>
    /// In the tap modes, the next press that is not over UI stops the shake and fever animation and
    /// clears thisUpdate, and the plain tap mode also calls ActivateFireBtn(false, false). Other
    /// modes count powerGatherTimer down by smoothed frame time; after about 1 second they stop the
    /// fever animation and clear thisUpdate.
    /// </summary>
    void StartFiring_Fever()
    {
        if(GameManager.instance.isV18_SingleFireTrigger_Tap_Btn || GameManager.instance.isV18_SingleFireTrigger_Tap)
        {
            // For locking Input at release
            if (Input.GetMouseButton(0))
            {
                // Check for UI Touch
                if (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
                {
                    print("In over GUI ");

                    return;
                }

                CameraManager.instance.GetComponent<ShakeEffect>().StopShake();
                TankAnimation.instance.StopFever();
                thisUpdate = null;

                if (GameManager.instance.isV18_SingleFireTrigger_Tap)
                {
                    ActivateFireBtn(false, false);
                }
            }
        }
        else
        {
            powerGatherTimer -= Time.smoothDeltaTime;

            if (powerGatherTimer <= 0)
            {
                TankAnimation.instance.StopFever();

                thisUpdate = null;
            }
        }
        
    }

    /// <summary>
    /// Ends the gather and starts the payoff. The single-fire V18 modes fire one fire ball through
    /// TriggerFireBall; the rest switch to PowerBallsFire_Auto with boost visuals, the fever text
    /// and ring changes.
    /// </summary>
    public void GatherEnergyFinish()
    {
        // Shake
        BlinkEffect.instance.ActivateBlinkEffect(Color.white);
        CameraManager.instance.GetComponent<ShakeEffect>().EnableLiteShake();


        // Zeroing timer makes the first automatic shot fire on the next frame, which drops it to
        // -1.
        timer = 0;

        Particles_Manager.instance.PlayGatherFeverPaticles(false);

        // Haptic
        CustomHaptic.instance.Trigger_Heavy();

        if (GameManager.instance.isV18_SingleFireTrigger_Instant ||
            GameManager.instance.isV18_SingleFireTrigger_Tap_Btn ||
            GameManager.instance.isV18_SingleFireTrigger_Tap ||
            GameManager.instance.isV18_SingleFireTrigger_Instant_Auto)
        {
            TriggerFireBall();

            // Deactivate for GameManager.instance.isV18_SingleFireTrigger_Instant_Auto
            if(GameManager.instance.isV18_SingleFireTrigger_Instant_Auto)
            {
                // Instant_Auto is in ActivateFireBtn's no-button list, so its fever state is
                // closed right after its one shot.
                ActivateFireBtn(false, false);
            }
        }
        else
        {
            // Fever fires one ball every 4 frames until the balls run out or the fixed count is
            // reached. The fixed count is counted from the fever's first ball.
            fireRateDecrease = 4;
            if (GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
                perfectCount = 0;

            thisUpdate = PowerBallsFire_Auto;

            ColorManager.instance.ActivateBoostMode();
            Particles_Manager.instance.PlayBoostEffect(true);

            HUD_Manager.instance.ActivateFeverText(true);

            // v17 Animation
            if (GameManager.instance.isV17_FeverMode_Trigger)
            {
                RingsManager.instance.RegularMovement();
            }

            // V 110 - Golden
            if(GameManager.instance.isV110_FeverMode_GoldenBall || GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
            {
                RingsManager.instance.StartFever();
            }
        }
    }

    /// <summary>
    /// Fever firing that fires the next ball as a fire ball every fireRateDecrease frames (4 here).
    /// It has no end of its own except the fixed count; when balls run out, it keeps ticking
    /// without firing.
    /// </summary>
    void PowerBallsFire_Auto()
    {
        timer--;

        BarImage.fillAmount = barCounter;   // For consistency


        if (timer <= 0)
        {
            timer = fireRateDecrease;

            // Fire Ball Function
            if (counter < BallsList.Count)
            {
                BallsList[counter].GetComponent<BallElement>().isFireBall = true;
                // Golden-ball modes skip the fire particle.
                if(!GameManager.instance.isV110_FeverMode_GoldenBall && !GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
                {
                    Particles_Manager.instance.PlayFireBallParticle(BallsList[counter].transform);
                }

                BallsList[counter].GetComponent<BallElement>().Fire(perfectCount);
                counter++;

                TankAnimation.instance.TankAnim_Start();

                perfectCount++;

                // The fixed-count golden fever ends after 15 balls, since perfectCount counts the
                // balls fired in this fever.
                if(GameManager.instance.isV110_FeverMode_GoldenBallFixedCount && perfectCount == 15)
                {
                    ActivateFireBtn(false, false);
                }
            }
        }
    }

    public void ActivateBarImage(bool _isActivate)
    {
        BarImage.gameObject.SetActive(_isActivate);
    }


    /// <summary>
    /// Resolves the swallow fever at once. The count is the stack size capped at 8. In-flight balls
    /// (fired and still accepting calls) are destroyed and counted. RemoveBalls then discards
    /// enough unfired balls that the in-flight ones plus the removed ones equal the count minus 1.
    /// For example, a stack of 12 gives 8, and with 3 in flight RemoveBalls(4) discards 4 more;
    /// with 7 or more in flight, nothing more is removed.
    /// </summary>
    public void SwallowFire()
    {
        print("Swallow Fire called");

        barCounter = 0;

        // Stops GetInput so no normal shots fire until ActivateFireBtn restores input in
        // SwallowOver.
        StopInput();

        BlinkEffect.instance.ActivateBlinkEffect(Color.white);
        CameraManager.instance.GetComponent<ShakeEffect>().EnableLiteShake();


        timer = 0;


        // Haptic
        CustomHaptic.instance.Trigger_Heavy();


        ColorManager.instance.ActivateBoostMode();
        Particles_Manager.instance.PlayBoostEffect(true);

        HUD_Manager.instance.ActivateFeverText(true);

        
        int stackListCount = StackManager.instance.stackList.Count;

        if(stackListCount >= 8)
        {
            stackListCount = 8;
        }

        int firedDestroyed = 0;

        for (int i = 0; i < BallsList.Count; i++)
        {
            if (BallsList[i])
            {
                BallElement ballE = BallsList[i].GetComponent<BallElement>();

                if(ballE.isBallFired && ballE.canAcceptCall)
                {
                    firedDestroyed++;

                    // Marks the ball and kills its tweens before destroying it, so no tween keeps
                    // driving a destroyed transform.
                    ballE.canAcceptCall = false;
                    ballE.transform.DOKill();

                    Destroy(BallsList[i].gameObject);
                }
            }
        }

        HUD_Manager.instance.BallHit(stackListCount);

        RemoveBalls(stackListCount - firedDestroyed - 1);
        StackManager.instance.SwallowEffect(stackListCount);



        // Score gain is the saved level (1 if none) times the count; for example, level 5 and a
        // count of 8 add 40.
        GameManager.instance.score += PlayerPrefs.GetInt("CurrentLevel", 1) * stackListCount;
        HUD_Manager.instance.UpdateScoreText();

        // Invoke finds SwallowOver by name, so renaming that method stops the swallow fever from
        // ending.
        Invoke("SwallowOver", 1f);
    }

    /// <summary>
    /// Runs one second after SwallowFire and calls ActivateFireBtn(false, false). Since the swallow
    /// mode is in its fever-ending list, that ends the effects and restarts input.
    /// </summary>
    void SwallowOver()
    {
        ActivateFireBtn(false, false);
    }
}
