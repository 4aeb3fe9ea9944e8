/*
 * Drives Android's status and navigation bars from Unity through static state. Each public setter
 * stores its value and, only when it changed, rebuilds the window flags and system UI visibility
 * bits from all current fields. Color setters also push both bar colors, because the
 * draw-bar-backgrounds flag depends on them. The computed values are cached in
 * systemUiVisibilityValue and flagsValue, and the Java calls run later on the Android UI thread,
 * reading those cached fields at that moment. The static constructor applies everything once, on
 * first use of the type.
 */
using System;
using UnityEngine;

internal class ApplicationChrome
{
	/// <summary>
	/// Unknown matches no case in either switch, so a bar in this state adds no flags and keeps its
	/// remembered translucency.
	/// </summary>
	public enum States
	{
		Unknown,
		Visible,
		VisibleOverContent,
		TranslucentOverContent,
		Hidden
	}

	/// <summary>
	/// Equals 0xFF000000. A bar color other than this turns on
	/// WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS. For the Java color calls the uint is cast to int,
	/// so this value arrives there as a negative number.
	/// </summary>
	private const uint DEFAULT_BACKGROUND_COLOR = 4278190080u;

	private const int VIEW_SYSTEM_UI_FLAG_VISIBLE = 0;

	private const int VIEW_SYSTEM_UI_FLAG_LOW_PROFILE = 1;

	private const int VIEW_SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2;

	private const int VIEW_SYSTEM_UI_FLAG_FULLSCREEN = 4;

	private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE = 256;

	private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 512;

	private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 1024;

	private const int VIEW_SYSTEM_UI_FLAG_IMMERSIVE = 2048;

	private const int VIEW_SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 4096;

	private static int WINDOW_FLAG_FULLSCREEN = 1024;

	private static int WINDOW_FLAG_FORCE_NOT_FULLSCREEN = 2048;

	private static int WINDOW_FLAG_LAYOUT_IN_SCREEN = 256;

	private static int WINDOW_FLAG_TRANSLUCENT_STATUS = 67108864;

	private static int WINDOW_FLAG_TRANSLUCENT_NAVIGATION = 134217728;

	private static int WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS = int.MinValue;

	/// <summary>
	/// Last visibility bits queued for the UI thread. It starts at 0, so a computed 0 causes no
	/// Java call.
	/// </summary>
	private static int systemUiVisibilityValue = 0;

	/// <summary>
	/// Last window flags queued for the UI thread, cached the same way as systemUiVisibilityValue.
	/// </summary>
	private static int flagsValue = 0;

	private static States _statusBarState = States.Unknown;

	private static States _navigationBarState = States.Unknown;

	private static uint _statusBarColor = DEFAULT_BACKGROUND_COLOR;

	private static uint _navigationBarColor = DEFAULT_BACKGROUND_COLOR;

	/// <summary>
	/// Remembered across rebuilds so that switching a bar to Hidden keeps the translucent flag it
	/// had under TranslucentOverContent.
	/// </summary>
	private static bool _isStatusBarTranslucent = false;

	private static bool _isNavigationBarTranslucent = false;

	private static bool _dimmed = false;

	public static States navigationBarState
	{
		get
		{
			return _navigationBarState;
		}
		set
		{
			if (_navigationBarState != value)
			{
				_navigationBarState = value;
				applyUIStates();
			}
		}
	}

	public static States statusBarState
	{
		get
		{
			return _statusBarState;
		}
		set
		{
			if (_statusBarState != value)
			{
				_statusBarState = value;
				applyUIStates();
			}
		}
	}

	public static bool dimmed
	{
		get
		{
			return _dimmed;
		}
		set
		{
			if (_dimmed != value)
			{
				_dimmed = value;
				applyUIStates();
			}
		}
	}

	public static uint statusBarColor
	{
		get
		{
			return _statusBarColor;
		}
		set
		{
			if (_statusBarColor != value)
			{
				// Colors are queued before states are rebuilt, and the rebuild compares both
				// colors with the default to decide the background flag.
				_statusBarColor = value;
				applyUIColors();
				applyUIStates();
			}
		}
	}

	public static uint navigationBarColor
	{
		get
		{
			return _navigationBarColor;
		}
		set
		{
			if (_navigationBarColor != value)
			{
				_navigationBarColor = value;
				applyUIColors();
				applyUIStates();
			}
		}
	}

	public ApplicationChrome()
	{
	}

	/// <summary>
	/// Runs before the first member access. With both states Unknown, dimmed false and default
	/// colors, both computed values are 0 and equal the caches. Only the color call reaches Java,
	/// besides Screen.fullScreen being turned off if it is on.
	/// </summary>
	static ApplicationChrome()
	{
		ApplicationChrome.applyUIStates();
		ApplicationChrome.applyUIColors();
	}

	private static void applyUIStates()
	{
		ApplicationChrome.applyUIStatesAndroid();
	}

	private static void applyUIColors()
	{
		ApplicationChrome.applyUIColorsAndroid();
	}

	private static void applyUIStatesAndroid()
	{
		// Both values start from zero on every call, so a flag from an earlier state is gone
		// unless the current fields add it again. Example: status TranslucentOverContent with
		// navigation Hidden and default colors gives window flags 2048|256|67108864 and visibility
		// 1024|2|4|4096.
		int windowFlags = 0;
		int uiVisibility = 0;
		if (ApplicationChrome._dimmed)
		{
			uiVisibility |= ApplicationChrome.VIEW_SYSTEM_UI_FLAG_LOW_PROFILE;
		}
		if (ApplicationChrome._navigationBarColor != ApplicationChrome.DEFAULT_BACKGROUND_COLOR || ApplicationChrome._statusBarColor != ApplicationChrome.DEFAULT_BACKGROUND_COLOR)
		{
			windowFlags |= ApplicationChrome.WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS;
		}
		switch (ApplicationChrome._statusBarState)
		{
			case States.Visible:
				ApplicationChrome._isStatusBarTranslucent = false;
				windowFlags |= ApplicationChrome.WINDOW_FLAG_FORCE_NOT_FULLSCREEN;
				break;
			case States.VisibleOverContent:
				ApplicationChrome._isStatusBarTranslucent = false;
				windowFlags |= ApplicationChrome.WINDOW_FLAG_FORCE_NOT_FULLSCREEN | ApplicationChrome.WINDOW_FLAG_LAYOUT_IN_SCREEN;
				uiVisibility |= ApplicationChrome.WINDOW_FLAG_FULLSCREEN;
				break;
			case States.TranslucentOverContent:
				ApplicationChrome._isStatusBarTranslucent = true;
				windowFlags |= ApplicationChrome.WINDOW_FLAG_FORCE_NOT_FULLSCREEN | ApplicationChrome.WINDOW_FLAG_LAYOUT_IN_SCREEN | ApplicationChrome.WINDOW_FLAG_TRANSLUCENT_STATUS;
				uiVisibility |= ApplicationChrome.WINDOW_FLAG_FULLSCREEN;
				break;
			// Hidden does not clear _isStatusBarTranslucent. It re-adds the translucent status
			// flag only if TranslucentOverContent was the last state that set that field.
			case States.Hidden:
				windowFlags |= ApplicationChrome.WINDOW_FLAG_FULLSCREEN | ApplicationChrome.WINDOW_FLAG_LAYOUT_IN_SCREEN;
				if (ApplicationChrome._isStatusBarTranslucent)
				{
					windowFlags |= ApplicationChrome.WINDOW_FLAG_TRANSLUCENT_STATUS;
				}
				break;
		}
		switch (ApplicationChrome._navigationBarState)
		{
			case States.Visible:
				ApplicationChrome._isNavigationBarTranslucent = false;
				uiVisibility |= ApplicationChrome.VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE;
				break;
			case States.VisibleOverContent:
				ApplicationChrome._isNavigationBarTranslucent = false;
				uiVisibility |= ApplicationChrome.VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION | ApplicationChrome.VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE;
				break;
			case States.TranslucentOverContent:
				ApplicationChrome._isNavigationBarTranslucent = true;
				windowFlags |= ApplicationChrome.WINDOW_FLAG_TRANSLUCENT_NAVIGATION;
				uiVisibility |= ApplicationChrome.VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION | ApplicationChrome.VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE;
				break;
			// Combines the hide-navigation, fullscreen and immersive-sticky bits. Like the status
			// bar case, it reuses the remembered translucency.
			case States.Hidden:
				uiVisibility |= ApplicationChrome.VIEW_SYSTEM_UI_FLAG_HIDE_NAVIGATION | ApplicationChrome.VIEW_SYSTEM_UI_FLAG_FULLSCREEN | ApplicationChrome.VIEW_SYSTEM_UI_FLAG_IMMERSIVE_STICKY;
				if (ApplicationChrome._isNavigationBarTranslucent)
				{
					windowFlags |= ApplicationChrome.WINDOW_FLAG_TRANSLUCENT_NAVIGATION;
				}
				break;
		}
		// Unity's own fullscreen setting is switched off on every rebuild, before the new values
		// are queued.
		if (Screen.fullScreen)
		{
			Screen.fullScreen = false;
		}
		// Flags are queued before visibility. Each call skips the Java round trip when its value
		// equals the cached one.
		ApplicationChrome.setFlags(windowFlags);
		ApplicationChrome.setSystemUiVisibility(uiVisibility);
	}

	/// <summary>
	/// Wraps the action in a Java Runnable and posts it to the current activity's UI thread. The
	/// action runs later, not before this method returns.
	/// </summary>
	private static void runOnAndroidUiThread(Action target)
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				activity.Call("runOnUiThread", new object[]
				{
					new AndroidJavaRunnable(target.Invoke)
				});
			}
		}
	}

	/// <summary>
	/// The queued action reads the static field, not this argument. If several changes are queued
	/// before the UI thread runs, every queued runnable applies the newest value.
	/// </summary>
	private static void setSystemUiVisibility(int value)
	{
		if (ApplicationChrome.systemUiVisibilityValue != value)
		{
			ApplicationChrome.systemUiVisibilityValue = value;
			ApplicationChrome.runOnAndroidUiThread(new Action(ApplicationChrome.setSystemUiVisibilityInThread));
		}
	}

	private static void setSystemUiVisibilityInThread()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow", new object[0]))
				{
					using (AndroidJavaObject decorView = window.Call<AndroidJavaObject>("getDecorView", new object[0]))
					{
						decorView.Call("setSystemUiVisibility", new object[]
						{
							ApplicationChrome.systemUiVisibilityValue
						});
					}
				}
			}
		}
	}

	private static void setFlags(int value)
	{
		if (ApplicationChrome.flagsValue != value)
		{
			ApplicationChrome.flagsValue = value;
			ApplicationChrome.runOnAndroidUiThread(new Action(ApplicationChrome.setFlagsInThread));
		}
	}

	private static void setFlagsInThread()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow", new object[0]))
				{
					// A mask of -1 makes Window.setFlags replace every flag bit, so any window
					// flag not computed here is cleared.
					window.Call("setFlags", new object[]
					{
						ApplicationChrome.flagsValue,
						-1
					});
				}
			}
		}
	}

	/// <summary>
	/// Unlike the state path, colors are posted on every call without a cache check.
	/// </summary>
	private static void applyUIColorsAndroid()
	{
		ApplicationChrome.runOnAndroidUiThread(new Action(ApplicationChrome.applyUIColorsAndroidInThread));
	}

	private static void applyUIColorsAndroidInThread()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (AndroidJavaObject window = activity.Call<AndroidJavaObject>("getWindow", new object[0]))
				{
					window.Call("setStatusBarColor", new object[]
					{
						(int)ApplicationChrome._statusBarColor
					});
					window.Call("setNavigationBarColor", new object[]
					{
						(int)ApplicationChrome._navigationBarColor
					});
				}
			}
		}
	}
}
