/*
 * Drives a 2D platform character every frame. Update reads public key flags and keyboard input,
 * turns them into a normalized horizontal speed and a vertical velocity, passes the motion to
 * CharacterController2D.move, then reads the resolved velocity back for the next frame. Horizontal
 * speed ramps up and down through the accelation helpers, and a turn-around slide locks direction
 * input until it ends. Pickups, damage, growing and shrinking, fireballs, the flag climb and the
 * walk to the castle change shared flags such as state, isGrowing and isDeath, which Update checks
 * before handling control. Start must run first: it caches components, loads saved state, applies
 * land or swim physics and unlocks input after initDisableTime.
 */
using UnityEngine;
using DG.Tweening;
using Prime31;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Animation fps is |velocity.x| times CLIP_ACC_SPEED, raised to CLIP_START_SPEED below 13. For
    /// example, velocity.x 4.8 gives 19.2 fps, while 2 gives 8, which becomes 7.
    /// </summary>
    private const float CLIP_ACC_SPEED = 4.0f;
    private const int CLIP_START_SPEED = 7;
	
	// movement config
	public float gravity { get; set; }
	public float runSpeed { get; set; }
	public float jumpHeight { get; set; }
	public float doubleJumpHeight { get; set; }
	/// <summary>
	/// accelerationUp grows by accelerationRatio per second while a direction is held, and
	/// accelationSpeed resets it to initAccelerationUp when starting from IDLE.
	/// </summary>
	protected float accelerationUp; 
	protected float initAccelerationUp = 1f;
	protected float initNormalizeSpeed = 0.1f;
	protected float accelerationRatio= 2.5f;
	/// <summary>
	/// Rates per second at which normalizedHorizontalSpeed returns to zero: accelerationDown with
	/// no key held, accelerationSlide during a turn-around slide, and accelerationShitdowSlide
	/// while crouching.
	/// </summary>
	protected float accelerationDown = 7f;
	protected float accelerationSlide = 3f;
	protected float accelerationShitdowSlide = 1.5f;
	/// <summary>
	/// Swim values copied in by EnableSwimable. While swimming, jumps are also allowed in mid-air.
	/// </summary>
	public float swimGravity = -1;
	public float swimRunSpeed = 1.0f;
	public float swimHeight = 0.5f;
	/// <summary>
	/// Land values copied in by DisableSwimable. A jump height of 2 with gravity -25 gives a
	/// take-off speed of sqrt(2*2*25) = 10.
	/// </summary>
	public float realGravity = -25f;
	public float realRunSpeed = 4.8f;
	public float realJumpHeight = 2f;
    public float realDoubleJumpHeight = 2.0f;
    public bool isSwimEnable = false;
	public BodyState bodyState = BodyState.SMALL;
	protected bool isFaceRight = true;
	/// <summary>
	/// Public input flags set from outside. Update reads the Down flags for left, right, jump and
	/// fire, and keyDownPress for crouching, alongside the matching keyboard keys.
	/// </summary>
	public bool keyRightPress { get; set; }

    public bool keyLeftPress { get; set; }

    public bool keyDownPress { get; set; }
    public bool keyUpPress { get; set; }
    public bool keyDownDown { get; set; }
    public bool keyUpDown { get; set; }
    public bool keyRightDown { get; set; }
    public bool keyLeftDown { get; set; }
    public bool keyJumpPress { get; set; }
    public bool keyJumpDown { get; set; }
    public bool keyFirePress { get; set; }
    public bool keyFireDown { get; set; }
    public Transform fireBallPosRight;
	public Transform fireBallPosJumpRight;
	public Transform fireBallPosLeft;
	public Transform fireBallPosJumpLeft;
	/// <summary>
	/// Fireballs left. Fire decrements this count, and reaching zero ends the flower bonus.
	/// </summary>
	public int maxShotCount = 4;
	
	protected bool isStarBonus = false;
	protected bool isFlowerBonus = false;
	/// <summary>
	/// isFireAnimationFinish keeps run and idle clips from replacing the fire clip, and
	/// isFireDelayFinish allows one shot; OnFireFinish and OnFireDelayFinish reset them 0.16 s
	/// after each shot.
	/// </summary>
	protected bool isFireAnimationFinish = true;
	protected bool isFireDelayFinish = true;
	protected bool isEntrying = false;
	
	// This is the ground damping when player on the ground. The higher this value, the higher the character will slow down.
	public float groundDamping = 20f;

	// This is the air damping when player on the ground. The higher this value, the higher the character will slow down.
	protected float inAirDamping = 5f;
	/// <summary>
	/// Roughly -1 to 1, multiplied by runSpeed to give the target velocity.x. A slide starts at
	/// ±0.5 and decays to 0.
	/// </summary>
	protected float normalizedHorizontalSpeed = 0.1f;
	protected CharacterController2D controller;
	public tk2dSpriteAnimator animator;
	protected RaycastHit2D lastControllerColliderHit;
	/// <summary>
	/// Overwritten with controller.velocity after each move, so only what the controller resolved
	/// carries into the next frame.
	/// </summary>
	protected Vector3 velocity;
	/// <summary>
	/// False while a turn-around slide runs. Left, right and crouch input is ignored until
	/// accelationSlideSpeed sets it back.
	/// </summary>
	protected bool slideFinish = true;
	/// <summary>
	/// isLeft is the direction the run and slide logic treats as current and flips only when a
	/// slide ends or a run starts. isFaceRight follows the key pressed and sets the fireball
	/// direction.
	/// </summary>
	protected bool isLeft = false;
	protected CharacterState state = CharacterState.IDLE;
    protected Transform myTransform;
    /// <summary>
    /// While forceJump is set, every Update frame recomputes velocity from force. ReleaseForceJump
    /// clears it 0.1 s after Update first sees it.
    /// </summary>
    protected bool forceJump;
    protected bool forceMoving;
    protected Vector2 force;
	public float speed = 0.5f;
	
	protected tk2dSprite sprite;
    protected Scaler scaler;
	protected bool isGrowing;
	protected bool isDeath;
	protected bool isWin;
	protected EntryPipe currentEntry;
	protected PipeMovement playerTween;
	/// <summary>
	/// Prevents a second blink sequence from starting while one is running.
	/// </summary>
	protected bool isBliking = false;
	protected Vector3 currentScale;
	protected HudManager command;
	/// <summary>
	/// Tracks which collider shape is active, so the crouch shape is applied once and the standing
	/// shape is restored once the down key is released.
	/// </summary>
	private bool isEnableNormalCollider = true;
    protected Collider2D myCollider2D;
    public MeshRenderer myMesh;
	/// <summary>
	/// With double jump, jumpCount 1 uses jumpHeight and 2 uses doubleJumpHeight. doubleJumpReset
	/// is false between the two jumps, which is what allows the mid-air jump. A second jump is
	/// refused until oneStepJumpTimeDuration has passed since startFirstJumpTime.
	/// </summary>
	private int jumpCount = 0; // Only apply for Modern mode 
	private float startFirstJumpTime = 0f; // Only apply for Modern mode
	private bool enableDoubleJump = false; // only apply for Modern mode
	private bool doubleJumpReset = true; // only apply for Modern mode
	private float oneStepJumpTimeDuration = 0.15f; // only applly for Modern mode
	
	/// <summary>
	/// Starts true and is cleared by the interval set in Start. It blocks input handling only;
	/// gravity and movement still run.
	/// </summary>
	private bool disabled = true;
	private float initDisableTime = 0f;
    public bool enableControl = true;
    #region port from normal rpg
    /// <summary>
    /// groundTimer holds the last time the controller was grounded. After more than 0.1 s airborne,
    /// Update switches to the jumping state and clip, so short gaps do not flicker the animation.
    /// </summary>
    private bool isGrounding = true;
    private float groundTimer = 0f;

    //Anim
    private string slideRightClip = "slide_right";
    private string runClipName = "run";
    private string shitdownClipName = "shitdown";
	private string idleClipName = "idle";
	private string swimClipName = "swim";
    private string jumpClipName = "jump";
    private string fireClipName = "player_fire_right";
    private string deathClipName = "death";
    private string stopPoleFlag = "stop_pole_flag";
    private string climbFlagClip = "climb";
    #endregion

    public bool enableShitdownInModernMode = true;

    /// <summary>
    /// Skin widths applied to the controller by IncreaseSkinWidth and ResetSkillWidth.
    /// </summary>
    public static float STAND_SLIPER_SKILL_WIDTH = 0.02f;
    public static float DEFAULT_SKILL_WIDTH = 0.01f;
    /// <summary>
    /// Collider sizes and centers passed to scaler.ResizeCollider for standing and crouching. The
    /// large standing box uses Vector2.zero as its center.
    /// </summary>
    public static Vector2 PLAYER_SMALL_STAND_SIZE = new Vector2(0.2f, 0.46f);
    public static Vector2 PLAYER_SMALL_STAND_CENTER = new Vector2(0, -0.11f);
    public static Vector2 PLAYER_SMALL_SHITDOWN_SIZE = new Vector2(0.2f, 0.32f);
    public static Vector2 PLAYER_SMALL_SHITDOWN_BOX_CENTER =  new Vector2(0, -0.18f);
	
    public static Vector2 PLAYER_LARGE_STAND_SIZE = new Vector2(0.4f, 0.92f);
    public static Vector2 PLAYER_LARGE_SHITDOWN_SIZE = new Vector2(0.4f, 0.64f);
    public static Vector2 PLAYER_LARGE_SHITDOWN_BOX_CENTER = new Vector2(0, -0.15f);
	/// <summary>
	/// Components must be cached before LoadPlayerState, which uses scaler and command. Input stays
	/// locked until the DOTween interval of initDisableTime elapses. ResetClipName runs last so the
	/// idle clip of the chosen mode is playing.
	/// </summary>
	void Start () {
		disabled = true;
		animator = GetComponent<tk2dSpriteAnimator>();
		sprite = GetComponent<tk2dSprite>();
		currentScale = sprite.scale;
        playerTween = GetComponent<PipeMovement>();
        controller = GetComponent<CharacterController2D>();
        scaler = GetComponent<Scaler>();
		command = GameManager.Instance.refHUD();
        animator.AnimationEventTriggered = HandlerAnimationEvent;
        myTransform = transform;
        myMesh = GetComponent<MeshRenderer>();
        myCollider2D = GetComponent<Collider2D>();
        ParsePlayerParameter();
		LoadPlayerState();
		if(isSwimEnable == true)
		{
			EnableSwimable();
		}
		else
		{
			DisableSwimable();
		}
		DOTween.Sequence().AppendInterval(initDisableTime).AppendCallback(
			delegate()
			{
				disabled = false;
			});	
        ResetClipName();
	}
	protected void ParsePlayerParameter()
    {
    }

	public bool FaceLeft
	{
		get
		{
			return isLeft;
		}
	}
    private void HandlerAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo)
    {
    }
	
	public void ReleaseMoving()
	{
		forceMoving = false;
	}
	
	/// <summary>
	/// Casts 1 unit to the right from 0.31 right of the position. The Collider2D converts to true
	/// when something is hit.
	/// </summary>
	protected bool hasRight()
	{
		Vector2 startPos = myTransform.position;
		startPos.x += 0.31f;
		RaycastHit2D hit = Physics2D.Raycast(startPos, Vector2.right, 1f);
		return hit.collider;
	}
	
	/// <summary>
	/// Update adds force.x to the target horizontal speed while forceMoving is true, until
	/// ReleaseMoving clears it.
	/// </summary>
	public void ForceMoving(Vector2 force, bool vertical)
	{
		this.force = force;
		forceMoving = true;
	}
	
	/// <summary>
	/// Update converts force into take-off velocity with sqrt(2*h*-gravity).
	/// </summary>
	public void ForceJump(Vector2 force)
	{
		forceJump = true;
		this.force = force;
		SoundManager.Instance.playSfx("jump_force");
	}

	/// <summary>
	/// Stops horizontal drive and clears any leftover force.
	/// </summary>
	public void ForceStopOnMoveOutPipe()
	{
		normalizedHorizontalSpeed = 0;
		force = Vector2.zero;
	}

    private void ReleaseForceJump()
    {
        forceJump = false;
    }

	/// <summary>
	/// Escape is checked before the early return, so pause still opens while dead, winning,
	/// climbing or without control. That return also skips gravity and move for the frame.
	/// </summary>
	void Update ()
    {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Utils.ShowPause();
		}
        if (isDeath || isWin || state == CharacterState.CLIMBING || !enableControl) return;

        if (!disabled)
        {
            // Restores the standing collider once the down flag is released after a crouch.
            if(!keyDownDown && !isEnableNormalCollider)
            {
            	isEnableNormalCollider = true;
		        EnableNormalCollider();
            }
            // The keyboard A key fires as well as the fire flag.
            if (keyFireDown || Input.GetKeyDown(KeyCode.A))
            {
                Fire();
            }
            if (forceJump)
            {
                // With force (1, 2) and gravity -25, velocity.y = sqrt(100) = 10 and velocity.x =
                // sqrt(50) ≈ 7.07.
                velocity.y = Mathf.Sqrt(2f * force.y * -gravity);
                velocity.x = Mathf.Sqrt(2f * force.x * -gravity);
                state = CharacterState.JUMPING;
                Invoke("ReleaseForceJump", 0.1f);
            }
            else
            {
                #region left right handling
                if (slideFinish)
                {
                    if (keyRightDown || Input.GetKey(KeyCode.RightArrow))
                    {
                        isFaceRight = true;
                        // accelationSpeed ramps the speed. Flipping the sign of localScale.x
                        // mirrors the sprite to face the key's direction.
                        accelationSpeed(isFaceRight);
                        if (myTransform.localScale.x < 0f)
                        {
                            myTransform.localScale =
                                new Vector3(-myTransform.localScale.x, myTransform.localScale.y,
                                    myTransform.localScale.z);
                        }
                        //Slide
                        if (controller.isGrounded && isLeft && (state == CharacterState.RUNNING))
                        {
                            slideFinish = false;
                            normalizedHorizontalSpeed = -0.5f;
                            animator.Play(slideRightClip);
                        }
                        // slideFinish is still true here only if no slide started this frame, so a
                        // run does not overwrite the slide just set.
                        if (controller.isGrounded && slideFinish)
                        {
                        	isLeft = false;
			                state = CharacterState.RUNNING;
			                if(isFireAnimationFinish)
			                {
			                    animator.Play(runClipName);
			                    // A horizontal pipe entry is tried only while running right with
			                    // no fire clip playing.
			                    if (currentEntry != null)
			                    {
			                    	if (currentEntry.entry == IEntry.Horiziontal && currentEntry.CanMoveIn(myCollider2D))
			                    	{
			                    		playerTween.MoveIntoPipe(currentEntry);
			                    	}
			                    }
			                }
                        }
                    }
                    else if (keyLeftDown || Input.GetKey(KeyCode.LeftArrow))
                    {
                        isFaceRight = false;
                        accelationSpeed(isFaceRight);
                        if (myTransform.localScale.x > 0f)
                        {
                            myTransform.localScale =
                                new Vector3(-myTransform.localScale.x, myTransform.localScale.y,
                                    myTransform.localScale.z);
                        }
                        //Slide
                        if (controller.isGrounded && !isLeft && (state == CharacterState.RUNNING))
                        {
                            slideFinish = false;
                            normalizedHorizontalSpeed = 0.5f;
                            animator.Play(slideRightClip);
                        }
                        if (controller.isGrounded && slideFinish)
                        {
                            isLeft = true;
                            state = CharacterState.RUNNING;
                            if(isFireAnimationFinish)
                            {
                            	animator.Play(runClipName);
                            }
                        }
                    }
                    else if (controller.isGrounded && (keyDownPress || Input.GetKey(KeyCode.DownArrow)))
                    {
                        bool rs = true;
                        // In Modern mode crouching can be turned off, but a vertical pipe entry
                        // below is still tried.
                        if (GameManager.Instance.gameMode == GameMode.Modern && !enableShitdownInModernMode)
                        {
                            rs = false;
                        }

                        if (rs)
                        {
                            if (isEnableNormalCollider)
                            {
                                isEnableNormalCollider = false;
                                EnableSitdownCollider();
                            }
                            // Decelerates while crouched. accelationSlideDownSpeed may set IDLE
                            // when velocity.x reaches zero, but the next lines set SHITDOWN again.
                            accelationSlideDownSpeed();
                            animator.Play(shitdownClipName);
                            state = CharacterState.SHITDOWN;
                        }
                        if(currentEntry != null)
                        {
                        	if (currentEntry.entry == IEntry.Vertical && currentEntry.CanMoveIn(myCollider2D))
                        	{
                        		playerTween.MoveIntoPipe(currentEntry);
                        	}
                        }
                    }
                    else
                    {
                        // With no direction key, speed decays to zero first; IDLE and the idle
                        // clip follow only once it is zero and the controller is grounded.
                        if (normalizedHorizontalSpeed != 0)
                        {
                            accelationDownSpeed();
                        }
                        else if (controller.isGrounded)
                        {
                            state = CharacterState.IDLE;
                            if(isFireAnimationFinish)
                            {
                            	if(isFaceRight)
                            	{
                                	animator.Play(idleClipName);
                                	isFaceRight = true;
                            	}
                            	else
                            	{
                            		animator.Play(idleClipName);
                            		isFaceRight = false;
                            	}
                            }
                        }
                    }
                }
                else
                {
                    // Continues the slide every frame until accelationSlideSpeed sets slideFinish.
                    animator.Play(slideRightClip);
                    accelationSlideSpeed();
                }
                #endregion

                
                #region Modern and Classic jump handling

                if (enableDoubleJump)
                {
                    // Swimming allows a jump anywhere. On land, the ground is required only while
                    // doubleJumpReset is true, that is, before the first jump or after the second.
                    if ((isSwimEnable) || (!isSwimEnable && (doubleJumpReset == true ? controller.isGrounded : true)))
                    {
                        if (keyJumpDown || Input.GetKey(KeyCode.Space))
                        {
                            bool rs = true;
                            if (doubleJumpReset == false)
                            {
                                if (Time.realtimeSinceStartup - startFirstJumpTime < oneStepJumpTimeDuration)
                                {
                                    rs = false; 
                                }
                            }

                            // A held key starts a jump only when not already jumping. A mid-air
                            // jump needs the jump flag or a fresh Space press.
                            if (rs && (state != CharacterState.JUMPING || keyJumpDown || Input.GetKeyDown(KeyCode.Space)))
                            {
                                // The second jump sets doubleJumpReset again, so later jumps wait
                                // for the ground.
                                if (state == CharacterState.JUMPING)
                                {
                                    doubleJumpReset = true;
                                    jumpCount = 2;
                                }
                                else
                                {
                                    state = CharacterState.JUMPING;
                                    doubleJumpReset = false;
                                    jumpCount = 1;
                                    startFirstJumpTime = Time.realtimeSinceStartup;
                                }
                                // Height h takes off at sqrt(2*h*-gravity). For example, h 2 with
                                // gravity -25 gives 10.
                                velocity.y = Mathf.Sqrt(2f * (jumpCount == 1 ? jumpHeight: doubleJumpHeight) * -gravity) ;
                                if(forceMoving == false) 
                                {
                                	animator.Play(isSwimEnable?swimClipName: jumpClipName);
                                	if(isSwimEnable == false) SoundManager.Instance.playSfx(bodyState == BodyState.LARGE ? "jump_big" : "jump_small");
                                }
                            }
                        }

                    }
                }
                else
                {
                    if ((isSwimEnable)|| (!isSwimEnable && controller.isGrounded))
                    {
                        if (keyJumpDown || Input.GetKey(KeyCode.Space))
                        {
                            // A jump from a crouch uses 20% of jumpHeight. For example, 2 becomes
                            // 0.4, giving sqrt(2*0.4*25) ≈ 4.47.
                            velocity.y =
                                Mathf.Sqrt(2f * (state == CharacterState.SHITDOWN ? jumpHeight * 0.2f : jumpHeight) * -gravity);
                            if(forceMoving == false) 
                            {
                            	animator.Play(isSwimEnable?swimClipName: state == CharacterState.SHITDOWN? shitdownClipName :jumpClipName);
                            	if(isSwimEnable == false) SoundManager.Instance.playSfx(bodyState == BodyState.LARGE ? "jump_big" : "jump_small");
                            }
                            state = CharacterState.JUMPING;
                        }
                    }
                }
                #endregion
            }

            // Marks the moment the character left the ground. Grounded frames also refresh
            // groundTimer at the end of Update.
            if (!controller.isGrounded && isGrounding)
            {
                groundTimer = Time.realtimeSinceStartup;
            }
            
            if ((Time.realtimeSinceStartup - groundTimer) > 0.1f && !controller.isGrounded && forceMoving == false)
            {
                isGrounding = false;
                // A crouch jump with down still held keeps its crouch clip instead of switching to
                // the jump clip.
                if ((state != CharacterState.JUMPING || (!keyDownPress && !Input.GetKey(KeyCode.DownArrow)))) 
                {
                    animator.Play(isSwimEnable ? swimClipName : jumpClipName);
                    state = CharacterState.JUMPING;
                }
            }
            
        }

        
        
        // Lerp moves velocity.x toward the target by deltaTime*factor of the gap. At 60 fps that
        // is about 20/60 ≈ 0.33 of the gap per frame on the ground and 5/60 ≈ 0.08 in the air.
        var smoothedMovementFactor = controller.isGrounded ? groundDamping : inAirDamping; // how fast do we change direction?
		if(forceMoving)
		{
			velocity.x = Mathf.Lerp(velocity.x, normalizedHorizontalSpeed * runSpeed + force.x, Time.deltaTime * smoothedMovementFactor);
		}
		else
		{
        	velocity.x = Mathf.Lerp(velocity.x, normalizedHorizontalSpeed * runSpeed, Time.deltaTime * smoothedMovementFactor);
		}
		velocity.y += gravity*Time.deltaTime;
		
		// Down on the ground with no upward speed skips one-way platforms for this frame.
		// velocity.y -1 pushes the character down through them.
		if(controller.isGrounded)
   		{
   			if(Input.GetKey (KeyCode.DownArrow) || keyDownDown)
   			{
   				if(velocity.y <= 0)
   				{
   					controller.ignoreOneWayPlatformsThisFrame = true;
   					velocity.y = -1;
   				}
   			}
   		}
		float clipSpeed = (velocity.x > 0 ? velocity.x : -velocity.x) * CLIP_ACC_SPEED;
        animator.CurrentClip.fps = clipSpeed < 13f ? CLIP_START_SPEED : clipSpeed;
        controller.move(velocity * Time.deltaTime);
		// grab our current _velocity to use as a base for all calculations
		velocity = controller.velocity;
        isGrounding = controller.isGrounded;
        if (controller.isGrounded)
        {
            groundTimer = Time.realtimeSinceStartup;
        }
        
	}

    /// <summary>
    /// Grounded frames in Update refresh groundTimer, so this is true only after the controller has
    /// been ungrounded for more than 0.1 s while Update runs.
    /// </summary>
    public bool IsGround()
    {
        return (Time.realtimeSinceStartup - groundTimer > 0.1f);
    }
	/// <summary>
	/// Moves the speed toward zero and clamps it there, so it never reverses. For example, with
	/// accelerationDown 7, a speed of 1 reaches 0 in about 0.14 s.
	/// </summary>
	private void accelationDownSpeed()
	{
		if(isLeft)
		{
			normalizedHorizontalSpeed += accelerationDown * Time.deltaTime;
			if(normalizedHorizontalSpeed >= 0)
			{
				normalizedHorizontalSpeed = 0;
			}
		}
		else
		{
			normalizedHorizontalSpeed-= accelerationDown * Time.deltaTime;
			if(normalizedHorizontalSpeed <= 0)
			{
				normalizedHorizontalSpeed = 0;
			}
		}
	}
	
	/// <summary>
	/// Unlike the other helpers, this stops on the sign of controller velocity.x rather than the
	/// normalized speed. At that point it zeroes the speed and sets IDLE.
	/// </summary>
	private void accelationSlideDownSpeed()
	{
		if(isLeft)
		{
			normalizedHorizontalSpeed+= accelerationShitdowSlide * Time.deltaTime;
			if(velocity.x >= 0)
			{
				normalizedHorizontalSpeed = 0;
				state = CharacterState.IDLE;
			}
		}
		else
		{
			normalizedHorizontalSpeed-= accelerationShitdowSlide * Time.deltaTime;
			if(velocity.x <= 0)
			{
				normalizedHorizontalSpeed = 0;
				state = CharacterState.IDLE;
			}
		}
	}
	
	/// <summary>
	/// Returns the slide speed to zero, flips isLeft to the new direction and sets slideFinish.
	/// That unlocks input, and the next run uses the new direction.
	/// </summary>
	private void accelationSlideSpeed()
	{
		if(isLeft)
		{
			normalizedHorizontalSpeed+= accelerationSlide * Time.deltaTime;
			if(normalizedHorizontalSpeed >= 0)
			{
				isLeft = !isLeft;
				slideFinish = true;
				normalizedHorizontalSpeed = 0;
				state = CharacterState.IDLE;
			}
		}
		else
		{
			normalizedHorizontalSpeed-= accelerationSlide * Time.deltaTime;
			if(normalizedHorizontalSpeed <= 0)
			{
				isLeft = !isLeft;
				slideFinish = true;
				normalizedHorizontalSpeed = 0;
				state = CharacterState.IDLE;
			}
		}
	}

	/// <summary>
	/// Skipped while growing or shrinking, since the scaler is resizing then. The shorter box uses
	/// 4 horizontal rays, and recalculateDistanceBetweenRays must follow any change to the ray
	/// count.
	/// </summary>
	private void EnableSitdownCollider()
	{
		if(isGrowing)return;
        if (bodyState == BodyState.LARGE)
        {
            scaler.ResizeCollider(PLAYER_LARGE_SHITDOWN_SIZE, PLAYER_LARGE_SHITDOWN_BOX_CENTER);
        }
        else
        {
            scaler.ResizeCollider(PLAYER_SMALL_SHITDOWN_SIZE, PLAYER_SMALL_SHITDOWN_BOX_CENTER);
        }
        if (controller.totalHorizontalRays != 4)
		{
			controller.totalHorizontalRays = 4;
			controller.recalculateDistanceBetweenRays();
		}
	}
	
	/// <summary>
	/// Restores the standing box for the current body size and 8 horizontal rays. Like the crouch
	/// shape, it is skipped while growing.
	/// </summary>
	public void EnableNormalCollider()
	{
		if(isGrowing)return;
        if (bodyState == BodyState.LARGE)
        {
            scaler.ResizeCollider(PLAYER_LARGE_STAND_SIZE, Vector2.zero);
        }
        else
        {
            scaler.ResizeCollider(PLAYER_SMALL_STAND_SIZE, PLAYER_SMALL_STAND_CENTER);
        }
		if(controller.totalHorizontalRays != 8)
		{
			controller.totalHorizontalRays = 8;
			controller.recalculateDistanceBetweenRays();
		}
	}
	
	/// <summary>
	/// From IDLE it restarts at ±initNormalizeSpeed with initAccelerationUp. Otherwise
	/// accelerationUp grows by 2.5 per second and is added to the speed each frame, taking about
	/// 0.54 s to go from 0.1 to 1. The last step can overshoot 1, and the next call clamps it. In
	/// other states an opposite speed is turned around gradually.
	/// </summary>
	public void accelationSpeed(bool isFaceRight)
	{
		if(state == CharacterState.IDLE)
		{
			if(isFaceRight)
			{
				accelerationUp = initAccelerationUp;
				normalizedHorizontalSpeed = initNormalizeSpeed;
			}
			else
			{
				accelerationUp = initAccelerationUp;
				normalizedHorizontalSpeed = -initNormalizeSpeed;
			}
		}
		if(isFaceRight)
		{
	        if(normalizedHorizontalSpeed < 1f)
	        {
                accelerationUp += accelerationRatio * Time.deltaTime;
				normalizedHorizontalSpeed+= accelerationUp * Time.deltaTime;
	        }
	        else
	        {
	        	normalizedHorizontalSpeed = 1f;
	        }	
		}
		else
	    {
	        if(normalizedHorizontalSpeed > -1)
	        {
                accelerationUp += accelerationRatio * Time.deltaTime;
	        	normalizedHorizontalSpeed-= accelerationUp * Time.deltaTime;
	        }
	        else
	        {
	        	normalizedHorizontalSpeed = -1f;
	        }
	    }
	}
    public bool IsStarBonus
    {
        get
        {
            return isStarBonus;
        }
    }
    public bool IsFlowerBonus
    {
        get
        {
            return isFlowerBonus;
        }
    }

    /// <summary>
    /// Needs the flower bonus, the shot delay elapsed and shots left. A pooled FireBall is spawned
    /// and shot with !isFaceRight as its direction flag. The fire clip plays only when not running,
    /// so running keeps its clip.
    /// </summary>
    public void Fire()
    {
        if (isFlowerBonus && isFireDelayFinish && maxShotCount > 0)
        {
			Vector3 pos = Vector3.zero;
			if(state == CharacterState.JUMPING)
			{
				pos = fireBallPosJumpRight.position;
			}
			else
			{
				pos = fireBallPosRight.position;
			}

            FireBall fbl = PoolUtil.Spawn<FireBall>("FireBall", pos);
            fbl.Shoot(!isFaceRight);
			isFireAnimationFinish = false;
            isFireDelayFinish = false;
            if (state != CharacterState.RUNNING)
            {
            	animator.Play(fireClipName);
	        }
            // The HUD shot count follows each shot. At zero the flower bonus ends and the fire
            // button is hidden.
            maxShotCount--;
            command.UpdateShot(maxShotCount);
            if(maxShotCount == 0)
            {
            	isFlowerBonus = false;
            	command.HideFireButton();
            }
			Invoke("OnFireFinish",0.16f);
            Invoke("OnFireDelayFinish", 0.16f);
        }
    }

    private void OnFireDelayFinish()
    {
        isFireDelayFinish = true;
    }
	
	private void OnFireFinish()
	{
		isFireAnimationFinish = true;
	}

	public Vector3 CurrentPosition()
	{
		return myTransform.position;
	}

	/// <summary>
	/// The star music plays for starTime, but isStarBonus and the blink last 2 s longer. For
	/// example, starTime 8 switches the music back at 8 s and ends the bonus at 10 s.
	/// </summary>
	public void OnGetStarBonus(float starTime)
	{
		isStarBonus = true;
		scaler.Blink();
		SoundManager.Instance.playMusic("17_hurry_starman");
		DOTween.Sequence()
			.AppendInterval(starTime)
			.AppendCallback(delegate()
			{
				SoundManager.Instance.playMusic("music_main");					

			})
			.AppendInterval(2f)
			.AppendCallback(delegate()
			{
				isStarBonus = false;
				scaler.StopBlink();
                

			});

	}

	/// <summary>
	/// Refills shots to Const.MAX_SHOT and shows the HUD controls. It blinks only when no star
	/// blink is already running.
	/// </summary>
	public void OnGetFlowerBonus()
	{
		isFlowerBonus = true;
        maxShotCount = Const.MAX_SHOT;

        command.UpdateShot(maxShotCount);
        command.BlinkHand();
		command.ShowFireButton();
		
		if(isStarBonus == false)
		{
			Blinking();
		}
	}

    /// <summary>
    /// Hits are ignored while growing or shrinking. Any bonus, star included, absorbs the hit and
    /// is lost, with no size change. Otherwise a small body dies and a large one shrinks.
    /// </summary>
    public void OnDangerousCollide()
    {
		if (isGrowing) return;

        if (IsBonusing())
        {
            SoundManager.Instance.playSfx("loss_bonus");
            ResetAllBonus();
            Blinking();

            return;
        }

        

        //Small Mario collide with enemy => die
        if (bodyState == BodyState.SMALL)
        {
            Death();
        }
        else
        {
            SoundManager.Instance.playSfx("loss_bonus");
            Blinking();
            GrowDown();
        }
    }

    /// <summary>
    /// Blinks for 2 s. If a star is active when the time ends, the blink is left on for the star's
    /// sequence to stop.
    /// </summary>
    protected void Blinking()
    {
    	if(isBliking == true || isDeath == true) return;
        isBliking = true;
		scaler.Blink();
        DOTween.Sequence()
            .AppendInterval(2f)
            .AppendCallback(delegate()
            {
                if (!isStarBonus)
                {
                	isBliking = false;
					scaler.StopBlink();
                }
                
            });
    }
    
    /// <summary>
    /// bodyState becomes LARGE only after the 1 s grow. Until then isGrowing makes
    /// OnDangerousCollide ignore hits and blocks collider reshaping. The animation is paused
    /// meanwhile.
    /// </summary>
    public void OnGetMushroomBonus()
    {
		if (bodyState == BodyState.LARGE ||isGrowing) return;
		isGrowing = true;
       	if(isStarBonus == false)
		{
			Blinking();
		}
		animator.Pause();
		scaler.GrowUp(isLeft, 0.5f, 1f);
		SoundManager.Instance.playSfx("item_rise");
		DOTween.Sequence()
            .AppendInterval(1f)
            .AppendCallback(delegate()
            {
                isGrowing = false;
				bodyState = BodyState.LARGE;
				animator.Resume();
            });
    }

    /// <summary>
    /// The isDeath guard makes repeat calls do nothing. Disabling the collider and launching the
    /// Rigidbody2D upward with gravityScale 3 makes the body fall off screen. Lives are decremented
    /// with a floor of 0. The body and bonus fields are reset before SavePlayerState receives this
    /// object, and zero lives ends the game instead of restarting it.
    /// </summary>
    public void Death()
    {
		if (!isDeath)
		{
			isDeath = true;

			animator.Play(deathClipName);
			
			bodyState = BodyState.SMALL;
			
			isFlowerBonus = false;
			
			isStarBonus = false;
            
			var rig = GetComponent<Rigidbody2D>();
            rig.gravityScale = 3;
            rig.velocity = new Vector3(0, 10, 0);

			int currentLife = PrefManager.CurrentLife() - 1;
			if (currentLife < 0) currentLife = 0;

			scaler.StopBlink();

            GetComponent<Collider2D>().enabled = false;
			PrefManager.SaveCurrentLife(currentLife);
			PrefManager.SavePlayerState(this);

			if (currentLife == 0)
			{
				GameManager.Instance.GameOver();
			}
			else
			{
				GameManager.Instance.GameRestart();
			}
			SoundManager.Instance.stopMusic();
			SoundManager.Instance.playSfx("08-you-re-dead");
		}
    }

    /// <summary>
    /// Mirrors OnGetMushroomBonus without its guard. The body becomes SMALL after the 1 s shrink.
    /// </summary>
    public void GrowDown()
    {
		isGrowing = true;
		animator.Pause();
		scaler.GrowDown(isLeft, 1f);
		SoundManager.Instance.playSfx("item_rise");
		DOTween.Sequence()
            .AppendInterval(1f)
            .AppendCallback(delegate()
            {
                isGrowing = false;
				bodyState = BodyState.SMALL;
				animator.Resume();

            });
    }

    public bool IsBonusing()
    {
        return (isStarBonus || isFlowerBonus);
    }
    /// <summary>
    /// Removes only one bonus, and the star takes priority. A hit while holding both keeps the
    /// flower.
    /// </summary>
    protected void ResetAllBonus()
    {
    	if(isStarBonus)
    	{
    		isStarBonus = false;
			SoundManager.Instance.playMusic("music_main");
    	}
    	else if(isFlowerBonus)
    	{
    		isFlowerBonus = false;
    		maxShotCount = 0;
            command.UpdateShot(maxShotCount);
            command.HideFireButton();
    	}
    }
    public CharacterState State
    {
        get
        {
            return state;
        }
    }

    public void SetIdle()
    {
        animator.Play(idleClipName);
    }
	
	public Scaler Scaler
	{
		get
		{
			return scaler;
		}
	}

	public bool IsJumping
	{
		get
		{
			return state == CharacterState.JUMPING;
		}
	}

	/// <summary>
	/// Setting this stops horizontal drive and plays idle. Update then returns early, so no more
	/// input is read.
	/// </summary>
	public bool IsWin
	{
		get
		{
			return isWin;
		}
		set
		{
			isWin = value;
			animator.Play(idleClipName);
            normalizedHorizontalSpeed = 0;
		}
	}

	public CharacterController2D Controller
	{
		get
		{
			return controller;
		}
	}

	public void SetSpriteScale(Vector3 newScale)
	{
		currentScale = newScale;
	}

	public void SetCurrentEntryPipe(EntryPipe pipe)
	{
		currentEntry = pipe;
	}
	
	/// <summary>
	/// enableDoubleJump comes only from saved prefs and defaults to false. A saved large body is
	/// grown in 0.1 s rather than the usual 0.5.
	/// </summary>
	public void LoadPlayerState()
	{
		if(PrefManager.IsLargeBody() == true)
		{
			bodyState = BodyState.LARGE;
			scaler.GrowUp(isLeft, 0.1f, 1f);
		}
		enableDoubleJump = PrefManager.GetBool(PrefKey.DoubleJumpEnable, false);
		isFlowerBonus = PrefManager.IsFlowerBonus();
		maxShotCount = PrefManager.GetInt(PrefKey.CurrentShot, 0);
		if(isFlowerBonus)
		{
			command.ShowFireButton();
			command.UpdateShot(maxShotCount);
		}
		else
		{
			command.HideFireButton();
		}
	}
	
	/// <summary>
	/// Disabling this component stops Update. The character is snapped beside the pole by half its
	/// width minus 0.1 and slides to y = height/2 + 1.1, taking distance/speed seconds: from y 6 to
	/// 1.5 at speed 3 takes 1.5 s. After a 0.5 s pose, it runs to the castle.
	/// </summary>
	public void ClimbFlag(float speed, Vector3 fromPos)
	{
		SoundManager.Instance.playSfx("flagpole");
		state = CharacterState.CLIMBING;
		animator.Play(climbFlagClip);
		enabled = false;
		fromPos.x -= scaler.CurrentWidth*0.5f -  0.1f;
		fromPos.y = myTransform.position.y; 
		myTransform.position = fromPos;
		Vector3 destinationPos = myTransform.position;
		destinationPos.y = scaler.CurrentHeigh/2 + 1.1f;
		
		DOTween.Sequence()
			.Append(myTransform.DOMove(destinationPos, (myTransform.position.y - destinationPos.y)/speed))
			.AppendCallback(delegate()
			{
				animator.Play(stopPoleFlag);
			})
			.AppendInterval(0.5f)
			.AppendCallback(delegate()
			{										
				animator.Play(runClipName);
				MoveToCastle(speed);
			});
	}
	
	/// <summary>
	/// Snaps y to height/2 + 0.64 and walks 5.5 units right in 5.5/speed seconds. It then hides the
	/// mesh and reports the win.
	/// </summary>
	public void MoveToCastle(float speed)
	{
		SoundManager.Instance.stopMusic();
		SoundManager.Instance.playSfx(PrefManager.WorldClear() ? "world_clear" : "music_level_complete");
		myTransform.position = new Vector3(myTransform.position.x, scaler.CurrentHeigh/2 + 0.64f, 0);
		Vector3 destination = myTransform.position;
		destination.x += 5.5f;
		DOTween.Sequence()
			.Append(myTransform.DOMove(destination, (destination.x - myTransform.position.x)/speed))
			.AppendCallback(delegate()
			{
				SetIdle();
				myMesh.enabled = false;
				GameManager.Instance.GameWin();
			});
	}
	
	public void IncreaseSkinWidth()
	{
		GetComponent<CharacterController2D>().skinWidth = STAND_SLIPER_SKILL_WIDTH;
	}
	
	public void ResetSkillWidth()
	{
		GetComponent<CharacterController2D>().skinWidth = DEFAULT_SKILL_WIDTH;
	}
	
	public void ReoderLayer(int order)
	{
		sprite.SortingOrder = order;
	}

	/// <summary>
	/// Other code can lock or unlock input handling through this, while gravity and movement keep
	/// running.
	/// </summary>
	public bool IsDisabled
	{
		get
		{
			return disabled;
		}
		set
		{
			 disabled = value;
		}
	}
	
	public void DisableSwimable()
	{
		isSwimEnable = false;
		gravity = realGravity;
		jumpHeight = realJumpHeight;
		doubleJumpHeight = realDoubleJumpHeight;
		runSpeed = realRunSpeed;
	}
	
	public void EnableSwimable()
	{
		isSwimEnable = true;
		gravity = swimGravity;
		jumpHeight = swimHeight;
		doubleJumpHeight = swimHeight;
		runSpeed = swimRunSpeed;
	}

	public void ChangePlayerLayer(string layerName)
	{
		gameObject.layer = LayerMask.NameToLayer(layerName);
	}

	public Collider2D colliderPlayer()
	{
		return myCollider2D;
	}

    /// <summary>
    /// Classic mode swaps every clip name for its c-prefixed version. SetIdle then plays the idle
    /// clip of the chosen mode.
    /// </summary>
    private void ResetClipName()
    {
        var mode = PrefManager.GetGameMode();
        if (mode == GameMode.Classic)
        {
            slideRightClip = "cslide_right";
            runClipName = "crun";
            shitdownClipName = "cshitdown";
            idleClipName = "cidle";
            swimClipName = "cswim";
            jumpClipName = "cjump";
            fireClipName = "cplayer_fire_right";
            deathClipName = "cdeath";
            stopPoleFlag = "cstop_pole_flag";
            climbFlagClip = "cclimb";
        }

        SetIdle();
    }
}
