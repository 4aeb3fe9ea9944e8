using DG.Tweening;
using UnityEngine;

/// <summary>
/// The points that float up where they were won; they are added to the score.
/// </summary>
public class CoinNumber : PoolObject
{
	public tk2dTextMesh number;

	public float floatHeight = 1f;

	public float floatDuration = 0.5f;

	public void SpinUp(int points)
	{
		GameManager.Instance.AddScore(points);
		number.text = points.ToString();
		DOTween.Sequence()
			.Append(myTransform.DOMoveY(myTransform.position.y + floatHeight, floatDuration))
			.AppendCallback(delegate()
			{
				PoolUtil.Despawn(myTransform);
			})
			.SetId(this);
	}

	public override void ResetAll()
	{
		DOTween.Kill(this);
	}
}
