using UnityEngine;

/// <summary>
/// A coin placed in the level; the player takes it by touching it.
/// </summary>
public class CoinSwing : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag(Const.PLAYER_TAG))
		{
			GameManager.Instance.AddCoin(1);
			gameObject.SetActive(false);
		}
	}
}
