using UnityEngine;

/// <summary>
/// The pieces of a broken brick; they go back to the pool after lifeTime.
/// </summary>
public class BrickBreaker : PoolObject
{
	public float lifeTime = 1f;

	public override void ResetAll()
	{
		CancelInvoke("Release");
		Invoke("Release", lifeTime);
	}

	private void Release()
	{
		PoolUtil.Despawn(myTransform);
	}
}
