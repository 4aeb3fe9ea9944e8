using System;
using UnityEngine;

/// <summary>
/// Opens the game's popups, each from its prefab in Resources unless the scene has one.
/// </summary>
public static class Utils
{
	public static void ShowPopup(string text)
	{
		ShowPopup(text, null);
	}

	public static void ShowPopup(string text, Action<ButtonName> onButtonClick)
	{
		PopupManager popup = FindOrLoadResource<PopupManager>("PopupManager");
		popup.RegisterTweenForButtonFinish(onButtonClick);
		popup.ShowPopup(text);
	}

	public static void ShowSaveme(Action<ButtonName> onButtonClick)
	{
		SaveManager6 saveme = FindOrLoadResource<SaveManager6>("SaveManager6");
		saveme.RegisterTweenForButtonFinish(onButtonClick);
		saveme.Show(null);
	}

	public static void ShowLevelComplete(int numberStar, int numberCoin, int score, int moreLifeByCoin, int moreLifeByScore)
	{
		FindOrLoadResource<LevelComplete>("LevelComplete").ShowStars(numberStar, numberCoin, score, moreLifeByCoin, moreLifeByScore);
	}

	/// <summary>
	/// The rate prompt: first after a day, then every two days. When it does not show, or the
	/// level is below Const.MIN_TO_RATE_LEVEL, onFinish runs at once, so the caller always goes on.
	/// </summary>
	public static void ShowRate(Action onFinish)
	{
		if (PrefManager.GetCurrentLevel() < Const.MIN_TO_RATE_LEVEL)
		{
			onFinish();
			return;
		}
		RateManager rate = FindOrLoadResource<RateManager>("RateManager").ConfigRate(1, 2, Const.PACKAGE_NAME, null);
		rate.RegisterTweenForButtonFinish(delegate(ButtonName button) { onFinish(); });
		rate.Show(null);
		if (!rate.IsShowed)
		{
			onFinish();
		}
	}

	public static void ShowPause()
	{
		FindOrLoadResource<PauseManager>("PauseManager").Show(null);
	}

	public static void RegisterTweenFinishListener(UITweener tween, EventDelegate.Callback callback)
	{
		EventDelegate.Add(tween.onFinished, callback);
	}

	/// <summary>
	/// The scene's T, else a new copy of the prefab at path.
	/// </summary>
	public static T FindOrLoadResource<T>(string path) where T : Component
	{
		T found = UnityEngine.Object.FindObjectOfType<T>();
		if (found != null)
		{
			return found;
		}
		GameObject copy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path));
		copy.name = path;
		return copy.GetComponent<T>();
	}
}
