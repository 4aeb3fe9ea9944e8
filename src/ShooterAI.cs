/*
 * Enemy that, once active, fires pooled ShotItem projectiles at set intervals toward the player
 * while the player is within horizontal range. It stops for good once the player leaves that
 * range.
 */
using UnityEngine;

public class ShooterAI : DynamicObjectBase
{
	public Transform shotLeftPos;
	
	public Transform shotRightPos;
	
	public float startDelay = 0.1f;
	
	public float shootDuration = 3f;
	
	public float lifeTime = 3f;
	
	public override void DoActiveAction ()
	{
		// First check after startDelay, then one every shootDuration seconds until CheckToShoot
		// cancels it.
		InvokeRepeating ("CheckToShoot", startDelay, shootDuration);
	}
	
	public void CheckToShoot(){
		distance = (playerTrans.position.x - myTransform.position.x);
		// Absolute horizontal gap; vertical distance is ignored.
		distance = distance > 0 ? distance : -distance;
		if (distance < activeRange) {
			if (playerTrans.position.x < myTransform.position.x) {
				// The projectile leaves from the muzzle on the player's side and moves that way.
				PoolUtil.Spawn<ShotItem> ("ShotItem", shotLeftPos.position).Shoot (true, lifeTime);
			} else {
				PoolUtil.Spawn<ShotItem> ("ShotItem", shotRightPos.position).Shoot (false, lifeTime);
			}
		} else {
			// Cancelling ends the repeat; only another DoActiveAction call starts it again.
			CancelInvoke("CheckToShoot");
		}
	}
}
