/*
 * Moves a spike hazard up and down forever: it rises halfHeigh in one second, waits delay, sinks
 * the same amount, waits again and repeats. Any player contact is reported as dangerous.
 */
using UnityEngine;
using DG.Tweening;

public class Spike : DynamicObjectBase
{
	public float startDelay = 0f;
	public float delay = 1f;

	private float halfHeigh = 0.36f;
	
	private void FireUp(){
		// Each move is relative to the current y, so the spike swings around where it started: up
		// 0.36 from there, then back.
		DOTween.Sequence ().Append (myTransform.DOMoveY(myTransform.position.y + halfHeigh,1.0f).SetEase(Ease.Linear)).AppendInterval (delay).AppendCallback (()=>{
			FireDown();
		});
	}
	
	private void FireDown(){
		DOTween.Sequence ().Append (myTransform.DOMoveY(myTransform.position.y - halfHeigh,1.0f).SetEase(Ease.Linear)).AppendInterval (delay).AppendCallback (()=>{
			FireUp();
		});
	}
	
	public override void DoActiveAction(){
		// startDelay shifts the start of the cycle, so spikes with different values move out of
		// step.
		DOTween.Sequence ().AppendInterval (startDelay).AppendCallback (() => {
			FireUp();
		});
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Player"))
		{
			GameManager.Instance.Player.OnDangerousCollide();
		}
	}
}
