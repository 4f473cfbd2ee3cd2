/*
 * Drives the player character as a small state machine held in state. Input arrives through Move,
 * Attack, TakeDamage and Die, and each of these goes through SetStateAndAnim, which changes state
 * and cross-fades an animation picked by index from the model's clip list. Update clamps the
 * position to the play area, counts airborne time, provokes nearby enemies and tilts the body to
 * the ground slope. FixedUpdate turns the current state and movingVec into rigidbody velocity or
 * forces. Input is ignored until CameraRotationComplete is called, and Start must have built the
 * audio sources before any walk, run or attack call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KTPlayer : MonoBehaviour {
	/// <summary>
	/// World-space bounds that CheckLimits clamps x and z to every frame; the Up values are maxima
	/// and the Down values minima.
	/// </summary>
	public float xUpLimit;
	public float xDownLimit;
	public float zUpLimit;
	public float zDownLimit;

	/// <summary>
	/// Lowest y the player may reach; CheckLimits lifts the transform back to this height.
	/// </summary>
	public float minYPos = 16.8569f;


	public GameObject model;
	public LayerMask terrainLayer;
	public LayerMask enemyLayer;
	public float runAnimSpeed = 1f;
	public float sphereRadius;	// Radius needed to lock-on to enemies

	public AudioClip startingClip;
	public AudioClip attackingClip;
	public AudioClip runningClip;

	private Transform myTransform;
	private Rigidbody myRigidBody;
	private Constants.PlayerState state;
	/// <summary>
	/// Clip names in the order the model's Animation component enumerates them; callers pick clips
	/// by index, with 0 used for idle, 1 walk, 2 run, 3 and 4 attacks, 5 taking damage and 6 death.
	/// </summary>
	private List<string> animations;

	/// <summary>
	/// Joystick input already scaled by Move: x is a turn rate in degrees per second, y a forward
	/// speed.
	/// </summary>
	private Vector2 movingVec;

	private bool isGrounded;
	private bool isCameraRotationComplete;

	/// <summary>
	/// Seconds since the last terrain contact ended; reset on landing.
	/// </summary>
	private float inAirTime;

	/// <summary>
	/// Read once in Start, so a strength change during play is not picked up until the next Start.
	/// </summary>
	private int damageValue;

	private AudioSource attackSource;
	private AudioSource runningSource;


	void Start () {
		myTransform = transform;
		myRigidBody = rigidbody;
		
		state = Constants.PlayerState.kPlayerIdle;
		animations = new List<string>();
		GetAllAnimations();

		// Done for the custom speed only
		model.animation[animations[2]].speed = runAnimSpeed;

		movingVec = Vector2.zero;

		isGrounded = true;
		inAirTime = 0f;

		// Stays false until CameraRotationComplete, and Move drops all input while it is false.
		isCameraRotationComplete = false;
		
		// Fetch the current strength from the controller
		damageValue = Controller.GetStrength();

		SetupAudioSources();
	}

	void OnDestroy () {}

	void Update ()
	{
		// Clamping runs first so the overlap sphere and the slope ray start from the corrected
		// position.
		CheckLimits();
		UpdateAirTime();
		CheckForEnemies();
		RotateOnSlope();
    }

    void FixedUpdate()
    {
    	DoPhysics();
    }
	
	/// <summary>
	/// Landing on terrain resets the air timer and ends a downward jump; touching a crocodile
	/// matters only in adventure games, where GameController.CheckForMateAdventure is called.
	/// </summary>
	void OnCollisionEnter (Collision other) {
		if (other.gameObject.CompareTag("Terrain")) {
			isGrounded = true;
			inAirTime = 0f;

			if (state == Constants.PlayerState.kPlayerJumpingDown) {
				state = Constants.PlayerState.kPlayerIdle;
			}
		} else if (other.gameObject.CompareTag("Crocodile")) {
			if (Controller.GetGameType() == Constants.GameType.kGameTypeAdventures) {
				GameController.SharedController().CheckForMateAdventure();
			}
		}
	}
	
	/// <summary>
	/// Leaving terrain starts the air timer in UpdateAirTime until the next terrain contact resets
	/// it.
	/// </summary>
	void OnCollisionExit (Collision other) {
		if (other.gameObject.CompareTag("Terrain")) {
			isGrounded = false;
		}
	}

	/// <summary>
	/// The attack and run sources stay on this GameObject; the run source loops so PlayRunSound and
	/// StopRunSound can toggle it.
	/// </summary>
	private void SetupAudioSources ()
	{
		attackSource = GetAudioSource(attackingClip, false, 0.5f);
		runningSource = GetAudioSource(runningClip, true, 0.5f);

		StartCoroutine(PlayStartingSound());
	}

	private IEnumerator PlayStartingSound ()
	{
		// Introducing this delay to let the JOYSTICK initialize itself. Otherwise player animations become a mess
		yield return new WaitForSeconds(0.5f);
		
		// A one-shot source, removed once the clip has played through.
		AudioSource source = GetAudioSource(startingClip, false, 0.5f);
		source.Play();
		Destroy(source, source.clip.length);
	}

	/// <summary>
	/// Each call adds a new AudioSource component, so every call leaves one more component on the
	/// player.
	/// </summary>
	private AudioSource GetAudioSource (AudioClip clip, bool loop, float volume)
	{
		AudioSource newSource = gameObject.AddComponent<AudioSource>();
		newSource.clip = clip;
		newSource.playOnAwake = false;
		newSource.loop = loop;
		newSource.rolloffMode = AudioRolloffMode.Linear;
		newSource.volume = volume;

		return newSource;
	}

	private void PlayRunSound ()
	{
		// The isPlaying check stops repeated Walk or Run calls each frame from restarting the
		// looped clip.
		if (!runningSource.isPlaying) {
			runningSource.Play();
		}
	}

	private void StopRunSound ()
	{
		if (runningSource.isPlaying) {
			runningSource.Stop();
		}
	}
	
	private void Walk ()
	{
		SetStateAndAnim(Constants.PlayerState.kPlayerWalking, 1);
		PlayRunSound();
	}

	private void Run ()
	{
		SetStateAndAnim(Constants.PlayerState.kPlayerRunning, 2);
		PlayRunSound();
	}
	
	/// <summary>
	/// Switches state and cross-fades clip animNumber, returning its length in seconds, or -1 when
	/// the change is refused. An unforced change needs a different state and a current state other
	/// than jumping, attacking or dead; a forced change goes through unless the player is dead, so
	/// Die is final. Example: while attacking, Walk returns -1 and nothing changes, but the
	/// GoToIdle started by Attack forces idle once the clip ends.
	/// </summary>
	private float SetStateAndAnim (Constants.PlayerState newState, int animNumber, bool isForcing = false)
	{
		if ((state != newState && (state != Constants.PlayerState.kPlayerJumpingUp && state != Constants.PlayerState.kPlayerJumpingDown && state != Constants.PlayerState.kPlayerAttacking && state != Constants.PlayerState.kPlayerDead)) || (isForcing && state != Constants.PlayerState.kPlayerDead)) {
			state = newState;
			return PlayAnimation(animNumber);
		}
		
		return -1f;
	}

	/// <summary>
	/// Only walking and running set velocity directly; the jump states add force each physics step,
	/// and idle, attacking, taking damage and dead leave the rigidbody to its own motion.
	/// </summary>
	private void DoPhysics ()
	{
		if (state == Constants.PlayerState.kPlayerWalking || state == Constants.PlayerState.kPlayerRunning) {
			Vector3 forwardVec = transform.TransformDirection(Vector3.forward);
			// Yaw turns by movingVec.x degrees per second; inside FixedUpdate, Time.deltaTime
			// gives the fixed step.
			myTransform.Rotate(0f, movingVec.x * Time.deltaTime, 0f);

			// Assigning the whole velocity below discards the fall speed until the player has been
			// airborne for half a second.
			Vector3 targetVelocity = forwardVec * movingVec.y;

			// After half a second airborne the rigidbody's y velocity is kept, forced to be
			// non-positive, so the player keeps falling instead of floating on forward motion.
			if (inAirTime > 0.5f) {
				float yVelocity = myRigidBody.velocity.y * 1f;	// Tweaked the in-air velocity factor
				
				// Example: a y velocity of 2 becomes -2, while -3 stays -3.
				if (yVelocity > 0f) {
					yVelocity *= -1f;
				}
				
				targetVelocity = new Vector3(targetVelocity.x, yVelocity, targetVelocity.z);
			}

			myRigidBody.velocity = targetVelocity;
		} else if (state == Constants.PlayerState.kPlayerJumpingUp) {
			// Upward push applied every physics step for as long as the state stays jumping up;
			// the downward push below is larger.
			myRigidBody.AddForce(Vector3.up * Time.deltaTime * 30000f);
		}
		
		if (state == Constants.PlayerState.kPlayerJumpingDown) {
			myRigidBody.AddForce(Vector3.down * Time.deltaTime * 50000f);
		}
	}
	
	private void GetAllAnimations ()
	{
		// Enumerating the Animation component yields one AnimationState per clip, which fixes the
		// index order used everywhere else.
		foreach (AnimationState animState in model.animation) {
			animations.Add(animState.name);
		}
	}
	
	/// <summary>
	/// Attack calls this with isForcing true so the return to idle can override the attacking
	/// state; a death during the wait cancels it.
	/// </summary>
	private IEnumerator GoToIdle (float delay, bool isForcing = false)
	{
		yield return new WaitForSeconds(delay);
		
		if (state != Constants.PlayerState.kPlayerDead) {
			BecomeIdle(isForcing);
		}
	}
	
	/// <summary>
	/// TakeDamage starts this by name, so StopCoroutine with the same name can cancel an earlier
	/// pending return.
	/// </summary>
	private IEnumerator GoToIdleForced (float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if (state != Constants.PlayerState.kPlayerDead) {
			BecomeIdle(true);
		}
	}
	
	private float PlayAnimation (int index)
	{
		model.animation.CrossFade(animations[index]);
		// The returned clip length lets callers schedule the return to idle.
		return model.animation.GetClip(animations[index]).length;
	}

	private void CheckLimits ()
	{
		// Example: with xUpLimit 100, an x of 105 is set back to 100; y is only bounded from
		// below.
		if (myTransform.position.x > xUpLimit) {
			myTransform.position = new Vector3(xUpLimit, myTransform.position.y, myTransform.position.z);
		} else if (myTransform.position.x < xDownLimit) {
			myTransform.position = new Vector3(xDownLimit, myTransform.position.y, myTransform.position.z);
		}
		
		if (myTransform.position.z > zUpLimit) {
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, zUpLimit);
		} else if (myTransform.position.z < zDownLimit) {
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, zDownLimit);
		}

		if (myTransform.position.y < minYPos) {
			myTransform.position = new Vector3(myTransform.position.x, minYPos, myTransform.position.z);
		}
	}

	private void UpdateAirTime ()
	{
		if (!isGrounded) {
			// Grows only while airborne; DoPhysics acts on it once it passes half a second.
			inAirTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Every frame, each Enemy inside sphereRadius of the collider centre, crocodiles excepted, is
	/// marked unsafe and is provoked if it allows it; colliders without an Enemy component are
	/// skipped. Nothing happens once the player is dead.
	/// </summary>
	private void CheckForEnemies ()
	{
		if (state != Constants.PlayerState.kPlayerDead) {
			Collider[] cols = Physics.OverlapSphere(collider.bounds.center, sphereRadius, enemyLayer.value);
			
			for (int i = 0; i < cols.Length; i++) {
				if (cols[i].gameObject.GetComponent<Enemy>()) {
					Enemy enemy = cols[i].gameObject.GetComponent<Enemy>();
					
					// Don't trigger this thing if it's a crocodile.
					if (enemy.extra != Constants.ExtraType.kExtraCrocodile) {
						if (enemy.CanProvoke()) {
							enemy.Provoked();
						}
						
						enemy.IsSafe = false;
					}
				}
			}
		}
	}

	private void RotateOnSlope ()
	{
		RaycastHit hit;
		Ray ray = new Ray(collider.bounds.center, Vector3.down);
		// The ray reaches twice the collider's half height from its centre, one full height down;
		// if it hits nothing, the rotation is left unchanged.
		if (Physics.Raycast(ray, out hit, collider.bounds.extents.y * 2f)) {
			// Rotation that tilts the current up axis onto the ground normal while keeping the
			// heading.
			Quaternion rot = Quaternion.FromToRotation(transform.up, hit.normal) * myTransform.rotation;
			// Keeps the old z angle.
			rot.eulerAngles = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, myTransform.rotation.eulerAngles.z);
			// A lerp factor of deltaTime moves only a fraction of the way each frame, smoothing
			// the tilt over about a second.
			myTransform.rotation = Quaternion.Lerp(myTransform.rotation, rot, Time.deltaTime * 1f);
		}
	}

	// PUBLIC

	public Constants.PlayerState State {
		get{return state;}
	} 

	// Function called externally for each state of the player
	public void Move (Vector2 movingVal, Constants.PlayerState currentState) {
		// All input, idle requests included, is ignored until the camera rotation finishes.
		if (isCameraRotationComplete) {
			movingVec = movingVal;
			
			// 'movingVec' will take care of animation determining factor as well
			movingVec.x *= Controller.GetSpeed() * 0.015f;
			// Example: with a speed of 100 and input (1, 1), x becomes a 1.5 degree per second
			// turn and y a forward speed of 3.
			movingVec.y *= Controller.GetSpeed() * 0.03f;

			// currentState is the caller's request, not the present state; any request other than
			// walk, run or dead means idle, and a dead request only updates movingVec.
			if (currentState == Constants.PlayerState.kPlayerWalking) {
				Walk();
			} else if (currentState == Constants.PlayerState.kPlayerRunning) {
				Run();
			} else if (currentState != Constants.PlayerState.kPlayerDead) {
				BecomeIdle();
			}
		}
	}
	
	public void BecomeIdle (bool isForcing = false)
	{
		// Preventing running sound when character is idle
		StopRunSound();
		// The run loop is stopped even when this idle change is refused, for example while
		// attacking.
		SetStateAndAnim(Constants.PlayerState.kPlayerIdle, 0, isForcing);
	}
	
	public void Attack ()
	{
		// The attack type is read and then advanced in the controller before the state check, so
		// it advances even when the attack is refused.
		int attackVal = Controller.GetPlayerAttackType();
		Controller.SetPlayerAttackType();
		
		// Type 1 plays clip 3; any other value plays clip 4.
		int attackInt = 4;
		if (attackVal == 1) {
			attackInt = 3;
		}
		
		float attackAnimDuration = SetStateAndAnim(Constants.PlayerState.kPlayerAttacking, attackInt);

		// A negative duration means the state change was refused, for example while already
		// attacking, so no sound, damage or timer follows.
		if (attackAnimDuration >= 0) {
			// Preventing running sound when character is attacking
			StopRunSound();
			
			attackSource.Play();
			
			// Introducing some threshold-motion when the player is attacking
			myRigidBody.velocity = myRigidBody.velocity / 2f;
			StartCoroutine(GoToIdle(attackAnimDuration, true));
			
			// Damage uses a fixed 10-unit radius rather than sphereRadius, and every overlapping
			// collider carrying an Enemy component receives damageValue.
			Collider[] cols = Physics.OverlapSphere(collider.bounds.center, 10f, enemyLayer.value);
			
			for (int i = 0; i < cols.Length; i++) {
				if (cols[i].gameObject.GetComponent<Enemy>()) {
					Enemy enemy = cols[i].gameObject.GetComponent<Enemy>();
					enemy.ApplyDamage(damageValue);
				}
			}
		}
	}
	
	public void Die ()
	{
		// Forced so it overrides any state; afterwards SetStateAndAnim refuses every change,
		// forced or not.
		SetStateAndAnim(Constants.PlayerState.kPlayerDead, 6, true);
		
		rigidbody.velocity = Vector3.zero;
		StopRunSound();
	}

	public float GetXJoystickValue ()
	{
		// Returns the turn rate scaled by Move, not the raw joystick value.
		return movingVec.x;
	}

	public bool CanTakeDamage ()
	{
		// The player is invulnerable to enemies when he's dead
		return state != Constants.PlayerState.kPlayerDead;
	}
	
	public void TakeDamage ()
	{
		// Only an idle player reacts; a hit while walking, running, attacking or jumping plays no
		// animation.
		if (state == Constants.PlayerState.kPlayerIdle) {
			float takingDamageAnimDuration = SetStateAndAnim(Constants.PlayerState.kPlayerTakingDamage, 5, true);
			
			// Cancelling the earlier timer matters when the player went back to idle through Move
			// before that timer fired.
			StopCoroutine("GoToIdleForced");
			// Waits 0.05 s past the clip length before the forced return to idle.
			StartCoroutine("GoToIdleForced", takingDamageAnimDuration + 0.05f);
		}
	}

	public void CameraRotationComplete ()
	{
		// Unlocks Move and asks the game controller to start the enemy generator, so enemies
		// appear only after this call.
		isCameraRotationComplete = true;
		
		GameController.SharedController().CallEnemyGenerator();
	}
}
