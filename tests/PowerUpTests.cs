/*
 * Covers what power-ups and coins do to the player and the HUD: coin and mushroom boxes, flower,
 * star, the order in which hits take power away, fireballs, and coins from a swing or the pool.
 * Tests place prefabs loaded from Resources into a level from Scenes.Level. They drive the player
 * with Host key presses or call Player and HudManager methods directly, then read the Standard
 * HUD's texts, the player's state and the objects left in the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerUpTests : GameTest
{
	/// <summary>
	/// Instantiates the prefab under Resources/Prefabs at the position with no rotation and returns
	/// its T component, which is null when the prefab has none.
	/// </summary>
	static T Place<T>(string prefab, Vector3 position) where T : Component
	{
		return ((GameObject)Object.Instantiate(Resources.Load("Prefabs/" + prefab), position, Quaternion.identity)).GetComponent<T>();
	}

	/// <summary>
	/// One full jump: Space is held for a single step, then 1.5 seconds let the player rise and
	/// land again.
	/// </summary>
	static void Jump()
	{
		Host.PressKey(KeyCode.Space);
		Host.Step();
		Host.ReleaseKey(KeyCode.Space);
		Host.RunSeconds(1.5f);
	}

	/// <summary>A bonus that rose where the player, walking right, takes it.</summary>
	static Bonus Risen(string prefab)
	{
		// The bonus sits 0.8 right of the player at x 0; 0.6 seconds let the rise end before a
		// second of walking right reaches it.
		Bonus bonus = Place<Bonus>(prefab, new Vector3(0.8f, 0, 0));
		bonus.Rise();
		Host.RunSeconds(0.6f);
		Host.PressKey(KeyCode.RightArrow);
		Host.RunSeconds(1);
		Host.ReleaseKey(KeyCode.RightArrow);
		return bonus;
	}

	/// <summary>
	/// Returns the one bonus carrying the tag, or null; SingleOrDefault throws if two tagged
	/// bonuses exist at once.
	/// </summary>
	static Bonus Active(string tag)
	{
		return Object.FindObjectsOfType<Bonus>().SingleOrDefault(b => b.CompareTag(tag));
	}

	[Fact]
	public void JumpingIntoACoinBoxReleasesOneCoinWithItsPoints()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// The box at y 1.75 is hit from below by a jump. The second jump releases nothing more, so
		// the expected result is one coin, 200 points, the empty sprite, and no Coin left once it
		// has been counted.
		Place<BlackBox>("CoinBox", new Vector3(0, 1.75f, 0));
		Host.Step();
		Jump();
		Jump();

		Assert.Equal("1", level.Standard.coin.text);
		Assert.Equal("200", level.Standard.marioScore.text);
		Assert.Equal("blackbox_empty", Object.FindObjectOfType<BlackBox>().GetComponent<tk2dSprite>().spriteName);
		Assert.Empty(Object.FindObjectsOfType<Coin>());
	}

	[Fact]
	public void AMushroomRisesOutOfItsBoxWalksAndGrowsThePlayerItTouches()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Place<BlackBox>("MushRoomBox", new Vector3(0, 1.75f, 0));
		// This block spans x 1.75 to 2.25 and y 0 to 2, a wall in the way of the mushroom, which
		// starts out walking right and must come back to the player at x 0.
		Scenes.Ground(new Vector2(2, 1), new Vector2(0.5f, 2));
		Host.Step();
		Host.PressKey(KeyCode.Space);
		Host.Step();
		Host.ReleaseKey(KeyCode.Space);
		Host.RunSeconds(0.8f);
		Bonus mushroom = Active(Const.MUSHROOM_TAG);
		// 0.8 seconds after the hit the mushroom rests on top of the box, near y 2.25, and has
		// begun moving right.
		Assert.InRange(mushroom.transform.position.y, 2.24f, 2.26f);
		Assert.True(mushroom.transform.position.x > 0);
		Host.RunSeconds(5);

		Assert.Equal(BodyState.LARGE, level.Player.bodyState);
		Assert.Null(Active(Const.MUSHROOM_TAG));
		// Growing from the mushroom is worth 1000 points.
		Assert.Equal("1000", level.Standard.marioScore.text);
	}

	[Fact]
	public void AFlowerGivesAHundredShotsTheFireButtonAndABlinkingHand()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		Risen("FlowerBonus");

		Assert.True(level.Player.IsFlowerBonus);
		Assert.Equal("100", level.Standard.shot.text);
		Assert.True(level.Standard.buttonFire.activeSelf);
		// Counts every change in the hand's visibility, frame by frame, until game time reaches 5
		// seconds; between 2 and 5 changes are expected, ending hidden.
		int blinks = 0;
		for (bool shown = level.Standard.hand.activeSelf; Time.time < 5; Host.Step())
		{
			blinks += shown != level.Standard.hand.activeSelf ? 1 : 0;
			shown = level.Standard.hand.activeSelf;
		}
		Assert.InRange(blinks, 2, 5);
		Assert.False(level.Standard.hand.activeSelf);
	}

	[Fact]
	public void AStarMakesThePlayerInvincibleForItsSeconds()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		Risen("StarBonus");

		Assert.True(level.Player.IsStarBonus);
		// The star swaps the looping music to the starman clip; by 9.5 seconds the main music is
		// back, and two seconds later the invincibility has ended too.
		Assert.Equal("17_hurry_starman", Scenes.Music().clip.name);
		Host.RunSeconds(9.5f);
		Assert.Equal("music_main", Scenes.Music().clip.name);
		Host.RunSeconds(2);
		Assert.False(level.Player.IsStarBonus);
	}

	[Fact]
	public void AHitTakesTheBonusThenTheSizeThenALife()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		// The mushroom's growth is given 1.1 seconds before the flower is added, leaving a large
		// player with fire.
		level.Player.OnGetMushroomBonus();
		Host.RunSeconds(1.1f);
		level.Player.OnGetFlowerBonus();

		// Each dangerous collision takes away one layer. The first removes the flower, its shots
		// (0) and the fire button but keeps the large body. The second shrinks the player to the
		// small standing collider after 1.1 seconds. The third costs a life, 3 to 2, plays cdeath
		// and 1.6 seconds later reloads the world info.
		level.Player.OnDangerousCollide();
		Assert.False(level.Player.IsFlowerBonus);
		Assert.Equal("0", level.Standard.shot.text);
		Assert.False(level.Standard.buttonFire.activeSelf);
		Assert.Equal(BodyState.LARGE, level.Player.bodyState);

		level.Player.OnDangerousCollide();
		Host.RunSeconds(1.1f);
		Assert.Equal(BodyState.SMALL, level.Player.bodyState);
		Assert.Equal(Player.PLAYER_SMALL_STAND_SIZE, level.Player.GetComponent<BoxCollider2D>().size);

		level.Player.OnDangerousCollide();
		Assert.Equal(2, PrefManager.CurrentLife());
		Assert.Equal("cdeath", level.Player.animator.CurrentClip.name);
		Host.RunSeconds(1.6f);
		Assert.Equal("WorldInfoScene", Application.loadedLevelName);
	}

	[Fact]
	public void FireShootsBallsThatBounceOnTheGroundAndExplodeAtAWall()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// A wall from x 3.5 to 4.5, 3 high, stands in the ball's path from the player at x 0.
		Scenes.Ground(new Vector2(4, 1.5f), new Vector2(1, 3));
		Host.Step();
		level.Player.OnGetFlowerBonus();
		// Key A fires one ball from the flower's 100 shots, leaving 99.
		Host.PressKey(KeyCode.A);
		Host.Step();
		Host.ReleaseKey(KeyCode.A);
		FireBall ball = Object.FindObjectOfType<FireBall>();
		Assert.Equal("99", level.Standard.shot.text);

		float lowest = ball.transform.position.y;
		bool rose = false;
		// Steps at most 40 frames while the ball is active and notes any frame with upward
		// velocity, which only a bounce gives. The ball must be gone by then, stopped between x 3
		// and 3.6, near the wall's left face at 3.5.
		for (int frame = 0; frame < 40 && ball.gameObject.activeSelf; frame++)
		{
			Host.Step();
			rose |= ball.GetComponent<Rigidbody2D>().velocity.y > 0;
		}
		Assert.True(rose);
		Assert.False(ball.gameObject.activeSelf);
		Assert.InRange(ball.transform.position.x, 3f, 3.6f);
	}

	[Fact]
	public void TheLastShotEndsTheFlower()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		level.Player.OnGetFlowerBonus();
		// With the shot limit lowered to 1, the single shot fired by the control uses up the
		// flower: the flower ends, the fire button hides, and exactly one ball exists.
		level.Player.maxShotCount = 1;
		level.Standard.OnCtrl2Down();
		Host.Step();

		Assert.False(level.Player.IsFlowerBonus);
		Assert.False(level.Standard.buttonFire.activeSelf);
		Assert.Single(Object.FindObjectsOfType<FireBall>());
	}

	[Fact]
	public void CoinsAddToTheCoinsAndPointsToTheScore()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// The swing's trigger at (0.3, 0.3) overlaps the standing player, who collects it and
		// deactivates it within Host.Run(2).
		GameObject swing = Scenes.Make("CoinSwing", new Vector3(0.3f, 0.3f, 0), typeof(BoxCollider2D), typeof(CoinSwing));
		swing.GetComponent<BoxCollider2D>().isTrigger = true;
		swing.SetActive(true);
		Host.Run(2);
		Assert.False(swing.activeSelf);

		// A pooled coin and a CoinNumber of 500, both at x 5 away from the player, are expected to
		// add the second coin and the 500 points.
		PoolUtil.Spawn<Coin>(Const.COIN_TAG, new Vector3(5, 1, 0)).SpinUp(true, false);
		PoolUtil.Spawn<CoinNumber>("CoinNumber", new Vector3(5, 1, 0)).SpinUp(500);
		Host.RunSeconds(1);
		Assert.Equal("2", level.Standard.coin.text);
		Assert.Equal("500", level.Standard.marioScore.text);
	}
}
