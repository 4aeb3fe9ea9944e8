/*
 * Checks input and view behaviour: a virtual dpad and the HUD buttons set and clear the player's
 * key flags, pause paths stop time, and the camera follows the player inside the map bounds. Entry
 * pipes move the player between the main map and a bonus map. Pipe and BonusMap build those pieces
 * inactive, wire their fields, then activate them. A bonus map has camera bounds of 60 to 70,
 * arrives at EntryDown at (62, 4.5) and returns through EntryUp at (20, 0.5).
 */
using UnityEngine;
using Xunit;

public class ControlTests : GameTest
{
	[Fact]
	public void DpadAndHudButtonsSetThePlayersKeysAndReleaseThem()
	{
		Level level = Scenes.Level(GameMode.Classic);
		VCDPadBase pad = new GameObject("DPad").AddComponent<VCDPadBase>();
		pad.vcName = "dpad";
		pad.Left = true;
		// One Step copies the pad state into the key flags. Switching to Right clears keyLeftDown
		// in the same step.
		Host.Step();
		Assert.True(level.Player.keyLeftDown);
		pad.Left = false;
		pad.Right = true;
		Host.Step();
		Assert.True(level.Player.keyRightDown);
		Assert.False(level.Player.keyLeftDown);
		pad.Right = false;
		Host.Step();
		Assert.False(level.Player.keyRightDown);

		HudManager hud = level.Standard;
		hud.OnDownDown();
		hud.OnUpDown();
		// The Down and Up presses set the one-frame flags and the held keyDownPress, and the down
		// sprite switches to its "_act" name.
		Assert.True(level.Player.keyDownDown && level.Player.keyDownPress && level.Player.keyUpDown);
		Assert.Equal("control_circle_down_act", hud.spriteDown.spriteName);
		Host.RunSeconds(0.12f);
		// After 0.12 s the one-frame flags have cleared, while keyDownPress holds until
		// OnDownRelease.
		Assert.False(level.Player.keyDownDown || level.Player.keyUpDown);
		hud.OnDownRelease();
		Assert.False(level.Player.keyDownPress);
		Assert.Equal("control_circle_down", hud.spriteDown.spriteName);

		hud.OnCtrl2Down();
		Assert.Equal("control_circle_fire_active", hud.spriteFire.spriteName);
		hud.OnCtrl2Release();
		Assert.Equal("control_circle_fire", hud.spriteFire.spriteName);

		hud.OnCtrl1Down();
		Assert.Equal("control_circle_act", hud.spriteJump.spriteName);
		// After 0.1 s the jump flag has cleared but the player is already rising.
		Host.RunSeconds(0.1f);
		Assert.False(level.Player.keyJumpDown);
		Assert.True(level.Player.Controller.velocity.y > 0);
		hud.OnCtrl1Release();
		Assert.Equal("control_circle", hud.spriteJump.spriteName);
	}

	[Fact]
	public void PauseButtonAndEscapeOpenThePausePopup()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Host.Step();
		level.Standard.OnPauseClick();
		// The pause popup is showing after 0.5 s, and timeScale is 0.
		Host.RunSeconds(0.5f);
		Assert.True(Object.FindObjectOfType<PauseManager>().IsShowed);
		Assert.Equal(0f, Time.timeScale);

		Host.Reset();
		Scenes.Level(GameMode.Classic);
		Host.Step();
		// Escape opens the same popup within one step of the key press.
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.True(Object.FindObjectOfType<PauseManager>().IsShowed);
	}

	[Fact]
	public void CameraFollowsThePlayerWithinTheMapBounds()
	{
		Level level = Scenes.Level(GameMode.Classic);
		level.Player.transform.position = new Vector3(-5, 0.34f, 0);
		// At player x -5 the camera holds at 0, the lower bound. At x 10 it reaches 9–10 within a
		// second. At x 88 it stops at 80, the upper bound.
		Host.RunSeconds(1);
		Assert.Equal(0f, level.Camera.transform.position.x);

		level.Player.transform.position = new Vector3(10, 0.34f, 0);
		Host.RunSeconds(1);
		Assert.InRange(level.Camera.transform.position.x, 9f, 10f);
		Assert.Equal(level.Game.color, level.Camera.GetComponent<Camera>().backgroundColor);

		level.Player.transform.position = new Vector3(88, 0.34f, 0);
		Host.RunSeconds(2);
		Assert.Equal(80f, level.Camera.transform.position.x);
	}

	[Fact]
	public void OnSmallScreensTheCameraTopRisesTowardMaxableYWhileThePlayerIsHigh()
	{
		// A DPI of 600 sets up the small-screen case named by the test.
		AndroidPhone.Dpi = 600;
		Level level = Scenes.Level(GameMode.Classic);
		level.Game.mapMaxXY = new Vector2(80, 0);
		// Ground at y 3.5 with height 1 has its top at 4, so the player placed at 4.34 stands on
		// it. The camera's top bound rises to about 3 and returns to 0 once the player is back at
		// ground level.
		Scenes.Ground(new Vector2(0, 3.5f), new Vector2(4, 1));
		level.Player.transform.position = new Vector3(0, 4.34f, 0);
		Host.RunSeconds(3);
		Assert.InRange(level.Camera.maxXAndY.y, 2.9f, 3.1f);
		Assert.True(level.Camera.transform.position.y > 2.5f);

		level.Player.transform.position = new Vector3(6, 0.34f, 0);
		Host.RunSeconds(4);
		Assert.Equal(0f, level.Camera.maxXAndY.y);
	}

	static EntryPipe Pipe(Vector2 center, IEntry entry)
	{
		GameObject go = Scenes.Make("Pipe", center, typeof(BoxCollider2D), typeof(EntryPipe));
		go.tag = Const.ENTRYPIPE_TAG;
		go.layer = LayerMask.NameToLayer(Const.BACKGROUND_LAYER);
		EntryPipe pipe = go.GetComponent<EntryPipe>();
		pipe.entry = entry;
		// The width and heigh fields are set to match the 1-unit pipe.
		pipe.width = pipe.heigh = 1;
		go.SetActive(true);
		return pipe;
	}

	static MapManager BonusMap(bool water)
	{
		GameObject go = Scenes.Make("MapManager", Vector3.zero, typeof(MapManager));
		MapManager map = go.GetComponent<MapManager>();
		map.isWaterMap = water;
		map.standardCameraMinXAndY = new Vector2(60, 0);
		map.standardCameraMaxXAndY = new Vector2(70, 0);
		// EntryDown lies inside the bonus camera bounds, while EntryUp is in the main map.
		map.EntryDown = Pipe(new Vector2(62, 4.5f), IEntry.Vertical);
		map.EntryUp = Pipe(new Vector2(20, 0.5f), IEntry.Vertical);
		go.SetActive(true);
		return map;
	}

	[Fact]
	public void DownOnAPipeLeadsIntoTheBonusMapAndTheNextPipeBackToTheMainMap()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Pipe(new Vector2(5, 0.5f), IEntry.Vertical);
		Pipe(new Vector2(66, 0.5f), IEntry.Horiziontal);
		MapManager map = BonusMap(false);
		level.Player.transform.position = new Vector3(5, 1.34f, 0);
		Host.Step();
		// A one-frame down press while standing on the pipe at x 5 disables the player for the
		// pipe transition.
		Host.PressKey(KeyCode.DownArrow);
		Host.Step();
		Host.ReleaseKey(KeyCode.DownArrow);
		Assert.False(level.Player.enabled);
		Host.RunSeconds(2);

		Assert.True(level.Player.enabled);
		// The player arrives under the exit pipe at (62, 4.5), below y 4. The camera takes the
		// bonus bounds and turns black, and the main background is hidden.
		Assert.InRange(level.Player.transform.position.x, 61.8f, 62.2f);
		Assert.True(level.Player.transform.position.y < 4f);
		Assert.Equal(new Vector2(60, 0), level.Camera.minXAndY);
		Assert.Equal(Color.black, level.Camera.GetComponent<Camera>().backgroundColor);
		Assert.False(level.Standard.background.activeSelf);

		Host.PressKey(KeyCode.RightArrow);
		// Right is held until the horizontal pipe at 66 disables the player, with the loop capped
		// at 200 frames.
		for (int frame = 0; frame < 200 && level.Player.enabled; frame++)
		{
			Host.Step();
		}
		Host.ReleaseKey(KeyCode.RightArrow);
		Host.RunSeconds(2);

		// The player comes back on top of EntryUp at x 20, and the main bounds, color and
		// background are restored.
		Assert.InRange(level.Player.transform.position.x, 19.5f, 21f);
		Assert.InRange(level.Player.transform.position.y, 1.3f, 1.4f);
		Assert.Equal(level.Game.standarMapMinXY, level.Camera.minXAndY);
		Assert.Equal(level.Game.color, level.Camera.GetComponent<Camera>().backgroundColor);
		Assert.True(level.Standard.background.activeSelf);
	}

	[Fact]
	public void AWaterBonusMapIsBlueAndThePlayerSwims()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// Walking right into this horizontal pipe leads to the water bonus map, which has a blue
		// background and swimming turned on.
		Pipe(new Vector2(1, 0.5f), IEntry.Horiziontal);
		BonusMap(true);
		Host.Step();
		Host.PressKey(KeyCode.RightArrow);
		Host.RunSeconds(1.5f);

		Assert.Equal(Color.blue, level.Camera.GetComponent<Camera>().backgroundColor);
		Assert.True(level.Player.isSwimEnable);
	}
}
