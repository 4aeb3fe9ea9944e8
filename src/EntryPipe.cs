/*
 * Lets the player enter a pipe by registering the pipe as the player's current entry pipe on
 * contact from the right side, and clearing it when the player leaves. A horizontal pipe accepts
 * contact from the left, and any other setting of entry accepts contact from above. CanMoveIn
 * repeats that side test whenever it is asked. DisableCollidePlayer moves the pipe onto the
 * "Player" layer while the player passes through, and ReenableCollidePlayer restores the layer
 * saved in DoStart, so DoStart must run first.
 */
using UnityEngine;
using Holoville.HOTween;


public class EntryPipe : BaseEnemy
{

    public IEntry entry;
    /// <summary>
    /// Layer captured in DoStart, put back by ReenableCollidePlayer.
    /// </summary>
    private int initLayer;

    public override void DoStart()
    {
        initLayer = this.gameObject.layer;
        isActive = true;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            if (entry == IEntry.Horiziontal)
            {
                if (CollideFromLeftEntryPipe(col) || CollideFromLeft(col))
                {
                    GameManager.Instance.Player.SetCurrentEntryPipe(this);
                }
            }
            else
            {
                if (CollideFromAbove(col))
                {
                    GameManager.Instance.Player.SetCurrentEntryPipe(this);
                }
            }
        }
    }

    /// <summary>
    /// Any player exit clears the pipe, whichever side the player came from.
    /// </summary>
    protected override void DoTriggerExit(Collider2D col, bool hasLeftBackground, bool hasRightBackground)
    {
        if (col.CompareTag("Player"))
        {
            GameManager.Instance.Player.SetCurrentEntryPipe(null);
        }
    }

    public bool CanMoveIn(Collider2D col)
    {
        if (entry == IEntry.Horiziontal)
        {
            if (CollideFromLeftEntryPipe(col) || CollideFromLeft(col))
            {
                return true;
            }
        }
        else
        {
            if (CollideFromAbove(col))
            {
                return true;
            }
        }
        return false;
    }

    public void DisableCollidePlayer()
    {
        this.gameObject.layer = LayerMask.NameToLayer("Player");
    }

    public void ReenableCollidePlayer()
    {
        // The player is stopped first, then the pipe's original layer comes back.
        this.player.ForceStopOnMoveOutPipe();
        this.gameObject.layer = initLayer;
    }
}
