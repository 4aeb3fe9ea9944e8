/*
 * Moves a fire hazard up and down in an endless loop after activation. After startDelay it rises
 * by heigh over delay seconds and then sinks back over delay seconds. It rests at the bottom for
 * another delay seconds and repeats. Touching it from above hurts the player, and a star player or
 * a fireball destroys it.
 */
using DG.Tweening;
using UnityEngine;

public class FirePipe : BaseEnemy
{

    public float delay;
    public float startDelay;

    private void FireUp()
    {
        // Each leg is relative to the current position, so with heigh 2 starting at y 0 the fire
        // goes to 2 and back to 0.
        DOTween.Sequence().SetTarget(this).Append(myTransform.DOMoveY(myTransform.position.y + heigh, delay).SetEase(Ease.Linear)).AppendCallback(delegate
        {
            FireDown();
        });
    }

    private void FireDown()
    {
        // The interval after the downward leg makes the fire rest at the bottom only; there is no
        // pause at the top.
        DOTween.Sequence().SetTarget(this).Append(myTransform.DOMoveY(myTransform.position.y - heigh, delay).SetEase(Ease.Linear)).AppendInterval(delay).AppendCallback(delegate
        {
            FireUp();
        });
    }

    public override void DoActiveAction()
    {
        DOTween.Sequence().SetTarget(this).AppendInterval(startDelay).AppendCallback(delegate
        {
            FireUp();
        });
    }

    public override void OnAboveCollideWithPlayer(Collider2D col)
    {
        player.OnDangerousCollide();
    }

    public override void OnCollideWithStarPlayer(Collider2D col)
    {
        SoundManager.Instance.playSfx("squish_enemy");
        Destroy(this.gameObject);
    }

    public override void OnCollideWithFireball(Collider2D col)
    {
        SoundManager.Instance.playSfx("squish_enemy");
        Destroy(this.gameObject);
    }
}
