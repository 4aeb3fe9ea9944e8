/*
 * Enemy that plays a sound on activation, may follow a path, and kills the player on contact.
 */
using UnityEngine;

public class FlyFire : BaseEnemy
{
	public override void DoActiveAction ()
	{
		SoundManager.Instance.playSfx("bowserfalls");
		if (moveController.moveByPath) {
			moveController.StartMovingByPath();
		}
	}
	
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			GameManager.Instance.Player.Death();
		}
	}
}
