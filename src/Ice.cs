/*
 * Breaks ice under the player: a landing from above waits delayTimeBreak, plays the break clip,
 * waits 0.35 s and deactivates the object. Each landing from above queues its own sequence.
 */
using UnityEngine;
using DG.Tweening;

public class Ice : ObjectBase
{

    public float delayTimeBreak = 0.5f;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") && CollideFromAbove(col))
        {
            DOTween.Sequence().AppendInterval(delayTimeBreak).AppendCallback(delegate
            {
                animator.Play("ice_break");
            }).AppendInterval(0.35f).AppendCallback(delegate
            {
                gameObject.SetActive(false);
            });
        }
    }
}
