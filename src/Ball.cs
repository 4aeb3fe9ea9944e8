/*
 * Reports a dangerous collision to the player whenever a collider tagged Player enters this
 * trigger.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	public Ball()
	{
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Player"))
		{
			GameManager.Instance.Player.OnDangerousCollide();
		}
	}
}
