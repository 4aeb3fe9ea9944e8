/*
 * Drives the home screen: Start restores audio and UI state, starts analytics and notifications,
 * and, when config loading is on and a network is available, applies the remote config to ads,
 * update prompts and the classic-mode flag. Button handlers play a click sound, then report
 * analytics, toggle audio or start social actions. New Game and Continue both set the reset flag
 * and then call SelectModeToLoad, which picks the game mode from the build mode, the config and a
 * review-date check before loading the next scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MyCrossAdPlugin;

public class HomeManager : BaseUIManager {
#region GamePlay
	public UISprite toggleMusic;
	public UISprite toggleSound;
	public BuildMode buildMode;

	/// <summary>
	/// includeModern, isHideClassicMode and the review day, month and year are the inputs
	/// SelectModeToLoad uses to choose between Classic and Modern.
	/// </summary>
	public bool 		includeModern  = true;
	public bool 		isHideClassicMode = true;

	public int 			reviewDay;
	public int			reviewMonth;
	private int 		reviewYear = 2016;

	public bool     	enableDoubleJump = true;
	public bool     	enableAnalytic = true;
	public bool     	enableLoadConfig = true;
	public string 		domainName;
#endregion
	
	private void Start() {
		PlayerPrefs.SetString("RedirectDns", domainName);

		OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);

		OneSignal.EnableInAppAlertNotification(true);

		//Unpause the Sound while in Home
		AudioListener.pause = false;

		ApplicationChrome.statusBarState = ApplicationChrome.States.Hidden;

		toggleMusic.spriteName = SoundManager.IsMusicMute ? "music_off" : "music_on";
		toggleSound.spriteName = SoundManager.IsSoundMute ? "sound_off" : "sound_on";

		GameContext.Instance.enableAnalytic = enableAnalytic;
		GoogleAnalyticManager.Instance.Init(enableAnalytic);

		if (enableLoadConfig) {
			if (BPNetworkUtils.IsNetworkAvailable) {
				// The callback stores the config even when it is null, so later readers of
				// GameContext must null-check it.
				GameConfigLoader.Instance.LoadConfig((config) => {
					GameContext.Instance.gameConfig = config;

					if(config != null)
						CrossAdsManager.Instance.ParseAdsType(config.CrossAdConfig);

					// Float ads and the banner are set up whether or not a config arrived; with
					// config loading on and no network, none of this runs at all.
					CrossAdsManager.Instance.ShowFloatAds(FloatAdPos.TOP_RIGHT);

					//INIT ELLEVIA EXTENSION
					ElleVia.AdManager.Instance.Init(4, true, true, true);
					//SHOW BANNER AD
					ElleVia.AdManager.Instance.ShowBannerAd();
					
					if (config != null) {
						isHideClassicMode = config.HideClassic;
						// UpdateUrl takes precedence over Message; a version mismatch is checked
						// separately and can raise a second prompt.
						if(!string.IsNullOrEmpty(config.UpdateUrl)) {
							CrossAdsManager.Instance.ShowUpdate(config.UpdateMsg, config.UpdateUrl);
						} else if(!string.IsNullOrEmpty(config.Message)) {
							CrossAdsManager.Instance.ShowUpdate(config.Message);
						}

						if(!string.IsNullOrEmpty(config.GameVersion) && config.GameVersion != GameConfigLoader.GAME_VERSION) {
							CrossAdsManager.Instance.ShowUpdate(config.UpdateMsg, string.Format("market://details?id={0}", GameConfigLoader.PACKAGE_NAME));
						}

						BPInviteFacebook.Instance.CheckInvite(config, (action, state, message) => {
							GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, string.Format("HomeInvite{0}", state.ToString()));
						});
					}
				});
			}
		} else {
			//INIT ELLEVIA EXTENSION
			ElleVia.AdManager.Instance.Init(4, true, true, true);
			//SHOW BANNER AD
			ElleVia.AdManager.Instance.ShowBannerAd();
		}

		// Music starts in the callback passed to Show, not straight away.
		Show(() => {
			SoundManager.Instance.playMusic("music_normal");
		});
	}
	
	/// <summary>
	/// Registered as the notification callback in Start; incoming notifications are ignored.
	/// </summary>
	static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {}

	public void OnNewGameClick() {
		SoundManager.Instance.playSfx("click");

		// New Game sets the reset flag to true and Continue sets it to false, and both then share
		// SelectModeToLoad.
		PrefManager.SetBool(PrefKey.ResetGame, true);
		GameManager.ResetAllGame();
		SelectModeToLoad();
	}

	private void LoadGameScence() {
		Application.LoadLevel(PrefManager.GetCurrentLevel());
	}

	void SelectModeToLoad() {
		// A loaded config overrides the inspector value of isHideClassicMode each time a mode is
		// chosen.
		if(GameContext.Instance.gameConfig != null) {
			isHideClassicMode = GameContext.Instance.gameConfig.HideClassic;
		}

		PrefManager.SetBool(PrefKey.DoubleJumpEnable, enableDoubleJump);

		// In auto mode the game chooses Classic only when modern is excluded, or when classic is
		// not hidden and the review date has passed. Modern mode is fixed. Any other build mode
		// goes to the mode selection scene only when classic is not hidden and the date has
		// passed.
		if(buildMode == BuildMode.AutoDependOnVersionTime) {
			if(includeModern) {
				if(!isHideClassicMode && ReviewDayExpriced(reviewDay, reviewMonth, reviewYear)) {
					PrefManager.SetGameMode(GameMode.Classic);
				} else {
					PrefManager.SetGameMode(GameMode.Modern);
				}
			} else {
				PrefManager.SetGameMode(GameMode.Classic);
			}

			GameManager.LoadInfoScene();
		} else if(buildMode == BuildMode.Modern) {
			PrefManager.SetGameMode(GameMode.Modern);
			GameManager.LoadInfoScene();
		} else {
			if(isHideClassicMode || !ReviewDayExpriced(reviewDay, reviewMonth, reviewYear)) {
				PrefManager.SetGameMode(GameMode.Modern);
				GameManager.LoadInfoScene();
			} else {
				Application.LoadLevel("ModeScene");
			}
		}
	}

	/// <summary>
	/// Turns each date into a rough day count: day plus month*30 plus (year-2016)*365. For example,
	/// review day 5, month 2, year 2016 gives 65, so it returns true only once today scores 66 or
	/// more. An equal score returns false.
	/// </summary>
	public static bool ReviewDayExpriced(int estimateDayRevewFinish, int estimateMonthReviewFinish, int estimateYearReviewFinish) {
		DateTime now = DateTime.Today;
		float exactlyNow =  now.Day + now.Month * 30 + (now.Year - 2016) * 365;
		float exactlyEVReviewFinish = estimateDayRevewFinish + estimateMonthReviewFinish * 30 + (estimateYearReviewFinish - 2016) * 365;

		if(exactlyNow > exactlyEVReviewFinish) {
			return true;
		}

		return false;
	}

	public void OnContinueClick() {
		SoundManager.Instance.playSfx("click");

		PrefManager.SetBool(PrefKey.ResetGame, false);
		SelectModeToLoad();
	}

	public void OnRateClick() {
		SoundManager.Instance.playSfx("click");
		Application.OpenURL("market://details?id=com.elberex.masrio");
	}

	public void OnShareClick() {
		SoundManager.Instance.playSfx("click");
		
		// The success popup and event come only from the callback; the click event below is
		// reported straight away, whatever the outcome.
		BPFacebook.Instance.PostScreenShot("King of platform game (Old School game with new experience) Download for FREE https://play.google.com/store/apps/details?id=com.supersmash.bros", (FacebookAction action, TaskState state, string message) => {
			if(state == TaskState.Success) {
				Utils.ShowPopup("Successfully. Thank you for sharing!");
				GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "ShareFBHomeSuccess");
			}
		});

		GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "ShareFBHomeClick");
	}

	public void OnFacebookClick() {
		SoundManager.Instance.playSfx("click");

		if(FB.IsLoggedIn) {
			Utils.ShowPopup("You already login facebook");
		} else {
			// The login handler is registered before the login coroutine starts, so the result can
			// reach it. It ignores every action except Login.
			BPFacebook.Instance.RegisterLoginEvent((action, state, message) => {
				if(action == FacebookAction.Login) {
					GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, string.Format("Login: {0}", state.ToString()));
					if(state == TaskState.Success) {
						Utils.ShowPopup("You login facebook success");

						// Passes the stored config, which is null if loading was skipped or had
						// not finished.
						BPInviteFacebook.Instance.InviteFriend(GameContext.Instance.gameConfig, (action1, state1, message1) => {
							GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, string.Format("FacebookClickHomeInvite{0}", state1.ToString()));
						});
					} else {
						Utils.ShowPopup("You login facebook fail. Please try again later");
					}
				}
			});
			StartCoroutine(BPFacebook.Instance.Login());

			GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Facebook, "ClickLoginAtHome");
		}
	}

	public void OnGooglePlusClick() {
		SoundManager.Instance.playSfx("click");
		GoogleAnalyticManager.Instance.ReportEvent(EventCategory.GooglePlus, "G+ClickAtHome");
	}

	public void OnTweeterClick() {
		SoundManager.Instance.playSfx("click");
		GoogleAnalyticManager.Instance.ReportEvent(EventCategory.Tweeter, "TweeterClickAtHome");
	}

	public void OnToogleSoundClick() {
		SoundManager.Instance.playSfx("click");

		SoundManager.ToggleSound();
		toggleSound.spriteName = SoundManager.IsSoundMute ? "sound_off" : "sound_on";
	}
	
	public void OnToogleMusicClick() {
		SoundManager.Instance.playSfx("click");

		SoundManager.ToggleMusic();
		toggleMusic.spriteName = SoundManager.IsMusicMute ? "music_off" : "music_on";
	}

	public void OnMoreClick() {
		CrossAdsManager.Instance.ShowMoreAds(null);
	}

	void Update() {
		// Escape also covers the Android back button; it opens the quit prompt.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SoundManager.Instance.playSfx("click");
			CrossAdsManager.Instance.ShowQuitGame();
		}
	}
}
