/*
 * When the player enters this trigger, slides fallObject down to local y -50 over 20 seconds; each
 * entry starts a new tween.
 */
using UnityEngine;
using DG.Tweening;

public class FreeFallUnlocker : MonoBehaviour
{

    public Transform fallObject;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            fallObject.DOLocalMoveY(-50, 20);
        }
    }
}
