/*
 * Runs a scripted chase as a numbered stage machine driven from FixedUpdate. StartHyperChase sets
 * stage 1; each stage then runs its prepare method once, guarded by a has...Prepared flag, and
 * then its per-tick method until that method changes the stage. The sequence takes control away
 * from normal play and accelerates Santa. It spawns a fighter jet and runs a missile tap QTE,
 * returning to stage 2 after each won round until firstQTEnum rounds have run. A lost round jumps
 * to stage 9 through KillSanta. After the missile rounds it flies up into a loop around the moon,
 * which can be skipped straight to stage 7, then chases the jet for a second QTE, and finally
 * restores play. Santa, the jet and the missile share position, velocity and route-node state,
 * which PlayAnimation advances along routes measured from the camera centre. EndHyperChase clears
 * every prepare flag and sets stage 0, which idles FixedUpdate until the next start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class HyperChase : MonoBehaviour {
	
	/// <summary>
	/// Only the first instance to wake sets this; a later instance leaves it unchanged.
	/// </summary>
	public static HyperChase instance;

	/// <summary>
	/// Current step of the sequence: 0 means inactive, and 1 to 9 select a branch in FixedUpdate.
	/// SkipMoonScene and KillSanta set it directly instead of stepping it.
	/// </summary>
	[Header("Hyper Chase")]
	public int stage;
	/// <summary>
	/// Overwritten by StartHyperChase. It is added to the score at the end only when the second QTE
	/// was won.
	/// </summary>
	public float award = 500f;
	/// <summary>
	/// When set, Prepare skips the back sprite, the music and the alert. Stage 1 then drifts Santa
	/// right instead of advancing, and stage 2 stops moving the jet in.
	/// </summary>
	public bool isEnding;

	/// <summary>
	/// oldShootingSpeed is saved from the player in Prepare. PlayAnimation restores it outside the
	/// shooting window and uses newShootingSpeed inside it.
	/// </summary>
	[Header("Shooting speed")]
	public float oldShootingSpeed;
	public float newShootingSpeed = 3f;

	[Header("Back")]
	public GameObject back;
	private GameObject backInstance;
	private SpriteRenderer backSpriteRenderer;
	public float starsScaleFactor = 4f;

	[Header("Camera")]
	public float cameraMoveSpeed;
	/// <summary>
	/// Within this distance, stage 1 snaps the camera onto Santa instead of moving it at
	/// cameraMoveSpeed.
	/// </summary>
	[HideInInspector]public float cameraInstantMoveThreshold = 0.1f;

	/// <summary>
	/// Stage 1 raises speed by santaHorizontalAcceleration each tick until it reaches the
	/// threshold, and stage 2 continues up to the max. BackgroundControl fades the back sprite in
	/// across that range.
	/// </summary>
	[Header("Acceleration stage")]
	public float santaThresholdHorizontalSpeed;
	public float santaMaxHorizontalSpeed;
	public float santaHorizontalAcceleration;

	[Header("Fighter Jet")]
	public GameObject fighterJet;
	private GameObject fighterJetInstance;
	private Animator fighterJetAnimator;
	/// <summary>
	/// Horizontal offset of Santa's slots from the camera centre: the left slot is at camera x
	/// minus this, the right slot at camera x plus this.
	/// </summary>
	public float chaseSantaBehindCameraX = 4f;
	/// <summary>
	/// Distance from Santa's slot at which the jet spawns: to the left of the right slot in stage
	/// 2, to the right of the left slot in stage 7.
	/// </summary>
	public float fighterJetSpawnBehindX = 10f;
	/// <summary>
	/// Gap the jet keeps behind Santa in stage 2. SetJetOnLeftPosition uses the whole value and
	/// SetJetOnRightPosition uses half of it.
	/// </summary>
	public float fighterJetMoveToX = 5f;
	[Range(0f,3f)]public float fighterJetMoveSpeed = 1f;

	[Header("Cobra Pugacheva")]
	public float cobraFirstDelay;
	public float cobraAngle = 120f;
	public float cobraSpeedForward = 80f;
	public float cobraSpeedBackwards = 120f;
	public float cobraDelay = 0.5f;
	/// <summary>
	/// Handle to the CobraPugacheva coroutine. It is cleared only in Prepare, so the manoeuvre
	/// starts at most once per chase, even when stage 3 repeats.
	/// </summary>
	private Coroutine cobra;

	[Header("Missle")]
	public float missleRelativeX;
	public float missleRelativeY;
	public float missleBackSpeed = 1f;
	private GameObject missle;
	private Animator missleAnimator;

	[Header("QTE animations")]
	public AnimationSet[] evasionSanta;
	public AnimationSet[] hitSanta;
	public AnimationSet[] idleFirst;
	public AnimationSet[] evasionJet;
	public AnimationSet[] hitJet;
	public AnimationSet[] idleSecond;

	/// <summary>
	/// Timing fields are seconds counted from the start of the animation. PrepareBehaviours turns
	/// them into thresholds on the countdown animationTime by subtracting them from endTime.
	/// </summary>
	[System.Serializable]
	public class AnimationSet
	{
		public string name;
		public float santaMoveDelay;
		public float santaStartShoot;
		public float santaEndShoot;
		public float endTime;
		public float jetDamageTime;
		public float missleExplodeTime;
		public FlyingEnemy.FlyingEnemyBehaviourSettings missleAnimation;
		public FlyingEnemy.FlyingEnemyBehaviourSettings santaAnimation;
		public FlyingEnemy.FlyingEnemyBehaviourSettings fighterJetAnimation;
		/// <summary>
		/// Assigns all three behaviour settings, so a newly constructed set has none of them null.
		/// </summary>
		public AnimationSet(){
			missleAnimation = new FlyingEnemy.FlyingEnemyBehaviourSettings ();
			santaAnimation = new FlyingEnemy.FlyingEnemyBehaviourSettings ();
			fighterJetAnimation = new FlyingEnemy.FlyingEnemyBehaviourSettings ();
		}
	}

	[Header("Play animation")]
	private FlyingEnemy.FlyingEnemyBehaviourSettings santaBehaviour;
	private FlyingEnemy.FlyingEnemyBehaviourSettings missleBehaviour;
	private FlyingEnemy.FlyingEnemyBehaviourSettings jetBehaviour;
	private bool ignoreMissle = false;
	private bool ignoreShooting = true;
	private bool jetDamaged = false;
	private bool missleExploded = false;
	private float startShoot;
	private float endShoot;
	private float jetDamageTime;
	private float missleExplodeTime;
	private bool santaOnPosition = false;
	private bool santaOnSourcePosition = false;
	private bool jetOnPosition = false;
	/// <summary>
	/// Seconds left in the current animation. It counts down in PlayAnimation, and the stage 3 win
	/// and stage 8 handlers move on once it runs out.
	/// </summary>
	public float animationTime;
	/// <summary>
	/// Countdown value below which Santa starts moving. For example, endTime 3 and an offset of 0.5
	/// give 2.5, so Santa waits 0.5 seconds before moving.
	/// </summary>
	public float santaMoveDelay;

	/// <summary>
	/// Positions, velocities and current route indices for Santa, the jet and the missile.
	/// PrepareAnimation writes them and PlayAnimation advances them; santaVel is also the steering
	/// velocity used by the SetSanta...Position helpers.
	/// </summary>
	private Vector3 santaPos;
	private Vector3 santaVel;
	private int santaNode;

	private Vector3 jetPos;
	private Vector3 jetVel;
	private int jetNode;

	private Vector3 misslePos;
	private Vector3 missleVel;
	private int missleNode;

	//QTE animation
	[Header("QTE")]
	public float QTEtapNum;
	/// <summary>
	/// A QTE is won when QTEtapNum reaches this value before QTEtimer runs out. Nothing in this
	/// class raises QTEtapNum; here it only decays.
	/// </summary>
	public float QTEtapMax = 10f;
	/// <summary>
	/// Despite the name, this is a decay per second, because QTEAction scales it by the frame time.
	/// </summary>
	public float QTEtapDecreasePerFrame = 0.2f;
	public float QTEtimer;
	public float QTEmaxTime = 4f;
	public int QTEstate; // -1 - Lose, 0 - Playing, 1 - Win
	public float QTEtapPerTap = 1f;
	private int QTEscene; // 0 - Fist scene, 1 - Second scene
	/// <summary>
	/// Number of missile QTE rounds played before stage 3 moves on. Each won round below this count
	/// sends control back to stage 2.
	/// </summary>
	[Header("Scenes number")]
	public int firstQTEnum = 2;
	private int choosedAnim;

	//SkipMoonScene
	[Header("Skip moon scene")]
	public GameObject skipButton;
	public bool isSkipped;

	/// <summary>
	/// Raised by MissleQTEPrepare and reset by Prepare.
	/// </summary>
	private int firstQTEcount = 0;

	//Flying up and down
	[Header("Flying up/down")]
	public float maxAngle = 20f;
	public float rotationSpeed = 1f;
	/// <summary>
	/// Camera z rotation in degrees, shared by FlyingUp and FlyingDown. CobraPugacheva uses its own
	/// local variable of the same name.
	/// </summary>
	private float currentAngle;

	//MoonScene
	[Header("Moon scene")]
	public GameObject moonSceneCameraAnchor;
	public GameObject moonSceneLoopAnchor;
	public GameObject moon;
	/// <summary>
	/// Scales of the loop curve in GetSantaPositionInMoonScene: loopKoef1 stretches x, loopKoef2
	/// stretches y, and loopFormulaA scales both.
	/// </summary>
	public float loopKoef1 = 2f;
	public float loopKoef2 = 1f;
	public float loopSpeed = 1f;
	/// <summary>
	/// Curve parameter for the moon loop. MoonScenePrepare starts it at -1.71, and MoonScene ends
	/// the stage once it passes 1.4.
	/// </summary>
	public float loopFormulaT = -10f;
	public float loopFormulaA = 1f;
	public float loopRotationAngle = -90f;
	public float loopAfterZeroKoef = 5f;

	//Service
	[Header("Service")]
	private Vector3 savedSantaPosition;

	//Prepares
	[Header("Prepare")]
	private bool hasPrepared = false;
	/// <summary>
	/// One flag per prepare method, so each runs only once per pass. EndHyperChase clears them all,
	/// and the stage 3 retry clears the two for stages 2 and 3.
	/// </summary>
	private bool hasFighterJetPrepared = false;
	private bool hasMissleQTEPrepared = false;
	private bool hasAnimationPrepared = false;
	private bool hasFlyingUpPrepared = false;
	private bool hasMoonScenePrepared = false;
	private bool hasFlyingDownPrepared = false;
	private bool hasChaseJetPrepared = false;
	private bool hasSantaQTEPrepared = false;
	private bool hasSantaQTEfinalPrepared = false;
	private bool hasFinalAnimPrepared = false;
	private bool hasEndHyperChasePrepared = false;

	void Awake(){
		if(instance == null){
			instance = this;
		}
	}
		
	void FixedUpdate () {
		// Stage 0, or any value above 9, matches no case, so nothing runs. Stage methods change
		// the stage inside this switch, so the next stage's prepare runs on the following fixed
		// tick, not the same one.
		switch (stage){
		case 1:
			if (!hasPrepared) {
				Prepare ();
			}
			AccelerationStage ();
			break;
		case 2:
			if (!hasFighterJetPrepared) {
				FighterJetPrepare ();
			}
			FighterJetAppearenceStage ();
			break;
		case 3:
			if (!hasMissleQTEPrepared) {
				MissleQTEPrepare ();
			}
			MissleQTE ();
			break;
		case 4:
			if(!hasFlyingUpPrepared){
				PrepareFlyUp ();
			}
			FlyingUp ();
			break;
		case 5:
			if (!hasMoonScenePrepared) {
				MoonScenePrepare ();
			}
			MoonScene ();
			break;
		case 6:
			if (!hasFlyingDownPrepared) {
				FlyingDownPrepare ();
			}
			FlyingDown ();
			break;
		case 7:
			if (!hasChaseJetPrepared) {
				ChaseJetPrepare ();
			}
			ChaseJet ();
			break;
		case 8:
			if (!hasSantaQTEPrepared) {
				SantaQTEPrepare ();
			}
			SantaQTE ();
			break;
		case 9:
			if (!hasEndHyperChasePrepared) {
				EndHyperChasePrepare ();
			}
			EndHyperChase ();
			break;
		}
	}




	//stage 9 region
	private void EndHyperChase(){
		// Santa is first steered to the left slot. All restoring work waits until santaOnPosition,
		// which EndHyperChasePrepare cleared.
		if (!santaOnPosition) {
			SetSantaOnLeftPosition (false);
		} else {

			//Destroy Jet
			if (fighterJetInstance != null) {
				Destroy (fighterJetInstance);
			}

			//Acceleration cooldown
			BackgroundControl();
			// Puts back the normal speed cap for the current difficulty. It then keeps
			// decelerating by santaHorizontalAcceleration per tick while speed is above that cap
			// and Santa has not reached x 3.3. Once either condition ends, the restoring branch
			// runs in that same tick.
			GameController.instance.PlayerMaxHorizontalSpeed = GameController.instance.speedGroups[GameDirector.instance.difficulty].PlayerMaxHorizontalSpeed;
			if(GameController.instance.PlayerHorizontalSpeed > GameController.instance.PlayerMaxHorizontalSpeed && !santaOnSourcePosition){
				SetSantaOnSourcePos ();
				GameController.instance.PlayerHorizontalSpeed -= santaHorizontalAcceleration;
			} else {

				MusicManager.instance.HyperchaseOff ();

				//Returning back actions
				GameController.instance.isShooting = true;
				GameController.instance.isPlayerControls = true;
				GameController.instance.isPlayerMove = true;
				GameController.instance.isSpeedControl = true;

				//Enable environment spawners
				FlyingEnemiesController.instance.enabled = true;
				MineSpawner.instance.enabled = true;
				BarrierSpawnerController.instance.enabled = true;
				HelicopterSpawnController.instance.enabled = true;
				PowerUpManager.instance.enabled = true;

				//Enable game director
				GameDirector.instance.enabled = true;

				//Disable Shimmering stars
				StarsController.isRendering = false;
				StarsController.isWorking = false;

				//Destroy back
				Destroy (backInstance);

				//Show Foreground
				ForegroundController.isRender = true;
				GameCanvas.instance.ShowUI ();
				StripesController.instance.StripesOff ();
				StripesController.instance.InstantStripesOff ();


				// Only a won second QTE (QTEstate 1) restores full health and adds the award. A
				// lost round leaves QTEstate at -1.
				if (QTEstate > 0) {
					PlayerController.instance.health = PlayerController.instance.maxHealth;
					GameController.instance.AddScore (award);
				}
				//Prepares false
				hasPrepared = false;
				hasFighterJetPrepared = false;
				hasMissleQTEPrepared = false;
				hasAnimationPrepared = false;
				hasFlyingUpPrepared = false;
				hasMoonScenePrepared = false;
				hasFlyingDownPrepared = false;
				hasChaseJetPrepared = false;
				hasSantaQTEPrepared = false;
				hasSantaQTEfinalPrepared = false;
				hasFinalAnimPrepared = false;
				hasEndHyperChasePrepared = false;
				//Endstage
				stage = 0;
			}
		}
	}

	private void SetSantaOnSourcePos(){
		// Moves Santa and the camera together toward x 3.3 at fighterJetMoveSpeed, so Santa's
		// place in the view stays fixed.
		if (PlayerController.instance.transform.position.x != 3.3f) {
			Vector3 moveVector = Vector3.right;
			if (PlayerController.instance.transform.position.x > 3.3f) {
				moveVector = Vector3.left;
			}
			// When the remaining gap fits in one step, the step is cut to that gap. With speed 1
			// and a 0.02 step, a gap of 0.015 is closed by a move of 0.015 rather than 0.02.
			if (fighterJetMoveSpeed * Time.deltaTime >= Mathf.Abs(3.3f - PlayerController.instance.transform.position.x)) {
				moveVector *= Mathf.Abs(3.3f - PlayerController.instance.transform.position.x);
			} else {
				moveVector = moveVector * fighterJetMoveSpeed * Time.deltaTime;
			}
			PlayerController.instance.transform.position += moveVector;
			Camera.main.transform.position += moveVector;
		}

		else {
			santaOnSourcePosition = true;
		}
	}

	private void EndHyperChasePrepare(){
		// Clears both position flags, so EndHyperChase first re-steers Santa and then decelerates.
		// It also restarts the scrolling that MissleQTEPrepare stopped.
		santaOnPosition = false;
		santaOnSourcePosition = false;
		hasEndHyperChasePrepared = true;
		ScrollingObject.isMove = true;
	}
	//endregion



	//stage 8 region
	private void SantaQTE(){
		// Unlike MissleQTE, the animation still plays in the tick the QTE is decided.
		if (QTEstate == 0) {
			QTEAction ();
			PlayAnimation ();
		} else if (QTEstate == 1) {
			// A win plays a hitJet animation and a loss an evasionJet one. The choice is made
			// once, when the final prepare first runs.
			if (!hasSantaQTEfinalPrepared) {
				PrepareFinalAnim ();
				choosedAnim = Random.Range (0, hitJet.Length);
			}
			WinAnimationSecond ();
		} else if (QTEstate == -1) {
			if (!hasSantaQTEfinalPrepared) {
				PrepareFinalAnim ();
				choosedAnim = Random.Range (0, evasionJet.Length);
			}
			LoseAnimationSecond ();
		}
	}

	private void PrepareFinalAnim(){
		// Clears both position flags, so the win and lose handlers first move Santa and the jet to
		// their slots before the final animation is prepared.
		if (!hasSantaQTEfinalPrepared) {
			santaOnPosition = false;
			jetOnPosition = false;
			QTE.instance.QTEOff ();
			hasSantaQTEfinalPrepared = true;
		}
	}

	private void WinAnimationSecond(){
		// QTEstate is already 1 here, so PrepareBehaviours loads the hitJet set chosen in
		// SantaQTE. PrepareAnimation then starts it from the positions the slots just reached.
		if (santaOnPosition && jetOnPosition) {
			if (!hasFinalAnimPrepared) {
				PrepareBehaviours ();
				PrepareAnimation ();
				hasFinalAnimPrepared = true;
			}
			PlayAnimation ();
		} else {
			SetSantaOnLeftPosition ();
			SetJetOnRightPosition ();
		}
		// Moves to stage 9 once the countdown reaches zero.
		if (animationTime <= 0f) {
			stage++;
		}
	}

	private void LoseAnimationSecond(){
		// Same flow as the win branch, but QTEstate -1 makes PrepareBehaviours load the evasionJet
		// set with its shooting window. Here the stage moves on only once the countdown goes below
		// zero.
		if (santaOnPosition && jetOnPosition) {
			if (!hasFinalAnimPrepared) {
				PrepareBehaviours ();
				PrepareAnimation ();
				hasFinalAnimPrepared = true;
			}
			PlayAnimation ();
		} else {
			SetSantaOnLeftPosition ();
			SetJetOnRightPosition ();
		}
		if (animationTime < 0f) {
			stage++;
		}
	}

	private void SantaQTEPrepare(){
		// Starts the second QTE (scene 1) with a fresh tap count and timer. An idleSecond
		// animation loops while the player taps; Santa and the jet are already in their slots from
		// stage 7.
		QTE.instance.QTEOn ();
		QTEstate = 0;
		QTEscene = 1;
		//Defpuf QTE numbers
		QTEtapNum = 0f;
		QTEtimer = QTEmaxTime;
		choosedAnim = Random.Range (0, idleSecond.Length);
		//Prepare behaviours
		PrepareBehaviours ();
		PrepareAnimation ();
		//Final prepare actions
		hasFinalAnimPrepared = false;
		hasSantaQTEfinalPrepared = false;
		hasSantaQTEPrepared = true;
	}
	//endregion

	//stage 7 region
	private void ChaseJet(){
		// Removes the black overlay that SkipMoonScene puts up. It runs every tick, also when the
		// moon scene was not skipped.
		GameCanvas.instance.BlackOff ();
		if (santaOnPosition && jetOnPosition) {
			stage++;
		} else {
			SetSantaOnLeftPosition ();
			SetJetOnRightPosition ();
		}
	}

	/// <summary>
	/// Reached both after FlyingDown and after SkipMoonScene jumps here from stage 4. That is why
	/// it resets the camera roll and destroys any jet still present.
	/// </summary>
	private void ChaseJetPrepare(){

		//Reset camera rotation
		Camera.main.transform.rotation = Quaternion.identity;

		//Destroy jet
		if (fighterJetInstance != null) {
			Destroy (fighterJetInstance);
		}
			
		//Instantiate jet on right from the camera
		Vector3 jetPosition = (Vector2)Camera.main.transform.position + (Vector2.left * chaseSantaBehindCameraX);
		// Spawns the jet to the right of Santa's left slot. With the camera at x 0,
		// chaseSantaBehindCameraX 4 and fighterJetSpawnBehindX 10, the jet appears at x 6, one
		// unit below the camera.
		jetPosition.y--;
		jetPosition.x += fighterJetSpawnBehindX;
		fighterJetInstance = Instantiate (fighterJet, jetPosition, Quaternion.identity);

		fighterJetAnimator = fighterJetInstance.GetComponent<Animator> ();
		// Child 1 of the jet prefab is the missile. It is stopped and hidden because the second
		// QTE does not move it.
		missle = fighterJetInstance.transform.GetChild (1).gameObject;
		missleAnimator = missle.GetComponent<Animator> ();
		missleAnimator.SetTrigger ("Stop");
		missle.SetActive (false);
		santaOnPosition = false;
		jetOnPosition = false;
		hasChaseJetPrepared = true;
	}
	//endregion

	//stage 6 region
	private void FlyingDown(){
		// Unwinds the camera roll from the 45 degrees set in FlyingDownPrepare at rotationSpeed
		// degrees per second. It then sets the rotation exactly to identity before moving to stage
		// 7.
		if(currentAngle  >= 0f){
			currentAngle -= rotationSpeed * Time.fixedDeltaTime;
			Camera.main.transform.rotation = Quaternion.Euler (0f, 0f, currentAngle);
		} else {
			Camera.main.transform.rotation = Quaternion.identity;
			stage++;
		}
	}

	private void FlyingDownPrepare(){
		// Santa returns to the position saved when the moon scene began, and the camera centres on
		// him. Speed jumps straight to the maximum, with stars and stripes shown at once.
		currentAngle = 45f;
		PlayerController.instance.transform.position = savedSantaPosition;
		PlayerController.instance.transform.rotation = Quaternion.identity;
		backSpriteRenderer.enabled = true;
		Camera.main.transform.position = new Vector3 (savedSantaPosition.x, savedSantaPosition.y ,-10f);
		GameController.instance.PlayerHorizontalSpeed = santaMaxHorizontalSpeed;
		StarsController.isRendering = true;
		StripesController.instance.InstantStripesOn ();
		hasFlyingDownPrepared = true;
	}
	//endregion

	//stage 5 region
	//calculate santa position around the moon
	private void MoonScene(){

		// Places Santa on the curve at the current parameter and turns him toward the point one
		// step ahead. That step uses the loopSpeed from the previous tick.
		Vector3 santaStartPosition = GetSantaPositionInMoonScene (loopFormulaT);
		Vector3 santaTargetPosition = GetSantaPositionInMoonScene (loopFormulaT + loopSpeed * Time.fixedDeltaTime);
		PlayerController.instance.transform.position = santaStartPosition;

		float angle = Vector3.SignedAngle (Vector3.right, (santaTargetPosition - santaStartPosition).normalized, Vector3.forward);
		Quaternion santaAngle = Quaternion.Euler (new Vector3(0, 0, angle));
		PlayerController.instance.transform.rotation = santaAngle;

		// Checked before the parameter advances, so this tick still places Santa; stage 6 takes
		// over on the next tick.
		if (loopFormulaT > 1.4) {
			stage++;
		}
		// Speed along the curve is 1.8|t| + 0.6 for t in (-1, 0), giving 1.5 at t = -0.5. It is 3t
		// + 0.4 for t in (0, 1), giving 1.9 at t = 0.5. Elsewhere, including t exactly 0, it is 2.
		if (Mathf.Abs (loopFormulaT) < 1 && loopFormulaT < 0) {
			loopSpeed = Mathf.Abs (loopFormulaT) + 0.8f * Mathf.Abs (loopFormulaT) + 0.6f;
		} else if (Mathf.Abs (loopFormulaT) < 1 && loopFormulaT > 0) {
			loopSpeed = Mathf.Abs (loopFormulaT) * 3f + 0.4f;
		} else {
			loopSpeed = 2;
		}
		loopFormulaT += loopSpeed * Time.fixedDeltaTime;
	}

	private void MoonScenePrepare(){
		// Saves Santa's position so FlyingDownPrepare can put him back. It hides the back sprite
		// and stops horizontal speed while the camera sits on the moon anchor.
		loopFormulaT = -1.71f;
		backSpriteRenderer.enabled = false;
		Camera.main.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
		Camera.main.transform.position = new Vector3 (moonSceneCameraAnchor.transform.position.x, moonSceneCameraAnchor.transform.position.y, -10f);
		GameController.instance.PlayerHorizontalSpeed = 0f;
		savedSantaPosition = PlayerController.instance.transform.position;
		StarsController.isRendering = false;
		StripesController.instance.DisableStripes ();
		hasMoonScenePrepared = true;
	}
	//endregion

	//stage 4
	private void FlyingUp(){
		// Santa is steered to the camera centre first. Only then is the skip button hidden and the
		// camera rolled toward -maxAngle at rotationSpeed degrees per second.
		SetSantaOnCenterPosition ();
		if (santaOnPosition) {
			skipButton.SetActive (false);
			if (currentAngle > -maxAngle) {
				currentAngle -= rotationSpeed * Time.fixedDeltaTime;
				Camera.main.transform.rotation = Quaternion.Euler (0f, 0f, currentAngle);
			} else {
				stage++;
			}
		}
	}

	public void SkipMoonScene(){
		// Jumps past stages 4 to 6. ChaseJetPrepare then resets the camera roll and spawns a new
		// jet, and ChaseJet lifts the black overlay.
		stage = 7;
		skipButton.SetActive (false);
		GameCanvas.instance.BlackOn ();
		isSkipped = true;
	}

	private void PrepareFlyUp(){
		// Removes the jet and its missile after the missile QTE, and shows the skip button until
		// Santa reaches the centre.
		currentAngle = 0f;
		Destroy (missle);
		Destroy (fighterJetInstance);
		santaOnPosition = false;
		hasFlyingUpPrepared = true;
		skipButton.SetActive (true);
	}
	//endregion

	//stage 3 region
	private void MissleQTE(){
		// PlayAnimation runs only while QTEAction leaves the state at 0, so the idle animation
		// stops in the tick the QTE is decided.
		if (QTEstate == 0) {
			QTEAction ();
			if (QTEstate == 0) {
				PlayAnimation ();
			}
		} else if (QTEstate == 1) {
			// The animation index is chosen once. hasAnimationPrepared stays false until
			// AnimPrepare runs, after both actors reach their slots.
			if (!hasAnimationPrepared) {
				QTE.instance.QTEOff ();
				choosedAnim = Random.Range (0, evasionSanta.Length);
			}
			WinAnimationFirst ();
		} else if (QTEstate == -1) {
			if (!hasAnimationPrepared) {
				QTE.instance.QTEOff ();
				choosedAnim = Random.Range (0, hitSanta.Length);
			}
			LoseAnimationFirst ();
		}
	}

	private void AnimPrepare(){
		// Detaches the missile from the jet so PlayAnimation can move it along its own route. It
		// also switches on the missile's child 0 flash, which the explosion turns off again.
		missleAnimator.SetTrigger ("Start");
		missle.transform.parent = null;
		GameObject explosionFlash = missle.transform.GetChild (0).gameObject;
		explosionFlash.SetActive (true);
		// Must follow the choice of choosedAnim in MissleQTE. With QTEstate 1 or -1 it loads the
		// evasionSanta or hitSanta set.
		PrepareBehaviours ();
		PrepareAnimation ();
		hasAnimationPrepared = true;
	}

	private void WinAnimationFirst(){
		// Santa takes his right slot and the jet sits fighterJetMoveToX to his left before the
		// evasion animation is prepared.
		if (santaOnPosition && jetOnPosition) {
			if (!hasAnimationPrepared) {
				AnimPrepare ();
			}
			PlayAnimation ();
		} else {
			SetSantaOnRightPosition ();
			SetJetOnLeftPosition ();
		}
		if (animationTime <= 0f) {
			// Stage 3 returns to stage 2, which respawns the jet, until firstQTEcount reaches
			// firstQTEnum. The count is raised in MissleQTEPrepare and cleared in Prepare.
			if (firstQTEcount >= firstQTEnum) {
				stage++;
			} else {
				stage--;
				hasMissleQTEPrepared = false;
				hasFighterJetPrepared = false;
			}
		}
	}

	private void LoseAnimationFirst(){
		// This method does not change the stage itself. PlayAnimation explodes the missile at
		// missleExplodeTime, and KillSanta moves to stage 9 0.65 seconds later.
		if (santaOnPosition && jetOnPosition) {
			if (!hasAnimationPrepared) {
				AnimPrepare ();
			}
			PlayAnimation ();
		} else {
			SetSantaOnRightPosition ();
			SetJetOnLeftPosition ();
		}
	}

	private void QTEAction(){
		// Called from FixedUpdate, where Time.deltaTime equals the fixed step. A win needs
		// QTEtapNum at or above QTEtapMax while the timer is still positive. A loss needs the
		// timer at or below zero with taps short. Otherwise the state stays 0.
		QTEtimer -= Time.deltaTime;
		QTEtapNum -= QTEtapDecreasePerFrame * Time.deltaTime;
		if (QTEtapNum >= QTEtapMax && QTEtimer > 0f) {
			QTEstate = 1;
		}
		else if (QTEtapNum < QTEtapMax && QTEtimer <= 0f) {
			QTEstate = -1;
		}
	}

	private void MissleQTEPrepare(){
		// Starts a missile QTE round in scene 0 with an idleFirst animation and counts the round.
		// It also stops world scrolling until EndHyperChasePrepare restarts it.
		QTE.instance.QTEOn ();
		//Define
		QTEtapNum = 0f;
		QTEtimer = QTEmaxTime;
		choosedAnim = Random.Range (0, idleFirst.Length);

		//Define scene and state
		QTEscene = 0;
		QTEstate = 0;

		//Prepare behaviours
		PrepareBehaviours();
		PrepareAnimation();
		firstQTEcount++;

		//false actions

		santaOnPosition = false;
		jetOnPosition = false;
		hasAnimationPrepared = false;
		hasMissleQTEPrepared = true;
		ScrollingObject.isMove = false;
	}

	private void KillSanta(){
		// Invoked by name from PlayAnimation after the missile explodes. Zero health and stage 9
		// send the chase down its ending path, where QTEstate -1 withholds the award.
		PlayerController.instance.health = 0;
		stage = 9;
		Destroy (fighterJetInstance);
    }
	//endregion

	private void PlayAnimation(){

		//Move around
		Vector3 cameraPosition = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, 0f);

		// Routes are offsets from the camera centre, so each position is taken relative to the
		// camera before steering. ReturnSteering's result is added to the velocity, and the
		// position integrates that velocity over the fixed step.
		Vector3 desiredSantaVel = santaBehaviour.ReturnSteering (santaPos - cameraPosition, santaNode, santaVel);
		Vector3 desiredJetVel = jetBehaviour.ReturnSteering (jetPos - cameraPosition, jetNode, jetVel);

		//Then move objects


		if (animationTime < santaMoveDelay) {

			// Santa stays put until the countdown drops below santaMoveDelay, while the jet below
			// moves from the first tick.
			santaVel += desiredSantaVel;
			santaPos += santaVel * Time.fixedDeltaTime;

			PlayerController.instance.transform.position = santaPos;

			// In a won missile QTE, the cobra manoeuvre starts once Santa begins moving.
			if ((QTEscene == 0) && (QTEstate == 1)) {
				if (cobra == null) {
					cobra = StartCoroutine (CobraPugacheva ());
				}
			}

		}

		//For stage 2 - 3

		if ((QTEstate == -1) && (QTEscene == 0)) {
			// On a missile QTE loss, once the countdown passes missleExplodeTime the missile
			// explodes and its flash child is hidden. KillSanta is scheduled 0.65 seconds later.
			// missleExploded keeps this to a single time and also stops the missile's movement
			// below.
			if (!missleExploded && animationTime < missleExplodeTime) {
				missleAnimator.SetTrigger ("Explode");
				missle.transform.GetChild (0).gameObject.SetActive (false);
				missleExploded = true;
				Invoke ("KillSanta", 0.65f);
                if (Rocket.instance != null)
                    Rocket.instance.Explode();
            }
		}


		// On a second QTE win, at jetDamageTime the jet's child 0 is swapped for children 2 and 3
		// and the Damage trigger fires. This happens once per animation, because PrepareAnimation
		// clears jetDamaged.
		if ((QTEstate == 1) && (QTEscene == 1) && (!jetDamaged) && (animationTime < jetDamageTime)) {
			fighterJetAnimator.SetTrigger ("Damage");
			//Damaged
			GameObject jetDefault = fighterJetInstance.transform.GetChild (0).gameObject;
			GameObject jetFirs = fighterJetInstance.transform.GetChild (2).gameObject;
			GameObject jetSec = fighterJetInstance.transform.GetChild (3).gameObject;
			jetDefault.SetActive (false);
			jetFirs.SetActive (true);
			jetSec.SetActive (true);
			jetDamaged = true;
		}

		// Shooting runs while startShoot >= animationTime > endShoot. For example, endTime 4,
		// santaStartShoot 1 and santaEndShoot 3 give startShoot 3 and endShoot 1, so Santa fires
		// with newShootingSpeed from 1 to 3 seconds in. The saved speed applies outside that
		// window.
		if (!ignoreShooting) {
			//Shooting
			if (animationTime <= startShoot && animationTime > endShoot) {
                GameController.instance.isShooting = true;
                PlayerController.instance.shootingSpeed = newShootingSpeed;
			}
			else {
                GameController.instance.isShooting = false;
                PlayerController.instance.shootingSpeed = oldShootingSpeed;
            }
		}

		jetVel += desiredJetVel;
		jetPos += jetVel * Time.fixedDeltaTime;

		fighterJetInstance.transform.position = jetPos;


		//Increase paths

		if ((santaPos - cameraPosition - santaBehaviour.route [santaNode]).magnitude < santaBehaviour.nodeRadius) {
			// A node counts as reached within nodeRadius. Past the last node the index wraps to 0,
			// so each route loops for as long as the animation runs.
			santaNode++;
		}
		if (santaNode >= santaBehaviour.route.Length) {
			santaNode = 0;
		}

		if ((jetPos - cameraPosition - jetBehaviour.route [jetNode]).magnitude < jetBehaviour.nodeRadius) {
			jetNode++;
		}
		if (jetNode >= jetBehaviour.route.Length) {
			jetNode = 0;
		}

		if ((!ignoreMissle) && (!missleExploded)) {
			Vector3 desiredMissleVel = missleBehaviour.ReturnSteering (misslePos - cameraPosition, missleNode, missleVel);
			missleVel += desiredMissleVel;
			misslePos += missleVel * Time.fixedDeltaTime;
			missle.transform.position = misslePos;

			if ((misslePos - cameraPosition - missleBehaviour.route [missleNode]).magnitude < missleBehaviour.nodeRadius) {
				missleNode++;
			}
			if (missleNode >= missleBehaviour.route.Length) {
				missleNode = 0;
			}
		}

		// Decremented last, so the thresholds compared above see the value from the start of this
		// tick.
		animationTime -= Time.fixedDeltaTime;

	}

	private IEnumerator CobraPugacheva(){
		// Uses Time.deltaTime and yields once per frame, so it runs on frame timing rather than
		// fixed ticks. It tilts Santa up to cobraAngle at cobraSpeedForward degrees per second,
		// holds for cobraDelay, then returns him to exactly 0 at cobraSpeedBackwards.
		yield return new WaitForSeconds (cobraFirstDelay);
		// eulerAngles.z lies in [0, 360), so a start angle already at or above cobraAngle skips
		// the tilt-up loop.
		float currentAngle = PlayerController.instance.transform.rotation.eulerAngles.z;
		while (currentAngle < cobraAngle) {
			currentAngle += cobraSpeedForward * Time.deltaTime;
			PlayerController.instance.transform.rotation = Quaternion.Euler (0f, 0f, currentAngle);
			yield return null;
		}
		yield return new WaitForSeconds (cobraDelay);
		while (currentAngle > 0) {
			currentAngle -= cobraSpeedBackwards * Time.deltaTime;
			if (currentAngle < 0) {
				currentAngle = 0;
			}
			PlayerController.instance.transform.rotation = Quaternion.Euler (0f, 0f, currentAngle);
			yield return null;
		}
	}


	private void PrepareBehaviours(){
		// Selects the AnimationSet from QTEscene and QTEstate using choosedAnim, which the caller
		// must pick from the matching array. Scene 0 uses idleFirst, evasionSanta or hitSanta;
		// scene 1 uses idleSecond, hitJet or evasionJet.
		if (QTEscene == 0) {
			
			// The shooting window is not applied in scene 0, and only the evasion and hit sets fly
			// the missile.
			ignoreShooting = true;

			if (QTEstate == 0) {
				ignoreMissle = true;
				santaBehaviour = idleFirst [choosedAnim].santaAnimation;
				jetBehaviour = idleFirst [choosedAnim].fighterJetAnimation;
				missleBehaviour = idleFirst [choosedAnim].missleAnimation;
				animationTime = idleFirst [choosedAnim].endTime;
				santaMoveDelay = animationTime - idleFirst [choosedAnim].santaMoveDelay;
			} else if (QTEstate == 1) {
				ignoreMissle = false;
				santaBehaviour = evasionSanta [choosedAnim].santaAnimation;
				jetBehaviour = evasionSanta [choosedAnim].fighterJetAnimation;
				missleBehaviour = evasionSanta [choosedAnim].missleAnimation;
				animationTime = evasionSanta [choosedAnim].endTime;
				santaMoveDelay = animationTime - evasionSanta [choosedAnim].santaMoveDelay;
			} else {
				ignoreMissle = false;
				santaBehaviour = hitSanta [choosedAnim].santaAnimation;
				jetBehaviour = hitSanta [choosedAnim].fighterJetAnimation;
				missleBehaviour = hitSanta [choosedAnim].missleAnimation;
				animationTime = hitSanta [choosedAnim].endTime;
				santaMoveDelay = animationTime - hitSanta [choosedAnim].santaMoveDelay;

				// Only the hit set arms the explosion, and it resets missleExploded so
				// PlayAnimation can trigger it.
				missleExplodeTime = animationTime - hitSanta[choosedAnim].missleExplodeTime;
				missleExploded = false;
			}
		} else {

			// The missile is never moved in scene 1. Only the win and loss sets there apply a
			// shooting window, and only the win set schedules jet damage.
			ignoreMissle = true;

			if (QTEstate == 0) {
				ignoreShooting = true;
				santaBehaviour = idleSecond [choosedAnim].santaAnimation;
				jetBehaviour = idleSecond [choosedAnim].fighterJetAnimation;
				missleBehaviour = idleSecond [choosedAnim].missleAnimation;
				animationTime = idleSecond [choosedAnim].endTime;
				santaMoveDelay = animationTime - idleSecond [choosedAnim].santaMoveDelay;
			} else if (QTEstate == 1) {
				ignoreShooting = false;
				santaBehaviour = hitJet [choosedAnim].santaAnimation;
				jetBehaviour = hitJet [choosedAnim].fighterJetAnimation;
				missleBehaviour = hitJet [choosedAnim].missleAnimation;
				animationTime = hitJet [choosedAnim].endTime;
				santaMoveDelay = animationTime - hitJet [choosedAnim].santaMoveDelay;
				startShoot = animationTime - hitJet [choosedAnim].santaStartShoot;
				endShoot = animationTime - hitJet [choosedAnim].santaEndShoot;
				jetDamageTime = animationTime - hitJet [choosedAnim].jetDamageTime;
			} else {
				ignoreShooting = false;
				santaBehaviour = evasionJet [choosedAnim].santaAnimation;
				jetBehaviour = evasionJet [choosedAnim].fighterJetAnimation;
				missleBehaviour = evasionJet [choosedAnim].missleAnimation;
				animationTime = evasionJet [choosedAnim].endTime;
				santaMoveDelay = animationTime - evasionJet [choosedAnim].santaMoveDelay;
				startShoot = animationTime - evasionJet [choosedAnim].santaStartShoot;
				endShoot = animationTime - evasionJet [choosedAnim].santaEndShoot;
			}
		}
	}

	private void PrepareAnimation(){
		// Starts each actor at its current world position, with a velocity of the behaviour's
		// speed aimed at route node 0, both taken relative to the camera. Must run after
		// PrepareBehaviours, whose behaviours it reads.
		Vector3 cameraPosition = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, 0f);
		santaPos = PlayerController.instance.transform.position;
		santaVel = (santaBehaviour.route [0] - (santaPos - cameraPosition)).normalized * santaBehaviour.speed;
		santaNode = 0;

		jetPos = fighterJetInstance.transform.position;
		jetVel = (jetBehaviour.route [0] - (jetPos - cameraPosition)).normalized * jetBehaviour.speed;
		jetNode = 0;

		// When the missile is ignored it keeps its old state, since PlayAnimation does not move it
		// then.
		if (!ignoreMissle) {
			misslePos = missle.transform.position;
			missleVel = (missleBehaviour.route [0] - (misslePos - cameraPosition)).normalized * missleBehaviour.speed;
			missleNode = 0;
		}
		jetDamaged = false;
	}

	private void SetSantaOnLeftPosition(bool instant = false){
		// Steers rather than moves directly. Each tick santaVel turns toward a desired velocity of
		// fighterJetMoveSpeed by a step of 5 percent of that speed (0.05 for speed 1), so Santa
		// arcs in carrying his current momentum.
		Vector2 santaOnTargetPos = (Vector2)Camera.main.transform.position + (Vector2.left * chaseSantaBehindCameraX);

		Vector2 santaToHisTragetVector = santaOnTargetPos - (Vector2)PlayerController.instance.transform.position;

		Vector3 desiredVel = Vector3.zero;
		desiredVel = santaToHisTragetVector.normalized * fighterJetMoveSpeed;
				
		Vector3 steeringVel = Vector3.zero;
		steeringVel = (desiredVel - santaVel).normalized * fighterJetMoveSpeed * 0.05f;

		santaVel += steeringVel;

		// Snaps onto the target when it is within one tick of travel. This is what lets the exact
		// equality check below succeed.
		if (santaToHisTragetVector.magnitude <= santaVel.magnitude * Time.fixedDeltaTime || santaToHisTragetVector.magnitude == 0) { 
			PlayerController.instance.transform.position = santaOnTargetPos; 
		} else { 
			PlayerController.instance.transform.position += santaVel * Time.fixedDeltaTime; 
		}

		// When instant is true, Santa is placed on the slot regardless of steering; EndHyperChase
		// passes false.
		if (instant) {
			PlayerController.instance.transform.position = santaOnTargetPos;
		}

		if (PlayerController.instance.transform.position == (Vector3)santaOnTargetPos) {
			santaOnPosition = true;
		}
	}

	private void SetSantaOnCenterPosition(){
		// Same steering as SetSantaOnLeftPosition, aimed at the camera centre, with no instant
		// option.
		Vector2 santaOnTargetPos = Camera.main.transform.position;

		Vector2 santaToHisTragetVector = santaOnTargetPos - (Vector2)PlayerController.instance.transform.position;

		Vector3 desiredVel = Vector3.zero;
		desiredVel = santaToHisTragetVector.normalized * fighterJetMoveSpeed;

		Vector3 steeringVel = Vector3.zero;
		steeringVel = (desiredVel - santaVel).normalized * fighterJetMoveSpeed * 0.05f;

		santaVel += steeringVel;

		if (santaToHisTragetVector.magnitude <= santaVel.magnitude * Time.fixedDeltaTime || santaToHisTragetVector.magnitude == 0) { 
			PlayerController.instance.transform.position = santaOnTargetPos; 
		} else { 
			PlayerController.instance.transform.position += santaVel * Time.fixedDeltaTime; 
		}

		if (PlayerController.instance.transform.position == (Vector3)santaOnTargetPos) {
			santaOnPosition = true;
		}
	}

	private void SetSantaOnRightPosition(){
		// Same steering, aimed at chaseSantaBehindCameraX to the right of the camera centre.
		Vector2 santaOnTargetPos = (Vector2)Camera.main.transform.position + (Vector2.right * chaseSantaBehindCameraX);

		Vector2 santaToHisTragetVector = santaOnTargetPos - (Vector2)PlayerController.instance.transform.position;

		Vector3 desiredVel = Vector3.zero;
		desiredVel = santaToHisTragetVector.normalized * fighterJetMoveSpeed;

		Vector3 steeringVel = Vector3.zero;
		steeringVel = (desiredVel - santaVel).normalized * fighterJetMoveSpeed * 0.05f;

		santaVel += steeringVel;

		if (santaToHisTragetVector.magnitude <= santaVel.magnitude * Time.fixedDeltaTime || santaToHisTragetVector.magnitude == 0) { 
			PlayerController.instance.transform.position = santaOnTargetPos; 
		} else { 
			PlayerController.instance.transform.position += santaVel * Time.fixedDeltaTime; 
		}

		if (PlayerController.instance.transform.position == (Vector3)santaOnTargetPos) {
			santaOnPosition = true;
		}
	}

	private void SetJetOnRightPosition(bool instant = false){
		// The target is half of fighterJetMoveToX to the right of Santa's left slot and one unit
		// lower; with offsets 4 and 5 it lies at camera x -1.5. The jet moves straight toward it
		// at fighterJetMoveSpeed, with no steering, and snaps on when within one step.
		Vector2 jetOnTargetPos = (Vector2)Camera.main.transform.position + (Vector2.left * chaseSantaBehindCameraX) + (Vector2.right * fighterJetMoveToX / 2) + Vector2.down;

		Vector2 jetToHisTragetVector = jetOnTargetPos - (Vector2)fighterJetInstance.transform.position;

		Vector2 desiredMove = jetToHisTragetVector.normalized * fighterJetMoveSpeed * Time.fixedDeltaTime;

		if (jetToHisTragetVector.magnitude <= desiredMove.magnitude || jetToHisTragetVector.magnitude == 0) { 
			fighterJetInstance.transform.position = jetOnTargetPos; 
		} else {
			fighterJetInstance.transform.position = fighterJetInstance.transform.position + (Vector3)desiredMove; 
		}

		if (instant) {
			fighterJetInstance.transform.position = jetOnTargetPos;
		}

		if (fighterJetInstance.transform.position == (Vector3)jetOnTargetPos) {
			jetOnPosition = true;
		}
	}

	private void SetJetOnLeftPosition(){
		// The target is fighterJetMoveToX to the left of Santa's right slot and one unit lower;
		// with offsets 4 and 5 it lies at camera x -1.
		Vector2 jetOnTargetPos = (Vector2)Camera.main.transform.position + (Vector2.right * chaseSantaBehindCameraX) + (Vector2.left * fighterJetMoveToX) + Vector2.down;

		Vector2 jetToHisTragetVector = jetOnTargetPos - (Vector2)fighterJetInstance.transform.position;

		Vector2 desiredMove = jetToHisTragetVector.normalized * fighterJetMoveSpeed * Time.fixedDeltaTime;

		if (jetToHisTragetVector.magnitude <= desiredMove.magnitude || jetToHisTragetVector.magnitude == 0) { 
			fighterJetInstance.transform.position = jetOnTargetPos; 
		} else {
			fighterJetInstance.transform.position = fighterJetInstance.transform.position + (Vector3)desiredMove; 
		}

		if (fighterJetInstance.transform.position == (Vector3)jetOnTargetPos) {
			jetOnPosition = true;
		}
	}


	//stage 2 region
	private void FighterJetAppearenceStage(){
		// The jet closes in from behind until it is fighterJetMoveToX behind Santa. Meanwhile
		// Santa is steered to the right slot and speed keeps climbing.
		if (!isEnding) {
			if (fighterJetInstance.transform.position.x < PlayerController.instance.transform.position.x - fighterJetMoveToX) {
				fighterJetInstance.transform.position += Vector3.right * fighterJetMoveSpeed * Time.deltaTime;
			}
		}
		SetSantaOnRightPosition ();

		// The stage ends only when all three conditions hold: the jet is past that gap, speed has
		// reached santaMaxHorizontalSpeed, and Santa is at his right slot within 0.01 or beyond
		// it.
		bool isStageEnded = fighterJetInstance.transform.position.x > PlayerController.instance.transform.position.x - fighterJetMoveToX;
		isStageEnded = isStageEnded && (GameController.instance.PlayerHorizontalSpeed >= santaMaxHorizontalSpeed);
		isStageEnded = isStageEnded && (PlayerController.instance.transform.position.x - Camera.main.transform.position.x >= chaseSantaBehindCameraX - 0.01f);

		if (isStageEnded) {
			stage++;
		}

		// Uses <=, so speed can end one acceleration step above santaMaxHorizontalSpeed.
		if (GameController.instance.PlayerHorizontalSpeed <= santaMaxHorizontalSpeed) {
			GameController.instance.PlayerHorizontalSpeed += santaHorizontalAcceleration;
		}
		BackgroundControl ();
	}

	private void BackgroundControl(){
		// The back sprite's alpha rises linearly with speed between the two limits; threshold 10,
		// max 20 and speed 15 give alpha 0.5. Below the threshold the alpha is left as it was and
		// only the stars stop.
		if (GameController.instance.PlayerHorizontalSpeed >= santaThresholdHorizontalSpeed) {
			StarsController.isRendering = true;
			Color spriteColor = backSpriteRenderer.color;
			spriteColor.a = (GameController.instance.PlayerHorizontalSpeed - santaThresholdHorizontalSpeed) / (santaMaxHorizontalSpeed - santaThresholdHorizontalSpeed);
			backSpriteRenderer.color = spriteColor;
		} else {
			StarsController.isRendering = false;
		}
	}

	private void FighterJetPrepare(){
		// Removes any jet and missile from a previous round, then spawns a new jet
		// fighterJetSpawnBehindX to the left of Santa's right slot, one unit below the camera.
		// With offsets 4 and 10 and the camera at x 0, it appears at x -6.
		santaOnPosition = false;
		if (missle != null) {
			Destroy (missle);
		}
		if (fighterJetInstance != null) {
			Destroy (fighterJetInstance);
		}
		Vector3 jetPosition = (Vector2)Camera.main.transform.position + (Vector2.right * chaseSantaBehindCameraX);
		jetPosition.y--;
		jetPosition.x -= fighterJetSpawnBehindX;
		fighterJetInstance = Instantiate (fighterJet, jetPosition, Quaternion.identity);
		fighterJetAnimator = fighterJetInstance.GetComponent<Animator> ();
		// Child 1 is the missile. It stays parented to the jet, and follows it, until AnimPrepare
		// detaches it.
		missle = fighterJetInstance.transform.GetChild (1).gameObject;
		missleAnimator = missle.GetComponent<Animator> ();
		missleAnimator.SetTrigger ("Stop");
		hasFighterJetPrepared = true;
	}
	//endregion

	//stage 1 region
	private void AccelerationStage(){
		// The camera moves toward Santa at cameraMoveSpeed per second until it is within
		// cameraInstantMoveThreshold. It then locks onto him, keeping its own z.
		Vector2 cameraVector = PlayerController.instance.transform.position - Camera.main.transform.position;
		if (cameraVector.magnitude > cameraInstantMoveThreshold) {
			cameraVector = cameraVector.normalized * cameraMoveSpeed;
			Camera.main.transform.position += (Vector3)cameraVector * Time.deltaTime;
		} else {
			Vector3 currentCameraPosition = PlayerController.instance.transform.position;
			currentCameraPosition.z = Camera.main.transform.position.z;
			Camera.main.transform.position = currentCameraPosition;
		}
		// Speed rises by a fixed amount per tick, not per second.
		if (GameController.instance.PlayerHorizontalSpeed <= santaThresholdHorizontalSpeed) {
			GameController.instance.PlayerHorizontalSpeed += santaHorizontalAcceleration;
		}

		// In the isEnding run Santa only drifts right at 3 units per second, and the stage advance
		// below is blocked.
		if (isEnding) {
			Vector3 santaCooldown = PlayerController.instance.transform.position;
			santaCooldown.x += 3f * Time.deltaTime;
			PlayerController.instance.transform.position = santaCooldown;
		}

		if (GameController.instance.PlayerHorizontalSpeed >= santaThresholdHorizontalSpeed && !isEnding) {
			Alert.instance.AlertOff();
			StripesController.instance.StripesOn ();
			stage++;
		}
	}

	private void Prepare(){
		// Resets the per-chase counters and saves the shooting speed for PlayAnimation to restore.
		// It then hands control from the player, the spawners and the director to this sequence;
		// EndHyperChase turns those back on.
		isSkipped = false;
		cobra = null;
		firstQTEcount = 0;
		oldShootingSpeed = PlayerController.instance.shootingSpeed;
		GameController.instance.isShooting = false;
		GameController.instance.isCameraControl = false;
		GameController.instance.isPlayerControls = false;
		GameController.instance.isPlayerMove = false;
		GameController.instance.isSpeedControl = false;

		FlyingEnemiesController.instance.enabled = false;
		MineSpawner.instance.enabled = false;
		BarrierSpawnerController.instance.enabled = false;
		HelicopterSpawnController.instance.enabled = false;
		PowerUpManager.instance.enabled = false;
		GameDirector.instance.enabled = false;
		ShieldController.instance.gameObject.SetActive (false);

		StarsController.isRendering = false;
		StarsController.isWorking = true;

		if (!isEnding) {
			// The back sprite is created at Santa's position. BackgroundControl, MoonScenePrepare
			// and FlyingDownPrepare use its renderer, and EndHyperChase destroys it.
			backInstance = Instantiate (back, PlayerController.instance.transform.position, Quaternion.identity);
			backSpriteRenderer = backInstance.GetComponent<SpriteRenderer> ();
		}

		if (isEnding) {
			StripesController.instance.StripesOn ();
		}

		if (!isEnding) {
			MusicManager.instance.HyperchaseOn (0.1f);
		}

		GameController.instance.PlayerHorizontalSpeed = 0f;
		ForegroundController.isRender = false;
		GameCanvas.instance.HideUI ();
		// Explodes the bomb, then Clean removes active objects tagged PowerUp, Enemy or
		// Projectile, so the chase starts with those cleared.
		BombController.instance.Explode ();
		if (!isEnding) {
			Alert.instance.AlertOn();
		}

		Clean ();
		hasPrepared = true;
	}
	//endregion

	//public functions
	public void StartHyperChase(){
		// The award is the base plus one additional award per earlier chase; base 500, additional
		// 100 and two earlier chases give 700. After any earlier chase, the QTE time is the max
		// time times the multiplier, set to that same value on each pass. With no earlier chase,
		// it keeps its current value. It is then raised to the minimum if below it, and the count
		// grows for the next run.
		stage = 1;
		award = GameDirector.instance.hyperChaseBaseAward;
		if (GameDirector.instance.hyperChaseCount > 0) {
			for (int i = 0; i < GameDirector.instance.hyperChaseCount; i++) {
				QTEmaxTime = GameDirector.instance.hyperChaseMaxTime * GameDirector.instance.hyperChaseTimeMultiplier;
				award += GameDirector.instance.hyperChaseAdditionalAward;
			}
		}
		if (QTEmaxTime < GameDirector.instance.hyperChaseMinTime) {
			QTEmaxTime = GameDirector.instance.hyperChaseMinTime;
		}
		GameDirector.instance.hyperChaseCount++;
	}

	public Vector3 GetSantaPositionInMoonScene(float t){
		// Traces a loop curve: x = k1·a·t²/(1+t²) and y = k2·a·t(t²−1)/(1+t²). At t = 0 the point
		// is the anchor itself. At t = 1, with k1 2 and a 1, it is (1, 0) before rotation.
		float x = loopKoef1 * loopFormulaA * t * t / (1f + t * t);
		float y = loopKoef2 * loopFormulaA * t * (t * t - 1f) / (1f + t * t);
		Vector3 position = new Vector3 (x, y, 0f);
		// The curve is rotated by loopRotationAngle, and for t ≥ 0 further by loopAfterZeroKoef·t
		// degrees; with -90 and 5, t = 1 gives -95. The result is then offset by
		// moonSceneLoopAnchor.
		float upperLeftLoopkoef = loopRotationAngle;
		if (t >= 0) {
			upperLeftLoopkoef -= loopAfterZeroKoef * t;
		}
		Quaternion rotation = Quaternion.AngleAxis (upperLeftLoopkoef, Vector3.forward);
		position = rotation * position;
		position.z = 0f;
		position += moonSceneLoopAnchor.transform.position;
		return position;
	}

	public void Clean(){
		// FindGameObjectsWithTag returns only active objects, so inactive ones with these tags are
		// left in place.
		GameObject[] powerUps = GameObject.FindGameObjectsWithTag ("PowerUp");
		GameObject[] enemies = GameObject.FindGameObjectsWithTag ("Enemy");
		GameObject[] projectiles = GameObject.FindGameObjectsWithTag ("Projectile");;
		foreach (GameObject powerUp in powerUps) {
			Destroy (powerUp);
		}
		foreach (GameObject enemy in enemies) {
			Destroy (enemy);
		}
		foreach (GameObject projectile in projectiles) {
			Destroy (projectile);
		}
	}

}
