/*
 * Manages the game's particle effects and reaches them through a static instance. Start sets that
 * instance, builds a pool of ten ball hit effects and hides the one-shot effects. Game code then
 * calls the Play methods with positions, colours or transforms. Several methods choose a variant
 * by reading GameManager flags, and the boost ring is placed using BaseManager and LevelManager
 * state.
 */
using UnityEngine;

public class Particles_Manager : MonoBehaviour
{
	/// <summary>
	/// Set in Start only when still null, so the first manager to start keeps it and later ones
	/// leave it unchanged.
	/// </summary>
	public static Particles_Manager instance;//static particle manager class instance.
	public ParticleSystem Ball_RightHit_Particle_Prefab;//public ball right hit prefab reference.
	private ParticleSystem[] Ball_RightHit_Particles_Array;//private particle array for ball right hit particles.
	/// <summary>
	/// Pool index of the hit effect last played. It starts at 0 and is advanced before each use.
	/// </summary>
	private int rightHit_Counter;//private right hit counter.
	public ParticleSystem DiamondCollectParticle;//public ball diamond collect particle reference.
	public Transform CubeParticleRef;//public cube particle transform reference.
	public ParticleSystem[] ConfettiParticles;//public confetti particle array reference.
	public ParticleSystem FireBallParticle;//public fire ball particle.
	public ParticleSystem TankDestroyParticle;
	public ParticleSystem CharacterDestroyParticle;
	public ParticleSystem BoostEffectParticle;
	public ParticleSystem RingBoostParticle;
	public GameObject FeverModeParticle;
	public ParticleSystem FeverFireParticle;
	public ParticleSystem FeverExplosionParticle;
	public ParticleSystem SplashParticle;
	public ParticleSystem TNTParticle;
	public ParticleSystem SplashParticle_Long;
	public GameObject FeverModeGatherParticle;
	public ParticleSystem SnowFallParticle;
	 
	private void Start ()
	{
		//Making instance of the Particle Manager--
		if (instance == null)
			instance = this;

		//Calling Initial functions--
		GenerateRightHitParticles ();
		// The pool is built first, so the prefab is cloned before anything is hidden.
		HideAllParticles ();
	}

	//Hide All particles--
	private void HideAllParticles ()
	{
		// ConfettiParticles, DiamondCollectParticle, TankDestroyParticle,
		// CharacterDestroyParticle, TNTParticle and both splash effects start hidden. Fever,
		// boost, ring, gather, fire and snow objects keep their scene state.
		for (int i = 0; i < ConfettiParticles.Length; i++)
			ConfettiParticles [i].gameObject.SetActive (false);
		DiamondCollectParticle.gameObject.SetActive (false);
		TankDestroyParticle.gameObject.SetActive (false);
		CharacterDestroyParticle.gameObject.SetActive (false);
		TNTParticle.gameObject.SetActive (false);
		SplashParticle.gameObject.SetActive (false);
		SplashParticle_Long.gameObject.SetActive (false);
	}

	private void GenerateRightHitParticles ()
	{
		// Ten clones are made so that hits close together can overlap without cutting each other
		// off. The count matches the wrap check in Play_RightHit_Particle.
		Ball_RightHit_Particles_Array = new ParticleSystem[10];
		for (int i = 0; i < 10; i++) {
			ParticleSystem hitParticle = Instantiate (Ball_RightHit_Particle_Prefab);
			Ball_RightHit_Particles_Array [i] = hitParticle;
			// Clones are parented to the manager and start inactive. Each one is switched on only
			// when it is played.
			hitParticle.transform.parent = transform;
			hitParticle.gameObject.SetActive (false);
		}
		// The prefab is switched off after cloning so it never shows as an eleventh effect.
		Ball_RightHit_Particle_Prefab.gameObject.SetActive (false);
	}

	//Play Ball Right Hit Particle according to ball piece params--
	public void Play_RightHit_Particle (Mesh _mesh, Color32 _col, float _angle, Vector3 _pos, Vector3 _scale)
	{
		// The counter moves around the ring of ten. Starting from 0, the first call uses slot 1,
		// the ninth uses slot 9 and the tenth wraps to slot 0. An eleventh hit reuses slot 1 even
		// if it is still playing.
		rightHit_Counter += 1;
		if (rightHit_Counter > 9) {
			rightHit_Counter = 0;
		}
		Ball_RightHit_Particles_Array [rightHit_Counter].gameObject.SetActive (true);
		// Clearing before the move stops old particles from the previous use from appearing at the
		// new position.
		Ball_RightHit_Particles_Array [rightHit_Counter].Clear ();
		Ball_RightHit_Particles_Array [rightHit_Counter].transform.position = _pos;
		ParticleSystem.MainModule main = Ball_RightHit_Particles_Array [rightHit_Counter].main;
		// The caller gives the angle in degrees, but startRotation takes radians, so 90 becomes
		// about 1.5708.
		main.startRotation = Mathf.Deg2Rad * _angle;
		main.startColor = (Color)_col;
		Ball_RightHit_Particles_Array [rightHit_Counter].transform.localScale = _scale;
		// The hit effect draws the mesh passed by the caller, so its particles take the shape of
		// the ball piece.
		ParticleSystemRenderer renderer = Ball_RightHit_Particles_Array [rightHit_Counter].gameObject.GetComponent<ParticleSystemRenderer> ();
		renderer.mesh = _mesh;
		Ball_RightHit_Particles_Array [rightHit_Counter].Play ();
	}

	//Play Ball Diamond Collect Particle according to ball piece params--
	public void Play_DiamondCollect (Vector3 _pos)
	{
		DiamondCollectParticle.gameObject.SetActive (true);
		DiamondCollectParticle.Clear ();
		DiamondCollectParticle.transform.position = _pos;
		DiamondCollectParticle.Play ();
	}

	//Play tank or character destruction particle--
	public void Play_DestroyTank (Vector3 _pos, Color32 _col, bool _isAnimated)
	{
		// The plain tank effect plays when the animal skins flag is off or the target is not
		// animated. Otherwise the character effect plays, tinted with _col through its renderer
		// material.
		if (!GameManager.instance.isV17_AnimalSkins || !_isAnimated) {
			TankDestroyParticle.gameObject.SetActive (true);
			TankDestroyParticle.Clear ();
			TankDestroyParticle.transform.position = _pos;
			TankDestroyParticle.Play ();
		} else {
			CharacterDestroyParticle.gameObject.SetActive (true);
			CharacterDestroyParticle.Clear ();
			CharacterDestroyParticle.transform.position = _pos;
			ParticleSystemRenderer renderer = CharacterDestroyParticle.GetComponent<ParticleSystemRenderer> ();
			renderer.material.color = _col;
			CharacterDestroyParticle.Play ();
		}
	}

	public void ClearPlayerTankParticle ()
	{
		// Chooses the effect from the flag alone and does not check the animation case used in
		// Play_DestroyTank.
		if (!GameManager.instance.isV17_AnimalSkins) {
			TankDestroyParticle.Clear ();
			TankDestroyParticle.gameObject.SetActive (false);
		} else {
			CharacterDestroyParticle.Clear ();
			CharacterDestroyParticle.gameObject.SetActive (false);
		}
	}

	public void Play_ConfettiParticles (Transform[] _pos)
	{
		// Each transform in _pos drives the confetti effect at the same index, so
		// ConfettiParticles needs at least as many entries as _pos.
		for (int i = 0; i < _pos.Length; i++) {
			// The layer is reset to 0 on the effect and its direct children, undoing the layer set
			// by Play_SingleConffetiParticle.
			ConfettiParticles [i].gameObject.layer = 0;
			for (int j = 0; j < ConfettiParticles [i].transform.childCount; j++) {
				ConfettiParticles [i].transform.GetChild (j).gameObject.layer = 0;
			}
			ConfettiParticles [i].gameObject.SetActive (true);
			ConfettiParticles [i].Clear ();
			ConfettiParticles [i].transform.position = _pos [i].position;
			ConfettiParticles [i].Play ();
		}
	}

	public void Play_SingleConffetiParticle (Transform _pos)
	{
		// All three of the first confetti effects fire at one spot. They are moved to layer 10,
		// together with their direct children.
		for (int i = 0; i < 3; i++) {
			ConfettiParticles [i].gameObject.layer = 10;
			for (int j = 0; j < ConfettiParticles [i].transform.childCount; j++) {
				ConfettiParticles [i].transform.GetChild (j).gameObject.layer = 10;
			}
			ConfettiParticles [i].gameObject.SetActive (true);
			ConfettiParticles [i].Clear ();
			// Placed one unit below the given transform.
			ConfettiParticles [i].transform.position = _pos.position - new Vector3 (0, 1, 0);
			ConfettiParticles [i].Play ();
		}
	}

	public void PlayFireBallParticle (Transform _ballTransform)
	{
		// In any of the four fever modes, a fever fire is spawned instead of the normal fireball.
		// Each call makes a new instance, parented at the ball's origin so it follows the ball.
		if (GameManager.instance.isV16_FeverMode || GameManager.instance.isV17_FeverMode_AutoExtended || GameManager.instance.isV17_FeverMode_Auto || GameManager.instance.isV17_FeverMode_Trigger) {
			ParticleSystem fireball = Instantiate (FeverFireParticle);
			fireball.transform.parent = _ballTransform;
			fireball.transform.localPosition = Vector3.zero;
			fireball.gameObject.SetActive (true);
			fireball.Play ();
		} else {
			ParticleSystem fireball = Instantiate (FireBallParticle);
			if (GameManager.instance.isV16_FeverMode || GameManager.instance.isV17_FeverMode_AutoExtended || GameManager.instance.isV17_FeverMode_Auto || GameManager.instance.isV17_FeverMode_Trigger) {
				fireball.startLifetime = 0.07f;
			}
			fireball.transform.parent = _ballTransform;
			fireball.transform.localPosition = Vector3.zero;
			fireball.gameObject.SetActive (true);
			fireball.Play ();
		}
	}

	/// <summary>
	/// Plays only in fever modes and does nothing otherwise.
	/// </summary>
	public void PlayFireExplosionParticle (Transform _ballTransform)
	{
		if (GameManager.instance.isV16_FeverMode || GameManager.instance.isV17_FeverMode_AutoExtended || GameManager.instance.isV17_FeverMode_Auto || GameManager.instance.isV17_FeverMode_Trigger) {
			ParticleSystem explosion = Instantiate (FeverExplosionParticle);
			explosion.transform.parent = _ballTransform;
			explosion.transform.localPosition = Vector3.zero;
			// Parenting and then unparenting places the explosion at the ball's world position and
			// leaves it there. It is removed half a second later.
			explosion.transform.parent = null;
			explosion.gameObject.SetActive (true);
			explosion.Play ();
			Destroy (explosion.gameObject, 0.5f);
		}
	}

	public void PlayBoostEffect (bool _isEnable)
	{
		if (_isEnable) {
			FeverModeParticle.gameObject.SetActive (true);
			// The ring sits 0.05 units above the stack point of the base for the current pattern
			// number.
			RingBoostParticle.transform.position = BaseManager.instance.BaseArray [LevelManager.instance.currentPatternNo].StackPos.position + new Vector3 (0, 0.05f, 0);
			RingBoostParticle.gameObject.SetActive (true);
		} else {
			FeverModeParticle.gameObject.SetActive (false);
			RingBoostParticle.gameObject.SetActive (false);
		}
	}

	public void PlayGatherFeverPaticles (bool _isEnable)
	{
		// Only switches the gather object on or off and does not restart it.
		if (_isEnable) {
			FeverModeGatherParticle.gameObject.SetActive (true);
		} else {
			FeverModeGatherParticle.gameObject.SetActive (false);
		}
	}

	public void PlaySplashParticle (Vector3 _pos, Vector3 _forward)
	{
		// If both splash flags are set, only the short splash plays.
		if (GameManager.instance.isV17_Splash) {
			SplashParticle.gameObject.SetActive (true);
			// The parent object is moved and turned, not the particle itself. Its forward is
			// tilted down: a _forward of (0,0,1) becomes (0,-0.2,1).
			SplashParticle.transform.parent.transform.position = _pos;
			SplashParticle.transform.parent.transform.forward = _forward - Vector3.up * 0.2f;
			SplashParticle.Play ();
		} else if (GameManager.instance.isV17_Splash_StayLonger) {
			SplashParticle_Long.gameObject.SetActive (true);
			SplashParticle_Long.transform.parent.transform.position = _pos;
			SplashParticle_Long.transform.parent.transform.forward = _forward - Vector3.up * 0.2f;
			SplashParticle_Long.Play ();
		}
	}

	/// <summary>
	/// Only the long splash needs this, as the short one is left to finish on its own.
	/// </summary>
	public void ClearSplashLongParticle ()
	{
		SplashParticle_Long.Clear ();
		SplashParticle_Long.gameObject.SetActive (false);
	}

	//Play TNT Particle at the given position--
	public void Play_TNTParticle (Vector3 _pos)
	{
		TNTParticle.gameObject.SetActive (true);
		TNTParticle.Clear ();
		TNTParticle.transform.position = _pos;
		TNTParticle.Play ();
	}

	public void Play_SnowFallParticle ()
	{
		// Stopping and clearing first makes every call restart the snowfall from empty, even if it
		// is already running.
		SnowFallParticle.Stop ();
		SnowFallParticle.Clear ();
		SnowFallParticle.gameObject.SetActive (true);
		SnowFallParticle.Play ();
	}

	/// <summary>
	/// Also deactivates the object, so Play_SnowFallParticle must be called to show it again.
	/// </summary>
	public void Stop_SnowParticle ()
	{
		SnowFallParticle.Stop ();
		SnowFallParticle.Clear ();
		SnowFallParticle.gameObject.SetActive (false);
	}
}
