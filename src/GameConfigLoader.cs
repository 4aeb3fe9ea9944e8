using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// Downloads the game's config once a day from the server that the RedirectDns pref names, and
/// keeps the day's copy in PlayerPrefs.
/// </summary>
public class GameConfigLoader : MonoBehaviour
{
	public const string GAME_VERSION = "1.0";

	public const string PACKAGE_NAME = Const.PACKAGE_NAME;

	private const string CONFIG_DATE_KEY = "ConfigDate";

	private const string CONFIG_KEY = "Config";

	private static GameConfigLoader instance;

	public static GameConfigLoader Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("[GameConfigLoader]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<GameConfigLoader>();
			}
			return instance;
		}
	}

	private static string Today
	{
		get { return DateTime.UtcNow.ToString("yyyy-MM-dd"); }
	}

	/// <summary>
	/// false makes the next LoadConfig download again.
	/// </summary>
	public static void SetTodayConfigLoaded(bool loaded)
	{
		PlayerPrefs.SetString(CONFIG_DATE_KEY, loaded ? Today : string.Empty);
	}

	/// <summary>
	/// Answers the config, or null when it cannot be had.
	/// </summary>
	public void LoadConfig(Action<GameConfig> onLoaded)
	{
		StartCoroutine(Load(onLoaded));
	}

	private IEnumerator Load(Action<GameConfig> onLoaded)
	{
		string json = PlayerPrefs.GetString(CONFIG_KEY, string.Empty);
		if (PlayerPrefs.GetString(CONFIG_DATE_KEY, string.Empty) != Today || json.Length == 0)
		{
			WWW www = new WWW(string.Format("http://{0}/config.json", PlayerPrefs.GetString("RedirectDns", string.Empty)));
			yield return www;
			json = string.IsNullOrEmpty(www.error) ? www.text : string.Empty;
		}
		GameConfig config = Parse(json);
		if (config != null)
		{
			PlayerPrefs.SetString(CONFIG_KEY, json);
			SetTodayConfigLoaded(true);
		}
		else
		{
			BPDebug.LogMessage("No game config");
		}
		onLoaded(config);
	}

	private static GameConfig Parse(string json)
	{
		Dictionary<string, object> data = Json.Deserialize(json) as Dictionary<string, object>;
		return data == null ? null : Fill<GameConfig>(data);
	}

	// Each key sets the field of its name.
	private static T Fill<T>(Dictionary<string, object> data) where T : new()
	{
		T target = new T();
		foreach (FieldInfo field in typeof(T).GetFields())
		{
			object value;
			if (!data.TryGetValue(field.Name, out value) || value == null)
			{
				continue;
			}
			if (field.FieldType == typeof(CrossAdsConfig))
			{
				value = Fill<CrossAdsConfig>((Dictionary<string, object>)value);
			}
			else if (field.FieldType == typeof(AdsItem[]))
			{
				value = ((List<object>)value).ConvertAll(item => Fill<AdsItem>((Dictionary<string, object>)item)).ToArray();
			}
			field.SetValue(target, Convert.ChangeType(value, field.FieldType));
		}
		return target;
	}
}
