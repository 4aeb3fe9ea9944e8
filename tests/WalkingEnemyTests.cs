/*
 * Tests walking enemies in Classic and Modern levels: Goombas and Koopas that walk, turn at walls,
 * fall off ledges, and are stomped, burnt, starred or hit from below, plus shells being kicked and
 * stopped. Enemies come from Scenes.Enemy with trigger boxes sized to sit on the ground's top at y
 * 0. Results are read from the animator clip, the Movement state, the collider, the lives in
 * PrefManager and the HUD score.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WalkingEnemyTests : GameTest
{
	/// <summary>
	/// A 0.5 by 0.5 Goomba; the default y 0.25 puts its bottom on the ground at y 0.
	/// </summary>
	static Goomba Goomba(float x, float y = 0.25f)
	{
		return Scenes.Enemy<Goomba>(new Vector3(x, y, 0), Const.GOOMBA_TAG, 0.5f, 0.5f);
	}

	/// <summary>
	/// A 0.5 by 0.7 Koopa at y 0.35, so its bottom is on the ground, set to move as soon as it is
	/// active; troopa picks the Troopa kind.
	/// </summary>
	static KoopaNormal Koopa(float x, bool troopa)
	{
		return Scenes.Enemy<KoopaNormal>(new Vector3(x, 0.35f, 0), Const.KOOPA_NORMAL_TAG, 0.5f, 0.7f, k =>
		{
			k.autoMoveOnActive = true;
			k.isTroopa = troopa;
		});
	}

	[Fact]
	public void AGoombaWalksLeftWhenNearAndAStompCrushesItForAThousandPoints()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// The player is moved to x 4, y 0.9, so the player's bottom at 0.56 is just above the
		// Goomba's top at 0.5, and the player falls onto it.
		Goomba goomba = Goomba(4.1f);
		level.Player.transform.position = new Vector3(4, 0.9f, 0);
		Host.Step();
		Assert.Equal("goomba_run", goomba.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.Equal(MoveState.MOVING_LEFT, goomba.GetComponent<Movement>().MoveState);
		Host.RunSeconds(0.3f);

		Assert.Equal("goomba_die", goomba.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		// The stomp bounces the player upward; the crushed Goomba is destroyed within 0.6 seconds,
		// giving 1000 points and costing no life.
		Assert.True(level.Player.Controller.velocity.y > 0);
		Host.RunSeconds(0.6f);
		Assert.True(goomba == null);
		Assert.Equal("1000", level.Standard.marioScore.text);
		Assert.Equal(3, PrefManager.CurrentLife());
	}

	[Fact]
	public void AGoombaWalkingIntoTheSmallPlayerKillsIt()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// The Goomba at x 2 walks left into the small player at x 0 and costs a life, 3 to 2, with
		// the Classic death clip.
		Goomba(2);
		Host.RunSeconds(2);

		Assert.Equal(2, PrefManager.CurrentLife());
		Assert.Equal("cdeath", level.Player.animator.CurrentClip.name);
	}

	[Fact]
	public void AGoombaShrinksTheLargePlayerWhoStaysOnTheGroundForASecondHitThatKillsHim()
	{
		Level level = Scenes.Level(GameMode.Modern);
		Host.Step();
		level.Player.OnGetMushroomBonus();
		Host.RunSeconds(1.1f);
		// After the mushroom growth, the first hit only shrinks the player, who must end up on the
		// ground with the bottom within 0.01 of y 0; a second Goomba then takes a life with the
		// Modern death clip.
		Goomba(2);
		Host.RunSeconds(3);

		Assert.Equal(BodyState.SMALL, level.Player.bodyState);
		Assert.True(level.Player.Controller.isGrounded);
		Assert.InRange(MovementTests.Bottom(level.Player), -0.01f, 0.01f);
		int lives = PrefManager.CurrentLife();
		Goomba(2);
		Host.RunSeconds(2);
		Assert.Equal(lives - 1, PrefManager.CurrentLife());
		Assert.Equal("death", level.Player.animator.CurrentClip.name);
	}

	[Fact]
	public void AGoombaTurnsAtWallsAndFallsOffLedges()
	{
		Scenes.Level(GameMode.Classic);
		// A wall from x -3.5 to -2.5 lies left of the walker at -1.5, and a platform from x 3.5 to
		// 5.5, top at y 3, carries the second Goomba. Within a second the walker has turned right
		// without passing x -2.25, where its left edge meets the wall, and the other has walked
		// off the platform's left end.
		Scenes.Ground(new Vector2(-3, 1), new Vector2(1, 2));
		Scenes.Ground(new Vector2(4.5f, 2.5f), new Vector2(2, 1));
		Goomba walker = Goomba(-1.5f);
		Goomba ledge = Goomba(4.2f, 3.25f);
		Host.RunSeconds(1);

		Assert.Equal(MoveState.MOVING_RIGHT, walker.GetComponent<Movement>().MoveState);
		Assert.True(walker.transform.position.x > -2.25f);
		Assert.Equal(MoveState.FALLING, ledge.GetComponent<Movement>().MoveState);
		Assert.True(ledge.transform.position.y < 3.25f);

		// Two platforms with their tops at y 6, one ending at x 2.8 and the other starting at 3.5,
		// leave a 0.7 gap, and this Goomba is expected to keep walking left at the same y 6.25.
		Scenes.Ground(new Vector2(4.5f, 5.5f), new Vector2(2, 1));
		Scenes.Ground(new Vector2(2, 5.5f), new Vector2(1.6f, 1));
		Goomba gap = Goomba(4.2f, 6.25f);
		Host.RunSeconds(1);
		Assert.Equal(MoveState.MOVING_LEFT, gap.GetComponent<Movement>().MoveState);
		Assert.Equal(6.25f, gap.transform.position.y);
	}

	[Fact]
	public void FireballsStarsMovingShellsAndBlowsFromBelowKnockGoombasAway()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Goomba burnt = Goomba(3);
		// A fireball from x 2 moving at 6 per second reaches the Goomba at x 3 within 0.3 seconds;
		// the Goomba loses its collider and drops below where it started.
		Scenes.FireBall(new Vector3(2, 0.25f, 0), new Vector2(6, 0));
		Host.RunSeconds(0.3f);
		Assert.False(burnt.GetComponent<Collider2D>().enabled);
		Assert.True(burnt.transform.position.y < 0.25f);

		Goomba starred = Goomba(1.5f);
		// A starred player knocks away a Goomba that walks into him.
		level.Player.OnGetStarBonus(10);
		Host.RunSeconds(0.6f);
		Assert.False(starred.GetComponent<Collider2D>().enabled);

		Host.Reset();
		level = Scenes.Level(GameMode.Classic);
		// A stopped Goomba at y 1.5 above the player is struck from below by holding Space, and it
		// is knocked away without costing a life.
		Goomba above = Goomba(0.1f, 1.5f);
		Host.Step();
		above.GetComponent<Movement>().StopMoving();
		Host.PressKey(KeyCode.Space);
		Host.RunSeconds(0.5f);
		Assert.False(above.GetComponent<Collider2D>().enabled);
		Assert.Equal(3, PrefManager.CurrentLife());
	}

	[Fact]
	public void AStompedKoopaBecomesARestingShellThatAKickSendsKillingEnemies()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// A stomp turns the Koopa into a resting KoopaRoot shell and removes the KoopaNormal.
		Koopa(4.1f, false);
		level.Player.transform.position = new Vector3(4, 1.1f, 0);
		Host.RunSeconds(0.5f);
		KoopaRoot shell = Object.FindObjectOfType<KoopaRoot>();
		Assert.False(shell.IsMoving);
		Assert.Null(Object.FindObjectOfType<KoopaNormal>());

		// The player, put 0.6 left of the shell, walks right and kicks it; within a second the
		// moving shell knocks out the stopped Goomba at x 9, and no life is lost.
		Goomba goomba = Goomba(9);
		goomba.GetComponent<Movement>().StopMoving();
		level.Player.transform.position = new Vector3(shell.transform.position.x - 0.6f, 0.34f, 0);
		Host.PressKey(KeyCode.RightArrow);
		Host.RunSeconds(0.8f);
		Host.ReleaseKey(KeyCode.RightArrow);
		Assert.Equal(MoveState.MOVING_RIGHT, shell.GetComponent<Movement>().MoveState);
		Host.RunSeconds(1);
		Assert.False(goomba.GetComponent<Collider2D>().enabled);
		Assert.Equal(3, PrefManager.CurrentLife());
	}

	[Fact]
	public void AMovingShellHurtsFromTheSideAndStopsUnderAStomp()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// A shell moving left under a player who stomps from above stops without hurting him.
		KoopaRoot shell = PoolUtil.Spawn<KoopaRoot>(Const.KOOPA_ROOT_TAG, new Vector3(4.15f, 0.25f, 0));
		level.Player.transform.position = new Vector3(4, 0.9f, 0);
		Host.Step();
		shell.GetComponent<Movement>().MoveLeft();
		Host.RunSeconds(0.3f);
		Assert.False(shell.IsMoving);
		Assert.Equal(3, PrefManager.CurrentLife());

		// In a fresh level the shell at x 4 slides left into the player at x 0 and takes a life.
		Host.Reset();
		Scenes.Level(GameMode.Classic);
		shell = PoolUtil.Spawn<KoopaRoot>(Const.KOOPA_ROOT_TAG, new Vector3(4, 0.25f, 0));
		Host.Step();
		shell.GetComponent<Movement>().MoveLeft();
		Host.RunSeconds(1);
		Assert.Equal(2, PrefManager.CurrentLife());
	}

	[Fact]
	public void AStompedTroopaHurtsAndAFireballKillsKoopas()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// Stomping a Troopa costs the player a life, and the Troopa keeps walking with troopa_run.
		KoopaNormal troopa = Koopa(4.1f, true);
		level.Player.transform.position = new Vector3(4, 1.1f, 0);
		Host.RunSeconds(0.5f);
		Assert.Equal(2, PrefManager.CurrentLife());
		Assert.Equal("troopa_run", troopa.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);

		Host.Reset();
		Scenes.Level(GameMode.Classic);
		KoopaNormal koopa = Koopa(5, false);
		// A fireball knocks a Koopa over, with the flip clip and no collider, for 1000 points read
		// from the HUD that GameManager.refHUD returns.
		Scenes.FireBall(new Vector3(4, 0.35f, 0), new Vector2(6, 0));
		Host.RunSeconds(0.3f);
		Assert.Equal("koopa_root_flip", koopa.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.False(koopa.GetComponent<Collider2D>().enabled);
		Assert.Equal("1000", Object.FindObjectOfType<GameManager>().refHUD().marioScore.text);
	}
}
