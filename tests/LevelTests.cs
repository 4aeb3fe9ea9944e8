using UnityEngine;
using Xunit;

public class LevelTests
{
	public LevelTests()
	{
		Host.Reset();
	}

	[Fact]
	public void ClassicLevelShowsTheSavedProgressOnTheStandardHudAndCountsTheTimeDown()
	{
		PrefManager.SetGameMode(GameMode.Classic);
		PrefManager.SaveCurrentCoin(12);
		PrefManager.SaveCurrentScore(3400);
		Level level = Scenes.Level(GameMode.Classic, 1);

		Host.RunSeconds(3);

		Assert.True(level.Standard.gameObject.activeSelf);
		Assert.False(level.Zoom.gameObject.activeSelf);
		Assert.False(level.Modern.gameObject.activeSelf);
		Assert.Equal("12", level.Standard.coin.text);
		Assert.Equal("3400", level.Standard.marioScore.text);
		Assert.Equal("1x1", level.Standard.world.text);
		Assert.Equal("297", level.Standard.time.text);
	}
}
