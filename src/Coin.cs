using DG.Tweening;
using UnityEngine;

/// <summary>
/// A coin knocked out of a box or an enemy: it jumps up, falls back and goes.
/// </summary>
public class Coin : PoolObject
{
	public float jumpHeight = 1.5f;

	public float jumpDuration = 0.3f;

	public int points = 200;

	public void SpinUp(bool addCoin, bool showPoints)
	{
		if (addCoin)
		{
			GameManager.Instance.AddCoin(1);
		}
		float startY = myTransform.position.y;
		DOTween.Sequence()
			.Append(myTransform.DOMoveY(startY + jumpHeight, jumpDuration))
			.Append(myTransform.DOMoveY(startY + jumpHeight * 0.5f, jumpDuration * 0.5f))
			.AppendCallback(delegate()
			{
				if (showPoints)
				{
					PoolUtil.Spawn<CoinNumber>("CoinNumber", myTransform.position).SpinUp(points);
				}
				PoolUtil.Despawn(myTransform);
			})
			.SetId(this);
	}

	public override void ResetAll()
	{
		DOTween.Kill(this);
	}
}
