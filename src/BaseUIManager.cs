/*
 * Base for popups that appear and disappear by playing NGUI tweens forward or in reverse. Awake
 * sorts the tweens by end time and listens only to the last one, whose finish completes each
 * transition. After showing, it enables the transparent overlay and limits the tk2d UI camera to
 * the NGUI layer. After hiding, it restores the saved camera mask and destroys or deactivates the
 * popup. Show and Hide do nothing when the popup is already in the requested state.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class BaseUIManager : MonoBehaviour
{
	public UITweener[] tweens;

	public GameObject transparent;

	public bool detroyOnHide = true;

	protected bool isShowed;

	protected bool isTweening;

	private Action<ButtonName> onButtonClickCallback;

	private Action tweenFinishCallback;

	private LayerMask tk2dInitLayerMark;

	public bool IsShowed
	{
		get
		{
			return this.isShowed;
		}
	}

	public float TotalTweenTime
	{
		get
		{
			// Correct only after Awake's sort, when the last tween ends last. Needs a non-empty
			// tweens array.
			return this.tweens[this.tweens.Length - 1].duration + this.tweens[this.tweens.Length - 1].delay;
		}
	}

	private void Awake()
	{
		// Ascending sort by delay + duration: end times 0.5, 0.3, 0.8 become 0.3, 0.5, 0.8.
		for (int i = 0; i < this.tweens.Length; i++)
		{
			for (int j = i; j < this.tweens.Length; j++)
			{
				if (this.tweens[i].delay + this.tweens[i].duration > this.tweens[j].delay + this.tweens[j].duration)
				{
					UITweener tween = this.tweens[j];
					this.tweens[j] = this.tweens[i];
					this.tweens[i] = tween;
				}
			}
		}
		Utils.RegisterTweenFinishListener(this.tweens[this.tweens.Length - 1], new EventDelegate.Callback(this.OnAnimateTweenFinish));
	}

	private void OnAnimateTweenFinish()
	{
		this.isTweening = false;
		// The caller's callback runs before the popup is deactivated or destroyed.
		if (this.tweenFinishCallback != null)
		{
			this.tweenFinishCallback();
		}
		if (this.isShowed)
		{
			if (this.transparent != null)
			{
				this.transparent.SetActive(true);
			}
			this.DisableTk2dTouchEvent();
		}
		else
		{
			if (this.transparent != null)
			{
				this.transparent.SetActive(false);
			}
			if (this.detroyOnHide)
			{
				this.DestroyPopup();
			}
			else
			{
				base.gameObject.SetActive(false);
			}
			this.EnableTk2dTouchEvent();
		}
	}

	public void RegisterTweenForButtonFinish(Action<ButtonName> onButtonClick)
	{
		this.onButtonClickCallback = onButtonClick;
	}

	protected void DispatchTweenForButtonFinishEvent(ButtonName buttonName)
	{
		if (this.onButtonClickCallback != null)
		{
			this.onButtonClickCallback(buttonName);
		}
	}

	public virtual void Show(Action callbackWhenFinish)
	{
		if (!this.isShowed)
		{
			tk2dUICamera uiCamera = UnityEngine.Object.FindObjectOfType(typeof(tk2dUICamera)) as tk2dUICamera;
			if (uiCamera != null)
			{
				// Saved before the mask is narrowed, so the hide path can restore it.
				this.tk2dInitLayerMark = uiCamera.FilteredMask;
			}
			this.isShowed = true;
			this.ActivePopup();
			this.tweenFinishCallback = callbackWhenFinish;
			base.StartCoroutine(this.ShowWithTween());
		}
	}

	public virtual void Hide(Action callbackWhenFinish)
	{
		if (this.isShowed)
		{
			this.isShowed = false;
			this.tweenFinishCallback = callbackWhenFinish;
			base.StartCoroutine(this.HideWithTween());
		}
	}

	protected IEnumerator ShowWithTween()
	{
		// Waits frame by frame, so a Hide issued during a show starts its tweens only after the
		// show tweens finish.
		while (this.isTweening)
		{
			yield return new WaitForEndOfFrame();
		}
		this.isTweening = true;
		for (int i = 0; i < this.tweens.Length; i++)
		{
			this.tweens[i].PlayForward();
		}
		yield break;
	}

	protected IEnumerator HideWithTween()
	{
		while (this.isTweening)
		{
			yield return new WaitForEndOfFrame();
		}
		this.isTweening = true;
		for (int i = 0; i < this.tweens.Length; i++)
		{
			this.tweens[i].PlayReverse();
		}
		yield break;
	}

	private void DisableTk2dTouchEvent()
	{
		tk2dUICamera uiCamera = UnityEngine.Object.FindObjectOfType(typeof(tk2dUICamera)) as tk2dUICamera;
		if (uiCamera != null)
		{
			uiCamera.AssignRaycastLayerMask(1 << LayerMask.NameToLayer("NGUI"));
		}
	}

	private void EnableTk2dTouchEvent()
	{
		tk2dUICamera uiCamera = UnityEngine.Object.FindObjectOfType(typeof(tk2dUICamera)) as tk2dUICamera;
		if (uiCamera != null)
		{
			uiCamera.AssignRaycastLayerMask(this.tk2dInitLayerMark);
		}
	}

	public void DestroyPopup()
	{
		if (base.gameObject.activeSelf)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void ActivePopup()
	{
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
	}
}
