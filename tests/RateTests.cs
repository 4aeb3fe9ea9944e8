/*
 * Tests the rating prompt: when RateManager decides to show, what its stars and buttons do, and
 * which preferences survive ResetPrefrence. Prompt configures the manager with a first and a next
 * delay, registers the test's list as the button callback, shows it and waits out the tween. Cases
 * set the stored rate keys directly, with dates pushed back by whole or fractional days. Several
 * cases share one test, each starting over with Host.Reset and setting its keys again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RateTests : GameTest
{
	/// <summary>
	/// Collects the buttons RateManager reports after hiding; xUnit builds a new instance for each
	/// test, so every test starts with an empty list.
	/// </summary>
	readonly List<ButtonName> pressed = new List<ButtonName>();

	/// <summary>
	/// ConfigRate returns the manager itself, which lets the calls chain; the half second after
	/// Show covers the show tween when the manager decides to appear.
	/// </summary>
	RateManager Prompt(float firstDelay, float nextDelay)
	{
		RateManager rate = Utils.FindOrLoadResource<RateManager>("RateManager").ConfigRate(firstDelay, nextDelay, Const.PACKAGE_NAME, "Rate us");
		rate.RegisterTweenForButtonFinish(pressed.Add);
		rate.Show(null);
		Host.RunSeconds(0.5f);
		return rate;
	}

	/// <summary>
	/// Stores the key's date that many days before the current UTC time.
	/// </summary>
	static void DaysAgo(PrefKey key, double days)
	{
		PrefManager.SetDate(key, DateTime.UtcNow.AddDays(-days));
	}

	[Fact]
	public void TheFirstCheckStoresTheDateAndShowsOnlyWithoutAFirstDelay()
	{
		// The first check stores the current time, and with a first delay of 1 nothing shows.
		RateManager rate = Prompt(1, 2);
		Assert.False(rate.IsShowed);
		Assert.False(rate.gameObject.activeSelf);
		Assert.InRange((DateTime.UtcNow - RateManager.FirtDayRateCheck).TotalMinutes, 0, 1);

		Host.Reset();
		// After the reset, a configuration with a zero first delay runs first, and the prompt that
		// follows is expected to show with its text.
		Utils.FindOrLoadResource<RateManager>("RateManager").ConfigRate(0, 2, Const.PACKAGE_NAME, "Rate us");
		rate = Prompt(1, 2);
		Assert.True(rate.IsShowed);
		Assert.Equal("Rate us", rate.rateContent.text);
	}

	[Fact]
	public void AfterTheFirstDelayTheFirstPromptShowsThenEachWaitsTheDelayFromTheLastShow()
	{
		// Worked case: with the first check 1.5 days back, a first delay of 2.9 keeps the prompt
		// hidden and 1.9 shows it; that first show sets the first-launch value to 0.
		DaysAgo(PrefKey.RateFirstCheck, 1.5);
		Assert.False(Prompt(2.9f, 3).IsShowed);
		Host.Reset();
		DaysAgo(PrefKey.RateFirstCheck, 1.5);
		Assert.True(Prompt(1.9f, 3).IsShowed);
		Assert.Equal(0, RateManager.FirtRateLaunch);

		Host.Reset();
		// Later launches compare the last show with the next delay of 3: two days back stays
		// hidden, while four days back shows and moves the last show to now.
		PrefManager.SetInt(PrefKey.RateFistLaunch, 0);
		DaysAgo(PrefKey.RateFirstCheck, 10);
		DaysAgo(PrefKey.RateLastShow, 2);
		Assert.False(Prompt(1, 3).IsShowed);
		Host.Reset();
		PrefManager.SetInt(PrefKey.RateFistLaunch, 0);
		DaysAgo(PrefKey.RateFirstCheck, 10);
		DaysAgo(PrefKey.RateLastShow, 4);
		Assert.True(Prompt(1, 3).IsShowed);
		Assert.InRange((DateTime.UtcNow - RateManager.DateLastShow).TotalMinutes, 0, 1);
	}

	[Theory]
	[InlineData(PrefKey.RateClicked)]
	[InlineData(PrefKey.RateNeverShow)]
	public void NeverAfterRateOrNo(PrefKey answered)
	{
		// Once the player has rated or refused, the prompt stays hidden even with both delays at
		// zero.
		PrefManager.SetInt(answered, 1);
		Assert.False(Prompt(0, 0).IsShowed);
	}

	[Fact]
	public void StarsLightUpToTheClickedOneAndDimFromItOnASecondClick()
	{
		RateManager rate = Prompt(0, 0);
		RateStar[] stars = rate.startManager.stars;
		// Stars are indexed from 0, so stars[3] is the fourth: it lights stars 0 to 3 and leaves
		// the fifth on star_hold, and a second click on it dims it, leaving three.
		stars[3].OnClick();
		Assert.Equal(4, rate.startManager.MaxStar);
		Assert.Equal(new[] { "star", "star", "star", "star", "star_hold" }, stars.Select(s => s.sprite.spriteName));
		stars[3].OnClick();
		Assert.Equal(3, rate.startManager.MaxStar);
		Assert.Equal("star_hold", stars[3].sprite.spriteName);
	}

	[Fact]
	public void RatingFourStarsOpensTheStoreAndFewerAskForAMail()
	{
		RateManager rate = Prompt(0, 0);
		// Five stars open the package's store page among Host's opened URLs, report RateNow and
		// set RateClicked.
		rate.startManager.stars[4].OnClick();
		rate.OnRateClick();
		Host.RunSeconds(0.5f);
		Assert.Equal("market://details?id=" + Const.PACKAGE_NAME, Host.OpenedUrls.Single());
		Assert.Equal(new[] { ButtonName.RateNow }, pressed);
		Assert.Equal(1, PrefManager.GetInt(PrefKey.RateClicked, 0));

		Host.Reset();
		pressed.Clear();
		rate = Prompt(0, 0);
		// Two stars open the mail popup instead, and RateNow is reported only after its send
		// button opens a mail link whose body gives the star count.
		rate.startManager.stars[1].OnClick();
		rate.OnRateClick();
		Host.RunSeconds(0.5f);
		Assert.Empty(pressed);
		UnityEngine.Object.FindObjectOfType<SendMailPopup>().OnSendClick();
		Host.RunSeconds(0.5f);
		Assert.Equal("mailto:support@example.com?subject=com.elberex.masrio&body=2%20stars", Host.OpenedUrls.Single());
		Assert.Equal(new[] { ButtonName.RateNow }, pressed);
	}

	[Fact]
	public void LaterRestartsTheWaitAndNoNeverAsksAgain()
	{
		// Remind later moves the last show to now, so the next delay counts from there; No sets
		// RateNeverShow.
		Prompt(0, 0).OnRemindLaterClick();
		Host.RunSeconds(0.5f);
		Assert.InRange((DateTime.UtcNow - RateManager.DateLastShow).TotalMinutes, 0, 1);
		Prompt(0, 0).OnNoClick();
		Host.RunSeconds(0.5f);
		Assert.Equal(new[] { ButtonName.RateLater, ButtonName.No }, pressed);
		Assert.Equal(1, PrefManager.GetInt(PrefKey.RateNeverShow, 0));
	}

	[Fact]
	public void ResetPrefrenceKeepsOnlyTheRateStateAndTheMuteFlags()
	{
		// ResetPrefrence is expected to keep the first rate check, RateClicked, the first-launch
		// value and both mute flags, while the saved level falls back to 1 and DoubleJumpEnable is
		// cleared.
		DaysAgo(PrefKey.RateFirstCheck, 3);
		PrefManager.SetInt(PrefKey.RateClicked, 1);
		PrefManager.SetInt(PrefKey.RateFistLaunch, 0);
		PlayerPrefs.SetInt("mute_music", 1);
		PlayerPrefs.SetInt("mute_all", 1);
		PrefManager.SaveCurrentLevel(9);
		PrefManager.SetBool(PrefKey.DoubleJumpEnable, true);
		DateTime firstCheck = RateManager.FirtDayRateCheck;

		RateManager.ResetPrefrence();
		Assert.Equal(firstCheck, RateManager.FirtDayRateCheck);
		Assert.Equal(1, PrefManager.GetInt(PrefKey.RateClicked, 0));
		Assert.Equal(0, RateManager.FirtRateLaunch);
		Assert.Equal(1, PlayerPrefs.GetInt("mute_music"));
		Assert.Equal(1, PlayerPrefs.GetInt("mute_all"));
		Assert.Equal(1, PrefManager.GetCurrentLevel());
		Assert.False(PrefManager.GetBool(PrefKey.DoubleJumpEnable, false));
	}
}
