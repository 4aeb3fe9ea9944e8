/*
 * Draws a full-screen black texture through OnGUI whose alpha follows a countdown timer, so the
 * screen fades between black and clear. A static helper creates its own GameObject, adds the
 * component and starts the fade with the instance FadeIn or FadeOut. Update counts down an
 * optional start delay, then the timer. At zero it runs the finish callback once and destroys the
 * object if asked.
 */
using UnityEngine;

public class FadeEffect : MonoBehaviour
{
	public Texture2D blackScreen;
	
	private float fadeTime;
	
	private bool fadeIn;
	
	private float timer;
	
	private System.Action OnFinishCallback;
	
	private Color color = Color.black;
	
	private bool destroyOnFinish = true;
	
	private float delayTimer;
	
	void Awake(){
		// AddComponent runs Awake right away, so the texture is loaded before the static helpers
		// go on to configure the fade.
		blackScreen = Resources.Load ("ColorBox_Black") as Texture2D;
	}
	
	public static void FadeIn()
	{
		GameObject go = new GameObject ("[Fade]");
		FadeEffect fadeEffectComp = go.AddComponent<FadeEffect> ();
		fadeEffectComp.FadeIn (2, null, true);
	}

	public static void FadeIn(int delayBeforTween, int fadeDuration)
	{
		GameObject go = new GameObject ("[Fade]");
		FadeEffect fadeEffectComp = go.AddComponent<FadeEffect> ();
		fadeEffectComp.FadeIn (fadeDuration, null, true);
		// Set after FadeIn, which leaves the delay alone; the other helpers keep the default 0, so
		// Update starts counting on the first frame.
		fadeEffectComp.delayTimer = delayBeforTween;
	}
	
	public static void FadeOut()
	{
		GameObject go = new GameObject ("[Fade]");
		FadeEffect fadeEffectComp = go.AddComponent<FadeEffect> ();
		fadeEffectComp.FadeOut (2, null, true);
	}
	
	/// <summary>
	/// Timer starts at fadeTime and counts down, so the alpha in OnGUI starts at 1 (black) and ends
	/// at 0 (clear).
	/// </summary>
	public void FadeIn(int fadeTime, System.Action callback, bool destroyOnFinish)
	{
		this.OnFinishCallback = callback;
		this.destroyOnFinish = destroyOnFinish;
		this.fadeTime = fadeTime;
		this.timer = fadeTime;
		this.fadeIn = true;
	}
	
	public void FadeOut(int fadeTime, System.Action callback, bool destroyOnFinish)
	{
		this.OnFinishCallback = callback;
		this.destroyOnFinish = destroyOnFinish;
		this.fadeTime = fadeTime;
		this.timer = fadeTime;
		this.fadeIn = false;
	}
	
	void OnGUI()
	{
		if (fadeIn)
		{
			// Example: fadeTime 2 and timer 1.5 after half a second give alpha 0.75.
			color.a = timer / fadeTime;
		}
		else
		{
			// Reversed ramp: alpha rises from 0 to 1, so the screen ends fully black.
			color.a = 1 - (timer / fadeTime);
		}
		
		GUI.color = color;

		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), blackScreen);
	}
	
	protected void Update()
	{
		delayTimer -= Time.deltaTime;
		
		if (delayTimer > 0f) {
			return;
		}
		
		
		timer -= Time.deltaTime;
		
		if (timer <= 0)
		{
			timer = 0;
			
			if (OnFinishCallback != null) {
				// The field is cleared before the call, so the callback runs once even if the
				// object is kept alive and Update keeps seeing timer at 0.
				System.Action callback = OnFinishCallback;
				OnFinishCallback = null;
				callback();
			}
			
			if (destroyOnFinish) {
				Destroy(gameObject);
			}
		}
	}
}
