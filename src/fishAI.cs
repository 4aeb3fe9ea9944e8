/*
 * Drives a jellyfish enemy as a chain of tweened moves. Each move, when finished, draws the next
 * move id at random from a pool and passes it to DoNextMove, which starts that move. All tweens
 * target the GameObject, so DOTween.Kill(gameObject) stops the whole chain. The death routine uses
 * that before the fall.
 */
using UnityEngine;
using DG.Tweening;

public class fishAI : BaseEnemy
{
	/// <summary>
	/// Move ids used by DoNextMove and the random pools.
	/// </summary>
	public const int SWIM_UP_LEFT = 0;
	public const int SWIM_UP_RIGHT = 1;
	public const int SWIM_SLOW_UP = 2;
	public const int SWIM_SLOW_DOWN = 3;
	public const int SWIM_SLOW_DOWN_TO_END = 4;
	
	private const int lowThreadhold = 0;//jellyfish will only down if his y is in range [0, 5]
	private const int highThreadhold = 5;

	private const float xSwimDistance = 0.3f;
	private const float ySwimDistance = 0.7f;
	private const float ySwimDistanceDown = 0.1f;
	
	public float speed;
	public float slowSpeed;

	public override void DoActiveAction ()
	{
		SwimSlowUp ();
	}
	
	public void SwimUpLeft(){
		animator.StopAndResetFrame ();
		animator.Play ("jellyfish_swim");
		// ySwimDistanceDown is reused here as a 0.1-second pause before the stroke.
		DOTween.Sequence ().SetTarget (gameObject).AppendInterval (ySwimDistanceDown).AppendCallback (() => {
			// The stroke moves 0.3 in +x and 0.7 up; the matching SwimUpRight uses -x.
			Vector3 toPos = new Vector3(myTransform.position.x + xSwimDistance, myTransform.position.y + ySwimDistance, myTransform.position.z);
			MoveToPos(toPos, speed, ()=>{
				
				// Each up move appears twice, so each has a 2 in 6 chance, against 1 in 6 for slow
				// up and slow down.
				int[] riskyMoves = new int[]{SWIM_SLOW_UP,SWIM_SLOW_DOWN,SWIM_UP_LEFT,SWIM_UP_RIGHT,SWIM_UP_LEFT,SWIM_UP_RIGHT};
				// Above y 5 the pool holds only the free fall, so the jellyfish cannot keep
				// rising.
				if(myTransform.position.y > highThreadhold){
					riskyMoves = new int[]{SWIM_SLOW_DOWN_TO_END};
				}
				
				// Random.Range with ints excludes the upper bound, so every index of the pool can
				// be drawn.
				int moveId = riskyMoves[Random.Range(0, riskyMoves.Length)];
				DoNextMove(moveId);
			});
		});
	}
	
	public void SwimUpRight(){
		animator.StopAndResetFrame ();
		animator.Play ("jellyfish_swim");
		DOTween.Sequence ().SetTarget (gameObject).AppendInterval (ySwimDistanceDown).AppendCallback (() => {
			Vector3 toPos = new Vector3(myTransform.position.x - xSwimDistance, myTransform.position.y + ySwimDistance, myTransform.position.z);
			
			MoveToPos(toPos, speed, ()=>{
				int[] riskyMoves = new int[]{SWIM_SLOW_UP,SWIM_SLOW_DOWN,SWIM_UP_LEFT,SWIM_UP_RIGHT,SWIM_UP_LEFT,SWIM_UP_RIGHT};
				if(myTransform.position.y > highThreadhold){
					riskyMoves = new int[]{SWIM_SLOW_DOWN_TO_END};
				}
				
				int moveId = riskyMoves[Random.Range(0, riskyMoves.Length)];
				DoNextMove(moveId);
			});
		});
		
	}
	
	public void MoveToPos(Vector3 toPos, float speed, DG.Tweening.TweenCallback callback){
		// Duration follows from distance and speed: a stroke of (0.3, 0.7) is about 0.76 units, so
		// speed 2 takes about 0.38 s.
		float duration = Vector3.Distance (myTransform.position, toPos) / speed;
		if (callback != null) {
			DOTween.Sequence ().SetTarget (gameObject).Append (myTransform.DOMove (toPos, duration)).AppendCallback (callback);
		} else {
			// This branch does not target the GameObject, so DOTween.Kill(gameObject) does not
			// stop this move.
			myTransform.DOMove (toPos, duration);
		}
	}
	
	public void SwimSlowUp(){
		animator.Play ("jellyfish_slow");
		Vector3 toPos = new Vector3(myTransform.position.x, myTransform.position.y + ySwimDistance, myTransform.position.z);
		MoveToPos(toPos, slowSpeed, ()=>{
			
			int[] riskyMoves = new int[]{SWIM_SLOW_UP,SWIM_SLOW_DOWN,SWIM_UP_LEFT,SWIM_UP_RIGHT,SWIM_UP_LEFT,SWIM_UP_RIGHT};
			if(myTransform.position.y > highThreadhold){
				riskyMoves = new int[]{SWIM_SLOW_DOWN_TO_END};
			}
			
			int moveId = riskyMoves[Random.Range(0, riskyMoves.Length)];
			DoNextMove(moveId);
		});
	}
	
	public void SwimSlowDown(){
		animator.Play ("jellyfish_free_fall");
		Vector3 toPos = new Vector3(myTransform.position.x, myTransform.position.y - ySwimDistanceDown, myTransform.position.z);
		MoveToPos(toPos, slowSpeed, ()=>{
			
			int[] riskyMoves = new int[]{SWIM_SLOW_UP,SWIM_SLOW_DOWN,SWIM_UP_LEFT,SWIM_UP_RIGHT,SWIM_UP_LEFT,SWIM_UP_RIGHT};
			// Below y 0 the pool drops slow down, so the next move always goes up.
			if(myTransform.position.y < lowThreadhold){
				riskyMoves = new int[]{SWIM_SLOW_UP,SWIM_UP_LEFT,SWIM_UP_RIGHT};
			}
			
			int moveId = riskyMoves[Random.Range(0, riskyMoves.Length)];
			DoNextMove(moveId);
		});
	}
	
	public void FreeFallDown(){
		animator.Play ("jellyfish_free_fall");
		float localDown = 1.0f;
		// The duration is 1/slowSpeed whatever the distance, because localDown is used both as the
		// tween target and here.
		float durToDown = localDown / slowSpeed;

		// DOLocalMoveY takes an absolute target, so this moves to local y 1.0 rather than down by
		// one unit.
		DOTween.Sequence ().SetTarget (gameObject).Append (myTransform.DOLocalMoveY(localDown, durToDown)).AppendCallback (()=>{
			int[] riskyMoves = new int[]{SWIM_SLOW_UP,SWIM_SLOW_DOWN,SWIM_UP_LEFT,SWIM_UP_RIGHT,SWIM_UP_LEFT,SWIM_UP_RIGHT};
			if(myTransform.position.y < lowThreadhold){
				riskyMoves = new int[]{SWIM_SLOW_UP,SWIM_UP_LEFT,SWIM_UP_RIGHT};
			}
			
			int moveId = riskyMoves[Random.Range(0, riskyMoves.Length)];
			DoNextMove(moveId);
		});
	}
	
	public void DoNextMove(int moveId){
		// Ids outside 0 to 4 match no case, and the chain stops there.
		switch(moveId){
		case SWIM_UP_LEFT: SwimUpLeft();break;
		case SWIM_UP_RIGHT: SwimUpRight();break;
		case SWIM_SLOW_UP: SwimSlowUp();break;
		case SWIM_SLOW_DOWN: SwimSlowDown();break;
		case SWIM_SLOW_DOWN_TO_END: FreeFallDown();break;
		}
	}
	
	public void FallDeath(){
		// The pending move chain is killed first so no queued callback starts a new move during
		// the fall.
		DOTween.Kill (gameObject);
		animator.Play ("jellyfish_death");
		Vector3 toPos = new Vector3(myTransform.position.x, myTransform.position.y - 10f, myTransform.position.z);
		// Sinks 10 units at the normal speed, then destroys the object once the tween completes.
		MoveToPos (toPos, speed, () => {
			Destroy(gameObject);
		});
	}

	public override void OnAboveCollideWithPlayer(Collider2D col)
	{
		FallDeath();
	}

	public override void OnCollideWithFireball (Collider2D col)
	{
		FallDeath ();
	}

	public override void OnBelowCollideWithPlayer (Collider2D col)
	{
		FallDeath ();
	}
}
