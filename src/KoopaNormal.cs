/*
 * A walking Koopa, or a Troopa when isTroopa is set, which only chooses the animation names and
 * the stomp outcome. It moves on activation only when autoMoveOnActive is set. Otherwise
 * PutToWorld, used when a FlyKoopa is replaced, enables the collider, plays the run clip and lets
 * it sink. Stomping a Koopa bounces the player and, unless it is falling, swaps it 0.1 s later for
 * a still KoopaRoot shell resting at the same bottom edge. Stomping a Troopa hurts the player.
 * Fireballs call Death, while a star or a moving shell calls FreeFallDeath; each sets isDeath,
 * spawns a 1000 CoinNumber and destroys the object after 2 s.
 */
using DG.Tweening;
using UnityEngine;

public class KoopaNormal : BaseEnemy
{
    public bool autoMoveOnActive;
    public bool isTroopa;

    public override void DoActiveAction()
    {
        if (autoMoveOnActive)
        {

            // The collider is switched on here, so a Koopa that starts with it off becomes
            // hittable only once it moves.
            GetComponent<Collider2D>().enabled = true;
            if (isTroopa)
            {
                animator.Play("troopa_run");
            }
            else
            {
                animator.Play("koopa_run");
            }
            if (moveController.moveByPath)
            {
                moveController.StartMovingByPath();
            }
            else
            {
                moveController.MoveLeft();
            }
        }
    }

    public void PutToWorld()
    {
        if (isTroopa)
        {
            animator.Play("troopa_run");
        }
        else
        {
            animator.Play("koopa_run");
        }
        GetComponent<Collider2D>().enabled = true;
        moveController.SlowMoveDown();
    }

    public override void OnCollideWithPlatform(Collider2D col)
    {
        // A Koopa not yet walking starts left. Otherwise side contacts reverse it as
        // CollideFromLeft and CollideFromRight report, and contacts from above or below keep its
        // direction.
        if (moveController.MoveState != MoveState.MOVING_LEFT && moveController.MoveState != MoveState.MOVING_RIGHT)
        {
            moveController.MoveLeft();
        }
        else
        {
            if (CollideFromLeft(col))
            {
                moveController.MoveRight();
            }
            else if (CollideFromRight(col))
            {
                moveController.MoveLeft();
            }
        }
    }

    public override void OnCollideWithFireball(Collider2D col)
    {
        Death();
    }

    public override void OnAboveCollideWithPlayer(Collider2D col)
    {
        if (isTroopa)
        {
            player.OnDangerousCollide();
        }
        else
        {
            ForcePlayerJump();
            // A falling Koopa still bounces the player but is not turned into a shell.
            if (moveController.MoveState != MoveState.FALLING)
            {
                Invoke("BecomeRootKoopa", 0.1f);
            }
        }
    }

    public override void OnCollideWithKoopaRoot(Collider2D col)
    {
        KoopaRoot koopaRoot = col.GetComponent<KoopaRoot>();
        if (koopaRoot != null && koopaRoot.IsMoving)
        {
            FreeFallDeath();
        }
    }

    public override void OnCollideWithStarPlayer(Collider2D col)
    {
        FreeFallDeath();
    }

    void BecomeRootKoopa()
    {
        Vector3 rootPos = myTransform.position;
        Destroy(this.gameObject);
        KoopaRoot koopaRoot = PoolUtil.Spawn<KoopaRoot>("KoopaRoot", rootPos);
        // Aligns bottoms. For a Koopa of heigh 1.6 at y 0 and a shell of heigh 0.8, the shell
        // centre goes to 0 - 0.8 + 0.4 = -0.4, so both bottoms sit at -0.8.
        rootPos.y = rootPos.y - heigh / 2 + koopaRoot.heigh / 2;
        koopaRoot.PutToWorld(rootPos);
        SoundManager.Instance.playSfx("squish_enemy");
    }

    /// <summary>
    /// Keeps the collider on and lets moveController.FreeFallRotate handle the fall, rather than
    /// setting up the rigidbody as FreeFallDeath does.
    /// </summary>
    public void Death()
    {
        if (isDeath)
        {
            return;
        }
        isDeath = true;
        if (isTroopa)
        {
            animator.Play("troopa_die");
        }
        else
        {
            animator.Play("koopa_root_flip");
        }
        moveController.StopMoving();
        moveController.FreeFallRotate();
        PoolUtil.Spawn<CoinNumber>("CoinNumber", myTransform.position).SpinUp(1000);
        SoundManager.Instance.playSfx("kill_enemy");
        Invoke("OnAutoRelease", 2f);
    }

    private void FreeFallDeath()
    {
        if (!isDeath)
        {

            isDeath = true;
            GetComponent<Collider2D>().enabled = false;
            moveController.StopMoving();
            if (isTroopa)
            {
                animator.Play("troopa_die");
            }
            else
            {
                animator.Play("koopa_root_flip");
            }

            animator.Stop();
            GetComponent<Rigidbody2D>().fixedAngle = false;
            GetComponent<Rigidbody2D>().gravityScale = 3;
            GetComponent<Rigidbody2D>().AddForce(new Vector3(-3, 6, 0));
            Invoke("OnAutoRelease", 2f);
            PoolUtil.Spawn<CoinNumber>("CoinNumber", myTransform.position).SpinUp(1000);
            SoundManager.Instance.playSfx("kill_enemy");
        }
    }

    public override void OnCollideWithBoundary(Collider2D col)
    {
        Destroy(this.gameObject);
    }

    protected override void DoTriggerExit(Collider2D col, bool hasLeftBackground, bool hasRightBackground)
    {
        if (!isActive)
        {
            return;
        }
        // While active, any loss of ground reported by HasBackgroud makes it fall, whether or not
        // it follows a path.
        if (!moveController.HasBackgroud(hasLeftBackground, hasRightBackground))
        {
            moveController.MoveDown();
        }
    }

    private void OnAutoRelease()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Halts the animation when the pooled object is reset.
    /// </summary>
    protected override void ResetAll()
    {
        animator.Stop();
    }
}
