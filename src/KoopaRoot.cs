/*
 * A Koopa shell that rests until kicked. A stomp or OnCheckMovingForKoopaRoot toggles it: a still
 * shell slides away from the player's side, and a moving one stops. It reverses on platform side
 * contacts and falls when it loses ground, unless the exiting collider is the player. IsMoving is
 * what other enemies check, so only a moving shell kills them. Fireballs, a star player or another
 * moving shell trigger FreeFallDeath, and it returns to the pool 2 s later or on reaching a
 * boundary.
 */
using UnityEngine;
using DG.Tweening;

public class KoopaRoot : BaseEnemy
{

    /// <summary>
    /// Stopping first means a shell taken from the pool starts out still at the given position.
    /// </summary>
    public void PutToWorld(Vector3 pos)
    {
        moveController.StopMoving();
        myTransform.position = pos;
    }

    public void StartMoving()
    {
        // Slides away from the player: player at x 5 and shell at x 3 gives MoveLeft.
        if (playerTrans.position.x > myTransform.position.x)
        {
            moveController.MoveLeft();
        }
        else
        {
            moveController.MoveRight();
        }
    }

    public override void OnCollideWithFireball(Collider2D col)
    {
        FreeFallDeath();
    }

    public bool IsMoving
    {
        get
        {
            // Every state other than STOP counts as moving, falling included.
            return moveController.MoveState != MoveState.STOP;
        }
    }

    public override void OnCollideWithStarPlayer(Collider2D col)
    {
        FreeFallDeath();
    }

    public override void OnAboveCollideWithPlayer(Collider2D col)
    {
        OnCheckMovingForKoopaRoot(col);
    }

    public override void OnCheckMovingForKoopaRoot(Collider2D col)
    {
        if (moveController.MoveState == MoveState.STOP)
        {
            if (playerTrans.position.x > myTransform.position.x)
            {
                moveController.MoveLeft();
            }
            else
            {
                moveController.MoveRight();
            }
        }
        else
        {
            moveController.StopMoving();
        }
    }

    public override void OnCollideWithPlatform(Collider2D col)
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

    private void FreeFallDeath()
    {
        if (!isDeath)
        {
            isDeath = true;
            GetComponent<Collider2D>().enabled = false;
            moveController.StopMoving();
            SoundManager.Instance.playSfx("kill_enemy");
            animator.Stop();
            GetComponent<Rigidbody2D>().fixedAngle = false;
            GetComponent<Rigidbody2D>().gravityScale = 3;
            GetComponent<Rigidbody2D>().AddForce(new Vector3(-3, 6, 0));
            myTransform.DORotate(new Vector3(0, 0, 180), 0.1f, RotateMode.WorldAxisAdd);
            Invoke("OnAutoRelease", 2f);
            PoolUtil.Spawn<CoinNumber>("CoinNumber", myTransform.position).SpinUp(1000);
        }
    }

    /// <summary>
    /// Unlike FreeFallDeath, awards 2000 points and lets moveController.FreeFallRotate drive the
    /// fall.
    /// </summary>
    private void Death()
    {
        isDeath = true;
        animator.Play("koopa_root_flip");
        moveController.StopMoving();
        moveController.FreeFallRotate();
        PoolUtil.Spawn<CoinNumber>("CoinNumber", myTransform.position).SpinUp(2000);
        SoundManager.Instance.playSfx("kill_enemy");
        Invoke("OnAutoRelease", 2f);
    }

    protected override void DoTriggerExit(Collider2D col, bool hasLeftBackground, bool hasRightBackground)
    {
        if (!moveController.HasBackgroud(hasLeftBackground, hasRightBackground))
        {
            // An exit by the player alone never starts a fall.
            if (!col.CompareTag("Player"))
            {
                moveController.MoveDown();
            }
        }
    }

    public override void OnCollideWithBoundary(Collider2D col)
    {
        // Returned to the pool rather than destroyed, since shells come from PoolUtil.Spawn.
        PoolUtil.Despawn(myTransform);
    }

    public override void OnCollideWithKoopaRoot(Collider2D col)
    {
        KoopaRoot koopaRoot = col.GetComponent<KoopaRoot>();
        if (koopaRoot != null && koopaRoot.IsMoving)
        {
            FreeFallDeath();
        }
    }

    private void OnAutoRelease()
    {
        PoolUtil.Despawn(myTransform);
    }
}
