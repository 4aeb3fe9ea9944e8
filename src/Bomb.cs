using UnityEngine;

/// <summary>
/// An explosion; it goes back to the pool after lifeTime.
/// </summary>
public class Bomb : PoolObject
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
