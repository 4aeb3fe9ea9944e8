/*
 * Exercises the game's popups end to end: the game-over screen and popup, the pause menu, the
 * confirm popup, and the quit and mission popups. Each test builds a level or a popup through
 * Scenes and drives frames with Host.Step or Host.RunSeconds. It then checks text fields, progress
 * saved in PrefManager, the scene Host reports as loaded, or the buttons delivered to a registered
 * callback. A rule checked again and again is that a button takes effect only after the popup's
 * hide tween, so most clicks are followed by half a second, longer than the 0.3 second tween
 * Scenes.Popup gives.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PopupTests : GameTest
{
	/// <summary>
	/// Builds a game-over screen for a Classic run that ended on level 7 with no lives, 4200 points
	/// and 33 coins. The level is built and stepped first so PrefManager holds that progress; then
	/// OverScene is loaded, and the screen object gets its four text meshes while still inactive,
	/// so the manager finds them when it wakes.
	/// </summary>
	static GameOverManager GameOverScreen()
	{
		Scenes.Level(GameMode.Classic, 7);
		Host.Step();
		PrefManager.SaveCurrentLife(0);
		PrefManager.SaveCurrentScore(4200);
		PrefManager.SaveCurrentCoin(33);
		// Host.Step lets the load of OverScene take place before the screen is built in it.
		Application.LoadLevel("OverScene");
		Host.Step();
		GameObject go = Scenes.Make("GameOver", Vector3.zero, typeof(GameOverManager));
		GameOverManager screen = go.GetComponent<GameOverManager>();
		screen.marioLife = Scenes.Text<tk2dTextMesh>("life", go.transform);
		screen.score = Scenes.Text<tk2dTextMesh>("score", go.transform);
		screen.coin = Scenes.Text<tk2dTextMesh>("coin", go.transform);
		screen.worldInfoAbove = Scenes.Text<tk2dTextMesh>("world", go.transform);
		go.SetActive(true);
		Host.Step();
		return screen;
	}

	[Fact]
	public void TheGameOverScreenShowsTheProgressThenResetsToTheCheckpoint()
	{
		GameOverManager screen = GameOverScreen();
		Assert.Equal("0", screen.marioLife.text);
		Assert.Equal("4200", screen.score.text);
		Assert.Equal("33", screen.coin.text);
		Assert.Equal("2x3", screen.worldInfoAbove.text);
		// Worked case: level 7 in Classic reads 2x3 on screen, and the run is put back at level 5,
		// the first level of checkpoint 2, with three lives and a zero score.
		Assert.Equal(5, PrefManager.GetCurrentLevel());
		Assert.Equal(3, PrefManager.CurrentLife());
		Assert.Equal(0, PrefManager.CurrentScore());

		screen.OnReplayClick();
		Host.Step();
		Assert.Equal("WorldInfoScene", Application.loadedLevelName);
		// A fresh screen is built for the home button, since the replay click has already moved to
		// another scene.
		GameOverScreen().OnHomeClick();
		Host.Step();
		Assert.Equal("HomeScene", Application.loadedLevelName);
	}

	[Fact]
	public void TheGameOverPopupReplaysOrGoesHomeAfterHiding()
	{
		Scenes.Level(GameMode.Modern, 2);
		Host.Step();
		GameOver popup = Scenes.Popup<GameOver>();
		popup.Show(null);
		Host.RunSeconds(0.5f);
		popup.OnReplayClick();
		Host.Step();
		// One step after the click nothing has been loaded yet, so Host still reports an empty
		// name; the load of the Modern world info waits for the hide tween.
		Assert.Equal(string.Empty, Application.loadedLevelName);
		Host.RunSeconds(0.5f);
		Assert.Equal("WorldInfoModernScene", Application.loadedLevelName);

		popup = Scenes.Popup<GameOver>();
		popup.Show(null);
		Host.RunSeconds(0.5f);
		popup.OnHomeClick();
		Host.RunSeconds(0.5f);
		Assert.Equal("HomeScene", Application.loadedLevelName);
	}

	[Fact]
	public void PauseStopsTimeAndAudioOnceShownAndEachButtonStartsThemAgain()
	{
		Level level = Scenes.Level(GameMode.Classic, 2);
		Host.Step();
		Utils.ShowPause();
		// ShowPause does not stop time at once: the scale is still 1, and only after half a second
		// are time, the audio listener and the music stopped.
		Assert.Equal(1f, Time.timeScale);
		Host.RunSeconds(0.5f);
		PauseManager pause = Object.FindObjectOfType<PauseManager>();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.False(Scenes.Music().isPlaying);

		// Resume restores time and audio at the click itself; the pause object is gone half a
		// second later, which Unity's overloaded == reports as null.
		pause.OnClickResume();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Host.RunSeconds(0.5f);
		Assert.True(pause == null);

		// Replay and Home, each from a newly shown pause, also restore time and audio before their
		// scene loads.
		Utils.ShowPause();
		Host.RunSeconds(0.5f);
		Object.FindObjectOfType<PauseManager>().OnClickReplay();
		Host.RunSeconds(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Equal("WorldInfoScene", Application.loadedLevelName);

		Scenes.Level(GameMode.Classic, 2);
		Host.Step();
		Utils.ShowPause();
		Host.RunSeconds(0.5f);
		Object.FindObjectOfType<PauseManager>().OnClickHome();
		Host.RunSeconds(0.5f);
		Assert.Equal("HomeScene", Application.loadedLevelName);
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void PopupsReportTheirButtonOnlyAfterHiding()
	{
		List<ButtonName> pressed = new List<ButtonName>();
		// While the confirm popup shows, the UI camera's touch filter is narrowed to the NGUI
		// layer alone, and after it closes the mask is -1, every layer.
		tk2dUICamera touch = new GameObject("tk2dUICamera").AddComponent<tk2dUICamera>();
		Utils.ShowPopup("Sure?", pressed.Add);
		Host.RunSeconds(0.5f);
		PopupManager popup = Object.FindObjectOfType<PopupManager>();
		Assert.Equal("Sure?", popup.content.text);
		Assert.Equal(1 << LayerMask.NameToLayer("NGUI"), (int)touch.FilteredMask);
		// The No click reports nothing at once; the callback receives ButtonName.No only after the
		// hide tween, and the popup is then destroyed.
		popup.OnNoClick();
		Assert.Empty(pressed);
		Host.RunSeconds(0.5f);
		Assert.Equal(new[] { ButtonName.No }, pressed);
		Assert.True(popup == null);
		Assert.Equal(-1, (int)touch.FilteredMask);

		// The quit popup reports to the same list, so after Yes it holds No then Yes in click
		// order.
		QuitManager quit = Scenes.Popup<QuitManager>();
		quit.RegisterTweenForButtonFinish(pressed.Add);
		quit.Show(null);
		Host.RunSeconds(0.5f);
		quit.OnYesClick();
		Host.RunSeconds(0.5f);
		Assert.Equal(new[] { ButtonName.No, ButtonName.Yes }, pressed);

		// The mission popup's two labels are set before ShowMission, which writes the reward, 25
		// here, into coinReward; Agree hides it and destroys it.
		MissionManager mission = Scenes.Popup<MissionManager>();
		mission.content = Scenes.Text<UILabel>("content", mission.transform);
		mission.coinReward = Scenes.Text<UILabel>("coins", mission.transform);
		mission.ShowMission(25);
		Host.RunSeconds(0.5f);
		Assert.Equal("25", mission.coinReward.text);
		Assert.True(mission.IsShowed);
		mission.OnAgreeClick();
		Host.RunSeconds(0.5f);
		Assert.True(mission == null);
	}
}
