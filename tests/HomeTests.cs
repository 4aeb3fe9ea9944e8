/*
 * Runs HomeManager against a local ConfigServer that serves config.json and icon.png from a
 * temporary folder. Config writes a config with the given leading settings and two cross ads. Home
 * builds a HomeManager, applies the setup before activation, activates it and runs 1.5 s so
 * startup loading and ad setup can finish. Tests then check the loaded scene, saved prefs, shown
 * ads, cross-ad popups, opened URLs and music state. Dispose stops the server and then removes the
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using Facebook;
using GoogleMobileAds.Api;
using MyCrossAdPlugin;
using UnityEngine;
using Xunit;

public class HomeTests : GameTest
{
	/// <summary>
	/// Each test instance gets its own folder, and Dispose deletes it.
	/// </summary>
	readonly string folder = Directory.CreateTempSubdirectory().FullName;
	readonly ConfigServer server;

	public HomeTests()
	{
		server = new ConfigServer(folder);
		// A 4×4 PNG, which is why the downloaded ad icon is checked for width 4.
		File.WriteAllBytes(Path.Combine(folder, "icon.png"), new Texture2D(4, 4).EncodeToPNG());
	}

	public override void Dispose()
	{
		// The server is stopped before its folder is deleted.
		server.Dispose();
		Directory.Delete(folder, true);
		base.Dispose();
	}

	string Url(string file)
	{
		return "http://" + server.Address + "/" + file;
	}

	void Config(string settings, bool exitAd = true)
	{
		// The template goes through string.Format, so doubled braces become literal braces. {0}
		// fills IncludeExitAd and {1} the ad number. For example, Format(ad, "true", 1) gives an
		// ad titled "Ad 1" whose AdsUrl ends in ad.1, with the exit ad included.
		string ad = "{{\"IncludeFloatAd\":true,\"IncludeMoreAd\":true,\"IncludeExitAd\":{0},\"FloatAdsImageUrl\":\"" + Url("icon.png")
			+ "\",\"ExitAdsImageUrl\":\"" + Url("icon.png") + "\",\"AdsUrl\":\"market://details?id=ad.{1}\",\"AdsTitle\":\"Ad {1}\"}}";
		// The settings are inserted directly after the opening brace, so they must be empty or end
		// with a comma. exitAd sets EnableExitAd.
		File.WriteAllText(Path.Combine(folder, "config.json"), "{" + settings + "\"CrossAdConfig\":{\"EnableFloatAd\":true,\"EnableExitAd\":" + (exitAd ? "true" : "false")
			+ ",\"EnableMoreAd\":true,\"ChangeAdsDuration\":1,\"AdsList\":[" + string.Format(ad, "true", 1) + "," + string.Format(ad, "false", 2) + "]}}");
	}

	HomeManager Home(Action<HomeManager> setup = null)
	{
		GameObject go = Scenes.Make("HomeManager", Vector3.zero, typeof(UITweener), typeof(HomeManager));
		HomeManager home = go.GetComponent<HomeManager>();
		home.tweens = new[] { go.GetComponent<UITweener>() };
		home.tweens[0].enabled = false;
		home.toggleMusic = Scenes.Text<UISprite>("Music", go.transform);
		home.toggleSound = Scenes.Text<UISprite>("Sound", go.transform);
		home.domainName = server.Address;
		// reviewDay and reviewMonth of 1 are the values the theory uses for its reviewed rows,
		// while 1000 is used for the others.
		home.reviewDay = home.reviewMonth = 1;
		if (setup != null)
		{
			setup(home);
		}
		go.SetActive(true);
		// The 1.5 s run lets the config download and the ad and music setup finish before any
		// assertion.
		Host.RunSeconds(1.5f);
		return home;
	}

	[Fact]
	public void NewGameResetsContinueKeepsTheProgressAndBothOpenTheChosenWorldInfo()
	{
		PrefManager.SetGameMode(GameMode.Classic);
		PrefManager.SaveCurrentLevel(7);
		HomeManager home = Home(h => { h.enableLoadConfig = false; h.isHideClassicMode = false; });
		Assert.Equal("music_normal", Scenes.Music().clip.name);
		// Continue keeps level 7, leaves ResetGame false, turns DoubleJumpEnable on and loads
		// WorldInfoScene.
		home.OnContinueClick();
		Host.Step();
		Assert.Equal(7, PrefManager.GetCurrentLevel());
		Assert.False(PrefManager.GetBool(PrefKey.ResetGame, true));
		Assert.True(PrefManager.GetBool(PrefKey.DoubleJumpEnable, false));
		Assert.Equal("WorldInfoScene", Application.loadedLevelName);

		home = Home(h => { h.enableLoadConfig = false; h.isHideClassicMode = false; });
		// New game resets the level to 1 and sets ResetGame.
		home.OnNewGameClick();
		Host.Step();
		Assert.Equal(1, PrefManager.GetCurrentLevel());
		Assert.True(PrefManager.GetBool(PrefKey.ResetGame, false));
		Assert.Equal("WorldInfoScene", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(BuildMode.AutoDependOnVersionTime, false, true, false, "WorldInfoScene")]
	[InlineData(BuildMode.AutoDependOnVersionTime, true, false, true, "WorldInfoScene")]
	[InlineData(BuildMode.AutoDependOnVersionTime, true, true, true, "WorldInfoModernScene")]
	[InlineData(BuildMode.AutoDependOnVersionTime, true, false, false, "WorldInfoModernScene")]
	[InlineData(BuildMode.Modern, false, false, true, "WorldInfoModernScene")]
	[InlineData(BuildMode.SelectMode, true, false, true, "ModeScene")]
	[InlineData(BuildMode.SelectMode, true, true, true, "WorldInfoModernScene")]
	[InlineData(BuildMode.SelectMode, true, false, false, "WorldInfoModernScene")]
	public void TheBuildModeChoosesTheMode(BuildMode mode, bool includeModern, bool hideClassic, bool reviewed, string scene)
	{
		Home(h =>
		{
			h.enableLoadConfig = false;
			h.buildMode = mode;
			h.includeModern = includeModern;
			h.isHideClassicMode = hideClassic;
			h.reviewMonth = reviewed ? 1 : 1000;
		}).OnNewGameClick();
		Host.Step();
		Assert.Equal(scene, Application.loadedLevelName);
		// The mode saved is Classic exactly when WorldInfoScene opens. For example, SelectMode
		// with modern included, classic shown and reviewed opens ModeScene, which the assertion
		// counts as Modern.
		Assert.Equal(scene == "WorldInfoScene" ? GameMode.Classic : GameMode.Modern, PrefManager.GetGameMode());
	}

	[Fact]
	public void TheDailyConfigSetsUpAdsCrossAdsAndTheUpdatePopup()
	{
		// HideClassic false overrides the home flag. UpdateUrl with UpdateMsg shows the popup with
		// Yes, and Yes closes it and opens that URL.
		Config("\"HideClassic\":false,\"UpdateUrl\":\"market://details?id=new\",\"UpdateMsg\":\"New version\",");
		HomeManager home = Home();
		CrossAdsManager ads = CrossAdsManager.Instance;
		Assert.False(home.isHideClassicMode);
		Assert.True(ads.floatAd.activeSelf);
		Assert.Equal(4, ads.adsIcon.mainTexture.width);
		Assert.Contains(AdManager_Banner, AdMobHost.Shown);
		Assert.True(ads.updatePopup.activeSelf && ads.updatePopupYes.activeSelf && !ads.updatePopupOk.activeSelf);
		Assert.Equal("New version", ads.updateMsg.text);
		ads.OnYesUpdateClick();
		Assert.False(ads.updatePopup.activeSelf);
		Assert.Equal("market://details?id=new", Host.OpenedUrls.Single());

		// With the server gone, LoadConfig still yields the UpdateMsg from the earlier load.
		server.Dispose();
		GameConfig stored = null;
		GameConfigLoader.Instance.LoadConfig(config => stored = config);
		Host.Step();
		Assert.Equal("New version", stored.UpdateMsg);
	}

	const string AdManager_Banner = ElleVia.AdManager.BANNER_AD_UNIT_ID;

	[Fact]
	public void AMessageShowsWithOkAndAnotherVersionAsksForTheStore()
	{
		// GameVersion 2.0 brings the Yes button, which opens the store page. 1.0 shows only Ok,
		// which closes the popup.
		Config("\"Message\":\"Hello\",\"GameVersion\":\"2.0\",");
		Home();
		CrossAdsManager ads = CrossAdsManager.Instance;
		Assert.Equal("Hello", ads.updateMsg.text);
		Assert.True(ads.updatePopupYes.activeSelf);
		ads.OnYesUpdateClick();
		Assert.Equal("market://details?id=com.elberex.masrio", Host.OpenedUrls.Single());

		Host.Reset();
		Config("\"Message\":\"Hello\",\"GameVersion\":\"1.0\",");
		Home();
		Assert.True(CrossAdsManager.Instance.updatePopupOk.activeSelf && !CrossAdsManager.Instance.updatePopupYes.activeSelf);
		CrossAdsManager.Instance.OnNoUpdateClick();
		Assert.False(CrossAdsManager.Instance.updatePopup.activeSelf);
	}

	[Fact]
	public void WithoutAConfigTheAdsAreSetUpAndTheHomeScreenWorks()
	{
		// Without config loading, the banner still shows and no config is stored.
		Home(h => h.enableLoadConfig = false);
		Assert.Contains(AdManager_Banner, AdMobHost.Shown);
		Assert.Null(GameContext.Instance.gameConfig);

		Host.Reset();
		// With config loading on but no config.json written, the banner still shows, no config is
		// stored and music plays.
		Home();
		Assert.Contains(AdManager_Banner, AdMobHost.Shown);
		Assert.Null(GameContext.Instance.gameConfig);
		Assert.True(Scenes.Music().isPlaying);

		Host.Reset();
		Config("");
		// With no network, no ad is shown and the config stays null even though a config file
		// exists.
		Host.NetworkReachable = false;
		Home();
		Assert.Empty(AdMobHost.Shown);
		Assert.Null(GameContext.Instance.gameConfig);
	}

	[Fact]
	public void TheTogglesFlipTheirPrefAndSpriteAndTheMusic()
	{
		HomeManager home = Home(h => h.enableLoadConfig = false);
		// Each click flips the pref and the sprite, and the music click also stops or resumes the
		// music.
		home.OnToogleMusicClick();
		home.OnToogleSoundClick();
		Assert.Equal("music_off", home.toggleMusic.spriteName);
		Assert.Equal("sound_off", home.toggleSound.spriteName);
		Assert.False(Scenes.Music().isPlaying);
		home.OnToogleMusicClick();
		home.OnToogleSoundClick();
		Assert.Equal("music_on", home.toggleMusic.spriteName);
		Assert.Equal("sound_on", home.toggleSound.spriteName);
		Assert.True(Scenes.Music().isPlaying);
	}

	[Fact]
	public void TheSocialButtonsRateShareLogInAndReport()
	{
		FacebookHost.Friends.Add("Ann");
		HomeManager home = Home(h => h.enableLoadConfig = false);
		// Rate opens the store page, while the G+ and Tweeter buttons only log analytics events.
		home.OnRateClick();
		home.OnGooglePlusClick();
		home.OnTweeterClick();
		Assert.Equal("market://details?id=com.elberex.masrio", Host.OpenedUrls.Single());
		Assert.Contains("Analytic: GooglePlus G+ClickAtHome", Host.Log);
		Assert.Contains("Analytic: Tweeter TweeterClickAtHome", Host.Log);

		// The first Facebook click logs in and sends one invite request. A second click reports
		// that the user is already logged in.
		home.OnFacebookClick();
		Host.RunSeconds(0.5f);
		Assert.Equal("You login facebook success", UnityEngine.Object.FindObjectOfType<PopupManager>().content.text);
		Assert.Single(FacebookHost.Requests);
		UnityEngine.Object.FindObjectOfType<PopupManager>().OnYesClick();
		Host.RunSeconds(0.5f);
		home.OnFacebookClick();
		Host.RunSeconds(0.5f);
		Assert.Equal("You already login facebook", UnityEngine.Object.FindObjectOfType<PopupManager>().content.text);
		UnityEngine.Object.FindObjectOfType<PopupManager>().OnYesClick();
		Host.RunSeconds(0.5f);

		home.OnShareClick();
		Host.RunSeconds(0.5f);
		Assert.Equal("Successfully. Thank you for sharing!", UnityEngine.Object.FindObjectOfType<PopupManager>().content.text);
	}

	[Fact]
	public void FloatAdsRotateAndTheMoreListOpensEachAd()
	{
		Config("");
		HomeManager home = Home();
		CrossAdsManager ads = CrossAdsManager.Instance;
		ads.OnClickFloatAds();
		// ChangeAdsDuration is 1, so two clicks a second apart open both ads. The URLs are sorted
		// because the starting ad is not fixed.
		Host.RunSeconds(1);
		ads.OnClickFloatAds();
		Assert.Equal(new[] { "market://details?id=ad.1", "market://details?id=ad.2" }, Host.OpenedUrls.OrderBy(u => u));

		bool closed = false;
		ads.ShowMoreAds(() => closed = true);
		Host.Step();
		Transform grid = ads.crossAdsGrid.transform;
		// The grid holds one CrossAdsItem per configured ad, in list order.
		CrossAdsItem[] items = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<CrossAdsItem>()).ToArray();
		Assert.Equal(new[] { "Ad 1", "Ad 2" }, items.Select(i => i.title.text));
		items[1].OnClick();
		Assert.Equal("market://details?id=ad.2", Host.OpenedUrls.Last());
		ads.OnMoreAdExit();
		Assert.True(closed);
		Assert.False(ads.moreAd.activeSelf);

		// With an empty AdsList, ShowMoreAds invokes the close callback at once.
		ads.ParseAdsType(new CrossAdsConfig { EnableMoreAd = true, AdsList = new AdsItem[0] });
		closed = false;
		ads.ShowMoreAds(() => closed = true);
		Assert.True(closed);
	}

	[Fact]
	public void EscapeOpensTheExitAdWhoseYesQuitsAndAsksForANewConfig()
	{
		Config("");
		Home();
		int quits = Host.QuitRequests;
		Host.PressKey(KeyCode.Escape);
		// Escape, given two frames, opens the exit ad with its image. No closes it.
		Host.Run(2);
		CrossAdsManager ads = CrossAdsManager.Instance;
		Assert.True(ads.exitAd.activeSelf);
		Assert.True(ads.exitAdImg.gameObject.activeSelf);
		ads.OnQuitNoClick();
		Assert.False(ads.exitAd.activeSelf);
		ads.ShowQuitGame();
		// Yes counts one quit request and clears ConfigDate.
		ads.OnQuitYesClick();
		Assert.Equal(quits + 1, Host.QuitRequests);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("ConfigDate"));

		Host.Reset();
		// With EnableExitAd false, ShowQuitGame shows the plain quit popup.
		Config("", false);
		Home();
		CrossAdsManager.Instance.ShowQuitGame();
		Assert.True(CrossAdsManager.Instance.quitPopup.activeSelf);
	}

	[Fact]
	public void CrossAdsTestClearsThePrefsAndOpensTheQuitDialogOnEscape()
	{
		PrefManager.SaveCurrentLevel(5);
		// CrossAdsTest resets the saved level from 5 to 1, and Escape then opens the quit popup.
		new GameObject("CrossAdsTest").AddComponent<CrossAdsTest>();
		Host.PressKey(KeyCode.Escape);
		Host.Run(2);
		Assert.Equal(1, PrefManager.GetCurrentLevel());
		Assert.True(CrossAdsManager.Instance.quitPopup.activeSelf);
	}
}
