/*
 * Controls a boss that follows a path and shoots fire at the player while the player is in range.
 * Activation starts path movement and schedules CheckToShoot after startDelay, then every
 * shootDuration seconds. Five hits, whether from fireballs or from being stomped, trigger Death.
 * Death stops shooting, disables the collider, plays the death animation, sinks the boss and
 * destroys it after three seconds.
 */
using UnityEngine;

public class BossFire : BaseEnemy
{
	public Transform shotLeftPos;

	int heath = 5;

	public float startDelay = 0.1f;

	public float shootDuration = 3;

	public float lifeTime = 3;

	public void CheckToShoot()
	{
		Vector3 playerPos = GameManager.Instance.Player.CurrentPosition();
		float distance = playerPos.x - myTransform.position.x;
		// The range depends on which side the player is on. With the player at x=10 and the boss
		// at x=4, distance is 6, so activeRangeLeft is used.
		float coppareLine = distance > 0 ? activeRangeLeft : activeRangeRight;
		distance = distance > 0 ? distance : -distance;
		if(distance < coppareLine)
		{
			SoundManager.Instance.playSfx("bowserfire");
			ShotItem shotFire = PoolUtil.Spawn<ShotItem>("ShotFire", shotLeftPos.position);
			// The ShotFire is spawned at shotLeftPos and given lifeTime seconds.
			shotFire.Shoot(true , lifeTime);
		}		
	}
	
	public override void DoActiveAction()
	{
		moveController.StartMovingByPathNoFlip();
		InvokeRepeating("CheckToShoot", startDelay, shootDuration);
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
		collider2D.enabled = false;
		animator.Play("boss_fire_die");
		moveController.StopMoving();
		moveController.MoveDown();
		Invoke("OnAutoRelease" , 3);
	}
	
	private void OnAutoRelease()
	{
		Destroy(gameObject);
	}

	public override void OnAboveCollideWithPlayer(Collider2D col)
	{
		// A stomp bounces the player and counts as one hit, the same as a fireball.
		ForcePlayerJump();
		OnGetDamage();
	}
}
