/*
 * A pooled fireball that hops along platforms and explodes on anything else. Shoot picks both the
 * launch velocity and the later bounce velocity for the chosen side. A platform contact for which
 * CollideFromBelow holds sets the stored bounce velocity, and any other platform contact explodes
 * it. Explosion plays its clip, halts the ball and despawns it 0.1 s later. isExploded blocks
 * repeated explosions, and ResetAll clears it and restores the sprite for reuse.
 */
using UnityEngine;
using DG.Tweening;

public class FireBall : BaseEnemy
{

    /// <summary>
    /// Chosen by Shoot from forceUpLeft or forceUpRight and applied on every bounce.
    /// </summary>
    private Vector2 forceUp;
    
    public Vector2 forceDownLeft;
    public Vector2 forceUpLeft;
    public Vector2 forceDownRight;
    public Vector2 forceUpRight;

    /// <summary>
    /// Once set, platform contacts and further explosions are ignored; Shoot and ResetAll clear it.
    /// </summary>
    private bool isExploded;

    public override void DoStart()
    {
        isActive = true;
        sprite = GetComponent<tk2dSprite>();
    }

    public void Shoot(bool isToLeft)
    {
        if (isToLeft)
        {
            forceUp = forceUpLeft;
            GetComponent<Rigidbody2D>().velocity = forceDownLeft;
        }
        else
        {
            forceUp = forceUpRight;
            GetComponent<Rigidbody2D>().velocity = forceDownRight;
        }
        isExploded = false;
        SoundManager.Instance.playSfx("fireball");
    }

    public override void OnCollideWithPlatform(Collider2D col)
    {
        if (!isExploded)
        {
            StopMoving();
            // Each bounce reassigns the same stored velocity, so a ball shot right keeps hopping
            // with forceUpRight until it meets a platform on another side.
            if (CollideFromBelow(col))
            {
                GetComponent<Rigidbody2D>().velocity = forceUp;
            }
            else
            {
                Explosion();
            }
        }
    }

    public override void OnCollideWithKoopaRoot(Collider2D col)
    {
        Explosion();
    }

    public override void OnCollideWithSomething(Collider2D col)
    {
        Explosion();
    }

    void Explosion()
    {
        if (isExploded)
        {
            return;
        }
        isExploded = true;
        animator.Play("explosion");
        StopMoving();
        // The short delay lets the explosion clip show before the object goes back to the pool.
        Invoke("OnAutoRelease", 0.1f);
    }

    private void OnAutoRelease()
    {
        PoolUtil.Despawn(myTransform);
    }

    private void StopMoving()
    {
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }

    protected override void ResetAll()
    {
        isExploded = false;
        if (animator != null)
        {
            animator.Stop();
        }
        if (sprite != null)
        {
            sprite.SetSprite("fireball");
        }
    }
}
