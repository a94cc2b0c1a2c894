/*
 * Drives one projectile fired from the current tank and settles what each trigger contact means.
 * Fire sets the ball up, places it at the tank's fire position and tweens it forward.
 * OnTriggerEnter passes the collider to CheckCollistion, which branches on its tag: scoring on the
 * base, failing or breaking parts on borders, near-miss bonuses, gems, treasure boxes and TNT
 * blasts. `canAcceptCall` works as a one-shot latch so a ball is processed only once per consuming
 * hit. CollideAndBack sends a stopped ball backward, or back to the tank in the exploding-cannon
 * mode.
 */
using UnityEngine;
using DG.Tweening;

public class BallElement : MonoBehaviour
{
    SphereCollider circleCol;
    TrailRenderer trailRenderer;
    Rigidbody rigidBody;

    public bool isFireBall;
    public int perfectCounter;
    /// <summary>
    /// Latch cleared by the first consuming hit. Every later Base, Border, Gem or TreasureBox
    /// contact returns early; a fire ball sets it again after breaking a border part.
    /// </summary>
    public bool canAcceptCall = true;
    /// <summary>
    /// Set only by Fire. CollideAndBack checks it in the exploding-cannon mode so that a ball never
    /// fired is left alone.
    /// </summary>
    public bool isBallFired = false;

    public Material GoldenMat;

    void Start()
    {
        GetCircleCol();
    }

    /// <summary>
    /// Components are looked up lazily as well, because Fire or a trigger can arrive before Start
    /// has run.
    /// </summary>
    void GetCircleCol()
    {
        circleCol = GetComponent<SphereCollider>();
        trailRenderer = GetComponent<TrailRenderer>();
        rigidBody = GetComponent<Rigidbody>();
    }

    public void Fire(int _perfectCouner)
    {
        if (circleCol == null)
            GetCircleCol();
        perfectCounter = _perfectCouner;

        // A fire ball gets a larger trigger radius so it catches more parts. In the golden fever
        // modes it shows a golden, enlarged mesh; otherwise its mesh is hidden.
        if (isFireBall)
        {
            circleCol.radius = 0.75f;
            if (GameManager.instance.isV110_FeverMode_GoldenBall || GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
            {
                GetComponent<MeshRenderer>().sharedMaterial = GoldenMat;
                transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            }
            else
            {
                GetComponent<MeshRenderer>().enabled = false;
            }
        }

        circleCol.enabled = true;
        // The ball faces the tank's forward, starts at the barrel and tweens to local z = 11.
        // SetSpeedBased makes 30 a speed in units per second, not a duration.
        transform.forward = TankAnimation.instance.transform.forward;
        transform.position = TankAnimation.instance.CurrentTank.FirePos.position;
        transform.DOLocalMove(new Vector3(0, 0, 11), 30f).SetSpeedBased(true).SetEase(Ease.Linear);
        isBallFired = true;

        // V1.1.0 New Features
        if(GameManager.instance.isV110_BiggerBalls && !ThemeManager.instance.isSuperBowl)
        {
            // Applies after the fire-ball setup, so it can also set the scale of a fire ball.
            transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
        }
    }

    public void StopBall()
    {
        CollideAndBack();
    }

    void OnTriggerEnter(Collider other)
    {
        CheckCollistion(other);
    }

    void CheckCollistion(Collider collideWith)
    {
        // The collider is disabled before the latch check, so a repeat contact also ends with the
        // collider off.
        if (collideWith.tag == "Base")
        {
            if (circleCol == null)
                GetCircleCol();
            circleCol.enabled = false;

            if (!canAcceptCall)
            {
                return;
            }

            canAcceptCall = false;

            transform.DOKill();
            // The tween is killed before Destroy so it stops updating this ball. Destroy is
            // deferred to the end of the frame, so the rest of this branch still runs.
            Destroy(gameObject);
            if (!isFireBall)
            {
                CustomHaptic.instance.Trigger_Light();
                AudioManager.instance.PlayFireSound(perfectCounter);
                HUD_Manager.instance.BallHit(1);

                StackManager.instance.RemoveLast();

                // A normal ball scores the current level per hit; at level 7 that is 7 points.
                GameManager.instance.score += PlayerPrefs.GetInt("CurrentLevel", 1);
                HUD_Manager.instance.UpdateScoreText();
            }
            else
            {
                CustomHaptic.instance.Trigger_Light();
                AudioManager.instance.PlayFireSound(perfectCounter);
                // In any fever mode a fire ball counts as a single hit worth twice the level, plus
                // an explosion.
                if (GameManager.instance.isV16_FeverMode || GameManager.instance.isV17_FeverMode_AutoExtended || GameManager.instance.isV17_FeverMode_Auto || GameManager.instance.isV17_FeverMode_Trigger
                    || GameManager.instance.isV110_FeverMode_GoldenBall || GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
                {
                    HUD_Manager.instance.BallHit(1);

                    StackManager.instance.RemoveLast();

                    GameManager.instance.score += PlayerPrefs.GetInt("CurrentLevel", 1) * 2;
                    HUD_Manager.instance.UpdateScoreText();
                    Particles_Manager.instance.PlayFireExplosionParticle(this.transform);
                }
                else
                {
                    // Outside fever, a fire ball clears up to five stack entries at once. With 8
                    // in the stack, _stackCount is 5, five hits are reported, RemoveBalls gets 4
                    // and the score rises by 5 × level.
                    int _stackCount = StackManager.instance.stackList.Count;
                    if (_stackCount >= 5)
                        _stackCount = 5;
                    HUD_Manager.instance.BallHit(_stackCount);
                    BallsManager.instance.RemoveBalls(_stackCount - 1);
                    StackManager.instance.Remove_FireBallEffect(_stackCount);

                    GameManager.instance.score += PlayerPrefs.GetInt("CurrentLevel", 1) * _stackCount;
                    HUD_Manager.instance.UpdateScoreText();

                    BallsManager.instance.StartInput();
                }
            }

            // The splash is oriented by the forward of the base for the current pattern, so that
            // base must exist in BaseArray.
            if (GameManager.instance.isV17_Splash || GameManager.instance.isV17_Splash_StayLonger)
            {
                Particles_Manager.instance.PlaySplashParticle(this.transform.position, BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].transform.forward);
            }

        }
        else if (collideWith.tag == "Border")
        {
            if (circleCol == null)
                GetCircleCol();
            circleCol.enabled = false;

            if (!canAcceptCall)
            {
                return;
            }

            canAcceptCall = false;
            // A normal ball that reaches a border ends the level: the fire button is turned off,
            // then haptics, camera shake, failure and the fail sound follow.
            if (!isFireBall)
            {
                BallsManager.instance.ActivateFireBtn(false, true);
                CustomHaptic.instance.Trigger_Heavy();
                CameraManager.instance.GetComponent<ShakeEffect>().EnableLiteShake();
                GameManager.instance.LevelFail();
                AudioManager.instance.PlayLevelFailSound();
            }
            else
            {
                if(!GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
                    BallsManager.instance.ActivateFireBtn(false, false);
                CustomHaptic.instance.Trigger_Medium();
                // The border collider sits two levels below the part object that holds the mesh
                // and renderer used for the break particles.
                GameObject go = collideWith.transform.parent.parent.gameObject;
                Particles_Manager.instance.Play_RightHit_Particle(go.GetComponent<MeshFilter>().sharedMesh, go.GetComponent<MeshRenderer>().sharedMaterial.color, go.transform.eulerAngles.y, go.transform.position, go.transform.localScale);
                Destroy(go);
                // The latch and the collider are restored after the part is destroyed, so a fire
                // ball keeps breaking parts along its path.
                canAcceptCall = true;
                circleCol.enabled = true;
            }
        }
        else if (collideWith.tag == "NearMissPart")
        {
            // Near misses skip the latch and leave the collider on, so each near-miss trigger a
            // normal ball enters pays 10 × level (30 at level 3) and adds one to the stored
            // NearMissCounter.
            if (!isFireBall)
            {
                GameManager.instance.score += PlayerPrefs.GetInt("CurrentLevel", 1) * 10;
                HUD_Manager.instance.UpdateScoreText();
                HUD_Manager.instance.GenerateNearMissObj(collideWith.transform.position, PlayerPrefs.GetInt("CurrentLevel", 1) * 10);

                PlayerPrefs.SetInt("NearMissCounter", PlayerPrefs.GetInt("NearMissCounter", 0) + 1);
            }
        }
        else if (collideWith.tag == "Gem")
        {
            if (circleCol == null)
                GetCircleCol();
            circleCol.enabled = false;

            if (!canAcceptCall)
            {
                return;
            }

            canAcceptCall = false;
            transform.DOKill();
            Destroy(gameObject);
            CustomHaptic.instance.Trigger_Light();
            AudioManager.instance.PlayFireSound(perfectCounter);
            HUD_Manager.instance.BallHit(1);

            // Gem hits consume the ball like a base hit but change neither the stack nor the score
            // here; the Gem component handles the rest.
            collideWith.GetComponent<Gem>().Hit();

            if (GameManager.instance.isV17_Splash || GameManager.instance.isV17_Splash_StayLonger)
            {
                Particles_Manager.instance.PlaySplashParticle(this.transform.position, BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].transform.forward);
            }
        }
        else if (collideWith.tag == "TreasureBox")
        {
            if (circleCol == null)
                GetCircleCol();
            circleCol.enabled = false;

            if (!canAcceptCall)
            {
                return;
            }

            canAcceptCall = false;
            transform.DOKill();
            Destroy(gameObject);
            CustomHaptic.instance.Trigger_Light();
            AudioManager.instance.PlayFireSound(perfectCounter);
            HUD_Manager.instance.BallHit(1);

            // Treasure boxes also carry a Gem component and are hit through it.
            collideWith.GetComponent<Gem>().Hit();

            if (GameManager.instance.isV16_FeverMode || GameManager.instance.isV17_FeverMode_AutoExtended || GameManager.instance.isV17_FeverMode_Auto || GameManager.instance.isV17_FeverMode_Trigger
                || GameManager.instance.isV110_FeverMode_GoldenBall || GameManager.instance.isV110_FeverMode_GoldenBallFixedCount)
            {
                Particles_Manager.instance.PlayFireExplosionParticle(this.transform);
            }
            else
            {
                // Outside fever, only a fire ball restarts input at this point.
                if (isFireBall)
                {
                    BallsManager.instance.StartInput();
                }
            }

            if (GameManager.instance.isV17_Splash || GameManager.instance.isV17_Splash_StayLonger)
            {
                Particles_Manager.instance.PlaySplashParticle(this.transform.position, BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].transform.forward);
            }
        }
        else if (collideWith.tag == "TNT")
        {
            // The TNT branch reads the latch but never clears it, and it leaves the collider
            // enabled.
            if (!canAcceptCall)
            {
                return;
            }

            CustomHaptic.instance.Trigger_Medium();

            Particles_Manager.instance.Play_TNTParticle(this.transform.position);
            // The TNT collider sits three levels below its part holder, which is always added to
            // the blast list last.
            GameObject go = collideWith.transform.parent.parent.parent.gameObject;

            System.Collections.Generic.List<GameObject> goList = new System.Collections.Generic.List<GameObject>();

            Transform modelHolder;
            // Scans every part holder under each RingsManager child, skipping the TNT's own
            // holder. A holder joins the list when the first child of any of its parts lies within
            // 1 unit of the TNT.
            for (int i = 0; i < RingsManager.instance.transform.childCount; i++)
            {
                modelHolder = RingsManager.instance.transform.GetChild(i);

                for (int j = 0; j < modelHolder.childCount; j++)
                {
                    Transform partHolder = modelHolder.GetChild(j);
                    if (go.transform != partHolder)
                    {
                        for (int k = 0; k < partHolder.childCount; k++)
                        {
                            Transform part = partHolder.GetChild(k).GetChild(0).transform;
                            var dist = Vector3.Distance(collideWith.transform.position, part.position);
                            if (dist <= 1f)
                            {
                                goList.Add(partHolder.gameObject);
                                // Setting j to 1000 ends the scan of this model holder as well, so
                                // at most one neighbouring holder per model holder joins the
                                // blast.
                                j = 1000;
                                break;
                            }
                        }
                    }
                }
            }
            goList.Add(go);
            for(int i = 0; i < goList.Count; i++)
            {
                // Each listed holder must have a MeshFilter and a MeshRenderer with a material,
                // because its mesh, colour, yaw, position and scale drive the break particle.
                Particles_Manager.instance.Play_RightHit_Particle(goList[i].GetComponent<MeshFilter>().sharedMesh, goList[i].GetComponent<MeshRenderer>().sharedMaterial.color, goList[i].transform.eulerAngles.y, goList[i].transform.position, goList[i].transform.localScale);
                Destroy(goList[i]);
            }

            if (GameManager.instance.isV17_Splash || GameManager.instance.isV17_Splash_StayLonger)
            {
                Particles_Manager.instance.PlaySplashParticle(this.transform.position, BaseManager.instance.BaseArray[LevelManager.instance.currentPatternNo].transform.forward);
            }
        }
    }

    public void CollideAndBack()
    {
        // Objects on layer 8 are left where they are.
        if (gameObject.layer != 8)
        {
            if(GameManager.instance.isV15_ExplodeCannon)
            {
                if (isBallFired)
                {
                    transform.DOKill();
                    // In the exploding-cannon mode a ball already consumed jumps back onto the
                    // tank: height 3, one jump, 0.7 s. Then the tank particle is destroyed and the
                    // ball parks at local z = -10. An unconsumed ball is parked at once.
                    if (!canAcceptCall)
                    {
                        transform.DOJump(TankAnimation.instance.CurrentTank.transform.position, 3, 1, 0.7f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            TankAnimation.instance.DestroyTankParticle();
                            transform.localPosition = new Vector3(0, 0, -10);
                        });
                    }
                    else
                    {
                        transform.localPosition = new Vector3(0, 0, -10);
                    }
                }

            }
            else
            {
                transform.DOKill();
                // Random.Range with ints excludes the upper bound, so drift is 15..29. With drift
                // 20 and direction -1 the ball drifts to local x = -2.0 while moving to z = -10 at
                // 20 units per second.
                int drift = Random.Range(15, 30);
                int direction = Random.Range(0, 2) == 0 ? 1 : -1;
                transform.DOLocalMove(new Vector3((drift * direction) * 0.1f, 0, -10), 20).SetSpeedBased(true).SetEase(Ease.Linear);
            }
        }
    }
}
