/*
 * Animates the player character with DOTween: firing recoil, looping jumps or hovering, idle
 * poses, a fever wobble, alignment hops and clamped sideways touch movement. TankDefaultPos is the
 * shared anchor. Start captures it, and nearly every tween returns to it. The jump and idle loops
 * chain their steps through OnComplete callbacks and a delayed Invoke. Their scale tweens carry
 * the myNumber id, so each step kills the one before it. DoKillEverything stops both loops. Start
 * is guarded so PoseCharacter can call it before Unity does.
 */
using UnityEngine;
using DG.Tweening;

public class TankElement : MonoBehaviour {

	[SerializeField] public Transform FireNozzle;              
	public Transform FirePos;                  
	[SerializeField] public Transform[] WheelsArray;
	/// <summary>
	/// Start overwrites this when FireNozzle is set or the isV17_AnimalSkins branch applies;
	/// otherwise the serialized value stays.
	/// </summary>
	public Vector3 TankDefaultPos;    
	/// <summary>
	/// Lets Start run its body only once, even when PoseCharacter calls it first.
	/// </summary>
	bool isStartCalled;      

	public Color32 MyColor;
	public string myName;
	/// <summary>
	/// Scales jump height, hover offset and hover duration, and every squash size. For example,
	/// with 2 the hover rises 0.6 units over 0.69 seconds, or over 0.46 seconds in faster movement.
	/// </summary>
	public int multiplier = 1;
	/// <summary>
	/// DOTween.Kill(myNumber) acts on every tween with this id, including those of any other object
	/// sharing the same string.
	/// </summary>
	public string myNumber = "GamePlay";
	public bool isAnimated = true;
	public CharacterBehaviour _characterBehaviour;
	public enum CharacterBehaviour
	{
		NoMovement,
		Jumping,
		Flying
	}

    // Use this for initialization
	void Start () {

		if(isStartCalled)
		{
			return;
		}
		isStartCalled = true;

		//----- Store Tank Default Pos ----------
		if(FireNozzle)
		{
			TankDefaultPos = FireNozzle.localPosition;
		}
		//------------------------
		if(GameManager.instance.isV17_AnimalSkins && isAnimated)
		{
			// This runs after the nozzle branch, so in skin mode the anchor becomes the object's
			// own position.
			TankDefaultPos = transform.localPosition;
		}

	}//

	public void TankAnim_Start()
	{
		if(GameManager.instance.isV17_AnimalSkins && isAnimated)
		{
			transform.DOKill();
			transform.localScale = Vector3.one;
			// The recoil squashes to 1.1 by 0.8 in 0.05 s, and TankAnim_Back then restores scale 1
			// in another 0.05 s. Killing and resetting first makes rapid fire restart from rest.
			transform.DOScale(new Vector3(1.1f, 0.8f, 1), 0.05f).SetEase(Ease.Linear).OnComplete(TankAnim_Back);
		}
		else
		{
			FireNozzle.DOKill();
			FireNozzle.localPosition = TankDefaultPos;
			// The nozzle kicks 0.3 back along local z and returns, taking 0.1 s in total.
			FireNozzle.DOLocalMove(new Vector3(TankDefaultPos.x,TankDefaultPos.y, TankDefaultPos.z-0.3f), 0.05f).SetEase(Ease.Linear).OnComplete(TankAnim_Back);
		}
	}//

	public void TankAnim_Back()
	{
		if(GameManager.instance.isV17_AnimalSkins && isAnimated)
		{
			transform.DOScale(new Vector3(1,1,1), 0.05f).SetEase(Ease.Linear);
		}
		else
		{
			FireNozzle.DOLocalMove(new Vector3(TankDefaultPos.x,TankDefaultPos.y, TankDefaultPos.z), 0.05f).SetEase(Ease.Linear);
		}
	}//

	public void ReachFinalDestination()
	{
		if(GameManager.instance.isV17_AnimalSkins && isAnimated)
		{
			transform.DOKill();

			transform.localPosition = TankDefaultPos;
			transform.localScale = new Vector3(1,1,1);
		}
	}//

	public void StartJumping()
	{
		if(_characterBehaviour == CharacterBehaviour.Jumping)
		{
			if(GameManager.instance.isV110_MovementFaster)
			{
				// One hop of height multiplier back onto TankDefaultPos. The squash chain's two
				// 0.1675 s halves sum to the same 0.335 s; the normal-speed case uses 0.25 s
				// halves for 0.5 s.
				transform.DOLocalJump(TankDefaultPos, multiplier, 1, 0.335f).SetEase(Ease.InOutSine);
			}
			else
			{
				transform.DOLocalJump(TankDefaultPos, multiplier, 1, 0.5f).SetEase(Ease.InOutSine);
			}

			// JumpScaleOver calls StartJumping on completion, so jumping repeats until the
			// transform's tweens are killed.
			JumpScale();
		}
		else if(_characterBehaviour == CharacterBehaviour.Flying)
		{
			if(GameManager.instance.isV110_MovementFaster)
			{
				// This hover loops forever on its own and is not restarted by any callback.
				transform.DOLocalMove(TankDefaultPos + new Vector3(0,0.3f * multiplier,0), 0.23f * multiplier).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
			}
			else
			{
				transform.DOLocalMove(TankDefaultPos + new Vector3(0,0.3f * multiplier,0), 0.345f * multiplier).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
			}
		}
	}//

	void JumpScale()
	{
		// Killing by id before setting the scale stops an earlier squash step from finishing and
		// overwriting it.
		DOTween.Kill(myNumber);
		//
		transform.localScale = new Vector3(1.1f, 0.9f, 1) * multiplier;

		if(GameManager.instance.isV110_MovementFaster)
		{
			transform.DOScale(new Vector3(0.9f, 1.1f, 1) * multiplier, 0.1675f).SetEase(Ease.InSine).SetId(myNumber)
				.OnComplete(JumpScaleOver);
		}
		else
		{
			transform.DOScale(new Vector3(0.9f, 1.1f, 1) * multiplier, 0.25f).SetEase(Ease.InSine).SetId(myNumber)
				.OnComplete(JumpScaleOver);
		}
	}//
	void JumpScaleOver()
	{
		DOTween.Kill(myNumber);
		//
		transform.localScale = new Vector3(0.9f, 1.1f, 1) * multiplier;

		if(GameManager.instance.isV110_MovementFaster)
		{
			transform.DOScale(new Vector3(1.1f, 0.9f, 1) * multiplier, 0.1675f).SetEase(Ease.OutSine).SetId(myNumber)
				.OnComplete(StartJumping);
		}
		else
		{
			transform.DOScale(new Vector3(1.1f, 0.9f, 1) * multiplier, 0.25f).SetEase(Ease.OutSine).SetId(myNumber)
				.OnComplete(StartJumping);
		}

		// Fires once per jump cycle, as the stretch phase begins.
		CustomHaptic.instance.Trigger_Medium();
	}//


	public void PoseCharacter()
	{
		// Ensures TankDefaultPos is captured even when posing happens before Unity calls Start.
		Start();
		DoKillEverything();
		transform.localPosition = TankDefaultPos;
		transform.localEulerAngles = new Vector3(0,-60,0);

		if(isAnimated)
		{
			StartJumpingIdle();
		}
	}//

	void StartJumpingIdle()
	{
		if(_characterBehaviour == CharacterBehaviour.Jumping)
		{
			transform.DOLocalJump(TankDefaultPos, multiplier, 1, 0.5f)
				.SetEase(Ease.InOutSine).SetDelay(0.18f);

			// The hop and a full clockwise turn both wait 0.18 s, matching SquizCharacter's
			// opening squash.
			transform.DOLocalRotate(transform.localEulerAngles - new Vector3(0,360,0), 0.5f, RotateMode.FastBeyond360).SetDelay(0.18f);

			//
			SquizCharacter();
		}
		else if(_characterBehaviour == CharacterBehaviour.Flying)
		{
			// This idle hover uses a fixed 0.4 s, unlike the multiplier-scaled gameplay hover.
			transform.DOLocalMove(TankDefaultPos + new Vector3(0,0.3f * multiplier,0), 0.4f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		}
	}//
	void SquizCharacter()
	{
		DOTween.Kill(myNumber);
		//
		transform.localScale = Vector3.one * multiplier;

		// The idle chain runs 0.18, 0.25, 0.25 and 0.18 s, then waits 1 s in CallIdleAgain before
		// the next hop.
		transform.DOScale(new Vector3(1.1f, 0.9f, 1) * multiplier, 0.18f).SetEase(Ease.OutSine).SetId(myNumber)
			.OnComplete(JumpScaleIdle);
	}//
	void JumpScaleIdle()
	{
		DOTween.Kill(myNumber);
		//
		transform.localScale = new Vector3(1.1f, 0.9f, 1) * multiplier;

		transform.DOScale(new Vector3(0.9f, 1.1f, 1) * multiplier, 0.25f).SetEase(Ease.InSine).SetId(myNumber)
			.OnComplete(JumpScaleOverIdle);
	}//
	void JumpScaleOverIdle()
	{
		DOTween.Kill(myNumber);
		//
		transform.localScale = new Vector3(0.9f, 1.1f, 1) * multiplier;

		transform.DOScale(new Vector3(1.1f, 0.9f, 1) * multiplier, 0.25f).SetEase(Ease.OutSine).SetId(myNumber)
			.OnComplete(UnSquizIdle);

		// Haptics are skipped while the map screen is active.
		if(!MapScreen.instance.gameObject.activeSelf)
		{
			CustomHaptic.instance.Trigger_Medium();
		}
	}//
	void UnSquizIdle()
	{
		DOTween.Kill(myNumber);
		//
		transform.localScale = new Vector3(1.1f, 0.9f, 1) * multiplier;

		transform.DOScale(Vector3.one * multiplier, 0.18f).SetEase(Ease.InSine).SetId(myNumber)
			.OnComplete(CallIdleAgain);
	}//
	void CallIdleAgain()
	{
		// This is a by-name Invoke that transform.DOKill does not stop; DoKillEverything cancels
		// it separately.
		Invoke("StartJumpingIdle", 1);
	}//

	public void AllignedToPerfectPos()
	{
		DoKillEverything();

		if(GameManager.instance.isV110_MovementFaster)
		{
			transform.DOLocalJump(TankDefaultPos, multiplier, 1, 0.335f)
				.SetEase(Ease.InOutSine).OnComplete(AllginedComplete);
			// RotateMode.Fast turns by the shortest path to face 180 degrees.
			transform.DOLocalRotate(new Vector3(0,180,0), 0.335f, RotateMode.Fast);
		}
		else
		{
			transform.DOLocalJump(TankDefaultPos, multiplier, 1, 0.5f)
				.SetEase(Ease.InOutSine).OnComplete(AllginedComplete);
			transform.DOLocalRotate(new Vector3(0,180,0), 0.5f, RotateMode.Fast);
		}
		//
		JumpScale();
	}//
	void AllginedComplete()
	{
		// Stops the squash chain, whose JumpScaleOver would otherwise call StartJumping, then
		// snaps position, scale and rotation to rest.
		DoKillEverything();
		transform.localPosition = TankDefaultPos;
		transform.localScale = Vector3.one * multiplier;

		transform.localEulerAngles = new Vector3(0,180,0);
	}//

	public void DoKillEverything()
	{
		CancelInvoke("StartJumpingIdle");
		transform.DOKill();
	}//



	public void AllignedToPerfectPos_CharacterScreen()   // no flying objects on char screen
	{
		// Characters that are not animated keep their current pose.
		if(!isAnimated)
		{
			return;
		}
		//
		DoKillEverything();
		// This is the same alignment at the fixed 0.5 s speed, ending facing -60 degrees as in
		// PoseCharacter.
		transform.DOLocalJump(TankDefaultPos, multiplier, 1, 0.5f)
			.SetEase(Ease.InOutSine).OnComplete(AllginedComplete_CharacterScreen);
		transform.DOLocalRotate(new Vector3(0,-60,0), 0.5f, RotateMode.Fast);

		JumpScale();
	}//
	void AllginedComplete_CharacterScreen()
	{
		DoKillEverything();
		transform.localPosition = TankDefaultPos;
		transform.localScale = Vector3.one * multiplier;

		transform.localEulerAngles = new Vector3(0,-60,0);
	}//

	public void StartFever()
	{
		// The literal "Fever" id is shared by every instance's fever tweens.
		DOTween.Kill("Fever");
		transform.localScale = Vector3.one * multiplier;

		// The character squashes to 1.2 by 0.8 in 0.08 s, then yoyos forever between 0.8 by 1.2
		// and that shape.
		transform.DOScale(new Vector3(1.2f, 0.8f, 1)  * multiplier, 0.08f).SetEase(Ease.OutSine).SetId("Fever")
			.OnComplete(SquizCharacter_Fever);
	}//
	void SquizCharacter_Fever()
	{
		DOTween.Kill("Fever");
		//

		transform.DOScale(new Vector3(0.8f, 1.2f, 1) * multiplier, 0.08f).SetEase(Ease.InOutSine).SetId("Fever")
			.SetLoops(-1, LoopType.Yoyo);
	}//
	public void StopFever()
	{
		DOTween.Kill("Fever");
		// The return to normal scale notifies BallsManager on completion; StopFever_GameOver runs
		// the same shrink without that callback.
		transform.DOScale(Vector3.one * multiplier, 0.08f).SetEase(Ease.InSine).SetId("Fever")
			.OnComplete(BallsManager.instance.GatherEnergyFinish);
	}//

	public void StopFever_GameOver()		// dont call gather finish
	{
		DOTween.Kill("Fever");
		transform.DOScale(Vector3.one * multiplier, 0.08f).SetEase(Ease.InSine).SetId("Fever");
	}//

    //
	public void MoveTankParent(float _distance)  	// TOUCH CONTROL START
	{
		//
		Vector3 _oldPos = transform.localPosition;

		// The new x is clamped to the range -0.7 to 0.7, and y and z revert to their previous
		// values when clamped. For example, x 0.6 plus 0.3 gives 0.9, which becomes 0.7.
		transform.localPosition += new Vector3(_distance, 0, 0);

		//
		if(transform.localPosition.x >= 0.7f)
		{
			transform.localPosition = new Vector3(0.7f, _oldPos.y, _oldPos.z);
		}
		else if(transform.localPosition.x <= -0.7f)
		{
			transform.localPosition = new Vector3(-0.7f, _oldPos.y, _oldPos.z);
		}
	}//
	public void SetDefaultPos_EverySubLevelClear()
	{
		// Slides back over 0.2 s, then SetFinalPos snaps exactly onto the anchor.
		transform.DOLocalMove(TankDefaultPos, 0.2f).SetEase(Ease.InOutSine).OnComplete(SetFinalPos);
	}//
	void SetFinalPos()
	{
		transform.localPosition = TankDefaultPos;
	}//

	// TOUCH CONTROL END
	//=====================

}//CLASS END
