/*
 * Turns a trap that shuttles between two points with elastic easing into a hazard, starting after
 * a delay once activated, and harms the player on trigger contact.
 */
using UnityEngine;
using DG.Tweening;

public class PipeTrap : DynamicObjectBase {
	public Vector3 fromPos;
	public Vector3 toPos;
	public float speed;
	public bool isHoritiontal;
	public float startDelay;
	public bool repeat = true;

	public override void DoActiveAction ()
	{
		DOTween.Sequence()
			.AppendInterval(startDelay)
			.AppendCallback(delegate() {
				StartMove();
			});
	}

	public void StartMove() {
		// Each leg's duration is remaining distance over speed: 4 units at speed 2 take 2 seconds.
		myTransform
			.DOMove(toPos, Vector3.Distance(myTransform.position, toPos)/speed)
				.SetEase(Ease.InOutElastic)
			.OnComplete(delegate() {
					myTransform
						.DOMove(fromPos, Vector3.Distance(myTransform.position, fromPos)/speed)
						.SetEase(Ease.InOutElastic)
						.OnComplete(delegate() {
							// Restarts the cycle toward toPos; without repeat the trap rests at
							// fromPos.
							if(repeat) StartMove();
						});
			});
	}

	void OnTriggerEnter2D(Collider2D col) {
		if(col.CompareTag("Player"))
		   GameManager.Instance.Player.OnDangerousCollide();
	}
}
