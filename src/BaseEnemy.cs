/*
 * Shared base for enemies and bonus items. An instance stays idle while it polls its horizontal
 * distance to the player; once the player is in range it becomes active, stops polling and calls
 * DoActiveAction. Only active instances react to trigger contacts, which are routed by the other
 * collider's tag into virtual hooks that subclasses override. Player contacts are split into star,
 * from-above, from-below and side cases, using short line casts around a width by heigh box
 * centred on the transform. isCollidingWithPlayer lets one contact be handled until the matching
 * trigger exit clears it.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class BaseEnemy : MonoBehaviour
{
	/// <summary>
	/// Together with heigh, sets the box, centred on the transform, that places every line cast
	/// below.
	/// </summary>
	public float width;

	public float heigh;

	/// <summary>
	/// Gap between a box edge and each ray, so the rays start just outside the box.
	/// </summary>
	public float rayCastMargin = 0.02f;

	/// <summary>
	/// Used when the player's x is lower than this object's x. activeRangeRight applies when the
	/// player's x is equal or higher.
	/// </summary>
	public float activeRangeLeft = 6f;

	public float activeRangeRight = 6f;

	protected bool isDeath;

	protected bool isActive;

	protected bool isCollidingWithPlayer;

	protected Player player;

	protected Transform playerTrans;

	protected tk2dSpriteAnimator animator;

	protected Movement moveController;

	protected float distance;

	protected tk2dSprite sprite;

	/// <summary>
	/// Current polling interval. It is compared with exact literals, so the repeat is rescheduled
	/// only when the interval tier changes.
	/// </summary>
	protected float currentCheckActiveDuration = 0f;

	protected bool isBonus = false;

	public Transform myTransform
	{
		get;
		protected set;
	}

	private void Awake()
	{
		this.myTransform = base.transform;
		this.animator = base.GetComponent<tk2dSpriteAnimator>();
		this.moveController = base.GetComponent<Movement>();
	}

	private void Start()
	{
		this.player = GameManager.Instance.Player;
		this.playerTrans = GameManager.Instance.PlayerTrans;
		this.DoStart();
		// Polling starts almost continuously. The first run that reaches the tier logic moves it
		// to the 0.5 s or the 0.0167 s tier.
		this.currentCheckActiveDuration = 0.001f;
		base.InvokeRepeating("DoCheckActive", 0f, this.currentCheckActiveDuration);
		this.isBonus = this.isBosnus();
	}

	/// <summary>
	/// True for the three bonus tags. Bonus objects still reach the hooks, but this base never
	/// hurts or bounces the player for them.
	/// </summary>
	private bool isBosnus()
	{
		return base.tag.Equals("MushRoom") || base.tag.Equals("FlowerBonus") || base.tag.Equals("StarBonus");
	}

	public virtual void DoStart()
	{
	}

	/// <summary>
	/// ResetAll runs on every enable, which Unity calls before Start on the first activation.
	/// </summary>
	private void OnEnable()
	{
		this.ResetAll();
	}

	public virtual void DoActiveAction()
	{
	}

	/// <summary>
	/// Example with activeRangeRight 6 and the player to the right: at distance 12 (more than 6 +
	/// 5) polling drops to every 0.5 s, at 8 it speeds up to every 0.0167 s, and at 5 the object
	/// activates and polling is cancelled. While the player is disabled, nothing happens.
	/// </summary>
	private void DoCheckActive()
	{
		if (this.isActive || this.playerTrans == null || this.player.IsDisabled)
		{
			return;
		}
		this.distance = this.playerTrans.position.x - this.myTransform.position.x;
		float activeRange = (this.playerTrans.position.x >= this.myTransform.position.x) ? this.activeRangeRight : this.activeRangeLeft;
		// Absolute horizontal gap; vertical distance plays no part.
		this.distance = ((this.distance <= 0f) ? (-this.distance) : this.distance);
		if (this.distance > activeRange + 5f)
		{
			if (this.currentCheckActiveDuration != 0.5f)
			{
				this.currentCheckActiveDuration = 0.5f;
				base.CancelInvoke("DoCheckActive");
				base.InvokeRepeating("DoCheckActive", 0f, this.currentCheckActiveDuration);
			}
		}
		else if (this.currentCheckActiveDuration != 0.0167f)
		{
			this.currentCheckActiveDuration = 0.0167f;
			base.CancelInvoke("DoCheckActive");
			base.InvokeRepeating("DoCheckActive", 0f, this.currentCheckActiveDuration);
		}
		if (this.distance < activeRange)
		{
			this.isActive = true;
			this.DoActiveAction();
			base.CancelInvoke("DoCheckActive");
		}
	}

	protected void OnTriggerEnter2D(Collider2D col)
	{
		// Contacts that arrive before activation are dropped, not queued.
		if (!this.isActive)
		{
			return;
		}
		switch (col.tag)
		{
		case "Player":
			// Repeated enters are ignored until OnTriggerExit2D clears the flag.
			if (!this.isCollidingWithPlayer)
			{
				this.isCollidingWithPlayer = true;
				if (this.player.IsStarBonus)
				{
					this.OnCollideWithStarPlayer(col);
				}
				else
				{
					bool isSideTouch = true;
					// A grounded player always counts as a side touch. Only an airborne player can
					// count as landing on top or hitting from below.
					if (!this.player.Controller.isGrounded)
					{
						Vector3 playerPos = this.player.CurrentPosition();
						Vector3 position = this.myTransform.position;
						Vector2 playerSize = new Vector2(this.player.Scaler.CurrentWidth, this.player.Scaler.CurrentHeigh);
						Vector2 size = new Vector2(this.width, this.heigh);
						float xDistance = playerPos.x - position.x;
						xDistance = ((xDistance <= 0f) ? (-xDistance) : xDistance);
						// Example: a player width of 0.16 and a width of 0.24 give a threshold of
						// 0.2. Centres up to 0.2 apart are tested with rays; wider gaps stay side
						// touches.
						if (xDistance <= (playerSize.x + size.x) * 0.5f)
						{
							isSideTouch = false;
							// Above is tested before below. If neither line cast's first hit is
							// this player collider, the contact falls back to a side touch.
							if (this.CollideFromAbove(col))
							{
								if (!this.isBonus)
								{
									// The bounce is applied before the hook runs, and bonuses skip
									// it.
									this.ForcePlayerJump();
								}
								this.OnAboveCollideWithPlayer(col);
							}
							else if (this.CollideFromBelow(col))
							{
								this.OnBelowCollideWithPlayer(col);
							}
							else
							{
								isSideTouch = true;
							}
						}
					}
					if (isSideTouch)
					{
						// A stopped object tagged KoopaRoot leaves the outcome to
						// OnCheckMovingForKoopaRoot instead of hurting the player.
						if (base.tag.Equals("KoopaRoot"))
						{
							if (this.moveController.MoveState == MoveState.STOP)
							{
								if (!this.isBonus)
								{
									this.OnCheckMovingForKoopaRoot(col);
								}
							}
							else if (!this.isBonus)
							{
								this.player.OnDangerousCollide();
							}
						}
						else if (!this.isBonus)
						{
							this.player.OnDangerousCollide();
						}
					}
				}
			}
			break;
		case "Background":
		// All six platform tags go to the same hook. IsCollidePlatform tests the same six tags.
		case "OneWayPlatform":
		case "EntryPipe":
			this.OnCollideWithPlatform(col);
			break;
		case "Brick":
		case "Pipe":
			this.OnCollideWithPlatform(col);
			break;
		case "BlackBox":
			this.OnCollideWithPlatform(col);
			break;
		case "FireBall":
			this.OnCollideWithFireball(col);
			break;
		case "KoopaRoot":
			this.OnCollideWithKoopaRoot(col);
			break;
		case "Boundary":
			this.OnCollideWithBoundary(col);
			break;
		default:
			this.OnCollideWithSomething(col);
			break;
		}
	}

	public virtual void OnCollideWithStarPlayer(Collider2D col)
	{
	}

	public virtual void OnAboveCollideWithPlayer(Collider2D col)
	{
	}

	public virtual void OnBelowCollideWithPlayer(Collider2D col)
	{
	}

	public virtual void OnCollideWithPlatform(Collider2D col)
	{
	}

	public virtual void OnCollideWithFireball(Collider2D col)
	{
	}

	public virtual void OnCollideWithSomething(Collider2D col)
	{
	}

	public virtual void OnCollideWithKoopaRoot(Collider2D col)
	{
	}

	public virtual void OnCollideWithBoundary(Collider2D col)
	{
	}

	public virtual void OnBesideCollideWithPlayer(Collider2D col)
	{
	}

	public virtual void OnCheckMovingForKoopaRoot(Collider2D col)
	{
	}

	protected virtual void DoTriggerExit(Collider2D col, bool hasLeftBackground, bool hasRightBackground)
	{
	}

	protected virtual void ResetAll()
	{
	}

	private void OnTriggerExit2D(Collider2D collider)
	{
		// The ground probes are taken on every exit, whether or not the object is active.
		this.DoTriggerExit(collider, this.HasLeftBackground(), this.HasRightBackground());
		if (this.isActive && collider.CompareTag("Player"))
		{
			this.isCollidingWithPlayer = false;
		}
	}

	private Vector2 GetAboveRayPos()
	{
		// Example: at (0,0) with width 0.2, heigh 0.2 and margin 0.02, the ray runs from (-0.1,
		// 0.12) to (0.1, 0.12).
		Vector2 rayPos = this.myTransform.position;
		rayPos.y += this.heigh * 0.5f + this.rayCastMargin;
		rayPos.x -= this.width * 0.5f;
		return rayPos;
	}

	protected bool CollideFromAbove(Collider2D col)
	{
		Vector2 aboveRayPos = this.GetAboveRayPos();
		// Linecast reports only the first collider hit, so anything nearer on the line makes this
		// false even when col is above.
		return Physics2D.Linecast(aboveRayPos, aboveRayPos + Vector2.right * this.width).collider == col;
	}

	private Vector2 GetRightRayPos()
	{
		Vector2 rayPos = this.myTransform.position;
		rayPos.x += this.width * 0.5f + this.rayCastMargin;
		return rayPos;
	}

	protected bool CollideFromRight(Collider2D col)
	{
		Vector2 rightRayPos = this.GetRightRayPos();
		// Starts one margin past the right edge at centre height and reaches one more width to the
		// right.
		return Physics2D.Linecast(rightRayPos, rightRayPos + Vector2.right * this.width).collider == col;
	}

	private Vector2 GetLeftRayPos()
	{
		Vector2 rayPos = this.myTransform.position;
		rayPos.x -= this.width * 0.5f + this.rayCastMargin;
		return rayPos;
	}

	private Vector2 GetLeftEntryPipeRayPos()
	{
		Vector2 rayPos = this.myTransform.position;
		rayPos.x -= this.width * 0.5f + this.rayCastMargin;
		rayPos.y -= this.heigh * 0.5f - this.rayCastMargin;
		return rayPos;
	}

	protected bool CollideFromLeft(Collider2D col)
	{
		Vector2 leftRayPos = this.GetLeftRayPos();
		return Physics2D.Linecast(leftRayPos, leftRayPos - Vector2.right * this.width).collider == col;
	}

	protected bool CollideFromLeftEntryPipe(Collider2D col)
	{
		Vector2 leftEntryPipeRayPos = this.GetLeftEntryPipeRayPos();
		// Vertical ray just left of the box, running from one margin above its bottom to one
		// margin below its top.
		return Physics2D.Linecast(leftEntryPipeRayPos, leftEntryPipeRayPos + Vector2.up * (this.heigh - 2f * this.rayCastMargin)).collider == col;
	}

	private Vector2 GetBelowRayPos()
	{
		Vector2 rayPos = this.myTransform.position;
		rayPos.x -= this.width * 0.5f;
		rayPos.y -= this.heigh * 0.5f + this.rayCastMargin;
		return rayPos;
	}

	protected bool CollideFromBelow(Collider2D col)
	{
		Vector2 belowRayPos = this.GetBelowRayPos();
		return Physics2D.Linecast(belowRayPos, belowRayPos + Vector2.right * this.width).collider == col;
	}

	private Vector2 GetLeftBgRayPos()
	{
		Vector2 rayPos = this.myTransform.position;
		rayPos.x -= this.width * 0.5f + this.rayCastMargin;
		rayPos.y -= this.heigh * 0.5f + 2f * this.rayCastMargin;
		return rayPos;
	}

	protected bool HasLeftBackground()
	{
		Vector2 leftBgRayPos = this.GetLeftBgRayPos();
		// Starts outside the left edge, two margins below the bottom, and reaches one width
		// further left. Any collider counts, whatever its tag.
		return Physics2D.Linecast(leftBgRayPos, leftBgRayPos - Vector2.right * this.width).collider != null;
	}

	private Vector2 GetRightBgRayPos()
	{
		Vector2 rayPos = this.myTransform.position;
		rayPos.x += this.width * 0.5f + this.rayCastMargin;
		rayPos.y -= this.heigh * 0.5f + 2f * this.rayCastMargin;
		return rayPos;
	}

	protected bool HasRightBackground()
	{
		Vector2 rightBgRayPos = this.GetRightBgRayPos();
		return Physics2D.Linecast(rightBgRayPos, rightBgRayPos + Vector2.right * this.width).collider != null;
	}

	protected void ForcePlayerJump()
	{
		// The upward impulse depends on the game mode: 0.32 in Classic, 0.759 otherwise.
		if (GameManager.Instance.gameMode == GameMode.Classic)
		{
			this.player.ForceJump(new Vector2(0f, 0.32f));
		}
		else
		{
			this.player.ForceJump(new Vector2(0f, 0.759f));
		}
	}

	public float Width
	{
		get
		{
			return this.width;
		}
	}

	public float Heigh
	{
		get
		{
			return this.heigh;
		}
	}

	protected bool IsCollidePlatform(Collider2D col)
	{
		return col.CompareTag("Background") || col.CompareTag("OneWayPlatform") || col.CompareTag("Brick") || col.CompareTag("BlackBox") || col.CompareTag("Pipe") || col.CompareTag("EntryPipe");
	}
}
