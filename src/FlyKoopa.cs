/*
 * A flying enemy that moves back and forth along its HOPath points with HOTween once activated. A
 * DOTween timer of the same leg duration flips its horizontal scale at each end so it faces its
 * travel direction. A stomp bounces the player and, 0.1 s later, swaps it for a pooled KoopaNormal
 * dropped into the world. A star, fireball or hit from below instead sends it tumbling with a coin
 * and destroys it after 2 s. DoStart must run before Fly, because it caches the path, animator and
 * sprite.
 */
using DG.Tweening;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Path;

public class FlyKoopa : BaseEnemy
{

    public float speed;
    private HOPath movePath;
    /// <summary>
    /// Seconds for one leg from end to end.
    /// </summary>
    private float duration;
    private Holoville.HOTween.Tweener tweener;

    private bool movingLeft = true;

    public override void DoStart()
    {
        movePath = GetComponent<HOPath>();
        animator = GetComponent<tk2dSpriteAnimator>();
        sprite = GetComponent<tk2dSprite>();
    }

    public override void DoActiveAction()
    {
        animator.Play("koopa_fly");
        Fly();
    }

    public void Fly()
    {
        // Uses the straight distance between first and last point: points 6 units apart at speed 2
        // give 3 s per leg.
        duration = Mathf.Abs(Vector3.Distance(movePath.Points[0], movePath.Points[movePath.Points.Length - 1])) / speed;
        InvertFly();
        // Loops -1 with Yoyo runs forever, each leg lasting duration, which keeps the flip timer
        // in step.
        tweener = HOTween.To(myTransform, duration, new TweenParms().Prop("position", movePath.MakePlugVector3Path().Is2D(false)).Ease(EaseType.Linear).Loops(-1, Holoville.HOTween.LoopType.Yoyo));
    }

    private void InvertFly()
    {
        // The timer re-arms itself every duration seconds; movingLeft starts true, so the first
        // flip sets scale to (-1,1,1).
        DOTween.Sequence().SetTarget(this).AppendInterval(duration).OnComplete(delegate
        {
            movingLeft = !movingLeft;
            if (movingLeft)
            {
                myTransform.localScale = Vector3.one;
            }
            else
            {
                myTransform.localScale = new Vector3(-1, 1, 1);
            }
            InvertFly();
        });
    }

    public override void OnCollideWithStarPlayer(Collider2D col)
    {
        Death();
    }

    public override void OnAboveCollideWithPlayer(Collider2D col)
    {
        ForcePlayerJump();

        // The delay lets the player's bounce start before the enemy is replaced.
        Invoke("BecameNormalKoopa", 0.1f);
    }

    public override void OnCollideWithFireball(Collider2D col)
    {
        Death();
    }

    public override void OnBelowCollideWithPlayer(Collider2D col)
    {
        Death();
    }

    void BecameNormalKoopa()
    {
        // Pauses DOTween sequences targeting this object, which stops the facing-flip timer.
        DOTween.Pause(this);
        Destroy(this.gameObject);
        // The position is still readable here because Destroy takes effect at the end of the
        // frame.
        PoolUtil.Spawn<KoopaNormal>("KoopaNoAutoMove", myTransform.position).PutToWorld();
    }

    void Death()
    {
        // Collider off so the falling body takes no further hits.
        GetComponent<Collider2D>().enabled = false;

        tweener.Pause();
        isDeath = true;
        animator.Stop();
        sprite.SetSprite("koopa_die_1");
        // A non-kinematic body with an up-left velocity and gravity 3 arcs up and then drops away.
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().velocity = new Vector3(-3, 6, 0);
        GetComponent<Rigidbody2D>().gravityScale = 3;


        Vector3 coinPos = myTransform.position;
        coinPos.y -= 0.1f;
        PoolUtil.Spawn<Coin>("Coin", coinPos).SpinUp(true, true);

        Invoke("OnAutoRelease", 2f);
        SoundManager.Instance.playSfx("kill_enemy");
    }

    void OnAutoRelease()
    {
        Destroy(this.gameObject);
    }
}
