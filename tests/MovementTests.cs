/*
 * Drives the player with key presses through Host and checks velocity, facing, collider, state and
 * animation clip. Checks happen after fixed frame counts with Run and Step, or after simulated
 * seconds with RunSeconds. The player stands on ground whose top is at y 0, and Bottom measures
 * this from the collider. One Host.Step runs before any key is pressed, and a pressed key stays
 * down until it is released.
 */
using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
	/// <summary>
	/// Presses the key, runs the given seconds and releases it. The release matters because a
	/// pressed key otherwise stays down through later runs.
	/// </summary>
	static void Hold(KeyCode key, float seconds)
	{
		Host.PressKey(key);
		Host.RunSeconds(seconds);
		Host.ReleaseKey(key);
	}

	/// <summary>
	/// Gives the world y of the collider's bottom edge as position plus collider centre minus half
	/// the height. For example, a player at y 0.5 with centre 0 and height 1 has its bottom at 0.
	/// </summary>
	internal static float Bottom(Player player)
	{
		BoxCollider2D box = player.GetComponent<BoxCollider2D>();
		return player.transform.position.y + box.center.y - box.size.y / 2;
	}

	[Fact]
	public void HoldingRightRunsUpToFullSpeedFacingRightOnTheGround()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		Host.PressKey(KeyCode.RightArrow);
		Host.Run(3);
		// Three frames in, the speed is still 0.1 to 2, and two seconds later it has reached 4.7
		// to 4.9, which shows the acceleration.
		float start = level.Player.Controller.velocity.x;
		Host.RunSeconds(2);

		Assert.InRange(start, 0.1f, 2f);
		Assert.InRange(level.Player.Controller.velocity.x, 4.7f, 4.9f);
		// A positive x scale means facing right, and the sprite is mirrored with a negative one.
		Assert.True(level.Player.transform.localScale.x > 0);
		Assert.Equal("crun", level.Player.animator.CurrentClip.name);
		Assert.InRange(Bottom(level.Player), -0.01f, 0.01f);
		Assert.True(level.Player.Controller.isGrounded);
	}

	[Fact]
	public void TurningWhileRunningSlidesBeforeRunningBack()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		Hold(KeyCode.RightArrow, 1.5f);
		// Two frames after reversing, the player still moves right but already faces left and
		// plays the slide clip. 1.5 seconds later it runs left.
		Host.PressKey(KeyCode.LeftArrow);
		Host.Run(2);

		Assert.Equal("cslide_right", level.Player.animator.CurrentClip.name);
		Assert.True(level.Player.Controller.velocity.x > 0);
		Assert.True(level.Player.transform.localScale.x < 0);
		Host.RunSeconds(1.5f);
		Assert.True(level.Player.Controller.velocity.x < 0);
		Assert.True(level.Player.FaceLeft);
	}

	[Fact]
	public void DownCrouchesWithTheSmallerColliderUnlessModernForbidsIt()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		Host.PressKey(KeyCode.DownArrow);
		Host.Run(2);
		// Crouching swaps the collider size to PLAYER_SMALL_SHITDOWN_SIZE in place of
		// PLAYER_SMALL_STAND_SIZE.
		Assert.Equal(Player.PLAYER_SMALL_SHITDOWN_SIZE, level.Player.GetComponent<BoxCollider2D>().size);
		Assert.Equal(CharacterState.SHITDOWN, level.Player.State);

		Host.Reset();
		level = Scenes.Level(GameMode.Modern);
		// The flag is set before the first Step, so it is already in place when down is pressed.
		level.Player.enableShitdownInModernMode = false;
		Host.Step();
		Host.PressKey(KeyCode.DownArrow);
		Host.Run(2);
		Assert.Equal(Player.PLAYER_SMALL_STAND_SIZE, level.Player.GetComponent<BoxCollider2D>().size);
		Assert.NotEqual(CharacterState.SHITDOWN, level.Player.State);
	}

	[Fact]
	public void JumpLeavesTheGroundOnlyWhenGrounded()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		Hold(KeyCode.Space, 0.02f);
		Host.RunSeconds(0.2f);
		float rising = level.Player.Controller.velocity.y;
		// A second tap in the air doesn't jump, so the vertical speed stays below the earlier
		// rising value.
		Hold(KeyCode.Space, 0.02f);

		Assert.True(rising > 0);
		Assert.True(level.Player.Controller.velocity.y < rising);
		Assert.Equal("cjump", level.Player.animator.CurrentClip.name);
		Host.RunSeconds(1.5f);
		Assert.True(level.Player.Controller.isGrounded);
		Assert.InRange(Bottom(level.Player), -0.01f, 0.01f);
	}

	[Fact]
	public void DoubleJumpPrefGivesASecondJumpInTheAir()
	{
		PrefManager.SetBool(PrefKey.DoubleJumpEnable, true);
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		// Space stays held after the first jump, and for 18 frames the vertical speed drops every
		// frame, so holding the key gives no second jump.
		Host.PressKey(KeyCode.Space);
		Host.Step();
		float falling = level.Player.Controller.velocity.y;
		for (int frame = 0; frame < 18; frame++)
		{
			Host.Step();
			Assert.True(level.Player.Controller.velocity.y < falling);
			falling = level.Player.Controller.velocity.y;
		}
		Host.ReleaseKey(KeyCode.Space);
		// Only a fresh press after the release gives the air jump, which adds more than 3 to the
		// vertical speed.
		Hold(KeyCode.Space, 0.02f);

		Assert.True(level.Player.Controller.velocity.y > falling + 3);
	}

	[Fact]
	public void SwimmingJumpsInTheAir()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		// In swim mode a jump works in the air, so the second tap lifts the player above its
		// height between the taps.
		level.Player.EnableSwimable();
		Hold(KeyCode.Space, 0.1f);
		Host.RunSeconds(0.1f);
		float height = level.Player.transform.position.y;
		Hold(KeyCode.Space, 0.1f);

		Assert.True(level.Player.transform.position.y > height);
		Assert.Equal("cswim", level.Player.animator.CurrentClip.name);
	}

	[Fact]
	public void FallingOffALedgeShowsTheJumpClip()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// Walking right from x 89.8 for half a second takes the player past the ground's edge. It
		// then falls below y 0 and shows the jump clip while in the air.
		level.Player.transform.position = new Vector3(89.8f, 0.34f, 0);
		Host.Step();
		Hold(KeyCode.RightArrow, 0.5f);
		Host.RunSeconds(0.3f);

		Assert.False(level.Player.Controller.isGrounded);
		Assert.True(level.Player.transform.position.y < 0);
		Assert.Equal("cjump", level.Player.animator.CurrentClip.name);
	}

	[Fact]
	public void OneWayPlatformsHoldFromAboveAndLetDownThrough()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// The one-way platform is 2 wide and 0.2 tall, centred at y 1.4, so its top is at 1.5. The
		// jump lands there with Bottom between 1.49 and 1.51.
		Scenes.Ground(new Vector2(0, 1.4f), new Vector2(2, 0.2f), Const.ONEWAY_BACKGROUND_TAG, Const.ONEWAY_BACKGROUND_LAYER);
		Host.Step();
		Hold(KeyCode.Space, 0.02f);
		Host.RunSeconds(1.5f);
		Assert.InRange(Bottom(level.Player), 1.49f, 1.51f);
		Assert.True(level.Player.Controller.isGrounded);

		// Holding down for 0.1 seconds drops the player through the platform, back to the ground
		// at 0.
		Hold(KeyCode.DownArrow, 0.1f);
		Host.RunSeconds(1f);
		Assert.InRange(Bottom(level.Player), -0.01f, 0.01f);
	}
}
