/*
 * Pooled projectile that flies level in one direction and returns itself to the pool when its
 * lifetime ends. A player landing on it from above knocks it down and bounces the player; any
 * other contact kills the player.
 */
using UnityEngine;

public class ShotItem : ObjectBase
{
	public float speed;
	
	void OnTriggerEnter2D(Collider2D col){
		if (col.CompareTag ("Player")) {
			if(CollideFromAbove(col)){
				FreeFall();
				GameManager.Instance.Player.ForceJump(new Vector2(0, 0.32f));
			}else{
				GameManager.Instance.Player.Death();
			}
		}
	}
	
	private void FreeFall(){
		// The shot drops at 4 units per second.
		GetComponent<Rigidbody2D> ().velocity = Vector3.down * 4;
		// Replaces the pending lifetime despawn with one 3 seconds from now, so the falling shot
		// stays visible.
		CancelInvoke ("OnAutoRelease");
		Invoke ("OnAutoRelease", 3);
	}
	
	public void Shoot(bool moveToLeft, float lifeTime){
		if (moveToLeft) {
			// Scale x of 1 faces left and -1 faces right, matching the velocity sign.
			myTransform.localScale = new Vector3 (1f, 1f, 1f);
			GetComponent<Rigidbody2D> ().velocity = new Vector3 (-speed, 0, 0);
		} else {
			myTransform.localScale = new Vector3 (-1f, 1f, 1f);
			GetComponent<Rigidbody2D> ().velocity = new Vector3 (speed, 0, 0);
		}
		
		Invoke ("OnAutoRelease", lifeTime);
	}
	
	void OnAutoRelease(){
		PoolUtil.Despawn (myTransform);
	}
}
