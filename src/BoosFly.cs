/*
 * Controls a boss that tracks the player horizontally inside clamped bounds and periodically drops
 * Koopa enemies. Each frame Update picks a target x and starts a DOMove toward it, unless a move
 * is already running. Activation starts SpawnEnemy once a second later and then every five
 * seconds. Fireball hits reduce health, and at zero Death cancels the repeating calls, plays the
 * death animation, sinks the boss and destroys it after three seconds.
 */
using UnityEngine;
using DG.Tweening;

public class BoosFly : BaseEnemy 
{
	public float speed = 2;

	public float xMargin = 1f;

	public float xSmooth = 8f;

	public Vector2 maxXAndY;

	public Vector2 minXAndY;

	public float canSpawnDistanceWithPlayer = 1.5f;

	private float targetX;

	private Tweener tweener;

	private float realDistance;

	/// <summary>
	/// Set while a DOMove is running and cleared by its OnComplete, so only one move tween exists
	/// at a time.
	/// </summary>
	private bool isMoving;

	int heath = 5;

	private void Update ()
    {		
		if (!Application.isPlaying)
		{
			return;
		}
		targetX = playerTrans.position.x;
		float distance = myTransform.position.x - playerTrans.position.x;
		// Inside the xMargin dead zone the target is the player's x itself. Outside it, the boss
		// closes a fraction xSmooth*deltaTime of the gap, for example 8*0.016 = 0.128 of the
		// distance.
		if(distance > 0 ? distance > xMargin : distance < -xMargin)
		{
			targetX = Mathf.Lerp(myTransform.position.x, playerTrans.position.x, xSmooth * Time.deltaTime);
		}

		// Clamps the target into [minXAndY.x, maxXAndY.x].
		targetX = targetX < minXAndY.x ? minXAndY.x :
					targetX > maxXAndY.x ? maxXAndY.x : 
						targetX;
		
		Vector3 targetPos = new Vector3(targetX, myTransform.position.y, 0);
		realDistance = targetPos.x - myTransform.position.x;
		// The allowed distance depends on direction: activeRangeLeft when the target is to the
		// right of the boss, activeRangeRight otherwise.
		float coppareLine = realDistance > 0 ? activeRangeLeft : activeRangeRight;
		realDistance = realDistance > 0 ? realDistance : - realDistance;
		if(realDistance < coppareLine && !isMoving)
		{
			isMoving = true;
			// Duration is distance/speed, so the move runs at a steady speed. For example, a
			// 3-unit move at speed 2 takes 1.5 seconds.
			myTransform.DOMove(targetPos,realDistance/speed , false).OnComplete(delegate {isMoving = false;});
		}
	}

	public override void DoActiveAction ()
	{
		InvokeRepeating("SpawnEnemy", 1, 5);
	}
	
	public void SpawnEnemy()
	{
		// realDistance is the last horizontal gap computed in Update, so spawning only happens
		// when the boss is close to its target.
		if(realDistance < canSpawnDistanceWithPlayer)
		{
			KoopaNormal koopa = PoolUtil.Spawn<KoopaNormal>("TroopaNoAutoMove", myTransform.position);
			koopa.PutToWorld();
		}
	}

	public override void OnCollideWithFireball(Collider2D col)
	{
		OnGetDamage();
	}
	
	private void OnGetDamage()
	{
			heath--;
			if(heath <= 0)
			{
				Death();
			} 
	}
	
	private void Death()
	{
		CancelInvoke("CheckToShoot");
		CancelInvoke("SpawnEnemy");
		animator.Play("boss_fire_die");
		moveController.StopMoving();
		moveController.MoveDown();
		collider.enabled = false;
		Invoke("OnAutoRelease" , 3);
	}
	
	private void OnAutoRelease()
	{
		Destroy(gameObject);
	}
}
