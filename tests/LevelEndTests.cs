/*
 * Drives the end of a level through the game's own calls, either by reaching a flag or by calling
 * GameWin, then runs simulated seconds on Host. It then checks the progress saved in PrefManager,
 * the LevelComplete screen, popups and the scene that gets loaded. The later tests start from a
 * level with one life left and a player death, and check that each choice on the SaveManager6
 * screen either restores the progress or ends the game. Several tests run two scenarios with
 * Host.Reset between them, so the second one starts again from a new level.
 */
using System.Linq;
using Facebook;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class LevelEndTests : GameTest
{
	/// <summary>
	/// Builds a flag trigger at x. The box is 0.2 wide and 5 tall, centred at y 2.5, so it spans y
	/// 0 to 5 and x-0.1 to x+0.1.
	/// </summary>
	static Flag Flag(float x)
	{
		GameObject go = Scenes.Make("Flag", new Vector3(x, 2.5f, 0), typeof(BoxCollider2D), typeof(Flag));
		go.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 5);
		go.GetComponent<BoxCollider2D>().isTrigger = true;
		// The flag is activated only after its collider has been sized and made a trigger.
		go.SetActive(true);
		return go.GetComponent<Flag>();
	}

	/// <summary>
	/// Level 2 ends with the level-complete music and level 4 with world_clear, which fits level 4
	/// being the last stage of world 1 under the world x stage numbering. Each row also fixes the
	/// lives and checkpoint expected afterwards.
	/// </summary>
	[Theory]
	[InlineData(2, 3, 1, "music_level_complete")]
	[InlineData(4, 6, 2, "world_clear")]
	public void TouchingTheFlagClimbsWalksToTheCastleAndOpensTheNextLevelsWorldInfo(int level, int lives, int checkPoint, string sound)
	{
		PrefManager.SetGameMode(GameMode.Classic);
		PrefManager.SaveCurrentScore(700);
		Level scene = Scenes.Level(GameMode.Classic, level);
		Flag(1);
		// x 0.95 lies inside the flag's span of 0.9 to 1.1 and y 3 lies within its height, so the
		// first frames touch it.
		scene.Player.transform.position = new Vector3(0.95f, 3, 0);
		Host.RunSeconds(2);
		Assert.Equal("crun", scene.Player.animator.CurrentClip.name);
		Assert.Contains(Scenes.Effects().oneShots, clip => clip.name == sound);
		// Coins added during the walk to the castle still count, and they end up in the saved
		// total of 5.
		scene.Game.AddCoin(5);
		Host.RunSeconds(3);

		Assert.Equal(level + 1, PrefManager.GetCurrentLevel());
		Assert.Equal(lives, PrefManager.CurrentLife());
		Assert.Equal(checkPoint, PrefManager.GetCurrentCheckPoint());
		Assert.Equal(700, PrefManager.CurrentScore());
		Assert.Equal(5, PrefManager.CurrentCoin());
		// The GameContext counter stands at 1 after this single finished level.
		Assert.Equal(1, GameContext.Instance.intertitalCount);
		Assert.Equal("WorldInfoScene", Application.loadedLevelName);
	}

	/// <summary>
	/// Level 2 is built with 10 as its third argument, which is the coin count the stars are
	/// measured against. With 10 coins, 9 gives three stars, 8 gives two and 5 gives one.
	/// </summary>
	[Theory]
	[InlineData(9, 3)]
	[InlineData(8, 2)]
	[InlineData(5, 1)]
	public void ModernStarsCountTheCoinsAgainstTheLevelsCoins(int coins, int stars)
	{
		Level scene = Scenes.Level(GameMode.Modern, 2, 10);
		// One Step runs the level's first frame before coins are added and the win is called.
		Host.Step();
		scene.Game.AddCoin(coins);
		scene.Game.GameWin();
		Host.RunSeconds(3);
		Assert.Equal(stars, Object.FindObjectOfType<LevelComplete>().stars.Count(s => s.gameObject.activeSelf));
	}

	[Fact]
	public void AModernWinTradesCoinsAndPointsForLivesAndShowsTheLevelComplete()
	{
		Level scene = Scenes.Level(GameMode.Modern, 2, 10);
		Host.Step();
		scene.Game.AddCoin(250);
		scene.Game.AddScore(23000);
		scene.Game.GameWin();
		// Starting from the 6 modern lives, 250 coins give 2 lives and leave 50, and 23000 points
		// give 2 lives and leave 3000. These numbers fit one life per 100 coins and one per 10000
		// points. GameWin saves the trade at once, before any time runs.
		Assert.Equal(6 + 2 + 2, PrefManager.CurrentLife());
		Assert.Equal(50, PrefManager.CurrentCoin());
		Assert.Equal(3000, PrefManager.CurrentScore());
		Assert.Equal(3, PrefManager.GetCurrentLevel());
		Host.RunSeconds(0.5f);
		LevelComplete complete = Object.FindObjectOfType<LevelComplete>();
		// The stars light one after another: half a second in only the first is on, and the third
		// is on after two more seconds.
		Assert.True(complete.stars[0].gameObject.activeSelf);
		Assert.False(complete.stars[1].gameObject.activeSelf);
		Host.RunSeconds(2);

		Assert.True(complete.stars[2].gameObject.activeSelf);
		Assert.Equal("250 coins : 2 lifes", complete.coinReward.text);
		Assert.Equal("23000 score : 2 lifes", complete.scoreLabel.text);
		Assert.Equal("Level 3", complete.level.text);
		Assert.Equal(1, GameContext.Instance.intertitalCount);

		// Continue loads the modern world-info scene, not the classic one.
		complete.OnContinousClick();
		Host.RunSeconds(0.5f);
		Assert.Equal("WorldInfoModernScene", Application.loadedLevelName);
	}

	/// <summary>
	/// Wins modern level 2 with no coins or score and waits three seconds, long enough for the
	/// LevelComplete screen to finish showing.
	/// </summary>
	static LevelComplete Complete()
	{
		Level scene = Scenes.Level(GameMode.Modern, 2);
		Host.Step();
		scene.Game.GameWin();
		Host.RunSeconds(3);
		return Object.FindObjectOfType<LevelComplete>();
	}

	[Fact]
	public void LevelCompleteRateOpensTheStoreAndShareAsksAPopupFirst()
	{
		Complete().OnRateClick();
		Host.RunSeconds(0.5f);
		// Rating opens the store page as the only opened URL, and the game then still moves on to
		// the modern world info.
		Assert.Equal("market://details?id=com.elberex.masrio", Host.OpenedUrls.Single());
		Assert.Equal("WorldInfoModernScene", Application.loadedLevelName);

		Host.Reset();
		Complete().OnFacebookClick();
		Host.RunSeconds(0.5f);
		// Sharing posts a photo to the player's photos first. The next scene loads only after the
		// success popup is confirmed.
		Assert.StartsWith("/me/photos: King of platform game", FacebookHost.Posts.Single());
		PopupManager popup = Object.FindObjectOfType<PopupManager>();
		Assert.Equal("Share facebook success", popup.content.text);
		popup.OnYesClick();
		Host.RunSeconds(1);
		Assert.Equal("WorldInfoModernScene", Application.loadedLevelName);
	}

	[Fact]
	public void WinningTheLastLevelSaysSoAndItsButtonQuits()
	{
		// Winning Const.MAX_CLASSIC_LEVEL shows a popup instead of loading world info.
		Level scene = Scenes.Level(GameMode.Classic, Const.MAX_CLASSIC_LEVEL);
		Host.Step();
		// Quit requests are counted from their value before the win, so earlier requests in the
		// run don't affect the check.
		int quits = Host.QuitRequests;
		scene.Game.GameWin();
		Host.RunSeconds(0.5f);
		PopupManager popup = Object.FindObjectOfType<PopupManager>();
		Assert.Equal("Excellent! You win the game.", popup.content.text);
		Assert.Equal(quits, Host.QuitRequests);
		// On this popup the No button is the one that asks to quit, and one click adds exactly one
		// request.
		popup.OnNoClick();
		Host.RunSeconds(0.5f);
		Assert.Equal(quits + 1, Host.QuitRequests);
	}

	/// <summary>
	/// Leaves the player one life on level 5 with 40 coins and 900 points, then kills them. It
	/// returns the SaveManager6 screen that the death brings up, and each save-me choice is then
	/// called on that screen.
	/// </summary>
	static SaveManager6 LastLifeLost(GameMode mode)
	{
		PrefManager.SetGameMode(mode);
		PrefManager.SaveCurrentLife(1);
		Level scene = Scenes.Level(mode, 5);
		Host.Step();
		scene.Game.AddCoin(40);
		scene.Game.AddScore(900);
		scene.Player.Death();
		Host.RunSeconds(0.5f);
		return Object.FindObjectOfType<SaveManager6>();
	}

	static void AssertRestored()
	{
		// A restore gives Const.CHECKPOIN_LIFE lives, keeps the coins, score and level reached,
		// and loads the classic world-info scene.
		Assert.Equal(Const.CHECKPOIN_LIFE, PrefManager.CurrentLife());
		Assert.Equal(40, PrefManager.CurrentCoin());
		Assert.Equal(900, PrefManager.CurrentScore());
		Assert.Equal(5, PrefManager.GetCurrentLevel());
		Assert.Equal("WorldInfoScene", Application.loadedLevelName);
	}

	/// <summary>
	/// Checks the popup text and then confirms it. Yes on these popups leads to the classic
	/// game-over scene.
	/// </summary>
	static void PopupEndsTheGame(string text)
	{
		PopupManager popup = Object.FindObjectOfType<PopupManager>();
		Assert.Equal(text, popup.content.text);
		popup.OnYesClick();
		Host.RunSeconds(0.5f);
		Assert.Equal("OverScene", Application.loadedLevelName);
	}

	[Fact]
	public void AtNoLivesLeftTheSaveMePopupsLoginRestoresTheGame()
	{
		LastLifeLost(GameMode.Classic).OnLoginClick();
		Host.RunSeconds(0.5f);
		AssertRestored();
	}

	[Fact]
	public void AWatchedRewardVideoRestoresTheGameAndASkippedOneEndsIt()
	{
		LastLifeLost(GameMode.Classic).OnWatchVideoClick();
		Host.RunSeconds(0.5f);
		// Restoring goes through the rewardedVideo placement, which is shown exactly once.
		Assert.Equal("rewardedVideo", AdsHost.Shown.Single());
		AssertRestored();

		Host.Reset();
		// A skipped result doesn't count as watched, so the no-skip popup comes up and the game
		// ends.
		AdsHost.Result = ShowResult.Skipped;
		LastLifeLost(GameMode.Classic).OnWatchVideoClick();
		Host.RunSeconds(0.5f);
		PopupEndsTheGame("Sorry, Please don't skip video to complete saving player!");
	}

	[Fact]
	public void SayingNoOrHavingNoNetworkEndsTheGame()
	{
		// Declining in modern mode goes to the modern game-over scene, not OverScene.
		LastLifeLost(GameMode.Modern).OnNoClick();
		Host.RunSeconds(0.5f);
		Assert.Equal("OverModernScene", Application.loadedLevelName);

		Host.Reset();
		SaveManager6 saveme = LastLifeLost(GameMode.Classic);
		// The network is cut after the save-me screen is up but before the invite, so the check
		// happens on the click.
		Host.NetworkReachable = false;
		saveme.OnInviteClick();
		Host.RunSeconds(0.5f);
		PopupEndsTheGame("Please turn on your Wifi first!");
	}

	[Fact]
	public void AnInviteRestoresTheGameUnlessCancelled()
	{
		// With two friends available, the invite sends one request addressed by the ids friend0
		// and friend1, not by their names.
		FacebookHost.Friends.AddRange(new[] { "Ann", "Bob" });
		LastLifeLost(GameMode.Classic).OnInviteClick();
		Host.RunSeconds(0.5f);
		Assert.Equal(new[] { "friend0", "friend1" }, FacebookHost.Requests.Single());
		AssertRestored();

		Host.Reset();
		// A cancelled request skips the restore and goes straight to OverScene, with no popup in
		// between.
		FacebookHost.UserCancelsRequest = true;
		LastLifeLost(GameMode.Classic).OnInviteClick();
		Host.RunSeconds(0.5f);
		Assert.Equal("OverScene", Application.loadedLevelName);
	}
}
