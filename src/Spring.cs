/*
 * Bounce pad that launches the player with a fixed force vector when landed on from above.
 */
using UnityEngine;

public class Spring : ObjectBase {
	public Vector2 force;
	
	void OnTriggerEnter2D (Collider2D col){
		if (col.CompareTag ("Player") && CollideFromAbove(col)) {
			animator.Play("spring");
			Player player = GameManager.Instance.Player;
			// The force is applied as soon as the player lands, and again if OnSpringFinish runs.
			player.ForceJump (force);
		}
	}
	
	public void OnSpringFinish(){
		Player player = GameManager.Instance.Player;
		player.ForceJump (force);
	}
	
	void HandleAnimationEvent (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo) {
		// Only frame 3 of the clip triggers the second push.
		if (frameNo == 3) {
			OnSpringFinish();
		}
	}
}
