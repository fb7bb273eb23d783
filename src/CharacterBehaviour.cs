/*
 * Drives one runner character as a state machine over PlayerState. The handlers below are named
 * after each state (EnterState, FixedUpdate, OnCollisionEnter2D, ExitState), and assigning
 * currentState is how the code moves between them. FixedUpdate refreshes grounded before calling
 * the base class, so state handlers read this step's value. Input arrives through jump, dash and
 * rightTap. An obstacle hit ends the run: it sets Dead, pushes the body back and calls
 * CharacterHandler.dead.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterBehaviour : StateMachineBehaviourEx {

	public float jumpForce = 7000f;
	public float pushForce = 5000f;
	private float pushForwardAmount = 800f;
	public Transform dashParticle;
	public Transform jumpParticle;
	public float runSpeed = 15f;

	/// <summary>
	/// Sign multiplier, 1 or -1, applied to horizontal forces. Start sets it from the x scale and
	/// flip negates it.
	/// </summary>
	private int facingRight = 1;
	private Transform groundedTransform;
	private float centerOfCameraPX;
	private Animator anim;

	public bool GodMode;

	private bool grounded;
	public Transform groundCheck;
	public float groundRadius = 0.02f;
	public LayerMask whatIsGround;

	public enum PlayerState {
		Loading,
		Idle,
		Running,
		Turning,
		Jumping,
		Dashing,
		Gliding,
		Blocking,
		Stunned,
		TakingDamage,
		Dead
	}
	
	private bool hasDashed = false;
	private bool hasGlided = false;
	private bool hasBlocked = false;
	
	private float health;
	public float maxHealth = 100f;
	
	private Queue<float > lastVelocities;
	private int lastVelocitiesSampleSize = 3;
	private float damageMinimumThreshold = 3f;

	private float jumpingGroundedTimer;
	private bool lastAttackWasJumpAttack;
	private float stunnedTimer;

	private float lastTimePushedBack;

	public bool isNinja;
	public bool isZombie;
	public bool isPanda;

	public int maxJumps = 2;

	private float turnDistance = 15f;


	private int touchingGround = 0;

	private float turningStartingVelocityX;
	private float turningTargetVelocityX;
	private bool turningHasTurnedDirection;

	/// <summary>
	/// Jumps since the last landing. It is reset to 0 on landing, in Running_EnterState and when
	/// leaving Dead.
	/// </summary>
	private int jumpCount;

	private float turningTimeSpent;

	public static int ObstacleLayer;

	public CharacterHandler characterHandler;

	private static int turningState = Animator.StringToHash("Base Layer.Turning");
	private static int takingDamageState = Animator.StringToHash("Base Layer.TakingDamage"); 

	private AudioSource punchSound;
	private AudioSource vomitSound;
	private AudioSource jumpSound;
	private AudioSource doubleJumpSound;

	// Use this for initialization
	void Start () {
		H.print(this, "Start ()");

		ObstacleLayer = LayerMask.NameToLayer("Obstacle");

		groundedTransform = GameObject.Find("GroundCheck").transform;
		anim = GetComponent<Animator>();

			// A negative x scale means the sprite is mirrored, so the character starts facing
			// left.
			if (transform.localScale.x >= 0) {
				facingRight = 1;
			} else {
				facingRight = -1;
			}
		
		health = maxHealth;
		
		lastVelocities = new Queue<float>();
		
		currentState = PlayerState.Idle;

		getSoundReferences();
	}

	void getSoundReferences(){
		AudioSource[] sounds = GetComponents<AudioSource>();
		punchSound = getSourceFromArray(sounds, "punch");
		vomitSound = getSourceFromArray(sounds, "vomit");
		jumpSound = getSourceFromArray(sounds, "jump");
		doubleJumpSound = getSourceFromArray(sounds, "doublejump");
	}

	void playSound(AudioSource asource){
		if (asource != null) {
				asource.Play ();
		}
	}

	/// <summary>
	/// Returns the first source whose clip name equals name, or null when none matches. playSound
	/// ignores null, so a missing clip simply stays silent.
	/// </summary>
	AudioSource getSourceFromArray(AudioSource[] sounds, string name){
		foreach (AudioSource asource in sounds) {
			if (asource.clip.name == name) return asource;		
		}
		return null;
	}
	

	public void switchedToThisCharacter(CharacterBehaviour cbFrom) {
		this.gameObject.rigidbody2D.velocity = cbFrom.gameObject.rigidbody2D.velocity;
		this.gameObject.transform.position = cbFrom.gameObject.transform.position;
	}

	//{Loading
	void Loading_EnterState() {

	}
	
	void Loading_ExitState() {


	}
	//}
	
	//{Idle
	void Idle_EnterState() {
		// Item spawning is off while idle, and Idle_ExitState turns it back on.
		Settings.SPAWN_ITEMS = false;
		grounded = true;
		anim.SetBool(GlobalStates.GroundedString, grounded);
		anim.SetBool(GlobalStates.isRunnningString, false);
		anim.SetBool(GlobalStates.isDashingString, false);
		rigidbody2D.velocity = new Vector2(0,0);
	}

	void Idle_OnCollisionEnter2D(Collision2D collision) {
		if (collidedWithTheObstacle(collision)) {
			handleCollisionWithObstacle(collision);
		}
	}

	void Idle_ExitState() {
		Settings.SPAWN_ITEMS = true;
	}
	//}

	//{Jumping
	void Jumping_EnterState() {
		// With maxJumps at 2, jump() already refuses at jumpCount 2. The count can pass 2 only
		// when Jumping is entered another way, such as rollingLastFrame, or when maxJumps is
		// raised. In that case no force is added and the state returns to Running.
		jumpCount++;
		if (jumpCount > 2) {
			currentState = PlayerState.Running;
			return;
		}

		rigidbody2D.AddForce(new Vector2(0, jumpForce));

		if(jumpCount == 1) {
			anim.SetTrigger(GlobalStates.isJumpingString);
			playSound(jumpSound);
		} else if (jumpCount == 2) {
			anim.SetTrigger(GlobalStates.secondJumpString);
			playSound(doubleJumpSound);
		}
		// Opens a 0.2 s window, so the grounded check, which is still true at take-off, does not
		// end the jump in its first steps.
		resetJumpingCooldown();
	}
	void Jumping_FixedUpdate() {
		jumpingGroundedTimer -= Time.deltaTime;

		anim.SetBool(GlobalStates.GroundedString, grounded);
		anim.SetFloat(GlobalStates.vSpeedString, transform.rigidbody2D.velocity.y);


		// A landing needs both the expired window and a grounded contact. It also clears
		// jumpCount, which allows two new jumps.
		if (jumpingGroundedTimer < 0 && grounded) {
			currentState = PlayerState.Running;
			jumpCount = 0;
		}

		rigidbody2D.velocity = new Vector2(runSpeed, rigidbody2D.velocity.y);
	}

	void Jumping_OnCollisionEnter2D(Collision2D collision) {
		if (collision.collider == null) return;

		if (collidedWithTheObstacle(collision)) {
			handleCollisionWithObstacle(collision);
		}
	}

	void Jumping_ExitState() {
	}
	//}

	//{Running
	void Running_EnterState() {
		jumpCount = 0;
		anim.SetBool(GlobalStates.isRunnningString, true);
		grounded = true;
		anim.SetBool(GlobalStates.GroundedString, true);
		anim.SetFloat(GlobalStates.vSpeedString, 0f);

	}

	void Running_FixedUpdate() {
		rigidbody2D.velocity = new Vector2(runSpeed, rigidbody2D.velocity.y);
	}

	void Running_OnCollisionEnter2D(Collision2D collision) {
		if (collision.collider == null) return;

		if (collidedWithTheObstacle(collision)) {
			handleCollisionWithObstacle(collision);
		}
	}

	void Running_ExitState() {
		anim.SetBool(GlobalStates.isRunnningString, false);
	}
	//}

	//{Dashing
	void Dashing_EnterState() {
		// In the air the attack is a jump attack. On the ground, Random.Range(1, 3) yields 1 or 2
		// with equal odds, choosing the vomit dash or the punch along with its sound.
		if (!grounded) {
			anim.SetTrigger(GlobalStates.isJumpAttackString);
			lastAttackWasJumpAttack = true;
		} else {
			if (Random.Range (1, 3) == 1) {
				playSound (vomitSound);
				anim.SetTrigger (GlobalStates.isDashingString);
				lastAttackWasJumpAttack = false;
			} else {
				playSound(punchSound);
				anim.SetTrigger (GlobalStates.isAttack2String);
				lastAttackWasJumpAttack = false;
			}

		}


	}

	/// <summary>
	/// An airborne attack dives at -30 vertical speed. Once grounded, a jump attack ends in
	/// Running, while a ground attack stays in Dashing and only holds runSpeed.
	/// </summary>
	void Dashing_FixedUpdate() {
		if (!grounded) {
			rigidbody2D.velocity = new Vector2(runSpeed, -30f);
		} else {
			if (lastAttackWasJumpAttack) {
				rigidbody2D.velocity = new Vector2(runSpeed, rigidbody2D.velocity.y);
				currentState = PlayerState.Running;
			} else {
			rigidbody2D.velocity = new Vector2(runSpeed, rigidbody2D.velocity.y);
			}
		}
	}

	void Dashing_OnCollisionEnter2D(Collision2D collision) {
		if (collidedWithTheObstacle(collision)) {
			handleCollisionWithObstacle(collision);
		}
	}

	void Dashing_ExitState() {

	}
	//}

	//{Dead
	void Dead_EnterState() {
		H.print(this, "Dead_EnterState()");
		anim.SetTrigger("isDead");
	}
	
	void Dead_ExitState() {
		H.print(this, "Dead_ExitState()");
		anim.SetTrigger("isAlive");
		jumpCount = 0;
	}
	
	//}

	public void rightTap () {
		if (isNinja) jump();
	}

	void clickToRight () {
		if (isNinja) jump ();
	}
	
	
	/// <summary>
	/// Enters Jumping only when the character is alive and jumpCount is below maxJumps. The enter
	/// handler applies the force.
	/// </summary>
	public void jump() {
		if (currentState.Equals(PlayerState.Dead)) return;
		if (jumpCount >= maxJumps) return;

		currentState = PlayerState.Jumping;
	}
	
	/// <summary>
	/// Ignored when dead or already dashing, so repeated taps during a dash change nothing.
	/// </summary>
	public void dash() {
		if (currentState.Equals(PlayerState.Dead)) return;
		if (currentState.Equals(PlayerState.Dashing)) return;

		currentState = PlayerState.Dashing;
	}

	public void turningLastFrame () {
		currentState = PlayerState.Running;
	}


	/// <summary>
	/// In GodMode a pooled obstacle is despawned and the character survives. Otherwise an enemy,
	/// recognised by its name prefix, kills only while it is not itself dead, and any other
	/// obstacle kills at once. Dead is set before pushBackwards runs, so its Blocking and Gliding
	/// check sees Dead.
	/// </summary>
	void handleCollisionWithObstacle(Collision2D collision) {
		if (GodMode) {
			if(SmartPool.GetPoolByItem(collision.gameObject)) SmartPool.Despawn(collision.gameObject);
			return;
		}
		
		if (currentState.Equals(PlayerState.Dead)) {
			return;
		}
		
		if (collision.gameObject.name.StartsWith(GlobalStates.EnemyString)) {
			EnemyBehaviour enemyBehaviour = collision.gameObject.GetComponent<EnemyBehaviour>();
			// if enemy was just killed, u cant die
			if (!enemyBehaviour.isDead) {
				enemyBehaviour.killedPlayer();
				currentState = PlayerState.Dead;
				pushBackwards ();
				characterHandler.dead();
			
			}
		
		} else {
			//Normal obstacle
			currentState = PlayerState.Dead;
			pushBackwards ();
			characterHandler.dead();
		}

	}

	void FixedUpdate() {

		// Casts a line from the body to groundCheck against the Ground layer only; 1 << layer
		// turns the layer index into a mask bit. This runs before base.FixedUpdate so state
		// handlers see this step's result.
		grounded = Physics2D.Linecast(transform.position, groundCheck.position, 1 << LayerMask.NameToLayer(GlobalStates.GroundString));
		anim.SetBool(GlobalStates.GroundedString, grounded);

		base.FixedUpdate();
	}

	// Update is called once per frame
	void Update () {
		base.Update();
	}
	

	
	public void resetChar() {
		stunnedTimer = 0;
	}
	

	
	public void dashTimeout() {
		hasDashed = false;
	}
	
	public void glideTimeout() {
		hasGlided = false;
	}
	
	public void blockTimeout() {
		hasBlocked = false;
	}
	
	/// <summary>
	/// Does nothing when dead or when horizontal speed exceeds 10. In the air the push is a tenth
	/// of the ground push, e.g. 800 on the ground and 80 airborne, signed by facingRight.
	/// </summary>
	public void addForceForward() {
		if (currentState.Equals(PlayerState.Dead)) return;
		
		if (Mathf.Abs(rigidbody2D.velocity.x) > 10f) return;
		
		if (grounded) {
			rigidbody2D.AddForce(new Vector2(pushForwardAmount * facingRight, 0));
		} else {
			rigidbody2D.AddForce(new Vector2(pushForwardAmount * 0.1f * facingRight, 0));
		}
	}
	
	private void flip() {
		facingRight *= -1;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}
	
	void resetJumpingCooldown() {
		jumpingGroundedTimer = 0.2f;
	}
	

	public void printStateInfo() {
	}


	private bool collidedWithTheObstacle(Collision2D collision) {
		return collision.collider.gameObject.layer == ObstacleLayer;
	}


	public void rollingLastFrame () {
		
		if (currentState.Equals(PlayerState.Dead)) return;
		

		if (grounded) {
			currentState = PlayerState.Running;
		} else {
			currentState = PlayerState.Jumping;
		}
		
	}
	
	public void glidingLastFrame () {
		currentState = PlayerState.Running;
	
	}
	
	public void blockingLastFrame () {
		
		currentState = PlayerState.Running;
		
	}
			

	/// <summary>
	/// Skips a push within 1 s of the last one; e.g. a push at 5.2 s and a hit at 5.9 s gives a gap
	/// of 0.7, so no push happens. Blocking and Gliding also skip it. The force is pushForce,
	/// directed against facingRight.
	/// </summary>
	void pushBackwards() {
		if (Mathf.Abs(this.lastTimePushedBack - Time.timeSinceLevelLoad) < 1f) return;
		
		if (currentState.Equals(PlayerState.Blocking) || currentState.Equals(PlayerState.Gliding))
			return;
		
		lastTimePushedBack = Time.timeSinceLevelLoad;
		
		rigidbody2D.AddForce(new Vector2(pushForce * -1f * facingRight, 0));
	
	
	}
	
	public void setGrounded(bool setGrounded) {
		grounded = setGrounded;
	}

	/// <summary>
	/// Only a dashing character kills. Blood is spawned at the enemy, died() is called on the
	/// component chosen by name prefix, and the object is despawned if it belongs to a pool.
	/// </summary>
	public void detectedEnemy(GameObject enemy) {

		if (currentState.Equals(PlayerState.Dashing)) {

			characterHandler.killedEnemy(enemy.transform.position);			
			
			if (enemy.name.StartsWith(GlobalStates.EnemyString)) {
				EnemyBehaviour eb = enemy.GetComponent<EnemyBehaviour>();
				eb.died();
				
			} else if (enemy.name.StartsWith(GlobalStates.CrazyMonsterString)) {
				CrazyMonsterBehaviour cmb = enemy.GetComponent<CrazyMonsterBehaviour>();
				cmb.died();
			}
			if(SmartPool.GetPoolByItem(enemy)) SmartPool.Despawn(enemy);
		}
	}
}
