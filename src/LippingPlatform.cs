/*
 * A platform that shuttles between toPos and fromPos at a constant speed and carries the player.
 * On activation it tweens to toPos and then back to fromPos, and if repeat is set it starts over.
 * moveToLeft and upping are taken once from the start position relative to toPos and flipped at
 * each leg end. While the player stands on it after landing from above, ForcePlayerMoving pushes
 * the player at the platform's speed at the start of each leg. Leaving resets the player's skin
 * width and releases the forced movement.
 */
using UnityEngine;
using DG.Tweening;

public class LippingPlatform : DynamicObjectBase
{

    public Vector3 fromPos;
    public Vector3 toPos;
    public float speed;
    public bool isHoritiontal;
    public bool repeat = true;

    /// <summary>
    /// Direction flags; only the one matching isHoritiontal is read by ForcePlayerMoving.
    /// </summary>
    bool moveToLeft;
    bool upping;

    private bool playerStandOn;

    /// <summary>
    /// Makes the direction come from the position only on the first call; later loops rely on the
    /// flips.
    /// </summary>
    private bool isChecked = false;

    public override void DoActiveAction()
    {
        StartMove();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            if (CollideFromAbove(col))
            {
                playerStandOn = true;
                player.IncreaseSkinWidth();
                ForcePlayerMoving();
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            playerStandOn = false;
            player.ResetSkillWidth();
            GameManager.Instance.Player.ReleaseMoving();
        }
    }

    public void StartMove()
    {
        if (!isChecked)
        {
            isChecked = true;
            if (myTransform.position.x < toPos.x)
            {
                moveToLeft = false;
            }
            else
            {
                moveToLeft = true;
            }

            if (myTransform.position.y < toPos.y)
            {
                upping = true;
            }
            else
            {
                upping = false;
            }
        }

        if (playerStandOn)
        {
            ForcePlayerMoving();
        }
        // Duration is distance over speed, so 6 units at speed 2 take 3 s.
        myTransform.DOMove(toPos, Vector3.Distance(myTransform.position, toPos) / speed).SetEase(Ease.Linear).OnComplete(delegate
        {
            moveToLeft = !moveToLeft;
            upping = !upping;
            if (playerStandOn)
            {
                ForcePlayerMoving();
            }
            myTransform.DOMove(fromPos, Vector3.Distance(myTransform.position, fromPos) / speed).SetEase(Ease.Linear).OnComplete(delegate
            {
                if (repeat)
                {
                    // A second flip before restarting sets the flags back to the leg toward toPos.
                    // Starting left of toPos, moveToLeft is false, becomes true for the return,
                    // then false again.
                    moveToLeft = !moveToLeft;
                    upping = !upping;
                    StartMove();
                }
            });
        });

    }

    void ForcePlayerMoving()
    {
        if (isHoritiontal)
        {
            if (moveToLeft)
            {
                // The push is speed along one axis only, so on a diagonal path it differs from the
                // platform's own motion.
                GameManager.Instance.Player.ForceMoving(new Vector2(-speed, 0), false);
            }
            else
            {
                GameManager.Instance.Player.ForceMoving(new Vector2(speed, 0), false);
            }
        }
        else
        {
            if (upping)
            {
                GameManager.Instance.Player.ForceMoving(new Vector2(0, speed), true);
            }
            else
            {
                GameManager.Instance.Player.ForceMoving(new Vector2(0, -speed), true);
            }
        }
    }
}
