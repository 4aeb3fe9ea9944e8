/*
 * Moves an enemy in one of two ways. In path mode, a HOTween tween loops the transform along an
 * HOPath back and forth for ever, and a self-repeating DOTween sequence flips the sprite each leg.
 * In velocity mode, the methods set the Rigidbody2D velocity and mirror the sprite to face the
 * direction of travel. moveState records the latest action for HasBackgroud and other callers.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Path;
using DG.Tweening;

public class Movement : MonoBehaviour {
	public bool moveByPath;
	public float speed = 2.0f;

	private Transform myTransfrom;
	private MoveState moveState;

	private tk2dSprite sprite;
	
	private HOPath movePath;
	private Holoville.HOTween.Tweener tweener;

	private Rigidbody2D mRigidBody2D;

	private float duration;
	private bool movingLeft = true;
	private Vector3 currentScale;

	void Awake() {
		myTransfrom = transform;

		sprite = GetComponent<tk2dSprite>();
		// Taken once, so MoveLeft and MoveRight only change the sign of its x.
		currentScale = sprite.scale;

		if(moveByPath) {
			movePath = GetComponent<HOPath>();
		}
		mRigidBody2D = GetComponent<Rigidbody2D>();
	}

	#region Movement by Path
	public float StartMovingByPath() {
		duration = BatAI.CalcDurationByPath(movePath, speed);
		FlipX();
		// Duration is one leg; Yoyo with -1 loops runs back and forth for ever.
		tweener = HOTween.To(myTransfrom, duration, new TweenParms()
				.Prop("position", movePath.MakePlugVector3Path().Is2D(false))
				.Ease(EaseType.Linear)
				.Loops (-1, Holoville.HOTween.LoopType.Yoyo));
		// Returns the leg duration so callers can time actions to it.
		return duration;
	}

	public float StartMovingByPathNoFlip() {
		duration = BatAI.CalcDurationByPath(movePath, speed);
		tweener = HOTween.To(myTransfrom, duration, new TweenParms()
				 .Prop("position", movePath.MakePlugVector3Path().Is2D(false))
				 .Ease(EaseType.Linear)
				 .Loops (-1, Holoville.HOTween.LoopType.Yoyo));
		return duration;
	}

	void FlipX() {
		// Targets this so DOTween.Kill(this) in StopTween can stop the chain. Each completion
		// flips the sprite and schedules the next flip one leg later, matching the yoyo turns.
		// movingLeft starts true, so the first flip faces right.
		DOTween.Sequence().SetTarget(this).AppendInterval(duration).OnComplete(delegate() {
				movingLeft = !movingLeft;
				if(movingLeft) {
					sprite.scale = Vector3.one;
					moveState = MoveState.MOVING_LEFT;
				} else {
					sprite.scale = new Vector3(-1, 1, 1);
					moveState = MoveState.MOVING_RIGHT;
				}
				FlipX();
		});
	}

	#endregion

	#region Movement by Velocity
	public void MoveDown() {
		moveState = MoveState.FALLING;

		mRigidBody2D.velocity = Vector2.zero;
		// Speed 2 gives a velocity of (0, -4).
		mRigidBody2D.velocity = Vector2.up * (- 2 * speed);
	}

	public void MoveUp() {
		moveState = MoveState.UPPING;

		mRigidBody2D.velocity = Vector2.zero;
		mRigidBody2D.velocity = Vector2.up * (2 * speed);
	}

	public void SlowMoveDown() {
		moveState = MoveState.FALLING;
		mRigidBody2D.velocity = Vector2.up * (- 2 * speed);
	}

	public void MoveLeft() {
		moveState = MoveState.MOVING_LEFT;

		// Left always uses a positive x scale and right a negative one, so the unflipped sprite
		// faces left.
		currentScale.x = currentScale.x > 0 ? currentScale.x : -currentScale.x;
		sprite.scale = currentScale;
		mRigidBody2D.velocity = Vector2.zero;
		mRigidBody2D.velocity = - speed * Vector2.right;
	}

	public void MoveRight() {
		moveState = MoveState.MOVING_RIGHT;

		currentScale.x = currentScale.x > 0 ? -currentScale.x : currentScale.x;
		sprite.scale = currentScale;
		mRigidBody2D.velocity = Vector2.zero;
		mRigidBody2D.velocity = Vector2.right * speed;
	}

	public void StopMoving() {
		moveState = MoveState.STOP;
		if(moveByPath) {
			StopTween();
		} else {
			mRigidBody2D.velocity = Vector2.zero;
		}
	}

	public void FreeFallRotate() {
		moveState = MoveState.FALLING;

		// Turning off the collider and the fixed angle lets the body fall through the level while
		// spinning, with gravity scale 3 and launch velocity (-3, 6).
		GetComponent<Collider2D>().enabled = false;
		mRigidBody2D.fixedAngle = false;
		mRigidBody2D.gravityScale = 3;
		mRigidBody2D.velocity = new Vector3(-3, 6, 0);
	}
	#endregion
	
	public MoveState MoveState {
		get { return moveState; }
	}

	public bool HasBackgroud(bool hasLeftBackground, bool hasRightBackground) {
		// True only when the current move direction has a background flag set on that side.
		if((moveState == MoveState.MOVING_LEFT && hasLeftBackground) || (moveState == MoveState.MOVING_RIGHT && hasRightBackground)) {
			return true;
		}

		return false;
	}

	public void StopTween() {
		tweener.RestartIncremental();
		tweener.Pause();
		DOTween.Kill(this);
	}
}
