/*
 * Jellyfish enemy that, once activated, swims in an endless chain of short DOTween moves. Each
 * move ends in a callback that picks the next move at random and dispatches it through DoNextMove.
 * The pick depends on height: above highThreadhold a rising move can only be followed by a fall,
 * and below lowThreadhold a downward move can only be followed by a rising one. A stomp, fireball
 * or hit from below ends the chain in FallDeath, which drops a coin and destroys the object.
 */
using UnityEngine;
using DG.Tweening;

public class Jellyfish : BaseEnemy {

	/// <summary>
	/// Move ids dispatched by DoNextMove; the random pick lists are built from these values.
	/// </summary>
	public const int SWIM_UP_LEFT = 0;
	public const int SWIM_UP_RIGHT = 1;
	public const int SWIM_SLOW_UP = 2;
	public const int SWIM_SLOW_DOWN = 3;
	public const int SWIM_SLOW_DOWN_TO_END = 4;

	/// <summary>
	/// Both limits are compared with the world position.y after a move ends.
	/// </summary>
	private const int lowThreadhold = 0;
	private const int highThreadhold = 5;
	/// <summary>
	/// Offsets in world units. ySwimDistanceDown also serves as the pause in seconds before each
	/// diagonal swim.
	/// </summary>
	private const float xSwimDistance = 0.6f;
	private const float ySwimDistance = 1f;
	private const float ySwimDistanceDown = 0.1f;
	/// <summary>
	/// Units per second for the diagonal swims; slowSpeed drives the straight rises, the sinks and
	/// the free fall.
	/// </summary>
	public float speed;

	public float slowSpeed;

	Sequence sequence;

	public override void DoActiveAction ()
	{
		SwimSlowUp ();
	}

	/// <summary>
	/// Moves right by xSwimDistance and up by ySwimDistance after a short pause. The target is
	/// computed inside the callback, so it starts from the position after the pause.
	/// </summary>
	public void SwimUpLeft(){
		animator.StopAndResetFrame ();

		animator.Play ("jellyfish_swim");

		DOTween.Sequence ().SetTarget (gameObject).AppendInterval (ySwimDistanceDown).AppendCallback (delegate() {
			Vector3 toPos = new Vector3 (myTransform.position.x + xSwimDistance, myTransform.position.y + ySwimDistance, myTransform.position.z);
			MoveToPos (toPos, speed, delegate() {
                // SWIM_UP_LEFT and SWIM_UP_RIGHT appear twice, so each has a 2 in 6 chance and the
                // two slow moves 1 in 6 each. Random.Range with int bounds excludes the upper
                // bound, giving an index from 0 to 5.
                int[] moveIds = { SWIM_SLOW_UP, SWIM_SLOW_DOWN, SWIM_UP_LEFT, SWIM_UP_RIGHT, SWIM_UP_LEFT, SWIM_UP_RIGHT };
                // Above highThreadhold the free fall is the only choice.
                if (myTransform.position.y > highThreadhold) moveIds = new int[] { SWIM_SLOW_DOWN_TO_END };
				int nextSwim = moveIds[Random.Range(0, moveIds.Length)];
				DoNextMove(nextSwim);
			});
		});
	}
	
	/// <summary>
	/// Same as SwimUpLeft except that it moves left by xSwimDistance instead of right.
	/// </summary>
	public void SwimUpRight(){
		animator.StopAndResetFrame ();

        animator.Play("jellyfish_swim");

		DOTween.Sequence ().SetTarget (gameObject).AppendInterval (ySwimDistanceDown).AppendCallback (delegate() {
            Vector3 toPos = new Vector3(myTransform.position.x - xSwimDistance, myTransform.position.y + ySwimDistance, myTransform.position.z);
			MoveToPos (toPos, speed, delegate() {
                int[] moveIds = { SWIM_SLOW_UP, SWIM_SLOW_DOWN, SWIM_UP_LEFT, SWIM_UP_RIGHT, SWIM_UP_LEFT, SWIM_UP_RIGHT };
                if (myTransform.position.y > highThreadhold) moveIds = new int[] { SWIM_SLOW_DOWN_TO_END };
				int nextSwim = moveIds[Random.Range(0, moveIds.Length)];
				DoNextMove(nextSwim);
			});
		});
	}

	/// <summary>
	/// Duration comes from distance, so the move runs at a steady speed. For example, a diagonal
	/// swim covers about 1.166 units (from 0.6 and 1), which takes about 0.58 s at speed 2.
	/// </summary>
	public void MoveToPos(Vector3 toPos, float speed, TweenCallback callback){
		float distance = Vector3.Distance (myTransform.position, toPos);
		float duration = distance / speed;
		if (callback != null) {
			// Only this path stores the tween in sequence, which FallDeath kills to stop the move
			// chain; the swims' pauses and the free fall are killed through their target.
			sequence = DOTween.Sequence ();
			sequence.Append (myTransform.DOMove (toPos, duration)).AppendCallback (callback);
		} else {
			// Without a callback nothing schedules a next move, so the chain stops after this
			// tween.
			myTransform.DOMove (toPos, duration);
		}
	}

	/// <summary>
	/// Rises straight up by ySwimDistance at slowSpeed; DoActiveAction uses this as the first move.
	/// </summary>
	public void SwimSlowUp(){
		animator.Play ("jellyfish_slow");
		Vector3 toPos = new Vector3 (myTransform.position.x, myTransform.position.y + ySwimDistance, myTransform.position.z);
		MoveToPos (toPos, slowSpeed, delegate() {
            int[] moveIds = { SWIM_SLOW_UP, SWIM_SLOW_DOWN, SWIM_UP_LEFT, SWIM_UP_RIGHT, SWIM_UP_LEFT, SWIM_UP_RIGHT };
            if (myTransform.position.y > highThreadhold) moveIds = new int[] { SWIM_SLOW_DOWN_TO_END };
			int nextSwim = moveIds[Random.Range(0, moveIds.Length)];
			DoNextMove(nextSwim);
		});
	}

	public void SwimSlowDown(){
		animator.Play ("jellyfish_free_fall");
		// Sinks by only ySwimDistanceDown, a tenth of one rise.
		Vector3 toPos = new Vector3 (myTransform.position.x, myTransform.position.y - ySwimDistanceDown, myTransform.position.z);
		MoveToPos (toPos, slowSpeed, delegate() {
            int[] moveIds = { SWIM_SLOW_UP, SWIM_SLOW_DOWN, SWIM_UP_LEFT, SWIM_UP_RIGHT, SWIM_UP_LEFT, SWIM_UP_RIGHT };
            // Below lowThreadhold the sink and the free fall are left out, so the next move always
            // rises.
            if (myTransform.position.y < lowThreadhold) moveIds = new int[] { SWIM_SLOW_UP, SWIM_UP_LEFT, SWIM_UP_RIGHT };
			int nextSwim = moveIds[Random.Range(0, moveIds.Length)];
			DoNextMove(nextSwim);
		});
	}

	public void FreeFallDown(){
		animator.Play ("jellyfish_free_fall");
		// DOLocalMoveY moves to local y 1 rather than by 1, and the duration is 1 / slowSpeed
		// whatever the actual distance. For example, slowSpeed 0.5 gives 2 s from any start
		// height.
		float toPosY = 1f;
		float duration = toPosY / slowSpeed;
		DOTween.Sequence ().SetTarget (gameObject).Append (myTransform.DOLocalMoveY(toPosY, duration)).AppendCallback (delegate() {
            int[] moveIds = { SWIM_SLOW_UP, SWIM_SLOW_DOWN, SWIM_UP_LEFT, SWIM_UP_RIGHT, SWIM_UP_LEFT, SWIM_UP_RIGHT };
            if (myTransform.position.y < lowThreadhold) moveIds = new int[] { SWIM_SLOW_UP, SWIM_UP_LEFT, SWIM_UP_RIGHT };
    		int nextSwim = moveIds[Random.Range(0, moveIds.Length)];
	    	DoNextMove(nextSwim);
			return;
		});
	}

	/// <summary>
	/// Any id outside the five constants matches no case, and the move chain ends there.
	/// </summary>
	public void DoNextMove(int moveId){
		switch (moveId) {
			case SWIM_UP_LEFT:
				SwimUpLeft();
				break;
			case SWIM_UP_RIGHT:
				SwimUpRight();
				break;
			case SWIM_SLOW_UP:
				SwimSlowUp();
				break;
			case SWIM_SLOW_DOWN:
				SwimSlowDown();
				break;
			case SWIM_SLOW_DOWN_TO_END:
				FreeFallDown();
				break;
		}
	}

	public void FallDeath(){
		// isDeath makes later hits do nothing, so only one coin and one release are scheduled.
		if (!isDeath) {
			// The collider is disabled first, so no further contacts reach this enemy while it
			// falls.
			GetComponent<Collider2D> ().enabled = false;
			animator.Play ("jellyfish_death");
			// Both kills pass false, so the tweens stop in place and their appended callbacks
			// never run, which ends the random move chain.
			sequence.Kill (false);
			DOTween.Kill (gameObject, false);
			isDeath = true;
			// Once the tweens are stopped, the rigidbody velocity carries the body downward.
			GetComponent<Rigidbody2D>().velocity = new Vector3 (0, -0.5f, 0);
            PoolUtil.Spawn<Coin>("Coin", myTransform.position).SpinUp(true, true);
            Invoke("OnAutoRelease", 2f);
			SoundManager.Instance.playSfx ("kill_enemy");
		}
	}

    public override void OnAboveCollideWithPlayer(Collider2D col)
    {
		FallDeath ();
	}

    public override void OnCollideWithFireball(Collider2D col)
    {
		FallDeath ();
	}

    public override void OnBelowCollideWithPlayer(Collider2D col)
    {
		FallDeath ();
	}

	/// <summary>
	/// Runs from the Invoke in FallDeath, 2 seconds after death.
	/// </summary>
	void OnAutoRelease(){
		if (gameObject != null) {
			Destroy (gameObject);
		}
	}
}
