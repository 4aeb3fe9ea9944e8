/*
 * Runs the end-of-level flag once: on the first trigger contact it starts the player's two-second
 * climb and slides the flag down toward the player's height.
 */
using UnityEngine;
using DG.Tweening;

public class Flag : MonoBehaviour {
	private Transform mTransform;
	private Player player;
	private bool climbed;
	
	//Use this for initialization
	void Start () {
		mTransform = transform;
		player = GameManager.Instance.Player;
	}
	
	public void OnTriggerEnter2D()
	{
		// The climbed flag blocks every trigger after the first, so the climb starts only once.
		if (climbed) {
			return;
		}
		
		climbed = true;
		
		float duration = 2f;
		player.ClimbFlag (duration, transform.position);
		float yAmount = 0.46f + player.Scaler.CurrentHeigh;
		// Target is 0.46 plus the player's current height; the tween time is (world y minus
		// target) / 2, so a flag at y 4 with height 0.7 moves to 1.16 over 1.42 s.
		mTransform.DOLocalMoveY (yAmount, (mTransform.position.y - yAmount) / duration);
	}
	
	public void StopMove(){
		
	}
}
