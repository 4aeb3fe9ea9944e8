/*
 * Moves an enemy along a path at constant speed and handles its two ways of dying. DoStart caches
 * the path and animator, and activation plays the fly-up animation and starts Fly. Fly turns the
 * path length into a tween duration, can run a double-speed opening phase, and schedules removal
 * for when the path ends. Collisions go to Death (the bird is launched and a coin appears) or to
 * FreeFallDeath (a spinning fall and a CoinNumber popup). Both are guarded by isDeath and both
 * schedule OnAutoRelease two seconds later.
 */
using UnityEngine;
using Holoville.HOTween.Path;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using DG.Tweening;

public class BirdFlyUp : BaseEnemy 
{
	public float speed;

	public float speedUpDuration;

	private HOPath movePath;

	private float duration;

	/// <summary>
	/// Position tween along the path. Its timeScale is changed for the speed-up phase, and it is
	/// paused when the bird dies so physics can move the body.
	/// </summary>
	private Holoville.HOTween.Tweener tweener;

	public override void DoStart ()
	{
		movePath = GetComponent<HOPath>();
		animator = GetComponent<tk2dSpriteAnimator>();
	}
	
	public override void DoActiveAction()
	{
		animator.Play("bird_fly_up");
		Fly();
	}
	
	public void Fly()
	{
		float distance = 0.0f;
		// Adds up the straight-line lengths between consecutive points. For points
		// (0,0),(3,0),(3,4), distance is 3+4=7, and with speed 2 the duration is 3.5 seconds.
		for(int i = 0 ; i < movePath.Points.Length - 1; i++)
		{
			distance += Vector3.Distance(movePath.Points[i], movePath.Points[i+1]);
		}
		duration = distance/speed;
		// A linear ease keeps the speed constant, so the tween really covers distance/speed units
		// per second.
		tweener = HOTween.To(myTransform , duration , new TweenParms()
			.Prop("position" ,movePath.MakePlugVector3Path().Is2D(false))
			.Ease(EaseType.Linear));
		// A non-zero speedUpDuration runs the tween at double rate until StopSpeedUp restores
		// normal rate and switches to the plain fly animation.
		if(speedUpDuration != 0)
		{
			tweener.timeScale = 2;
			Invoke("StopSpeedUp" , speedUpDuration);
		}
		// The destroy time is based on the normal-rate duration.
		Invoke("OnAutoRelease" , duration);
	}
	
	private void StopSpeedUp()
	{
		animator.Play("bird_fly");
		tweener.timeScale = 1;
	}

	public override void OnCollideWithFireball (Collider2D col)
	{
		Death();
	}

	public override void OnAboveCollideWithPlayer (Collider2D col)
	{
		Death();
	}

	public override void OnCollideWithBoundary(Collider2D col)
	{
	}
	
	public override void OnBelowCollideWithPlayer (Collider2D col)
	{
		FreeFallDeath();
	}

	public override void OnCollideWithStarPlayer (Collider2D col)
	{
		FreeFallDeath();
	}

	public override void OnCollideWithKoopaRoot(Collider2D col)
	{
		FreeFallDeath();
	}

	public override void OnCollideWithPlatform (Collider2D col)
	{
	}
	
	private void FreeFallDeath()
	{
		// Only the first killing hit counts. Later collisions find isDeath set and do nothing.
		if(!isDeath)
		{
			isDeath = true;
			//stop all tween
			GetComponent<Collider2D>().enabled = false;
			SoundManager.Instance.playSfx("kill_enemy");
			animator.Stop();
			// Pausing the path tween lets the Rigidbody2D gravity and force below move the body.
			// DOTween tweens targeted at the game object are killed on the next line.
			tweener.Pause();
			DOTween.Kill(gameObject);
			// Unlocking rotation plus gravity scale 3 and an up-left push give a tumbling arc
			// while DORotate spins the sprite.
			GetComponent<Rigidbody2D>().fixedAngle = false;
			GetComponent<Rigidbody2D>().gravityScale = 3;
			GetComponent<Rigidbody2D>().AddForce(new Vector3(-2 , 4 , 0));
			myTransform.DORotate(new Vector3(0 , 0 , 900), 1, RotateMode.FastBeyond360);
			Invoke("OnAutoRelease" , 2.0f);
			PoolUtil.Spawn<CoinNumber>("CoinNumber" , myTransform.position).SpinUp(1000);
		}
	}

	private void Death()
	{
		if(!isDeath)
		{
			GetComponent<Collider2D>().enabled = false;
			tweener.Pause();
			DOTween.Kill(gameObject);
			isDeath = true;
			animator.Stop();
			// Here the velocity is set directly, up and to the left, instead of applying a force.
			GetComponent<Rigidbody2D>().velocity = new Vector3(-3, 6 , 0);
			GetComponent<Rigidbody2D>().gravityScale = 3;
			Vector3 spawCoinPos = myTransform.position;
			// The coin appears slightly below the bird's position.
			spawCoinPos.y -= 0.1f;
			PoolUtil.Spawn<Coin>("Coin", spawCoinPos).SpinUp(true , true);
			Invoke("OnAutoRelease" , 2.0f);
			SoundManager.Instance.playSfx("kill_enemy");
		}
	}

	protected override void ResetAll ()
	{
	}

	private void OnAutoRelease()
	{
		// Guards against the object having already been destroyed by an earlier scheduled release.
		if(gameObject != null)
		{
			Destroy(gameObject);
		}
	}
}
