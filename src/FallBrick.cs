/*
 * Releases a set of kinematic brick bodies one after another so they fall under physics, then
 * destroys each one 3 seconds after its release. Once the last brick is gone it destroys the whole
 * object.
 */
using UnityEngine;
using DG.Tweening;

public class FallBrick : DynamicObjectBase {

	public Rigidbody2D[] listRigidBodyBricks;
	public float delayTimeStep;
	
	private int bodyIndex = 0;
	private int bodyAutoReleaseIndex = 0;
	
	public override void DoActiveAction ()
	{
		InitFallBrick ();
	}
	
	void InitFallBrick(){
		bodyIndex = 0;
		bodyAutoReleaseIndex = 0;
		float inervalDelayTime = 0;
		for (int i = 0; i < listRigidBodyBricks.Length; i++) {
			// Example: delayTimeStep 0.5 with three bricks releases them at 0.5, 1.0 and 1.5
			// seconds and destroys them at 3.5, 4.0 and 4.5.
			inervalDelayTime = (i + 1) * delayTimeStep;
			DOTween.Sequence().AppendInterval(inervalDelayTime).AppendCallback(()=>{
				// The callback takes bodyIndex rather than i, so bricks go in array order as the
				// timers fire in order.
				FreeFallBrick();
			});
		}
	}
	
	void FreeFallBrick(){
		listRigidBodyBricks [bodyIndex].isKinematic = false;
		bodyIndex ++;
		
		DOTween.Sequence ().AppendInterval (3).AppendCallback (() => {
			OnAutoRelease();
		});
	}
	
	public void OnAutoRelease(){
		// Destruction uses its own counter in release order, and each brick's 3-second timer
		// starts at its release.
		Destroy (listRigidBodyBricks [bodyAutoReleaseIndex].gameObject);
		bodyAutoReleaseIndex++;
		
		if(bodyAutoReleaseIndex == listRigidBodyBricks.Length){
			Destroy(gameObject);
		}
	}

}
