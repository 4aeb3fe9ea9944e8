/*
 * Enemy that starts walking left or along its path when activated. It then checks on a timer
 * whether the player is near enough to spawn a ShotRotate projectile at shotLeftPos. It has one
 * point of health, so one fireball or stomp kills it, and a boundary, Koopa or star-player hit
 * kills it directly. Death stops the shooting, plays the death animation, drops the enemy and
 * destroys it later.
 */
using UnityEngine;

public class Hammer : BaseEnemy {

	public Transform shotLeftPos;
	private int heath = 1;
	public float startDelay = 0.1f;
	public float shootDuration = 3f;

	public void CheckToShoot(){
		Vector3 playerPos = GameManager.Instance.Player.CurrentPosition();
		float distance = playerPos.x - myTransform.position.x; 
		// A player to the right (positive distance) is checked against activeRangeLeft and one to
		// the left against activeRangeRight. For example, distance -2 becomes 2 and is compared
		// with activeRangeRight.
		float activeRange = distance > 0 ? activeRangeLeft : activeRangeRight;
		distance = distance > 0 ? distance : -distance;
		if(distance < activeRange){
            PoolUtil.Spawn<ShotRotate>("ShotRotate").Shoot(shotLeftPos.position);
		}
	}


    public override void DoActiveAction()
    {
		if(moveController.moveByPath){
			moveController.StartMovingByPath();
		}else{
			moveController.MoveLeft();
		}
		// The first check runs after startDelay seconds and then every shootDuration seconds,
		// until Death cancels it by name.
		InvokeRepeating ("CheckToShoot", startDelay, shootDuration);
	}

	public override void OnCollideWithFireball(Collider2D col)
    {
		OnGetDamage();
	}

	void OnGetDamage(){
		// heath starts at 1, so the first hit reaches zero and calls Death.
		heath--;
		if(heath <= 0){
			Death();
		}
	}

	void Death(){
		CancelInvoke ("CheckToShoot");
		animator.Play ("hammer_death");
		moveController.StopMoving();
		moveController.MoveDown();
		// The object is destroyed 3 seconds later, after the death animation and downward move
		// have started.
		Invoke ("OnAutoRelease", 3f);
	}

	void OnAutoRelease(){
		Destroy (gameObject);
	}

    public override void OnAboveCollideWithPlayer(Collider2D col)
    {
		ForcePlayerJump ();
		OnGetDamage();
	}

    public override void OnCollideWithBoundary(Collider2D col)
    {
		Death();
	}

	public override void OnCollideWithKoopaRoot (Collider2D col)
	{
		Death ();
	}

	public override void OnCollideWithStarPlayer (Collider2D col)
	{
		Death();
	}
}
