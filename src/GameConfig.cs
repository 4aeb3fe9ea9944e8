/// <summary>
/// The game's settings from the config server (GameConfigLoader), kept in GameContext.
/// </summary>
public class GameConfig
{
	/// <summary>
	/// Filled from a nested JSON object; stays null when the key is absent.
	/// </summary>
	public CrossAdsConfig CrossAdConfig;
	public bool HideClassic;
	public string UpdateUrl;
	public string UpdateMsg;
	public string Message;
	public string GameVersion;
	/// <summary>
	/// Kept at 50 when the key is missing or null; a JSON integer arrives as long and is converted
	/// to int.
	/// </summary>
	public int MaxFriendToShow = 50;
	public bool IntertialEnable = true;
	public bool VideoAdEnable = true;
	public string UnityId;
}

public class CrossAdsConfig
{
	public bool EnableFloatAd;
	public bool EnableExitAd;
	public bool EnableMoreAd;
	public float ChangeAdsDuration;
	/// <summary>
	/// Empty rather than null when absent, so loops need no null check.
	/// </summary>
	public AdsItem[] AdsList = new AdsItem[0];
}

public class AdsItem
{
	public bool IncludeFloatAd;
	public bool IncludeMoreAd;
	public bool IncludeExitAd;
	public string FloatAdsImageUrl;
	public string ExitAdsImageUrl;
	public string AdsUrl;
	public string AdsTitle;
}
