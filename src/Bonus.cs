using DG.Tweening;
using UnityEngine;

/// <summary>
/// A mushroom, flower or star (by its tag) that rises out of a box. The player takes it by
/// touching it from any side; the mushroom walks and turns at walls.
/// </summary>
public class Bonus : BaseEnemy
{
	public float starTime = 10f;

	public float riseDuration = 0.5f;

	public void Rise()
	{
		isActive = false;
		SoundManager.Instance.playSfx("item_rise");
		myTransform.DOMoveY(myTransform.position.y + heigh, riseDuration).OnComplete(delegate()
		{
			isActive = true;
			if (CompareTag(Const.MUSHROOM_TAG))
			{
				moveController.MoveRight();
			}
		});
	}

	private new void OnTriggerEnter2D(Collider2D col)
	{
		if (isActive && col.CompareTag(Const.PLAYER_TAG))
		{
			Collect();
			return;
		}
		base.OnTriggerEnter2D(col);
	}

	private void Collect()
	{
		isActive = false;
		if (CompareTag(Const.MUSHROOM_TAG))
		{
			player.OnGetMushroomBonus();
		}
		else if (CompareTag(Const.FLOWER_TAG))
		{
			player.OnGetFlowerBonus();
		}
		else
		{
			player.OnGetStarBonus(starTime);
		}
		PoolUtil.Spawn<CoinNumber>("CoinNumber", myTransform.position).SpinUp(1000);
		PoolUtil.Despawn(myTransform);
	}

	// Only the mushroom walks: it turns at walls and falls off ledges.
	public override void OnCollideWithPlatform(Collider2D col)
	{
		if (moveController.MoveState == MoveState.STOP)
		{
			return;
		}
		if (moveController.MoveState == MoveState.FALLING || CollideFromLeft(col))
		{
			moveController.MoveRight();
		}
		else if (CollideFromRight(col))
		{
			moveController.MoveLeft();
		}
	}

	public override void OnCollideWithBoundary(Collider2D col)
	{
		PoolUtil.Despawn(myTransform);
	}

	protected override void DoTriggerExit(Collider2D col, bool hasLeftBackground, bool hasRightBackground)
	{
		if (isActive && moveController.MoveState != MoveState.STOP && !moveController.HasBackgroud(hasLeftBackground, hasRightBackground))
		{
			moveController.MoveDown();
		}
	}

	protected override void ResetAll()
	{
		isActive = false;
		if (moveController != null)
		{
			moveController.StopMoving();
		}
	}
}
