using UnityEngine;

/// <summary>
/// A question box: the player jumping into it from below releases its content once, a Coin or a
/// Bonus named by content.
/// </summary>
public class BlackBox : ObjectBase
{
	public string content = Const.COIN_TAG;

	private bool released;

	void OnEnable()
	{
		released = false;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (!released && col.CompareTag(Const.PLAYER_TAG) && CollideFromBelow(col))
		{
			released = true;
			GetComponent<tk2dSprite>().SetSprite("blackbox_empty");
			if (content == Const.COIN_TAG)
			{
				PoolUtil.Spawn<Coin>(Const.COIN_TAG, myTransform.position + Vector3.up * heigh).SpinUp(true, true);
			}
			else
			{
				PoolUtil.Spawn<Bonus>(content, myTransform.position).Rise();
			}
		}
	}
}
