/*
 * Controls the pause popup. Opening plays the pause sound. When the show finishes, it runs the
 * caller's callback, pauses all audio, removes any FadeEffect, and freezes game time. Each button
 * unpauses audio and restores timeScale before hiding, then resumes, reloads the scene or loads
 * the home scene.
 */
using System;
using UnityEngine;

public class PauseManager : BaseUIManager
{
    public override void Show(Action callbackWhenFinish)
    {
        SoundManager.Instance.playSfx("pause");

        base.Show(delegate {
           if(callbackWhenFinish != null)
           {
              callbackWhenFinish();
           }
           AudioListener.pause = true;
           var fadeEffect = FindObjectOfType<FadeEffect>();
            if(fadeEffect != null)
           {
              GameObject.Destroy(fadeEffect.gameObject);
           }
           // Time is frozen only after the show has completed and the other steps have run.
           Time.timeScale = 0.0f;
        });
    }

    //hide the popup and resume the game
    public void OnClickResume()
    {
        SoundManager.Instance.playSfx("pause");
        AudioListener.pause = false;
        Time.timeScale = 1;
        Hide(null);
    }

    //restart
    public void OnClickReplay()
    { 
        SoundManager.Instance.playSfx("click");
        AudioListener.pause = false;
        // timeScale carries across scene loads, so it is restored before the reload to avoid
        // starting the new scene frozen.
        Time.timeScale = 1;
        this.Hide(delegate
        {
            GameManager.ReloadCurrentScence();
        });
    }

    //back to home scene
    public void OnClickHome()
    {
        SoundManager.Instance.playSfx("click");
        CancelInvoke("ReloadScene");
        AudioListener.pause = false;
        Time.timeScale = 1;
        this.Hide(delegate
        {
            // Loads the home scene by name once the hide finishes.
            Application.LoadLevel("HomeScene");
        });
    }
}
