/*
 * Loads single levels through Scenes.Level, runs frames on Host and checks what the player sees at
 * the start. This covers which of the Standard, Zoom and Modern HUDs is active and what it shows,
 * the music picked for the level, the fade-in and the object pool. The HUD depends on the game
 * mode and, for classic, on the screen size set on AndroidPhone. The last test drives SoundManager
 * directly and checks that its mute toggles are stored in PlayerPrefs and gate playback.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void ClassicLevelShowsTheSavedProgressOnTheStandardHudAndCountsTheTimeDown()
	{
		// Progress saved before the level loads is what the HUD shows, rather than zero.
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
		// The world text reads world x stage. Level 1 shows 1x1 and level 8 shows 2x4, which is
		// consistent with four stages per world.
		Assert.Equal("1x1", level.Standard.world.text);
		Assert.Equal("297", level.Standard.time.text);
	}

	[Fact]
	public void LevelStartFadesInWarmsThePoolAndPlaysTheMainMusic()
	{
		Level level = Scenes.Level(GameMode.Classic, 2);
		// The fade effect exists right after loading, before any frame has run, and is gone by 2.1
		// seconds.
		Assert.NotNull(Object.FindObjectOfType<FadeEffect>());
		Host.Step();

		Assert.Equal("X 3", level.Standard.life.text);
		Assert.True(level.Standard.background.activeSelf);
		Assert.Equal("music_main", Scenes.Music().clip.name);
		Assert.True(Scenes.Music().isPlaying);
		// After one step, each pool prefab except the three listed has exactly one copy, and that
		// copy is inactive.
		foreach (string prefab in Scenes.PoolPrefabs.Except(new[] { "TroopaNoAutoMove", "ShotFire", "ShotRotate" }))
		{
			GameObject copy = Assert.Single(Host.Objects, o => o.name == prefab);
			Assert.False(copy.activeSelf);
		}
		Host.RunSeconds(2.1f);
		Assert.Null(Object.FindObjectOfType<FadeEffect>());

		// The HUD updates right when AddScore and AddCoin are called, with no frame in between.
		level.Game.AddScore(150);
		level.Game.AddCoin(2);
		Assert.Equal("150", level.Standard.marioScore.text);
		Assert.Equal("2", level.Standard.coin.text);
	}

	[Fact]
	public void CastleLevelsPlayTheUnderworldWithoutBackground()
	{
		// Level 8, shown as 2x4, plays the underworld music and turns the background off.
		Level level = Scenes.Level(GameMode.Classic, 8);
		Host.Step();

		Assert.Equal("underworld", Scenes.Music().clip.name);
		Assert.False(level.Standard.background.activeSelf);
		Assert.Equal("2x4", level.Standard.world.text);
	}

	[Fact]
	public void SmallScreensShowTheZoomHud()
	{
		// A screen of 800x480 at 240 dpi has a diagonal of about 3.9 inches, which PlatformTests
		// shows is not a large screen. Here it switches classic mode to the Zoom HUD.
		AndroidPhone.WidthPixels = 800;
		AndroidPhone.HeightPixels = 480;
		AndroidPhone.Dpi = 240;
		Level level = Scenes.Level(GameMode.Classic, 1);
		Host.Step();

		Assert.True(level.Zoom.gameObject.activeSelf);
		Assert.False(level.Standard.gameObject.activeSelf);
		Assert.Equal("1x1", level.Zoom.world.text);
	}

	[Fact]
	public void ModernLevelsShowTheModernHudAndPlayTheModernMusic()
	{
		Level level = Scenes.Level(GameMode.Modern, 5);
		Host.Step();

		Assert.True(level.Modern.gameObject.activeSelf);
		Assert.False(level.Standard.gameObject.activeSelf);
		Assert.False(level.Zoom.gameObject.activeSelf);
		// Modern level 5 starts with 6 lives, while classic level 2 shows 3.
		Assert.Equal("J x 5", level.Modern.world.text);
		Assert.Equal("X 6", level.Modern.life.text);
		Assert.Equal("music_normal", Scenes.Music().clip.name);
	}

	[Fact]
	public void SoundManagerPlaysByNameAndKeepsTheMuteFlags()
	{
		SoundManager.Instance.playMusic("music_main");
		SoundManager.Instance.playSfx("click");
		Assert.Equal("click", Scenes.Effects().oneShots.Single().name);

		// Muting writes 1 to mute_music and mute_sound and stops the music. A sound effect played
		// while muted is dropped, so oneShots still holds only the click.
		SoundManager.ToggleMusic();
		SoundManager.ToggleSound();
		SoundManager.Instance.playSfx("pause");
		Assert.Equal(1, PlayerPrefs.GetInt("mute_music"));
		Assert.Equal(1, PlayerPrefs.GetInt("mute_sound"));
		Assert.False(Scenes.Music().isPlaying);
		Assert.Single(Scenes.Effects().oneShots);

		// Unmuting resumes the same clip that was playing before.
		SoundManager.ToggleMusic();
		Assert.True(Scenes.Music().isPlaying);
		Assert.Equal("music_main", Scenes.Music().clip.name);

		// Unmuting resumes only music that was playing: after stopMusic, a mute and unmute pair
		// leaves it stopped.
		SoundManager.Instance.stopMusic();
		SoundManager.ToggleMusic();
		SoundManager.ToggleMusic();
		Assert.False(Scenes.Music().isPlaying);
	}
}
