/*
 * Drives the ad managers against fake hosts and checks what those fakes recorded, such as
 * AdMobHost.Shown, AdsHost.Shown and Host.Log, along with what each callback reported. Each test
 * first calls Init on AdManager, InterAdManager or VideoAdManager, then asks for ads. ShowInterAd
 * and ShowVideo write every callback into answers, so a single assertion checks the whole sequence
 * in call order. Host.Reset separates the stages inside a test, and answers is cleared by hand at
 * the same points.
 */
using System.Collections.Generic;
using System.Linq;
using ElleVia;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdTests : GameTest
{
	/// <summary>
	/// Each entry is the network and its result joined by a space, for example "ADMOB True" or
	/// "UNITYADS USER_SKIP".
	/// </summary>
	readonly List<string> answers = new List<string>();

	void ShowInterAd()
	{
		InterAdManager.Instance.ShowInterAd((network, shown) => answers.Add(network + " " + shown));
	}

	void ShowVideo(bool reward)
	{
		// The reward flag picks the zone. In the theory, true asks for "rewardedVideo" and false
		// asks for "video".
		VideoAdManager.Instance.ShowVideo((network, result) => answers.Add(network + " " + result), reward);
	}

	[Fact]
	public void EveryFourthEndOfGameShowsAnInterstitialAndTheBannerShowsWhenAsked()
	{
		// The first argument acts as the interval. Eight end-of-game calls yield two
		// interstitials, on the 4th and 8th calls, while intertitalCount counts all eight calls.
		AdManager.Instance.Init(4, true, true, false);
		AdManager.Instance.ShowBannerAd();
		for (int i = 0; i < 8; i++)
		{
			AdManager.Instance.ShowEndgameAd();
		}
		Assert.Equal(8, GameContext.Instance.intertitalCount);
		Assert.Equal(new[] { "interstitial", "interstitial" }, AdMobHost.Shown);

		// With the last flag set, the banner request records BANNER_AD_UNIT_ID as the newest
		// AdMobHost entry.
		AdManager.Instance.Init(4, false, false, true);
		AdManager.Instance.ShowBannerAd();
		Assert.Equal(AdManager.BANNER_AD_UNIT_ID, AdMobHost.Shown.Last());
		// IsNetworkAvailable is read after reachability changes, so it follows the host's current
		// value.
		Host.NetworkReachable = false;
		Assert.False(AdManager.IsNetworkAvailable);
	}

	[Fact]
	public void InterstitialsAnswerNoneBeforeInitThenShowWhatLoaded()
	{
		// A show before Init answers "NONE False".
		ShowInterAd();
		InterAdManager.Instance.Init(true);
		ShowInterAd();
		// Trace of the answers: call 2 shows the ad loaded at Init. Call 3 still shows an ad
		// loaded before the failures began. Calls 4 and 5 answer False because the two failed
		// requests leave nothing loaded, and that makes requestedFailCount 2. Call 6 shows again,
		// giving three ads shown in all.
		AdMobHost.FailRequests = true;
		ShowInterAd();
		ShowInterAd();
		AdMobHost.FailRequests = false;
		ShowInterAd();
		Assert.Equal(new[] { "NONE False", "ADMOB True", "ADMOB True", "ADMOB False", "ADMOB False" }, answers);
		Assert.Equal(2, PlayerPrefs.GetInt("requestedFailCount"));
		ShowInterAd();
		Assert.Equal("ADMOB True", answers.Last());
		Assert.Equal(3, AdMobHost.Shown.Count);
	}

	[Fact]
	public void InterstitialsStayOffWithoutNetworkAfterThirtyFailuresOrWhenTheConfigTurnsThemOff()
	{
		// Init with no network leaves interstitials off. A second Init after reachability returns
		// loads normally.
		Host.NetworkReachable = false;
		InterAdManager.Instance.Init(true);
		ShowInterAd();
		Host.NetworkReachable = true;
		InterAdManager.Instance.Init(true);
		ShowInterAd();
		Assert.Equal(new[] { "NONE False", "ADMOB True" }, answers);

		Host.Reset();
		answers.Clear();
		// A stored fail count of 31 is past the thirty failures named by the test, so Init keeps
		// interstitials off.
		PlayerPrefs.SetInt("requestedFailCount", 31);
		InterAdManager.Instance.Init(true);
		ShowInterAd();
		Assert.Equal(new[] { "NONE False" }, answers);

		Host.Reset();
		// With IntertialEnable false, even the fourth end-of-game call neither requests nor shows
		// an interstitial.
		GameContext.Instance.gameConfig = new GameConfig { IntertialEnable = false };
		AdManager.Instance.Init(4, true, true, false);
		for (int i = 0; i < 4; i++)
		{
			AdManager.Instance.ShowEndgameAd();
		}
		Assert.DoesNotContain("RequestingADMOB", Host.Log);
		Assert.Empty(AdMobHost.Shown);
	}

	[Theory]
	[InlineData(true, "", ShowResult.Finished, "rewardedVideo", "UNITYADS USER_WATCH_SUCCESS")]
	[InlineData(false, "", ShowResult.Skipped, "video", "UNITYADS USER_SKIP")]
	[InlineData(true, "rewardedVideo", ShowResult.Failed, "video", "UNITYADS FAIL")]
	public void VideosShowTheRewardZoneWhenAskedAndReadyAndReportTheResult(bool reward, string unready, ShowResult result, string zone, string answer)
	{
		// This show comes before Init, so every row starts with "NONE FAIL".
		ShowVideo(true);
		VideoAdManager.Instance.Init(true);
		// In the third row "rewardedVideo" is unready, so a rewarded request falls back to "video"
		// and the Failed result is reported as "UNITYADS FAIL".
		AdsHost.UnreadyZones.Add(unready);
		AdsHost.Result = result;
		ShowVideo(reward);
		Assert.Equal(new[] { "NONE FAIL", answer }, answers);
		Assert.Equal(zone, AdsHost.Shown.Single());
	}

	[Fact]
	public void NoReadyVideoIsUnavailableAndTheConfigCanTurnVideosOff()
	{
		VideoAdManager.Instance.Init(true);
		// With both zones unready nothing is shown, and the answer is VIDEO_UNAVAILABLE.
		AdsHost.UnreadyZones.UnionWith(new[] { "video", "rewardedVideo" });
		ShowVideo(true);
		Assert.Equal("UNITYADS VIDEO_UNAVAILABLE", answers.Single());

		Host.Reset();
		answers.Clear();
		// With VideoAdEnable false, Init leaves Advertisement uninitialized and a show answers
		// "NONE FAIL".
		GameContext.Instance.gameConfig = new GameConfig { VideoAdEnable = false };
		VideoAdManager.Instance.Init(true);
		ShowVideo(true);
		Assert.Equal("NONE FAIL", answers.Single());
		Assert.False(Advertisement.isInitialized);
	}

	[Fact]
	public void TheConfigsUnityIdReplacesTheLoadersGameId()
	{
		VideoAdManager.Instance.Init(true);
		Assert.Contains("Initialize Unity Ads using Game ID 1000000 with Test Mode disabled.", Host.Log);

		Host.Reset();
		// A configured UnityId replaces the loader's default game ID in the logged initialization
		// line.
		GameContext.Instance.gameConfig = new GameConfig { UnityId = "4242" };
		VideoAdManager.Instance.Init(true);
		Assert.Contains("Initialize Unity Ads using Game ID 4242 with Test Mode disabled.", Host.Log);
	}
}
