/*
 * Reports any player touching this brick to the inherited player reference as a dangerous
 * collision.
 */
using UnityEngine;

public class FallBrickElement : ObjectBase
{
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			player.OnDangerousCollide();
		}
	}
}
