/*
 * Moves an enemy back and forth along its HOPath with an endless HOTween yoyo loop. In step with
 * that, a DOTween chain flips its sprite after each pass. Most hits from the player, a fireball, a
 * star player or the boundary route to one guarded Death. Death stops both tweens, drops the body
 * slowly, spawns a spinning coin and destroys the object two seconds later.
 */
using UnityEngine;
using Holoville.HOTween.Path;
using Holoville.HOTween;
using DG.Tweening;


public class Fish : BaseEnemy
{
	public float speed;
	private HOPath movePath;
	private bool movingLeft = true;
	private float duration;
	private Holoville.HOTween.Tweener tweener;
	
	public override void DoStart ()
	{
		movePath = GetComponent<HOPath> ();
		animator = GetComponent<tk2dSpriteAnimator> ();
	}
	
	public override void DoActiveAction ()
	{
		Swim();
	}
	
	public void Swim(){
		// The duration of one pass comes from the path length and speed, and the flip timer reuses
		// it so each flip lands at a yoyo turn.
		duration = BatAI.CalcDurationByPath (movePath, speed);
		InvertSwim ();
		tweener = HOTween.To (myTransform, duration, new TweenParms ()
			.Prop ("position", movePath.MakePlugVector3Path().Is2D(false))
			.Ease (EaseType.Linear)
			.Loops (-1, Holoville.HOTween.LoopType.Yoyo));
	}
	
	void InvertSwim(){
		// Targeting gameObject lets DOTween.Kill(gameObject) in Death end this chain, which
		// otherwise reschedules itself forever.
		DOTween.Sequence ().SetTarget (gameObject).AppendInterval (duration).OnComplete (() => {
			movingLeft = !movingLeft;
			if(movingLeft){
				// movingLeft starts true, so the first flip after one pass sets the mirrored scale
				// (-1,1,1).
				myTransform.localScale = Vector3.one;
			}else{
				myTransform.localScale = new Vector3(-1, 1f, 1f);
			}
			InvertSwim();
		});
	}
	
	public void Death(){
		// isDeath makes repeated hits in the same moment harmless; only the first spawns a coin
		// and plays the sound.
		if (!isDeath) {
			GetComponent<Collider2D> ().enabled = false;
			// HOTween and DOTween are stopped separately because the path loop and the flip chain
			// run on different tween engines.
			tweener.Kill ();
			DOTween.Kill (gameObject);
			isDeath = true;
			animator.Stop ();
			GetComponent<Rigidbody2D> ().velocity = new Vector3 (0, -0.5f, 0);
			PoolUtil.Spawn<Coin> ("Coin", myTransform.position).SpinUp (true, true);
			Invoke("OnAutoRelease", 2);
			SoundManager.Instance.playSfx("kill_enemy");
		}
	}

	public override void OnCollideWithFireball (Collider2D col)
	{
		Death ();
	}

	public override void OnAboveCollideWithPlayer(Collider2D col)
	{
		Death ();
	}
	
	public override void OnCollideWithBoundary (Collider2D col)
	{
		Death ();
	}

	/// <summary>
	/// Left empty so that touching the fish from below, a Koopa root or a platform has no effect.
	/// </summary>
	public override void OnBelowCollideWithPlayer (Collider2D col)
	{
	}

	public override void OnCollideWithStarPlayer (Collider2D col)
	{
		Death ();
	}

	public override void OnCollideWithKoopaRoot (Collider2D col)
	{
	}

	public override void OnCollideWithPlatform (Collider2D col)
	{
	}
	
	void OnAutoRelease(){
		if (gameObject != null) {
			Destroy (gameObject);
		}
	}
}
