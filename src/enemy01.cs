/*
 * Runs one enemy as a state machine over STATE, where each change goes through ChangeState and
 * each frame Update moves it on according to the behaviour type of its EnemyBehaviour. Init must
 * run before the enemy acts: it reads EnemyConfig, sets up animation clips, life and armor, and
 * ends in SPAWN2, and Update calls Init itself while behaviour is null. Walk steers toward the
 * player or queued waypoints and enters ATTACK when close and facing the target. The Attack
 * coroutine swings and hands over to ATTACK_IDLE. Hit lowers life and leads to HIT, WALK or DYING,
 * and Die reports the kill, drops chests, then sinks the body before DEAD deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemy01 : MonoBehaviour {
	public Component[] weapons;
	public GameObject[] heads;
	public Material[] skeletonMaterials;
	public GameObject body;
	public GameObject bowStringEnd;
	public int lastHead;
	public int lastWeapon;
	private GameObject thePlayer;
	public EnemyBehaviour behaviour;
	public ENEMY_ATTACK_TYPE attackType;
	public ENEMY_TYPE enemyType;
	public GameObject mapIndicator;
	public AudioClip audioWeapon;
	public AudioClip audioWeaponHit;
	public AudioClip audioDeath;
	public AudioClip audioTaunt;
	public AudioSource audioSource;
	/// <summary>
	/// Read by Attack with the chosen animation index (0 to 2), and by AttackSound with its 1-based
	/// attackType minus one.
	/// </summary>
	public float[] attacksSoundDelay;
	public Renderer mainRenderer;
	public Material mainMat;
	public Material mainHitMat;
	public Renderer[] extraRenderers;
	public Material[] extraMats;
	public Material[] extraHitMats;

	public EnemySpawnPoint enemySpawnPoint;
	public LaunchPoint launchPoint;
	public Transform projectileLaunchPoint;

	public float maxLife = 40f;
	public float life;

	/// <summary>
	/// previousState keeps the value this had before the latest accepted ChangeState; the OFENSIVE
	/// idle logic reads it.
	/// </summary>
	public STATE state = STATE.IDLE;
	public STATE previousState = STATE.IDLE;

	//BEHAVIOUR
	//if player is closer to distance
	public float visionRadius = 5f;

	public float rotateSpeed = 120f;
	public float extraRunTime = 2f;

	public float damage = 1f;

	public float armor;

	//2. Melee
	public int attackTargetAngleMin = 177;
	/// <summary>
	/// With attackTargetAngleMin, bounds the integer absolute angle at which RotateTowardsPosition
	/// returns 0 without turning; the defaults cover a target almost straight behind.
	/// </summary>
	public int attackTargetAngleMax = 178;

	/// <summary>
	/// Time.time at which the latest swing began; ATTACK_IDLE lasts until attackStart + attackTime.
	/// </summary>
	public float attackStart;
	//5.0 mas o menos distancia
	public float attackDistanceGap = 5f;
	/// <summary>
	/// Walk attacks inside this radius, a waypoint counts as reached inside half of it, and ATTACK
	/// is left beyond attackDistance + attackDistanceGap (7 with the defaults).
	/// </summary>
	public float attackDistance = 2f;
	public float attackTurnTime = 0.7f;
	public int attackAngleMax = 40;
	public float attackSpeed = 1.5f;
	public float attackRotateSpeed = 20f;
	public float attackHitTime = 2f;
	/// <summary>
	/// Replaced in Init by the ATTACK1 clip duration plus conf.attackDelay.
	/// </summary>
	public float attackTime = 1f;
	/// <summary>
	/// Only filled in by Init while it is zero or negative, so a value set beforehand is kept.
	/// </summary>
	public float halfAttackTime;
	public float preAttackTime = 0.4f;
	/// <summary>
	/// Set on entering ATTACK_IDLE and cleared by Update once attackTime has passed; while it is
	/// set, ChangeState refuses every state except HIT, DYING and DEAD.
	/// </summary>
	private bool afterAttackDelayed;

	private CharacterController characterController;

	private Transform target;

	public int attackcount;
	public Transform myTransform;
	public Animation myAnimation;

	private GameObject enemyLifeBar;

	public float playerDistance;

	/// <summary>
	/// Queue of Transforms added by PlayerWayPoint while a waypoint is already being followed; Walk
	/// takes them from the front.
	/// </summary>
	private ArrayList wayPoints = new ArrayList(10);

	//walk
	public float angleWalk;
	//running and walking time and wait time
	public float time;

	//running
	public Vector3 direction;

	//idle
	public float timer;

	public bool lostSight;

	public int walkCount;
	public int angleAbs;
	public float angle;
	public float maxRotation;
	public float clampedAngle;
	public bool goingToWayPoint;
	public int i;
	public int iMaterial;
	public bool isBoss;
	public EnemyConfig conf;
	public Globals globals;
	public GameObject survival;
	public GameObject tutorial;
	public bool useRag = false;
	public bool debugDistance;

	/// <summary>
	/// Shared by the OFENSIVE post-attack wait and by Flee, and each resets it to 0 when its wait
	/// ends.
	/// </summary>
	float stateTimer;
	float tauntTimer;

	/// <summary>
	/// Starts at 0, so the first Taunt call plays the clip at once.
	/// </summary>
	float nextTaunt;

	public bool isAttacking;
	public DamageInfo.ATTACK_TYPE damInfoAttackType = DamageInfo.ATTACK_TYPE.GENERAL;

	/// <summary>
	/// True from choosing an attack animation until its sound step is done; during that time
	/// ChangeState ignores moves out of ATTACK except to HIT, DYING or DEAD.
	/// </summary>
	public bool attackStarted;

	/// <summary>
	/// Set at the start of each Hit. A second hit during the hit animation sets it again, so the
	/// first Hit coroutine does not send the enemy back to WALK.
	/// </summary>
	public bool wasHit = false;

	public bool allowPushBack = false;

	/// <summary>
	/// The killing blow, kept for Die to aim the ragdoll push.
	/// </summary>
	public DamageInfo lastHitInfo;

	/// <summary>
	/// Caches the player, controller, the Globals component on "_Main Camera" and the Survival
	/// object. weapons becomes every EnemyWeaponCollision in the children.
	/// </summary>
	public virtual void Start () {
		thePlayer = GameObject.FindWithTag("Player");
		target = GameObject.FindWithTag("Player").transform;
		characterController = GetComponent(typeof(CharacterController)) as CharacterController;
		globals = GameObject.Find("_Main Camera").GetComponent(typeof(Globals)) as Globals;
		survival = GameObject.Find("Survival");

		weapons = GetComponentsInChildren(typeof(EnemyWeaponCollision));

		myTransform = transform;
		
		// In survival and tournament modes the enemy notices the player from 40 units.
		if(Globals.gameMode == GAME_MODE.SURVIVAL || Globals.gameMode == GAME_MODE.TOURNAMENT ||Globals.gameMode == GAME_MODE.CASH_TOURNAMENT)
			visionRadius = 40;
	}

	public virtual void SetSpawnPoint (EnemySpawnPoint spawnPoint)
	{
		enemySpawnPoint = spawnPoint;
	}

	/// <summary>
	/// Only a request from a different spawn point, while the renderer is seen by no camera,
	/// removes this enemy: it goes straight to DEAD and its current spawn point is told.
	/// </summary>
	public virtual void EnemyReuse (EnemySpawnPoint spawnPoint)
	{
		if(enemySpawnPoint != spawnPoint && !mainRenderer.isVisible)
		{
			ChangeState(STATE.DEAD);
			enemySpawnPoint.EnemyReused();
		}
	}

	public virtual void Init ()
	{
		if(tutorial == null)
			tutorial = GameObject.Find("Tutorial");

		conf = gameObject.GetComponent(typeof(EnemyConfig)) as EnemyConfig;
		thePlayer = GameObject.FindWithTag("Player");
		audioSource = GetComponent(typeof(AudioSource)) as AudioSource;

		attackSpeed = conf.attackSpeed;

		attackType = conf.attackType;

		myTransform = transform;
		characterController = GetComponent(typeof(CharacterController)) as CharacterController;
		target = GameObject.FindWithTag("Player").transform;

		// Each call instantiates a new life bar; the DEAD state destroys it.
		enemyLifeBar = Instantiate(Resources.Load("Prefabs/EnemyLifeBar", typeof(GameObject)) as GameObject, transform.position, transform.rotation);

		myAnimation [Globals.ANIM_WALK].wrapMode = WrapMode.Loop;

		// Clips that share layer 1 fade each other out when one of them is cross-faded.
		myAnimation[Globals.ANIM_RUN].layer = 1;
		myAnimation[Globals.ANIM_WALK].layer = 1;
		myAnimation[Globals.ANIM_IDLE1].layer = 1;

		myAnimation[Globals.ANIM_IDLE1].wrapMode = WrapMode.Loop;


		myAnimation [Globals.ANIM_ATTACK1].layer = 1;
		myAnimation [Globals.ANIM_ATTACK1].wrapMode = WrapMode.Once;
		myAnimation [Globals.ANIM_ATTACK1].speed = attackSpeed;

		myAnimation [Globals.ANIM_ATTACK2].layer = 1;
		myAnimation [Globals.ANIM_ATTACK2].wrapMode = WrapMode.Once;
		myAnimation [Globals.ANIM_ATTACK2].speed = attackSpeed;

		// Dragons have no third attack clip set up here, and Attack always picks ATTACK1 for them.
		if (enemyType != ENEMY_TYPE.DRAGON)
		{
			myAnimation [Globals.ANIM_ATTACK3].layer = 1;
			myAnimation [Globals.ANIM_ATTACK3].wrapMode = WrapMode.Once;
			myAnimation [Globals.ANIM_ATTACK3].speed = attackSpeed;
		}

		myAnimation[Globals.ANIM_HIT1].layer = 1;
		// ClampForever holds the last frame until another clip takes over; the HIT state queues
		// idle behind it.
		myAnimation[Globals.ANIM_HIT1].wrapMode = WrapMode.ClampForever;
		myAnimation[Globals.ANIM_HIT1].speed = conf.hitAnimationSpeed;

		myAnimation [Globals.ANIM_DEATH1].layer = 1;
		myAnimation [Globals.ANIM_DEATH1].wrapMode = WrapMode.ClampForever;

		gameObject.SetActive (true);

		// Time for one full swing plus the configured pause. For example, a 1.2 s clip at speed
		// 1.5 gives 0.8 s, and a 0.5 s delay makes attackTime 1.3 s.
		attackTime = myAnimation [Globals.ANIM_ATTACK1].length / myAnimation [Globals.ANIM_ATTACK1].speed + conf.attackDelay ;
		if (halfAttackTime <= 0)
			halfAttackTime = attackTime / 2f; 

		if (mainRenderer == null)
			mainRenderer = gameObject.GetComponentInChildren(typeof(MeshRenderer)) as Renderer;

		behaviour = GetComponent(typeof(EnemyBehaviour)) as EnemyBehaviour;

		maxLife = conf.health;

		// Child components get the configured damage and a reference to this enemy, and children
		// without receivers are skipped.
		gameObject.BroadcastMessage("SetHit", conf.damage, SendMessageOptions.DontRequireReceiver);
		gameObject.BroadcastMessage("SetParent", this,SendMessageOptions.DontRequireReceiver);

		useRag = Constants.useRag;
		// RequireReceiver makes Unity log an error if no child handles ResetRoot.
		if(useRag)
			gameObject.BroadcastMessage("ResetRoot", null, SendMessageOptions.RequireReceiver);

		myAnimation.enabled = true;

		float tutorialMultiplier = (!Constants.tutorialItemEquiped ? 1f : 2.5f);

		// For example, health 100 gives 63 for a normal enemy without the tutorial item, and 312.5
		// for a boss with it (100 × 1.25 × 2.5).
		float lifeMultiplier = (isBoss ? 1.25f : 0.63f) * tutorialMultiplier;

		maxLife = conf.health;
		maxLife *= lifeMultiplier;

		life = maxLife;

		goingToWayPoint = false;

		// Hit subtracts this from each hit, so config armor 1 turns a 5-damage hit into 3.
		armor =  conf.armor + 1;
		if (mapIndicator != null)
			mapIndicator.SetActive(true);

		characterController.detectCollisions = true;

		// SPAWN2 idles and, after one second, WaitSpawnTime switches to IDLE.
		ChangeState(STATE.SPAWN2);
	}

	/// <summary>
	/// Gates every state change, records previousState, and starts the animation or coroutine of
	/// the new state.
	/// </summary>
	public virtual void ChangeState (STATE newState)
	{
		// Once dying, only DEAD is accepted.
		if(state == STATE.DYING && newState != STATE.DEAD)
			return;

		// While a swing is under way or the after-attack pause is running, only HIT, DYING and
		// DEAD pass. Callers such as Update simply retry on later frames.
		if(newState != STATE.DYING && newState != STATE.DEAD && newState != STATE.HIT)
			if(state == STATE.ATTACK_IDLE && afterAttackDelayed ||
			   state == STATE.ATTACK && attackStarted)
				return;


		previousState = state;
		state = newState;

		switch (newState)
		{
		// Records IDLE directly without the idle animation; WaitSpawnTime later calls
		// ChangeState(IDLE), which plays it.
		case STATE.SPAWN:
			gameObject.SetActive(true);
			characterController.detectCollisions = true;

			state = STATE.IDLE;

			StartCoroutine(WaitSpawnTime());
			break;

		case STATE.IDLE:
			myAnimation.CrossFade(Globals.ANIM_IDLE1);
			characterController.Move(Vector3.zero);
			goingToWayPoint = false;

			target = thePlayer.transform;
			break;

		case STATE.SPAWN2:
			myAnimation.CrossFade(Globals.ANIM_IDLE1);
			characterController.Move(Vector3.zero);
			goingToWayPoint = false;

			target = thePlayer.transform;
			StartCoroutine(WaitSpawnTime());
			break;

		case STATE.WALK:
			CrossFadeAnimation(Globals.ANIM_WALK);
			break;
			
		case STATE.ATTACK:
			if(tutorial != null)
				tutorial.SendMessage("ShowTutorial", 3);

			// Attack returns at once if a loop is already running, so entering ATTACK again does
			// not start a second one.
			StartCoroutine(Attack());
			break;

		case STATE.HIT:
			CrossFadeAnimation(Globals.ANIM_HIT1, Globals.ANIM_IDLE1);
			break;

		case STATE.DYING:
			characterController.detectCollisions = false;

			CrossFadeAnimation(Globals.ANIM_DEATH1);

			StartCoroutine(Die());


			if(isBoss && Globals.gameMode == GAME_MODE.DUNGEON)
				GameObject.Find("Dungeon").SendMessage("UnlockPortalExitRoom", SendMessageOptions.DontRequireReceiver);

			break;
			
		case STATE.DEAD:
			if(isBoss)
				thePlayer.SendMessage("BossRemover");

			   
			if(enemyLifeBar != null)
				Destroy(enemyLifeBar);

			// Deactivating the object also stops its running coroutines before
			// Globals.DeactivateEnemy takes it back.
			gameObject.SetActive(false);

			Globals.DeactivateEnemy(gameObject);

			break;

		case STATE.ATTACK_DEFENDED:
			myAnimation[Globals.ANIM_ATTACK1].wrapMode = WrapMode.Once;
			// A negative speed plays the attack clip backward, as a recoil; WaitAttackDefended
			// restores the speed after one second and attacks again.
			myAnimation[Globals.ANIM_ATTACK1].speed = -myAnimation[Globals.ANIM_ATTACK1].speed;

			StartCoroutine (WaitAttackDefended());

			break;

		case STATE.FLEE:
			CrossFadeAnimation(Globals.ANIM_WALK);
			break;
			
		case STATE.ATTACK_IDLE:
			// Only sets the lock; the idle clip queued by Attack keeps playing.
			afterAttackDelayed = true;
			break;
		}
	}

	
	/// <summary>
	/// After the per-attack delay, plays the weapon sound once per clip duration for as long as the
	/// state stays ATTACK.
	/// </summary>
	public virtual IEnumerator AttackSound (string attackAnim, int attackType)
	{
		if (attacksSoundDelay.Length >= attackType && attacksSoundDelay[attackType - 1] > 0)
			yield return new WaitForSeconds(attacksSoundDelay[attackType - 1]);
			
		while (state == STATE.ATTACK)
		{
			if (audioWeapon != null)
				audioSource.PlayOneShot(audioWeapon);
			
			yield return new WaitForSeconds(myAnimation[attackAnim].length / myAnimation[attackAnim].speed);
		}
	}

	public virtual void CrossFadeAnimation(string anim) 
	{
		// Rewinding first makes the clip restart from its first frame even if it is already
		// playing.
		myAnimation.Rewind(anim);
		myAnimation.CrossFade(anim);
	}

	public virtual void CrossFadeAnimation(string anim, string animQ) 
	{
		CrossFadeAnimation(anim);
		// The queued clip starts with a 0.1 s fade once all other clips have finished.
		myAnimation.CrossFadeQueued(animQ, 0.1f, QueueMode.CompleteOthers);
	}

	public virtual IEnumerator WaitSpawnTime()
	{
		yield return new WaitForSeconds (1f);
		ChangeState(STATE.IDLE);
	}

	public virtual IEnumerator WaitAttackDefended()
	{
		yield return new WaitForSeconds(1f);
		
		myAnimation[Globals.ANIM_ATTACK1].speed = attackSpeed;
		myAnimation[Globals.ANIM_ATTACK1].wrapMode = WrapMode.Once;

		ChangeState(STATE.ATTACK);
	}

	public virtual void AttackDefended ()
	{
		// Ignoring repeats keeps the clip speed from being negated a second time, which would turn
		// it forward again.
		if(state == STATE.ATTACK_DEFENDED)
			return;

		ChangeState(STATE.ATTACK_DEFENDED);
	}

	/// <summary>
	/// OFENSIVE enemies go to IDLE, where Update waits idleTime before attacking again. DEFENSIVE
	/// enemies flee, and NORMAL enemies are left as they are.
	/// </summary>
	public virtual void FinishedAttack ()
	{
		if(behaviour.behaviourType == ENEMY_BEHAVIOUR_TYPE.OFENSIVE)
			ChangeState(STATE.IDLE);
		else if(behaviour.behaviourType == ENEMY_BEHAVIOUR_TYPE.DEFENSIVE)
			ChangeState(STATE.FLEE);
	}

	public virtual void Update ()
	{
		// Computed before the null check, so it is current even on frames that only run Init.
		playerDistance = (myTransform.position - thePlayer.transform.position).magnitude;

		if(behaviour == null)
		{
			Debug.LogWarning("behaviour is null on Game Object:" + gameObject.name, gameObject);
			Init();
			return;
		}

		if(audioTaunt != null)
			tauntTimer += Time.deltaTime;

		// The three behaviour types handle states the same way, except for the OFENSIVE idle after
		// an attack and the DEFENSIVE FLEE state.
		switch (behaviour.behaviourType)
		{
		case ENEMY_BEHAVIOUR_TYPE.NORMAL:
			switch (state)
			{
			case STATE.IDLE:
				if (playerDistance < visionRadius)
				{
					ChangeState(STATE.WALK);
				}
				else
				if (target != thePlayer.transform)
					ChangeState(STATE.IDLE);

				Taunt();

				break;
			
			case STATE.WALK:

				Walk();
				Taunt();

				break;
			
			case STATE.ATTACK:
				// With the defaults the enemy chases again once the player is more than 7 units
				// away, and the Attack loop ends when the state is no longer ATTACK.
				if (playerDistance > attackDistance + attackDistanceGap)
				{
					ChangeState(STATE.WALK);
				}

				
				break;

			case STATE.ATTACK_IDLE:
				if (Time.time > attackStart + attackTime)
				{
					// The lock must be cleared first, or ChangeState would refuse the move to
					// WALK.
					afterAttackDelayed = false;
					ChangeState(STATE.WALK);
				}
				
				break;
			
			case STATE.HIT:
				if (allowPushBack)
					characterController.SimpleMove(thePlayer.transform.TransformDirection(Vector3.forward) * conf.pushBackForce);
				break;
			
			case STATE.DYING:
				break;
			
			case STATE.DEAD:
				break;
			}
			break;

		case ENEMY_BEHAVIOUR_TYPE.OFENSIVE:
			switch (state)
			{
			case STATE.IDLE:
				// Right after an attack, waits behaviour.idleTime in place and then attacks again
				// without checking distance.
				if(previousState == STATE.ATTACK)
				{
					stateTimer += Time.deltaTime;
					
					if(stateTimer >= behaviour.idleTime)
					{
						stateTimer = 0;
						
						ChangeState(STATE.ATTACK);
					}
					
					
				}else
				if (playerDistance < visionRadius)
				{
					ChangeState(STATE.WALK);
				}else
				if (target != thePlayer.transform)
					ChangeState(STATE.IDLE);

				Taunt();
				
				break;
			
			case STATE.WALK:
				
				Walk();
				Taunt();
				
				break;
			
			case STATE.ATTACK:
				if (playerDistance > attackDistance + attackDistanceGap)
				{
					ChangeState(STATE.WALK);
				}
				
				
				break;

			case STATE.ATTACK_IDLE:
				if (Time.time > attackStart + attackTime)
				{
					afterAttackDelayed = false;
					ChangeState(STATE.WALK);
				}
				
				break;
			
			case STATE.HIT:
				if (allowPushBack)
					characterController.SimpleMove(thePlayer.transform.TransformDirection(Vector3.forward) * conf.pushBackForce);
				break;
			
			case STATE.DYING:
				break;
			
			case STATE.DEAD:
				break;
			}
			break;
			
		case ENEMY_BEHAVIOUR_TYPE.DEFENSIVE:
			switch (state)
			{
			case STATE.IDLE:
				if (playerDistance < visionRadius)
				{
					ChangeState(STATE.WALK);
				}
				else
				if (target != thePlayer.transform)
					ChangeState(STATE.IDLE);

				Taunt();

				break;
			
			case STATE.WALK:

				Walk();
				Taunt();

				break;
			
			case STATE.ATTACK:
				if (playerDistance > attackDistance + attackDistanceGap)
				{
					ChangeState(STATE.WALK);
				}
				
				
				break;

			case STATE.ATTACK_IDLE:
				if (Time.time > attackStart + attackTime)
				{
					afterAttackDelayed = false;
					ChangeState(STATE.WALK);
				}
				
				break;
			
			case STATE.HIT:
				if (allowPushBack)
					characterController.SimpleMove(thePlayer.transform.TransformDirection(Vector3.forward) * conf.pushBackForce);
				break;
			
			case STATE.DYING:
				break;
			
			case STATE.DEAD:
				break;
			
			case STATE.FLEE:
				Flee();
				break;
			}
			break;


		}
	}

	/// <summary>
	/// Each pass through the loop starts one swing when the pause has elapsed, waits out the
	/// projectile or sound timing, then leaves for ATTACK_IDLE, which ends the loop.
	/// </summary>
	public virtual IEnumerator Attack()
	{
		if(isAttacking)
			yield break;

		isAttacking = true;

		// Starting at attackTime makes the first frame's addition exceed it, so the first swing
		// starts at once.
		float lastAttack = attackTime;

		while(state == STATE.ATTACK)
		{
			lastAttack += Time.deltaTime;

			if(lastAttack > attackTime)
			{
				attackStart = Time.time;
				attackStarted = true;

				string attackAnim = null;
				// Integer range 0 to 13 divided by 5 gives 0 for 0 to 4, 1 for 5 to 9 and 2 for 10
				// to 13, so ATTACK3 is picked 4 times in 14.
				int randAnim = (Random.Range(0,14) / 5);

				if(randAnim == 0 || enemyType == ENEMY_TYPE.DRAGON)
					attackAnim = Globals.ANIM_ATTACK1;
				else if(randAnim == 1)
					attackAnim = Globals.ANIM_ATTACK2;
				else
					attackAnim = Globals.ANIM_ATTACK3;

				CrossFadeAnimation(attackAnim);
				myAnimation.CrossFadeQueued(Globals.ANIM_IDLE1);

				// Each weapon may deal damage for one clip duration.
				for(int iWeapon = 0; iWeapon < weapons.Length; iWeapon++)
				{
					((EnemyWeaponCollision)weapons[iWeapon].GetComponent(typeof(EnemyWeaponCollision))).AllowWeaponHit(myAnimation[attackAnim].length / myAnimation[attackAnim].speed);
				}

				lastAttack = 0;

				// Archers and dragons release their projectile halfway through the clip, from the
				// current pose of projectileLaunchPoint.
				if (enemyType == ENEMY_TYPE.GOBLIN_ARCHER || enemyType == ENEMY_TYPE.DRAGON)
				{
					yield return new WaitForSeconds(myAnimation[attackAnim].length / myAnimation[attackAnim].speed / 2f);
					launchPoint.pos = projectileLaunchPoint.position;
					launchPoint.rot = projectileLaunchPoint.rotation;

					Globals.ActivateArrow(launchPoint, characterController, new DamageInfo(conf.damage, damInfoAttackType, Vector2.zero), audioWeaponHit);
				}else
				if (attacksSoundDelay.Length > randAnim && attacksSoundDelay[randAnim] > 0)
					yield return new WaitForSeconds(attacksSoundDelay[randAnim]);
				
				// The state may have changed during the wait, and then the swing sound is skipped.
				if (audioWeapon != null && state == STATE.ATTACK)
					audioSource.PlayOneShot(audioWeapon);

				attackStarted = false;
				
				// A hit during the swing leaves the state to Hit instead of starting the pause.
				if(!wasHit)
					if(state != STATE.HIT)
						ChangeState(STATE.ATTACK_IDLE);

			}
			
			yield return null;
		}

		isAttacking = false;
	}


	/// <summary>
	/// Reports the kill to the spawn point in dungeons, or to the Survival object otherwise, then
	/// plays out the death before DEAD.
	/// </summary>
	public virtual IEnumerator Die ()
	{
		if (Globals.gameMode == GAME_MODE.DUNGEON)
			enemySpawnPoint.EnemyKilled();
		else
			survival.SendMessage("EnemyKilled", isBoss);
		
		Physics.IgnoreCollision(GetComponent<Collider>(), thePlayer.GetComponent<Collider>());
		
		if (audioDeath != null)
			audioSource.PlayOneShot(audioDeath);
		
		if(isBoss && Globals.gameMode == GAME_MODE.DUNGEON)
		{
			Globals.ShowOverlayText(Localization.Get("STR_BOSS_ROOM_END"));
		}

		if(Globals.gameMode == GAME_MODE.DUNGEON)
		{
			DropChest(Globals.GetChest(isBoss), isBoss);

			// Random.Range on integers excludes the maximum, so a boss adds 5 to 9 extra chests.
			if(isBoss)
				StartCoroutine(BossGoldDropBonus(Random.Range(5,10)));
		}
		
		enemyLifeBar.SetActive(false);

		if(useRag)
		{
			// The animation is turned off and a frame passes before the ragdoll is enabled, and
			// another before it is pushed.
			myAnimation.enabled = false;

			yield return new WaitForEndOfFrame();
			gameObject.BroadcastMessage("EnableRagdoll");
			yield return new WaitForEndOfFrame();
			
			// Horizontal direction away from the hit point, or the player's facing when no force
			// point was given. The force is x along it plus y upward.
			Vector3 dir = (lastHitInfo.forcePoint == Vector3.zero ? thePlayer.transform.forward : (transform.position - lastHitInfo.forcePoint).normalized);
			dir.y = 0;
			Vector3 force = dir * lastHitInfo.ragdollOnKillForce.x + transform.up * lastHitInfo.ragdollOnKillForce.y ;
			
			gameObject.BroadcastMessage("PushRagdoll", force);
			
			yield return new WaitForSeconds(2.5f);

			gameObject.BroadcastMessage("DisableRagdoll");

		}else
		{
			yield return new WaitForSeconds(myAnimation[Globals.ANIM_DEATH1].length);
	
		}
		

		//sink
		float time = 0;
		// Sinks for 0.75 s, moving only after the first 0.15 s, at 1.25 units per second, about
		// 0.75 units in all.
		while (time < 0.75f)
		{
			if (time > 0.15f)
				myTransform.Translate(-Vector3.up * Time.deltaTime * 1.25f);
				
			yield return null;
			
			time += Time.deltaTime;
		}

		if(useRag)
		{
			yield return new WaitForEndOfFrame();
			gameObject.BroadcastMessage("ResetRoot");
		}


		gameObject.BroadcastMessage("Disable", null, SendMessageOptions.DontRequireReceiver);

		ChangeState(STATE.DEAD);
	}

	/// <summary>
	/// Places a pooled chest 2 units above the enemy and throws it out in a random direction. The
	/// boss argument picks the drop amount, while the isBoss field picks the throw strength.
	/// </summary>
	public virtual void DropChest (GameObject targetChest, bool boss)
	{
		if (targetChest != null)
		{
			targetChest.GetComponent<Rigidbody>().velocity = Vector3.zero;
			Vector3 pos = transform.position;
			pos.y += 2;
			
			targetChest.transform.position = pos;
			targetChest.SetActive(true);
			targetChest.GetComponent<Rigidbody>().detectCollisions = true;

			((Pickup)targetChest.GetComponent(typeof(Pickup))).Init(!boss ? conf.dropAmount : conf.dropAmountBoss);

			// Integer division gives a whole-degree heading from 0 to 359.
			int ang = Random.Range(0,3600)/10;
			
			Vector3 dir = new Vector3(Mathf.Sin(ang * Mathf.Deg2Rad), 0, Mathf.Cos(ang * Mathf.Deg2Rad));
			
			// Upward impulse 5.25, plus a horizontal one between 3 and 5.25, or between 8.4 and
			// 12.6 for a boss.
			targetChest.GetComponent<Rigidbody>().AddForce(Vector3.up * 175 * 0.03f + 
			                                               dir * Random.Range((!isBoss? 100 : 280) * 0.03f, (!isBoss? 175 : 420) * 0.03f), ForceMode.Impulse);

		}
	}

	/// <summary>
	/// After 0.42 s, drops one small chest every 0.21 s, times times.
	/// </summary>
	public virtual IEnumerator BossGoldDropBonus(int times) 
	{
		int iteration = 0;

		yield return new WaitForSeconds(14f*0.03f);
		while (iteration < times)
		{
			DropChest(Globals.GetChest(false), false);
			iteration++;
			yield return new WaitForSeconds(7f*0.03f);
		}
	}

	/// <summary>
	/// While dying, the controller stops colliding with the floor and the player it touches.
	/// </summary>
	public virtual void OnControllerColliderHit (ControllerColliderHit hit)
	{
		if(state == STATE.DYING)
			if(hit.gameObject.tag == Globals.TAG_FLOOR_COLLIDER || hit.gameObject.tag == Globals.TAG_PLAYER)
					Physics.IgnoreCollision(characterController.GetComponent<Collider>(), hit.collider);
	}

	// The spells hit with a plain number: it is the damage of a general hit.
	public virtual IEnumerator Hit (float damage)
	{
		return Hit(new DamageInfo(damage, DamageInfo.ATTACK_TYPE.GENERAL, Vector2.zero));
	}

	/// <summary>
	/// Applies one hit as a coroutine; a surviving enemy may play the hit animation before
	/// returning to WALK.
	/// </summary>
	public virtual IEnumerator Hit (DamageInfo damageInfo)
	{
		if(state == STATE.DYING || state == STATE.DEAD)
			yield break;
		
		wasHit = true;
		
		float damage = damageInfo.damage;

		// For example, damage 10 against armor 3 removes 7, and damage below armor removes
		// nothing.
		damage = Mathf.Clamp(damage - armor, 0f, 1000f);
		life -= damage;
		if (life < 0) life = 0;
		
		if(Constants.CHEATS_ON)
			life = 0;

		// Bosses are never pushed back.
		allowPushBack = ((damageInfo.pushBack || conf.pushBackForce > 0) && !isBoss);

		((EnemyLifeBar)enemyLifeBar.GetComponent(typeof(EnemyLifeBar))).SetTarget(transform, life / maxLife); 

		if(mainMat != null)
			StartCoroutine(HitFlash());
		
		if(damageInfo.attackType != DamageInfo.ATTACK_TYPE.FIRE)
			CameraShake.instance.Shake(0.2f, 0.2f);

		// wasHit is cleared before the hit animation wait so that a later hit during it can set it
		// again.
		if (life > 0)
		{
			wasHit = false;

			//si el golpe es recio, el enemigo quedá de lado (con el parámetro allowPushBack) y tiene que volverse a parar
			if(allowPushBack || conf.hitAnimationOnEveryHit || damageInfo.attackType == DamageInfo.ATTACK_TYPE.FIRE)
			{
				ChangeState(STATE.HIT);
				yield return new WaitForSeconds(myAnimation[Globals.ANIM_HIT1].length / myAnimation[Globals.ANIM_HIT1].speed);
			}

			if(!wasHit)
				ChangeState(STATE.WALK);
		} 
		else
		{
			// Score, achievement, challenge and event counters are raised once per kill, since
			// DYING and DEAD return early above.
			Globals.AddScore(1);
			AchievementsManager.instance.AddToKey("MonsterKillCount", 1, false, true);

			ChallengeManager.instance.AddCount(1, 1);
			if(isBoss)
				ChallengeManager.instance.AddCount(1, 2);

			PlayEvents.IncrementEvent("YOUR_MONSTER_DEFEATED_EVENT_ID", 1);

			lastHitInfo = damageInfo;

			ChangeState(STATE.DYING);
		}
	}

	/// <summary>
	/// extraHitMats and extraMats are indexed in step with extraRenderers.
	/// </summary>
	public virtual IEnumerator HitFlash () 
	{
		mainRenderer.material = mainHitMat;
		
		for (int i = 0; i < extraRenderers.Length; i++)
			extraRenderers[i].material = extraHitMats[i];
		
		yield return new WaitForSeconds(Constants.HIT_FLASH_DURATION);
		mainRenderer.material = mainMat;
		
		for (int i = 0; i < extraRenderers.Length; i++)
			extraRenderers[i].material = extraMats[i];
	}

	/// <summary>
	/// Turns toward target at attackRotateSpeed degrees per second and moves forward at
	/// behaviour.speed, then either advances along the waypoints or starts an attack.
	/// </summary>
	public virtual void Walk()
	{
		angleWalk = RotateTowardsPosition(target.position, attackRotateSpeed);

		direction = myTransform.TransformDirection(Vector3.forward * behaviour.speed);
		characterController.SimpleMove(direction);

		if (goingToWayPoint)
		{
			// A waypoint counts as reached within attackDistance / 2 (1 unit with the defaults);
			// the next queued one follows, or the player when the queue is empty.
			if ((myTransform.position - target.position).magnitude < attackDistance / 2f)
			{
				if (wayPoints.Count > 0)
				{
					target = (Transform)wayPoints[0];
					wayPoints.RemoveAt(0);
				}else
				{
					target = GameObject.FindWithTag("Player").transform;
					goingToWayPoint = false;
				}
			}
			else
			if ((myTransform.position - thePlayer.transform.position).magnitude < attackDistance + attackDistanceGap) 
			{
				wayPoints.Clear();
				target = thePlayer.transform;
				goingToWayPoint = false;
			}
		}else
		if ((myTransform.position - target.position).magnitude < attackDistance && 
		    Mathf.Abs(angleWalk) < attackAngleMax)
		{
			ChangeState(STATE.ATTACK);
		}
	}

	public virtual void Taunt()
	{
		if(audioTaunt == null)
			return;

		if(tauntTimer >= nextTaunt)
		{
			audioSource.PlayOneShot(audioTaunt);
			tauntTimer = 0;
			// The next taunt comes 3 to 30 seconds later.
			nextTaunt = Random.Range(3f, 30f);
		}
	}

	public virtual void Flee()
	{
		// inverse makes it turn away from the target at 240 degrees per second; after fleeTimer
		// seconds it walks again.
		angleWalk = RotateTowardsPosition(target.position, 240, true);
		direction = myTransform.TransformDirection(Vector3.forward * behaviour.fleeSpeed);
		characterController.SimpleMove(direction);

		stateTimer += Time.deltaTime;
		
		if(stateTimer >= behaviour.fleeTimer)
		{
			stateTimer = 0;
			
			ChangeState(STATE.WALK);
		}
	}

	public virtual float RotateTowardsPosition(Vector3 targetPos, float rotateSpeed) 
	{
		return RotateTowardsPosition(targetPos, rotateSpeed, false);
	}

	/// <summary>
	/// Turns around Y by at most rotateSpeed × deltaTime and returns the signed angle to the target
	/// (0 straight ahead, positive to the right). For example, a local target at (1, 0, 1) gives
	/// 45; with speed 20 and a 0.02 s frame it turns 0.4 degrees.
	/// </summary>
	public virtual float RotateTowardsPosition (Vector3 targetPos, float rotateSpeed, bool inverse) 
	{
		Vector3 vectorToTarget = myTransform.InverseTransformPoint(targetPos);

		angle = Mathf.Atan2(vectorToTarget.x, vectorToTarget.z) * Mathf.Rad2Deg;
		
		// Truncated to an int, so 177.9 counts as 177 against the band.
		angleAbs = (int)Mathf.Abs(angle);
		
		if (angleAbs >= attackTargetAngleMin && angleAbs <= attackTargetAngleMax)
		{
			return 0;
		}else
		{
			maxRotation = rotateSpeed * Time.deltaTime;
			clampedAngle = Mathf.Clamp(angle, -maxRotation, maxRotation);

			if(inverse)
				clampedAngle = -clampedAngle;
			
			myTransform.Rotate(0, clampedAngle, 0);

			return angle;
		}
	}

	/// <summary>
	/// The first waypoint takes over the target and starts walking; later ones queue until it is
	/// reached.
	/// </summary>
	public virtual void PlayerWayPoint (Transform pos)
	{
		if (goingToWayPoint)
			wayPoints.Add(pos);
		else
		{
			goingToWayPoint = true;
			target = pos;
			ChangeState(STATE.WALK);
		}
	}

	public virtual void SetBoss (bool boss)
	{
		isBoss = boss;
	}

	   
	/// <summary>
	/// Yellow shows the vision radius, red the attack radius, and blue the distance at which ATTACK
	/// is given up.
	/// </summary>
	public virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, visionRadius);

		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, attackDistance);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, attackDistance + attackDistanceGap);
	}
}
