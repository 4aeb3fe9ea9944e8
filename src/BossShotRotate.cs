/*
 * Controls a path-moving boss that fires ShotRotate projectiles from shotLeftPos every
 * shootDuration seconds while the player is within the side-dependent range. Five hits from
 * fireballs or stomps stop shooting, play the death animation, sink the boss and destroy it after
 * three seconds.
 */
using UnityEngine;

public class BossShotRotate : BaseEnemy {
	
 public Transform shotLeftPos;

	int heath = 5;

	public float startDelay = 0.1f;

	public float shootDuration = 3;

	public void CheckToShoot()
	{
		Vector3 playerPos = GameManager.Instance.Player.CurrentPosition();
		float distance = playerPos.x - myTransform.position.x;
		float coppareLine = distance > 0 ? activeRangeLeft : activeRangeRight;
		distance = distance > 0 ? distance : -distance;
		if(distance < coppareLine)
		{
            // The shot is taken from the pool first and then given its start position through
            // Shoot.
            ShotRotate shot = PoolUtil.Spawn<ShotRotate>("ShotRotate");
            shot.Shoot(shotLeftPos.position);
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
		ForcePlayerJump();
		OnGetDamage();
	}
}
