/*
 * Drives the player character through a STATE machine that picks animations, reads the defend and
 * attack buttons from a CameraRelativeControl, and applies damage, death and revival through the
 * StatController's life, mana and armor entries. Awake caches components, tunes animation speeds
 * and wrap modes, and then requests IDLE. Update polls input every frame, refreshes the UI bars on
 * an interval, and switches between IDLE, WALK and RUN by horizontal speed. ChangeState handles
 * every transition and starts the Attack, Defend and Die coroutines, which later call ChangeState
 * again. Weapon and armor swaps toggle objects in arrays indexed by Profile's current indices.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class PlayerController : MonoBehaviour
{
    public StatController statController;
	public STATE state;
	public StatController.StatEntry life;
	public StatController.StatEntry mana;
	public StatController.StatEntry armor;	
	public StatController.StatEntry skillPower;
	/// <summary>
	/// Update calls UpdateUIBars once more than barsCheckInterval seconds have passed since this
	/// time, and UpdateUIBars sets it to the current time.
	/// </summary>
	public float lastBarsCheck;
	public float barsCheckInterval = 0.5f;
	public float lastManaBarCheck;
	public float manaBarCheckInterval = 0.5f;
	public int lifeBarWidth = 159;
	public Texture2D[] magicTexture;
	public PLAYER_TYPE playerType = PLAYER_TYPE.WARRIOR;
	public float walkAnimationSpeedModifier = 2.5f;
	public float runAnimationSpeedModifier = 0.5f;
	public float jumpAnimationSpeedModifier = 2;
	public float jumpLandAnimationSpeedModifier = 3;
	public float hangTimeUntilFallingAnimation = 0.05f;
	bool jumping;
	CharacterController characterController;//make sure to add this to the player
	public Vector3 horizontalVelocity;
	//respawn
	public ItemCost respawnCost;
	/// <summary>
	/// Set by Revive. The RESPAWN branch in Update compares the current time against it.
	/// </summary>
	float respawnTime;
	public float respawnDelay;
	//sounds
	public AudioClip[] audioAttack;
	public AudioClip audioDefended;
	public AudioClip audioHit;
	public AudioClip audioDeath;
	
	//timers
	public float walkToRunSpeed = 10;
	/// <summary>
	/// Awake sets this as the playback speed of attack clips 1 to 4. A swing lasts clip length
	/// divided by speed, so a 1 s clip at speed 2 lasts 0.5 s.
	/// </summary>
	public float attackSpeed = 2;
	public float attackHitTime = 2;
	float attackTime = 1;
	float halfAttackTime;
	public Vector3 attackPosition = new Vector3(0, 0, 0.8f);
	public float attackRadius = 1.3f;
	public int attackHitPoints = 1;
	public float attackStart;
	public AudioSource attackSound;
	/// <summary>
	/// ApplyDamage removes at least this much life per hit, however high the armor value is.
	/// </summary>
	public float minimumReceivedDamage = 0.2f; 
	public CameraRelativeControl controller;
	bool busy;	
	public TrailRenderer trail;
	
	//cached components
	Transform myTransform;
	public Animation myAnimation;
	UISlider lifeBar;
	UISlider manaBar;
	UISprite damageScreenEffect;
		
	//magic effects
	public static string FIREBALL = "Particles/Fireball";
	public static string MAGIC_EXPLOSION = "Effects/MagicExplosion";
	public static string MAGIC_TORNADO = "Effects/MagicTornado";
	public static string MAGIC_04 = "Effects/Magic04";
	public static string MAGIC_05 = "Effects/Magic05";
	
	GameObject fireball;
	Fireball1 fireballScript;
	
	GameObject magicExplosion;
	Magic01 magicExplosionScript;		
	
	GameObject magicTornado;
	Magic01 magicTornadoScript;
	
	GameObject magic04;
	Magic04 magic04Script;		
	
	GameObject magic05;
	Magic05 magic05Script;
	
	//skills
	public int special = 1;
	public GameObject shield;
	public GameObject shieldSparksLaunch;
	public GameObject[] specialButtons;
	/// <summary>
	/// CheckSpecialButtons walks this array and uses the same index into specialButtons, so
	/// specialButtons needs at least as many entries.
	/// </summary>
	public int[] specialsManaRequired;
	public GameObject hitEffect;
	public float specialAnimDelayDivisor = 2;
	public ParticleSystem getHitEffect;
	
	//items
	
	public GameObject Body;
	public GameObject[] Weapons;
	public GameObject[] Armors;
	public GameObject[] Shields;
	public Collider[] shieldCollider;
	public ItemInfo weaponInfo = new ItemInfo();
	public Weapon activeWeapon;    
    GameObject survival;
	public float r, g, b;
	/// <summary>
	/// Cached by UpdateUIBars and used to drive the damage overlay alpha.
	/// </summary>
	float hpPercentage;
	
	/// <summary>
	/// Current combo step, cycled 1 to 3 by Attack. The per-step arrays below are read at
	/// attackType - 1.
	/// </summary>
	public int attackType;
	/// <summary>
	/// Swings still to play in the current combo. Attack starts it at 1, caps it at 2 while polling
	/// input, and decrements it after each swing.
	/// </summary>
	public int queuedAttacks;
	/// <summary>
	/// Seconds after a swing starts when the trail turns on, and for how long it stays on, one
	/// entry per combo step.
	/// </summary>
	public float[] trailStart = {0.1f,0,0.15f};
	public float[] trailDuration = {0.1f,0.1f,0.1f};
	public float inputCheckTime = 0.15f;
	public float lastInputTime;
	public float currentAttackStart;
	/// <summary>
	/// 0 means the trail has not started this swing, 1 means it is showing, and 2 means it is
	/// finished.
	/// </summary>
	public int trailState;
	/// <summary>
	/// When true, Attack ends without forcing WALK, so the state set by whatever interrupted the
	/// swing stays in place.
	/// </summary>
	public bool wasInterrupted;
	
	//attack movement
	public float[] attackMovement = {50f,50f,10f,30f};
	public float[] attackMovementStartTime = {0.2f,0.2f,0,0.2f};
	
	/// <summary>
	/// Deactivates the object at the old Profile.currentWeapon before overwriting the index, so
	/// this order is what hides the previous weapon. The choice is persisted only in DUNGEON mode.
	/// </summary>
	public virtual void ChangeWeapon(ItemInfo _weaponInfo)
    {        
        weaponInfo = _weaponInfo;
        Weapons[Profile.currentWeapon].SetActive(false);     
        Profile.currentWeapon = weaponInfo.itemIndex;
        if (Globals.gameMode == GAME_MODE.DUNGEON)
        {
        	PlayerPrefs.SetInt(Profile.PLAYERPREF_WEAPON, weaponInfo.itemIndex);
        	PlayerPrefs.Save();
        }
        Weapons[weaponInfo.itemIndex].SetActive(true);
        // GetComponent returns null when the new weapon object has no Weapon component. Attack
        // checks for a null weapon before using it.
        activeWeapon = (Weapon)Weapons[weaponInfo.itemIndex].GetComponent(typeof(Weapon));        
    }
    
    /// <summary>
    /// Same pattern as ChangeWeapon: hide the old armor, store the index, persist it in DUNGEON
    /// mode, then show the new armor.
    /// </summary>
    public virtual void ChangeArmor(int index)
    {        
        Armors[Profile.currentArmor].SetActive(false);     
        Profile.currentArmor = index;
        if (Globals.gameMode == GAME_MODE.DUNGEON)
        {
        	PlayerPrefs.SetInt(Profile.PLAYERPREF_ARMOR, index);
        	PlayerPrefs.Save();
        }
        Armors[index].SetActive(true);            
    }
        
    public virtual void ActivateWeaponStatMods(int level)
    {		
    	// SendMessage with DontRequireReceiver does nothing, rather than logging an error, when no
    	// script on the weapon handles ActivateStatMods.
    	Weapons[Profile.currentWeapon].SendMessage("ActivateStatMods", level ,SendMessageOptions.DontRequireReceiver);
    }
    
    public virtual void DeactivateWeaponStatMods(int level)
    {
    	Weapons[Profile.currentWeapon].SendMessage("DeactivateStatMods", level, SendMessageOptions.DontRequireReceiver);
    }
    
    public virtual void ActivateArmorStatMods(int level)
    {
    	Armors[Profile.currentArmor].SendMessage("ActivateStatMods", level ,SendMessageOptions.DontRequireReceiver);
    }
    
    public virtual void DeactivateArmorStatMods(int level)
    {
    	Armors[Profile.currentArmor].SendMessage("DeactivateStatMods", level, SendMessageOptions.DontRequireReceiver);
    }	
    
    /// <summary>
    /// Restarts the clip from its start and halts movement. Callers that yield on this coroutine
    /// resume only after waitTime.
    /// </summary>
    public virtual IEnumerator PlayMagicAnim(string anim, float waitTime)
    {
        myAnimation.Rewind(anim);
        myAnimation.CrossFade(anim);
        controller.isMoving = false;
        yield return new WaitForSeconds(waitTime);
    }
	
    public virtual void Awake()
    {        
        // The stat entries are resolved first because UpdateUIBars, ApplyDamage and the skill
        // checks read them.
        statController = (StatController)GetComponent(typeof(StatController));        
        mana = statController.GetStatEntry(StatType.MANA);
        life = statController.GetStatEntry(StatType.HEALTH);
        armor = statController.GetStatEntry(StatType.DEFENSE);
        specialAnimDelayDivisor = 2;
        if (playerType == PLAYER_TYPE.FEMALE_WARRIOR)
        	specialAnimDelayDivisor = 3;
        //cache components
        myTransform = transform;
   		// These UI objects are found by name, so the scene must contain them or GetComponent is
   		// called on null and Awake throws.
   		lifeBar = (UISlider)GameObject.Find("PlayerLifeBar").GetComponent(typeof(UISlider));   
   		manaBar = (UISlider)GameObject.Find("PlayerManaBar").GetComponent(typeof(UISlider));
   		damageScreenEffect = (UISprite)GameObject.Find("DamageScreenEffect").GetComponent(typeof(UISprite));
		characterController = (CharacterController)GetComponent(typeof(CharacterController));   	            
    	//cache controller
    	controller = (CameraRelativeControl)GetComponent(typeof(CameraRelativeControl));    
    	
    	// Clips default to playing once. The attack, defence, magic and death clips are switched
    	// to ClampForever below, so they hold their last frame instead of ending.
    	myAnimation.wrapMode = WrapMode.Once;
    	
    	// Multiplies the clip's existing speed instead of replacing it.
    	myAnimation[Globals.ANIM_RUN].speed = myAnimation[Globals.ANIM_RUN].speed * runAnimationSpeedModifier;
    	myAnimation[Globals.ANIM_WALK].speed = myAnimation[Globals.ANIM_WALK].speed * walkAnimationSpeedModifier;
    	
    	myAnimation[Globals.ANIM_ATTACK1].speed = attackSpeed;
    	myAnimation[Globals.ANIM_ATTACK1].wrapMode = WrapMode.ClampForever;
    	
    	myAnimation[Globals.ANIM_ATTACK5].wrapMode = WrapMode.ClampForever;
    	myAnimation[Globals.ANIM_ATTACK6].wrapMode = WrapMode.ClampForever;
		    	
    	myAnimation[Globals.ANIM_ATTACK2].speed = attackSpeed;
    	myAnimation[Globals.ANIM_ATTACK2].wrapMode = WrapMode.ClampForever;
    	
    	myAnimation[Globals.ANIM_ATTACK3].speed = attackSpeed;
    	myAnimation[Globals.ANIM_ATTACK3].wrapMode = WrapMode.ClampForever;
    	
    	myAnimation[Globals.ANIM_ATTACK4].speed = attackSpeed;
    	myAnimation[Globals.ANIM_ATTACK4].wrapMode = WrapMode.ClampForever;
    	
    	myAnimation[Globals.ANIM_DEFENCE1].wrapMode = WrapMode.ClampForever;
    	
    	// Uses the first attack clip's unscaled length.
    	attackTime = myAnimation[Globals.ANIM_ATTACK1].length;
    	halfAttackTime = attackTime;
    	
    	myAnimation[Globals.ANIM_MAGIC].wrapMode = WrapMode.ClampForever;
    	
    	myAnimation[Globals.ANIM_DEATH1].wrapMode = WrapMode.ClampForever;
    	
    	attackSound = GetComponent<AudioSource>();
    		
    	//change weapon to default    	
    	Profile.currentWeapon = PlayerPrefs.GetInt("Current Weapon", 0);
    	// The default weapon is equipped only when the stored index is 0. ChangeWeapon then hides
    	// and re-shows Weapons[0] and sets activeWeapon; other stored indices leave activeWeapon
    	// as set in the inspector.
    	if (Profile.currentWeapon == 0)
    	{
	    	ItemInfo defaultWeapon = new ItemInfo();            
	    	defaultWeapon.itemIndex = 0;    
	    	ChangeWeapon(defaultWeapon);       
    	}
        survival = GameObject.Find("Survival");
    	ChangeState(STATE.IDLE);
    }
    
    public virtual void ChangeSpecial1()
    {
    	special = 1;
    }
    
    public virtual void ChangeSpecial2()
    {
    	special = 2;
    }
    
    public virtual void ChangeSpecial3()
    {
    	special = 3;
    }
    
    public virtual void ChangeSpecial4()
    {
    	special = 4;
    }
    
    /// <summary>
    /// Wraps after 5, so 5 becomes 1.
    /// </summary>
    public virtual void ChangeSpecial()
    {
    	special++;
    	if (special > 5)
    		special = 1;
    }
    
    /// <summary>
    /// SendMessage without options requires a receiver on the button. The mana check then refreshes
    /// all buttons, including the newly unlocked one.
    /// </summary>
    public virtual void UnlockSpecial(int i)
    {
    	specialButtons[i].SendMessage("Unlock"); 
    	CheckSpecialButtons();    	
    }
    
    /// <summary>
    /// x may be negative. The life bar is updated at once instead of waiting for the next
    /// UpdateUIBars interval.
    /// </summary>
    public virtual void AddHealth(float x)
    {        
    	statController.AddStatValue(life, x);        
        lifeBar.sliderValue =  life.CurrentValue/life.CurrentMaxValue;
    }    
    
    public virtual void ResetSpecialButtonsLayer()
    {
    	for (int i = 0; i <  specialButtons.Length; i++)
   		{
    		Vector3 pos = specialButtons[i].transform.position;
    		// Only the world z is reset to 0. x and y keep their current values.
    		pos.z = 0;
    		specialButtons[i].transform.position = pos;
    	}        
    }
    
    /// <summary>
    /// Enables each button whose mana requirement is met. For example, with 30 mana and
    /// requirements {20, 40}, the first is enabled and the second disabled.
    /// </summary>
    public virtual void CheckSpecialButtons()
    {  	        
    	for (int i = 0; i < specialsManaRequired.Length; i++)
    	{
    		if (mana.CurrentValue >= specialsManaRequired[i])
        		specialButtons[i].SendMessage("Enable", true);
        	else    		
        		specialButtons[i].SendMessage("Enable", false);	
    	}             
    }  
    
    // Update is called once per frame
    public virtual void Update()
    {               
        // Input and state updates pause while dying or while the weapons menu is open.
        if (state == STATE.DYING || Globals.weaponsMenuActive)
        	return;

        if(Time.time - lastBarsCheck > barsCheckInterval)            
        	UpdateUIBars();
        
		// Defend takes priority over attack. While either button is held, horizontalVelocity is
		// not refreshed and keeps its last value.
		if(controller.btnDefence.isClicked)
		{	
			if (state != STATE.DEFEND && state != STATE.ATTACK_DEFENDED)
				ChangeState(STATE.DEFEND);					
		}		
		else
		if(controller.btnAttack.isClicked || Input.GetKey(KeyCode.L))
		{				
			// ATTACK is excluded so a held button does not restart the coroutine. Attack itself
			// queues further swings.
			if (state != STATE.DYING && state != STATE.DEAD && state != STATE.SPAWN && 
				state != STATE.ATTACK && state != STATE.SKILL && state != STATE.RESPAWN)
					ChangeState(STATE.ATTACK);
		}              
		else
		{			
    		horizontalVelocity = characterController.velocity;
    		// Vertical speed is dropped so falling or jumping does not count toward walk or run
    		// speed.
    		horizontalVelocity.y = 0;			
		}              
        switch(state)
        {
        case STATE.IDLE:            
            if (horizontalVelocity.magnitude > 0)            	
            	ChangeState(STATE.WALK);
            break;           
            
        case STATE.WALK:     
			if (horizontalVelocity.magnitude <= 0)            	
            	ChangeState(STATE.IDLE);			           	  

            // For example, a speed of 12 with walkToRunSpeed 10 goes from WALK to RUN. A speed of
            // zero has already switched to IDLE and fails this test.
            if (horizontalVelocity.magnitude > walkToRunSpeed)
            	ChangeState(STATE.RUN);
   			
            break;
            
        case STATE.RUN:
   				        
        	// A speed exactly equal to walkToRunSpeed keeps RUN, matching the strict greater-than
        	// check used to enter it.
        	if (horizontalVelocity.magnitude < walkToRunSpeed)
				ChangeState(STATE.WALK);				            
            break;
            
        case STATE.ATTACK:
            break;
            
        case STATE.HIT:
            break;            
            
        case STATE.DYING:
            break;
            
        case STATE.DEAD:
            break;
            
        case STATE.RESPAWN:
        	// Waits for the magic clip plus respawnDelay. For example, respawnTime 10, a 1.5 s
        	// clip and a delay of 2 return to IDLE after 13.5.
        	if (Time.time > respawnTime + myAnimation[Globals.ANIM_MAGIC].length + respawnDelay)
        	{
        		//disable skill usage for seconds
        		gameObject.SendMessage("BlockSkills", false);
        		ChangeState(STATE.IDLE);		
        	}
            break;        
        default:
            break;
        }
	}
    
    public virtual void UpdateUIBars()
    {    	    	
    	// Fraction of max life, from 0 to 1 while life stays within its maximum.
    	hpPercentage = life.CurrentValue/life.CurrentMaxValue;
    	lifeBar.sliderValue =  hpPercentage;    	    		
    	// The overlay starts at half health and ramps linearly: 0.5 gives alpha 0, 0.25 gives 0.5
    	// and 0 gives 1.
    	if (hpPercentage<=0.5f)			    
    		damageScreenEffect.alpha = 1-hpPercentage*2;
    	else
    		damageScreenEffect.alpha = 0;
    	// SendMessage without options requires some script on this GameObject to handle
    	// CheckSkillButtons.
    	gameObject.SendMessage("CheckSkillButtons");
        manaBar.sliderValue =  mana.CurrentValue/mana.CurrentMaxValue;        
    	lastBarsCheck = Time.time;
    }
    
    //Defend handwe to colliders
    public virtual IEnumerator Defended()
    {
    	// Plays the hit clip with shield sparks, then slides the player backward at 2 units per
    	// second for half the hit clip's length before returning to DEFEND, which starts a new
    	// Defend coroutine.
    	ChangeState(STATE.ATTACK_DEFENDED);
    	shieldSparksLaunch.GetComponent<ParticleEmitter>().Emit();
    	GetComponent<AudioSource>().PlayOneShot(audioDefended);
    	float startTime= Time.time;
    	Vector3 movementDirection = transform.TransformDirection(- Vector3.forward);
    	while (Time.time - startTime  < myAnimation[Globals.ANIM_HIT1].length/2)
    	{
    		characterController.SimpleMove(movementDirection * 2);
    		yield return null;
    	}
    	ChangeState(STATE.DEFEND);
    }
    
    public virtual void ApplyDamage(DamageInfo damageInfo)
    {
    	// Hits are ignored while already HIT, DYING or RESPAWN. DEFEND is not excluded here.
    	if (state == STATE.HIT || state == STATE.DYING || state == STATE.RESPAWN)
    		return;    	
    	GetComponent<AudioSource>().PlayOneShot(audioHit);
    	// Armor is subtracted from the damage and the result is clamped to -1000..0. Armor 3
    	// against damage 5 gives -2. Armor 5 against damage 3 clamps to 0 and is then raised to
    	// -minimumReceivedDamage.
    	float newLifeStat = Mathf.Clamp(armor.CurrentValue - damageInfo.damage, -1000, 0);
    	if (newLifeStat > -minimumReceivedDamage)
    		newLifeStat = -minimumReceivedDamage;
    	statController.AddStatValue(life, newLifeStat);
        lifeBar.sliderValue = life.CurrentValue/life.CurrentMaxValue;
        getHitEffect.Clear();
        getHitEffect.Play();
        // RequireReceiver logs an error if the equipped armor object has no HitFlash handler.
        Armors[Profile.currentArmor].SendMessage("HitFlash",SendMessageOptions.RequireReceiver);
        // Fireball hits skip the camera shake.
        if (damageInfo.attackType != DamageInfo.ATTACK_TYPE.FIREBALL)
        	CameraShake.instance.Shake(0.2f, 0.2f);
    	// Life at or below zero starts death. ChangeState then rejects any later state except
    	// SPAWN or RESPAWN.
    	if (life.CurrentValue <= 0)
    	{
    		ChangeState(STATE.DYING);
    		return;
    	}    		        
    }
    
    
	public virtual IEnumerator Die()
    {
        GetComponent<AudioSource>().PlayOneShot(audioDeath);
        // Waits for the death clip. If Revive moved the state to RESPAWN meanwhile, the death is
        // not reported.
        yield return new WaitForSeconds(myAnimation[Globals.ANIM_DEATH1].length);
        if (state != STATE.DYING)
        	yield break;
		if (Globals.gameMode == GAME_MODE.DUNGEON)
		{
			Globals.PlayerDied();
		}						
		else
			survival.SendMessage("PlayerKilled");
	}
    
    public virtual bool Revive(ItemCost cost)
    {    	    			
    	// Returns false when the player is not dead or dying, or when Profile.Charge refuses the
    	// cost. Nothing changes in either case.
    	if (state == STATE.DEAD || state == STATE.DYING)
		{
    		if (Profile.Charge(cost))
    		{
	    		ChangeState(STATE.RESPAWN);
	    		// Undoes the collision switch-off made on entering DYING.
	    		characterController.detectCollisions = true;
	    		respawnTime = Time.time;
	   			//block skills for some seconds
	   			gameObject.SendMessage("BlockSkills", true);
	   			// Adds the full maximum health to life.
	   			statController.AddStatValue(life, statController.GetStatMaxValue(StatType.HEALTH));
	   			if (Globals.gameMode == GAME_MODE.DUNGEON)
	   				Globals.ShowOverlayText(Localization.Get("STR_REVIVED"));
				return true;
   			}
    		return false;
		}
    	return false;
    }
    
    /// <summary>
    /// The state field is written before the switch runs, so coroutines started here see the new
    /// state on their first check.
    /// </summary>
    public virtual void ChangeState(STATE newState)
    {
    	//if player is dying only spawn or respawn is accepted
    	if ((state == STATE.DYING || state == STATE.DEAD) && newState != STATE.SPAWN && newState != STATE.RESPAWN)
    		return;
    	
    	state = newState;
    	switch(newState)
        {
        case STATE.SPAWN:
            // SPAWN is stored as IDLE, so the state field never stays SPAWN.
            state = STATE.IDLE;
            myAnimation.CrossFade(Globals.ANIM_IDLE);            
            // A zero SimpleMove stops any horizontal motion carried over.
            characterController.SimpleMove(Vector3.zero);        
            break;
            
        case STATE.IDLE:                        
            myAnimation.CrossFade(Globals.ANIM_IDLE);            
            characterController.SimpleMove(Vector3.zero);        
            break;
            
        case STATE.WALK:
        	myAnimation.Rewind(Globals.ANIM_WALK);            
            myAnimation.CrossFade(Globals.ANIM_WALK);        
            break;
            
        case STATE.RUN:            
            myAnimation.Rewind(Globals.ANIM_RUN);
            myAnimation.CrossFade(Globals.ANIM_RUN);         
			break;
            
        case STATE.ATTACK:
            // Each entry into ATTACK starts a fresh Attack coroutine. Update avoids re-entry by
            // not requesting ATTACK while already in it.
            StartCoroutine(Attack());
            break;
            
        case STATE.HIT:
            myAnimation.Rewind(Globals.ANIM_HIT1);
            myAnimation.CrossFade(Globals.ANIM_HIT1);            
            controller.isMoving = false;
            break;
            
        case STATE.DYING:            
            // Stops other colliders from detecting the dying player's CharacterController.
            characterController.detectCollisions = false;
            myAnimation.Rewind(Globals.ANIM_DEATH1);
            myAnimation.CrossFade(Globals.ANIM_DEATH1);                                    
			StartCoroutine(Die());
            break;
            
        case STATE.RESPAWN:
            myAnimation.Rewind(Globals.ANIM_MAGIC);
            myAnimation.CrossFade(Globals.ANIM_MAGIC);
            break;
        	
        case STATE.DEFEND:
            myAnimation.Rewind(Globals.ANIM_DEFENCE1);
            myAnimation.CrossFade(Globals.ANIM_DEFENCE1);            
            controller.isMoving = false;
            StartCoroutine(Defend());
            break;
            
        case STATE.SKILL:
            // DoSkill chooses and plays the animation. The caller must leave SKILL, for example
            // through YieldFromSkillToWalk.
            break;
            
        case STATE.DEAD:                        
            break;
            
        case STATE.ATTACK_DEFENDED:                    
            myAnimation.Rewind(Globals.ANIM_HIT1);
            myAnimation.CrossFade(Globals.ANIM_HIT1);   
            controller.isMoving = false;         
            break;
        }        
    }
    
    /// <summary>
    /// Shield colliders are enabled while the defence button stays held, checked once per frame,
    /// then disabled before returning to IDLE.
    /// </summary>
    public virtual IEnumerator Defend()
    {		        
    	for (int i = 0; i < shieldCollider.Length; i++)
    		if (!shieldCollider[i].enabled)
    			shieldCollider[i].enabled = true;
    	
    	while (controller.btnDefence.isClicked)
    		yield return null;
    	    	
    	for (int i = 0; i < shieldCollider.Length; i++)
    		if (shieldCollider[i].enabled)
    			shieldCollider[i].enabled = false;
    	
    	ChangeState(STATE.IDLE);
    }

    public virtual void DoSkill(string animation)
    {        
        // SKILL blocks Update's attack trigger until another state is set.
        ChangeState(STATE.SKILL);
        myAnimation.Rewind(animation);
        myAnimation.CrossFade(animation);
    }
    
    public virtual IEnumerator YieldFromSkillToWalk(float timeToWait)
    {
    	yield return new WaitForSeconds(timeToWait);
    	// WALK is requested unconditionally. Update drops to IDLE on a later frame if the player
    	// is not moving.
    	ChangeState(STATE.WALK);    	
    }
    
    public virtual void SubtractMana(int amount)
    {
        // Mana is lowered through a negative add, and the bar is refreshed at once.
        statController.AddStatValue(mana, -amount);
        manaBar.sliderValue =  mana.CurrentValue/mana.CurrentMaxValue;
    }
    
	public virtual IEnumerator Attack()
	{						
		// Plays one swing and keeps chaining while swings stay queued. Pressing attack during
		// swing 1 raises the count to 2. When swing 1 ends it drops back to 1, so swing 2 plays.
		queuedAttacks = 1;
		attackType = 0;
		controller.isAttacking = true;
		controller.isMoving = false;
		trailState = 0;
		wasInterrupted = false;
		lastInputTime = Time.time;
		//perform	
		while (queuedAttacks > 0)
		{							
			if (state == STATE.ATTACK)
			{			
				attackType++;
				// Combo steps run 1, 2, 3 and then start again at 1.
				if (attackType > 3) attackType = 1;
							
				string anim = null;	
				bool playRandomAttackAudio = true;
				switch (attackType)
				{
					case 1:
						anim = Globals.ANIM_ATTACK1;
						// The first step plays only attackSound. Steps 2 and 3 also play a random
						// clip from audioAttack.
						playRandomAttackAudio = false;
						break;
					case 2:
						anim = Globals.ANIM_ATTACK2;
						break;
					case 3:
						anim = Globals.ANIM_ATTACK3;
						break;
					case 4:
						anim = Globals.ANIM_ATTACK4;
						break;
				}
				
				myAnimation.Rewind(anim);
				myAnimation.Play(anim);
				attackSound.Play();
				//play random sound for attack				
				if (playRandomAttackAudio)
					GetComponent<AudioSource>().PlayOneShot(audioAttack[Random.Range(0,audioAttack.Length)]);
				
				if (activeWeapon != null)
					activeWeapon.ClearEnemiesHit();
				currentAttackStart = Time.time;
				trailState = 0;
				// The swing clips are set to ClampForever in Awake and never stop playing, so the
				// swing lasts its clip's length at the clip's speed.
				while(Time.time - currentAttackStart < myAnimation[anim].length / myAnimation[anim].speed)
				{							
					// Checks roughly every 0.01 s, and never more than once per frame.
					yield return new WaitForSeconds(0.01f);	
					//if player is being attacked in attack stage, interrupt
					if (state == STATE.ATTACK)
					{
						if (trailState == 0)					
						{
							// Step 1 with defaults (start 0.1, duration 0.1) shows the trail from
							// 0.1 s to 0.2 s into the swing.
							if (Time.time - currentAttackStart > trailStart[attackType - 1])
							{																							
								trailState = 1;
								trail.enabled = true;
							}
						}
						else
						if (trailState == 1)
						{						
							if (Time.time - currentAttackStart > trailStart[attackType - 1] + trailDuration[attackType - 1])
							{								
								trailState = 2;
								trail.enabled = false;								
							}									
						}			
						// The attack button is sampled every inputCheckTime seconds, so holding it
						// keeps queuing swings up to a count of 2.
						if (Time.time - lastInputTime > inputCheckTime)
						{	
							lastInputTime = Time.time;
							if (controller.btnAttack.isClicked)							
								if (queuedAttacks < 2)
									queuedAttacks++;							
						}
						// The forward push begins after the step's start time. The speed is scaled
						// by deltaTime before SimpleMove, so step 1 at 60 frames per second passes
						// about 0.83 units per second.
						if (Time.time - currentAttackStart > attackMovementStartTime[attackType - 1])
						 	characterController.SimpleMove(transform.TransformDirection(Vector3.forward) * attackMovement[attackType - 1] * Time.deltaTime);
					 	
					}
					else
					{
						// Another state took over mid-swing, so this exits the timing loop and
						// then the outer loop.
						wasInterrupted = true;
						break;
					}
				}		
				// The trail is forced off whether the swing finished or was interrupted.
				trailState = 2;
				trail.enabled = false;				
				queuedAttacks--;
			}
			else
			{				
				wasInterrupted = true;
				break;
			}
		}				
		controller.isAttacking = false;
		// WALK is requested only after every queued swing completed. An interrupted combo keeps
		// the state that interrupted it.
		if (!wasInterrupted)		
			ChangeState(STATE.WALK);		
	}
    
    public virtual IEnumerator FireballLaunch()
    {    
    	// Sparks emit for half a second, then stop.
    	shieldSparksLaunch.GetComponent<ParticleEmitter>().emit = true;
    	yield return new WaitForSeconds(0.5f);
    	shieldSparksLaunch.GetComponent<ParticleEmitter>().emit = false;
    }   
}
