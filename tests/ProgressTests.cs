/*
 * Checks how PrefManager saves progress and maps levels, and how the two scenes that start a run
 * use it. Progress, lives and levels are kept apart per game mode, with three lives in Classic and
 * six in Modern, and SetGameMode switches which set the getters read. ModeScene is driven through
 * its typed-level input and mode buttons, and LoadingManager through elapsed time.
 */
using System;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
	[Fact]
	public void ProgressIsSavedPerModeWithEachModesLives()
	{
		PrefManager.SetGameMode(GameMode.Classic);
		Assert.Equal(3, PrefManager.CurrentLife());
		PrefManager.SaveCurrentCoin(40);
		PrefManager.SaveCurrentScore(1200);
		PrefManager.SaveCurrentLevel(6);

		PrefManager.SetGameMode(GameMode.Modern);
		Assert.Equal(GameMode.Modern, PrefManager.GetGameMode());
		Assert.Equal(6, PrefManager.CurrentLife());
		Assert.Equal(0, PrefManager.CurrentCoin());
		Assert.Equal(1, PrefManager.GetCurrentLevel());
		PrefManager.SaveCurrentLife(2);
		// ResetLife goes back to the current mode's count, 6 for Modern rather than Classic's 3.
		PrefManager.ResetLife();
		Assert.Equal(6, PrefManager.CurrentLife());

		PrefManager.SetGameMode(GameMode.Classic);
		Assert.Equal(40, PrefManager.CurrentCoin());
		Assert.Equal(1200, PrefManager.CurrentScore());
		Assert.Equal(6, PrefManager.GetCurrentLevel());
	}

	/// <summary>
	/// Each row gives a mode, a level and what it maps to. Worked row: Classic level 7 is 2x3 with
	/// scene Level_2.3, under checkpoint 2, whose first level is 5. Modern rows use J x level and
	/// LevelN scene names, with checkpoints of their own.
	/// </summary>
	[Theory]
	[InlineData(GameMode.Classic, 4, 1, 1, "1x4", "Level_1.4")]
	[InlineData(GameMode.Classic, 7, 2, 5, "2x3", "Level_2.3")]
	[InlineData(GameMode.Classic, 32, 8, 29, "8x4", "Level_8.4")]
	[InlineData(GameMode.Modern, 3, 1, 1, "J x 3", "Level3")]
	[InlineData(GameMode.Modern, 7, 3, 7, "J x 7", "Level7")]
	public void LevelsMapToCheckpointsWorldsAndScenes(GameMode mode, int level, int checkPoint, int firstLevel, string world, string scene)
	{
		PrefManager.SetGameMode(mode);
		PrefManager.SaveCurrentLevel(level);

		Assert.Equal(checkPoint, PrefManager.GetCheckPoint());
		Assert.Equal(firstLevel, PrefManager.FirstCheckPointLevel());
		Assert.Equal(world, PrefManager.LevelToWorld(level));
		Assert.Equal(scene, PrefManager.LevelToSceneName(level));
		// WorldClear is expected exactly when the level is a multiple of 4, in both modes.
		Assert.Equal(level % 4 == 0, PrefManager.WorldClear());
	}

	[Fact]
	public void HighScoresKeepTheBestPerLevelAndDatesKeepTheirSecond()
	{
		PrefManager.SetGameMode(GameMode.Classic);
		PrefManager.SaveLevelHighScore(500, 2);
		// A lower score for level 2 leaves the saved 500, and level 3 keeps its own best.
		PrefManager.SaveLevelHighScore(300, 2);
		PrefManager.SaveLevelHighScore(700, 3);
		Assert.Equal(500, PrefManager.GetLevelHighScore(2));
		Assert.Equal(700, PrefManager.GetLevelHighScore(3));
		Assert.Equal(6, PrefManager.GetLife(9));

		// The stored value has no fraction of a second, so it must read back equal; a key never
		// set reads back as the default the assert names.
		DateTime date = new DateTime(2026, 3, 14, 15, 9, 26, DateTimeKind.Utc);
		PrefManager.SetDate(PrefKey.RateLastShow, date);
		Assert.Equal(date, PrefManager.GetDate(PrefKey.RateLastShow));
		Assert.Equal(new DateTime(1970, 1, 1), PrefManager.GetDate(PrefKey.RateFirstCheck));
	}

	/// <summary>
	/// Makes a mode scene whose input already holds the typed level text.
	/// </summary>
	static ModeScene ModeScene(string levelTyped)
	{
		GameObject go = new GameObject("ModeScene");
		ModeScene scene = go.AddComponent<ModeScene>();
		scene.input = go.AddComponent<UIInput>();
		scene.input.value = levelTyped;
		return scene;
	}

	[Fact]
	public void ModeSceneResetsTheGameAtTheTypedLevelAndLoadsTheWorldInfo()
	{
		PrefManager.SetGameMode(GameMode.Classic);
		PrefManager.SaveCurrentCoin(30);
		// With ResetGame set, the Classic button wipes the saved coins and lives and starts from
		// the typed level 5 before it loads the world info.
		PrefManager.SetBool(PrefKey.ResetGame, true);

		ModeScene("5").OnClassicModeClick();
		Host.Step();

		Assert.Equal(GameMode.Classic, PrefManager.GetGameMode());
		Assert.Equal(5, PrefManager.GetCurrentLevel());
		Assert.Equal(0, PrefManager.CurrentCoin());
		Assert.Equal(3, PrefManager.CurrentLife());
		Assert.Equal("WorldInfoScene", Application.loadedLevelName);
	}

	[Fact]
	public void ModeSceneKeepsTheProgressWithoutResetAndLoadsTheModernWorldInfo()
	{
		PrefManager.SetGameMode(GameMode.Modern);
		PrefManager.SaveCurrentLevel(4);
		PrefManager.SaveCurrentCoin(30);

		// Without ResetGame the typed 9 is ignored, and the saved level 4 and 30 coins stay.
		ModeScene("9").OnModernModeClick();
		Host.Step();

		Assert.Equal(4, PrefManager.GetCurrentLevel());
		Assert.Equal(30, PrefManager.CurrentCoin());
		Assert.Equal("WorldInfoModernScene", Application.loadedLevelName);
	}

	[Fact]
	public void WorldInfoScreenLoadsTheSavedLevelAfterFiveSeconds()
	{
		PrefManager.SaveCurrentLevel(3);
		new GameObject("Loading").AddComponent<LoadingManager>();

		// At 4.9 seconds no level is loaded yet (-1); crossing 5 seconds loads build index 3, the
		// saved level.
		Host.RunSeconds(4.9f);
		Assert.Equal(-1, Application.loadedLevel);
		Host.RunSeconds(0.2f);
		Assert.Equal(3, Application.loadedLevel);
	}
}
