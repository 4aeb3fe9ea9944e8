// Stand-in for NGUI: widgets that keep what the game sets, popup lists, localization, event
// delegates and tweens that run on unscaled time and call their finished listeners.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback callback)
	{
		this.callback = callback;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			d.callback();
		}
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}
}

public class UIWidget : MonoBehaviour
{
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;
}

public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string selection;

	/// <summary>Setting another value tells the onChange listeners, with current set to this list.</summary>
	public string value
	{
		get { return selection; }
		set
		{
			if (selection == value)
			{
				return;
			}
			selection = value;
			UIPopupList before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<Localization>();
			}
			return mInstance;
		}
	}

	public TextAsset[] languages;
	public string currentLanguage;
}

/// <summary>Runs from its delay over its duration on unscaled time, forward or back, then calls onFinished.</summary>
public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float waited;
	bool forward = true;

	void Play(bool forward)
	{
		this.forward = forward;
		waited = 0f;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	void Update()
	{
		waited += Time.unscaledDeltaTime;
		if (waited < delay)
		{
			return;
		}
		float step = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
		factor = Mathf.Clamp01(factor + (forward ? step : -step));
		if ((forward && factor >= 1f) || (!forward && factor <= 0f))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}
