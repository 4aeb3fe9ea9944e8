/*
 * A walking enemy with two death paths; ExecuteInEditMode lets its script run in the editor too.
 * Activation starts the run animation and either path following or walking left. Platform contacts
 * turn it around, and losing ground makes a free walker fall. A stomp triggers CrushDeath, with a
 * squash animation and removal after 0.5 s. Fireballs, a star player, hits from below and a moving
 * KoopaRoot shell trigger FreeFallDeath, which spins it off with physics and removes it after 2 s.
 * Both award a 1000 CoinNumber, and isDeath lets only the first one act.
 */
using DG.Tweening;
using UnityEngine;

[ExecuteInEditMode]
public class Goomba : BaseEnemy
{

    public override void DoActiveAction()
    {
        animator.Play("goomba_run");
        if (moveController.moveByPath)
        {
            moveController.StartMovingByPath();
        }
        else
        {
            moveController.MoveLeft();
        }
    }

    public void FreeFallDeath()
    {
        if (!isDeath)
        {
            isDeath = true;
            GetComponent<Collider2D>().enabled = false;
            moveController.StopMoving();
            animator.Stop();
            // Unlocking rotation lets the flip and the physics tumble turn the body.
            GetComponent<Rigidbody2D>().fixedAngle = false;
            GetComponent<Rigidbody2D>().gravityScale = 3;
            // An up-left push with gravity 3 sends the body arcing away and falling.
            GetComponent<Rigidbody2D>().AddForce(new Vector3(-3, 6, 0));
            // Adds 180 degrees over 0.1 s so it falls upside down.
            myTransform.DORotate(new Vector3(0, 0, 180), 0.1f, RotateMode.WorldAxisAdd);
            Invoke("OnAutoRelease", 2f);
            PoolUtil.Spawn<CoinNumber>("CoinNumber", myTransform.position).SpinUp(1000);
            SoundManager.Instance.playSfx("kill_enemy");
        }
    }

    private void CrushDeath()
    {
        if (!isDeath)
        {
            isDeath = true;
            GetComponent<Collider2D>().enabled = false;
            animator.Play("goomba_die");
            // With isActive false, DoTriggerExit ignores the squashed body.
            isActive = false;
            Invoke("OnAutoRelease", 0.5f);
            moveController.StopMoving();
            PoolUtil.Spawn<CoinNumber>("CoinNumber", myTransform.position).SpinUp(1000);
            SoundManager.Instance.playSfx("squish_enemy");
        }
    }

    private void OnAutoRelease()
    {
        Destroy(this.gameObject);
    }

    public override void OnBelowCollideWithPlayer(Collider2D col)
    {
        FreeFallDeath();
    }

    public override void OnCollideWithFireball(Collider2D col)
    {
        FreeFallDeath();
    }

    public override void OnCollideWithKoopaRoot(Collider2D col)
    {
        // Only a sliding shell kills; a resting shell is ignored.
        if (col.GetComponent<KoopaRoot>().IsMoving)
        {
            FreeFallDeath();
        }
    }

    public override void OnCollideWithPlatform(Collider2D col)
    {
        if (!moveController.moveByPath)
        {
            // A Goomba not yet walking, for example one that has just landed, starts left.
            // Otherwise, a contact CollideFromLeft reports sends it right and one CollideFromRight
            // reports sends it left. Contacts from above or below keep its direction.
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
    }

    public override void OnCollideWithStarPlayer(Collider2D col)
    {
        FreeFallDeath();
    }

    public override void OnAboveCollideWithPlayer(Collider2D col)
    {
        CrushDeath();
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
        // When HasBackgroud reports no support from the given background flags, a free walker
        // falls; a walker on a path keeps following it.
        if (!moveController.HasBackgroud(hasLeftBackground, hasRightBackground))
        {
            if (!moveController.moveByPath)
            {
                moveController.MoveDown();
            }
        }
    }
}
