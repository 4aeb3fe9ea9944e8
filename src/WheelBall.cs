/*
 * Ball hazard that falls under physics once activated. On its first touch of ground or a one-way
 * platform it is kicked once with velocity (-4, 3). Player contact is reported as dangerous, and
 * reaching a boundary destroys it.
 */
using UnityEngine;

public class WheelBall : DynamicObjectBase
{
	private bool forceAdded = false;
	
	public override void DoActiveAction ()
	{
		GetComponent<Rigidbody2D> ().isKinematic = false;
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			GameManager.Instance.Player.OnDangerousCollide();
		}else if (col.CompareTag("Background") || col.CompareTag("OneWayPlatform")) {
			// forceAdded makes the kick happen once; later ground contacts leave the velocity to
			// physics.
			if(!forceAdded) {
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (-4, 3);
				forceAdded = true;
			}
		}else if (col.CompareTag("Boundary")){
			Destroy (gameObject);
		}
	}
}
