using DG.Tweening;
using UnityEngine;

/// <summary>
/// A spinning shot thrown up and to the left; it hurts the player it touches.
/// </summary>
public class ShotRotate : PoolObject
{
	public Vector2 throwVelocity = new Vector2(-3, 6);

	public float lifeTime = 3f;

	public void Shoot(Vector3 position)
	{
		myTransform.position = position;
		GetComponent<Rigidbody2D>().velocity = throwVelocity;
		myTransform.DORotate(new Vector3(0, 0, 720), lifeTime, RotateMode.FastBeyond360);
		Invoke("OnAutoRelease", lifeTime);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag(Const.PLAYER_TAG))
		{
			GameManager.Instance.Player.OnDangerousCollide();
		}
		else if (col.CompareTag(Const.BOUNDARY_TAG))
		{
			OnAutoRelease();
		}
	}

	private void OnAutoRelease()
	{
		CancelInvoke("OnAutoRelease");
		PoolUtil.Despawn(myTransform);
	}
}
