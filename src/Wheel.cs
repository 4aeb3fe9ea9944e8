/*
 * Hazard that falls under physics once activated and reports any player contact as dangerous.
 */
using UnityEngine;

public class Wheel : DynamicObjectBase
{
	public override void DoActiveAction ()
	{
		GetComponent<Rigidbody2D> ().isKinematic = false;
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			GameManager.Instance.Player.OnDangerousCollide();
		}
	}
}
