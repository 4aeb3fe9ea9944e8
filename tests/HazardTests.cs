/*
 * Builds hazards and platforms, runs the game clock and checks how they move and whether they hurt
 * the player, whose life starts at 3 in each test. Piece creates a kinematic body with a box
 * collider. Solid pieces sit on the background layer as plain colliders, while the rest are
 * triggers on the enemy layer. The setup callback runs before activation, so components wake with
 * their fields already set. Other pieces are built by hand where they need joints, lines or child
 * bodies.
 */
using System;
using UnityEngine;
using Xunit;
using static Scenes;

public class HazardTests : GameTest
{
	/// <summary>A hazard or platform: a box (a trigger unless solid), a body without gravity and T, set up before it wakes.</summary>
	static T Piece<T>(Vector3 position, float width, float heigh, bool solid = false, Action<T> setup = null) where T : Component
	{
		GameObject go = Scenes.Make(typeof(T).Name, position, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(tk2dSpriteAnimator), typeof(T));
		go.GetComponent<BoxCollider2D>().size = new Vector2(width, heigh);
		go.GetComponent<BoxCollider2D>().isTrigger = !solid;
		// A kinematic body is not moved by gravity, so any motion seen comes from the component
		// itself.
		go.GetComponent<Rigidbody2D>().isKinematic = true;
		go.layer = LayerMask.NameToLayer(solid ? Const.BACKGROUND_LAYER : Const.ENEMY_LAYER);
		T piece = go.GetComponent<T>();
		// The as-cast is null for types that don't derive from ObjectBase, and those skip the size
		// copy.
		ObjectBase sized = piece as ObjectBase;
		if (sized != null)
		{
			// Copying the box size into width and heigh keeps the component's idea of its size
			// equal to its collider.
			sized.width = width;
			sized.heigh = heigh;
		}
		if (setup != null)
		{
			setup(piece);
		}
		go.SetActive(true);
		return piece;
	}

	[Fact]
	public void SpikesRiseAndSinkAndHurtTheirToucher()
	{
		Scenes.Level(GameMode.Classic);
		// A spike 0.6 tall centred at y -0.3 starts with its top at 0. It reaches about y 0.06
		// after 1.05 s and sinks back to -0.3 two seconds later.
		Spike spike = Piece<Spike>(V(2, -0.3f), 0.5f, 0.6f);
		Host.RunSeconds(1.05f);
		Assert.InRange(spike.transform.position.y, 0.05f, 0.07f);
		Host.RunSeconds(2);
		Assert.InRange(spike.transform.position.y, -0.31f, -0.29f);
		Assert.Equal(3, PrefManager.CurrentLife());
		// Moving the spike onto the player costs one life within a single step.
		spike.transform.position = V(0.3f, 0);
		Host.Step();
		Assert.Equal(2, PrefManager.CurrentLife());
	}

	[Theory]
	[InlineData(typeof(Ball))]
	[InlineData(typeof(Wheel))]
	[InlineData(typeof(WheelBall))]
	[InlineData(typeof(PipeTrap))]
	[InlineData(typeof(FallBrickElement))]
	public void EachHazardHurtsOnTouch(Type hazard)
	{
		Scenes.Level(GameMode.Classic);
		// Each hazard type is placed as a trigger at (0.3, 0.3), and two frames are enough for it
		// to cost one life.
		GameObject go = Scenes.Make("Hazard", V(0.3f, 0.3f), typeof(BoxCollider2D), typeof(Rigidbody2D), hazard);
		go.GetComponent<Rigidbody2D>().isKinematic = true;
		go.GetComponent<BoxCollider2D>().isTrigger = true;
		go.SetActive(true);
		Host.Run(2);
		Assert.Equal(2, PrefManager.CurrentLife());
	}

	[Fact]
	public void RollingAndSpinningHazardsMoveOnceNear()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Wheel wheel = Piece<Wheel>(V(3, 2), 0.5f, 0.5f);
		WheelBall ball = Piece<WheelBall>(V(4, 0.3f), 0.5f, 0.5f);
		RotatingItem spinner = Scenes.Enemy<RotatingItem>(V(-3, 2), Const.ENEMY_TAG, 0.5f, 0.5f, r => r.speed = 2);
		// The trap runs between y 3 and y 5 at speed 2.
		PipeTrap trap = Piece<PipeTrap>(V(-2, 3), 0.5f, 0.5f, false, p => { p.fromPos = V(-2, 3); p.toPos = V(-2, 5); p.speed = 2; });
		GameObject boundary = Scenes.Ground(new Vector2(2.5f, 0.5f), new Vector2(0.2f, 5), Const.BOUNDARY_TAG);
		boundary.GetComponent<BoxCollider2D>().isTrigger = true;
		Host.RunSeconds(0.5f);

		// After 0.5 s the wheel has dropped below its start height and the WheelBall has been
		// destroyed. A boundary trigger stands at x 2.5.
		Assert.True(wheel.transform.position.y < 2);
		Assert.True(ball == null);
		// At speed 2 the spinner's z rotation is between 300 and 360 degrees after half a second.
		Assert.InRange(spinner.transform.localRotation.eulerAngles.z, 300, 360);
		Assert.True(trap.transform.position.y > 3.1f);
		Host.RunSeconds(1.6f);
		// The trap is above 3.1 after 0.5 s and back within 3–3.1 by 2.1 s.
		Assert.InRange(trap.transform.position.y, 3, 3.1f);
		Assert.Equal(3, PrefManager.CurrentLife());
		// Moving the spinner onto the player costs one life within a step.
		spinner.transform.position = level.Player.transform.position;
		Host.Step();
		Assert.Equal(2, PrefManager.CurrentLife());
	}

	[Fact]
	public void ALiftingPlatformCarriesThePlayerUntilItLeaves()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// The lift is 2 wide and runs horizontally from x 1 to x 5 at speed 1. The player dropped
		// at y 1.5 lands on its top.
		LippingPlatform lift = Piece<LippingPlatform>(V(1, 1), 2, 0.2f, true, p =>
		{
			p.fromPos = V(1, 1);
			p.toPos = V(5, 1);
			p.speed = 1;
			p.isHoritiontal = true;
		});
		level.Player.transform.position = V(1, 1.5f);
		Host.RunSeconds(2);
		// After 2 s the player has been carried to x 2.5–3.1 while standing at about y 1.44.
		Assert.InRange(level.Player.transform.position.x, 2.5f, 3.1f);
		Assert.InRange(level.Player.transform.position.y, 1.43f, 1.45f);

		Host.PressKey(KeyCode.LeftArrow);
		Host.RunSeconds(2);
		Host.ReleaseKey(KeyCode.LeftArrow);
		float x = level.Player.transform.position.x;
		Host.RunSeconds(1);
		// After walking off the lift, the player stays within 0.5 to the left of its stopping
		// point and does not keep moving right.
		Assert.InRange(level.Player.transform.position.x, x - 0.5f, x);
	}

	[Fact]
	public void ASpringBouncesThePlayerLandingOnIt()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// Landing on the spring plays the "spring" clip within 0.3 s. Half a second later its
		// force of (0, 3) has lifted the player above y 3.
		Spring spring = Piece<Spring>(V(0, 0.25f), 0.5f, 0.5f, true, s => s.force = new Vector2(0, 3));
		level.Player.transform.position = V(0, 1.2f);
		Host.RunSeconds(0.3f);
		Assert.Equal("spring", spring.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Host.RunSeconds(0.5f);
		Assert.True(level.Player.transform.position.y > 3);
	}

	[Fact]
	public void ConveyorsSeesawUnderThePlayerWithTheirLinesDrawn()
	{
		Level level = Scenes.Level(GameMode.Classic);
		GameObject group = Scenes.Make("Group", Vector3.zero, typeof(ConveyerGroup));
		ConveyerGroup lines = group.GetComponent<ConveyerGroup>();
		Conveyor left = Piece<Conveyor>(V(2, 2), 1, 0.3f, true);
		Conveyor right = Piece<Conveyor>(V(5, 2), 1, 0.3f, true);
		left.higherTarget = new GameObject("LeftTop").transform;
		left.higherTarget.position = V(2, 3);
		right.higherTarget = new GameObject("RightTop").transform;
		right.higherTarget.position = V(5, 3);
		left.balanceCoveyor = right;
		right.balanceCoveyor = left;
		lines.conveyorLeft = left;
		lines.conveyorRight = right;
		lines.speed = 0.3f;
		lines.activeRange = 6;
		lines.ConveyorLeftPos = left.transform;
		lines.ConveyorRighPos = right.transform;
		lines.BaseLeftPos = left.higherTarget;
		lines.BaseRightPos = right.higherTarget;
		lines.ConveyorLeftLine = group.AddComponent<LineRenderer>();
		lines.BaseLine = Scenes.Text<LineRenderer>("Base", group.transform);
		lines.ConveyorRightLine = Scenes.Text<LineRenderer>("Right", group.transform);
		group.SetActive(true);
		// The player stands on the left conveyor.
		level.Player.transform.position = V(2, 2.6f);
		Host.RunSeconds(0.6f);

		// At speed 0.3, 0.6 s moves each conveyor 0.18, so the left one is near 2 - 0.18 = 1.82
		// and the right one near 2.18.
		Assert.InRange(left.transform.position.y, 1.8f, 1.9f);
		Assert.InRange(right.transform.position.y, 2.1f, 2.2f);
		Host.RunSeconds(3);
		// The left conveyor stops exactly at y 1.3, while the right one rises to about 2.7.
		Assert.Equal(V(2, 1.3f), left.transform.position);
		Assert.InRange(right.transform.position.y, 2.65f, 2.75f);
		// The left line starts at the left conveyor, and the right line runs from its top target
		// down to the right conveyor.
		Assert.Equal(left.transform.position, lines.ConveyorLeftLine.GetPosition(0));
		Assert.Equal(right.higherTarget.position, lines.ConveyorRightLine.GetPosition(0));
		Assert.Equal(right.transform.position, lines.ConveyorRightLine.GetPosition(1));
	}

	[Fact]
	public void APendulumDrawsItsRopeAndRotateAroundCircles()
	{
		Scenes.Level(GameMode.Classic);
		GameObject go = Scenes.Make("Pendulum", V(3, 4), typeof(LineRenderer), typeof(Pendulum));
		Pendulum pendulum = go.GetComponent<Pendulum>();
		pendulum.hingleJoint = new GameObject("Hinge").AddComponent<HingeJoint2D>();
		pendulum.hingleJoint.transform.position = V(3, 4);
		pendulum.ball = new GameObject("Ball").transform;
		pendulum.ball.position = V(4, 2);
		pendulum.line = go.GetComponent<LineRenderer>();
		go.SetActive(true);
		RotateAround circler = Piece<RotateAround>(V(-3, 3), 0.5f, 0.5f);
		Host.RunSeconds(1);

		// The rope's end points are the hinge and the ball, both drawn at z -1.
		Assert.Equal(new Vector3(3, 4, -1), pendulum.line.GetPosition(0));
		Assert.Equal(new Vector3(4, 2, -1), pendulum.line.GetPosition(1));
		// After one second the circler is between 6.4 and 7.2 to the left of where it started.
		Assert.InRange(circler.transform.position.x, -3 - 7.2f, -3 - 6.4f);
	}

	[Fact]
	public void FallingBricksDropOneByOneAndGoWhileIceBreaksUnderThePlayer()
	{
		Level level = Scenes.Level(GameMode.Classic);
		FallBrick fall = Piece<FallBrick>(V(3, 3), 1, 0.5f, false, f =>
		{
			// delayTimeStep 0.5 releases the bricks one after another.
			f.delayTimeStep = 0.5f;
			f.listRigidBodyBricks = new[] { Scenes.Text<Rigidbody2D>("Brick1", f.transform), Scenes.Text<Rigidbody2D>("Brick2", f.transform) };
			Array.ForEach(f.listRigidBodyBricks, b => b.isKinematic = true);
		});
		FallSpike spikes = Piece<FallSpike>(V(1, 3), 1, 0.5f, false, f =>
		{
			f.delayTimeStep = 0.5f;
			f.listRigidBodyBricks = new[] { Scenes.Text<Rigidbody2D>("Spike", f.transform) };
			f.listRigidBodyBricks[0].isKinematic = true;
		});
		Ice ice = Piece<Ice>(V(-2, 1), 1, 0.3f, true);
		GameObject rock = new GameObject("Rock");
		Piece<FreeFallUnlocker>(V(-4, 0.3f), 0.5f, 0.5f, false, u => u.fallObject = rock.transform);
		// The player is placed on the ice at y 1, to the right of the unlocker at x -4.
		level.Player.transform.position = V(-2, 1.6f);
		Host.RunSeconds(0.7f);

		// At 0.7 s the first brick has been released and the second is still kinematic. The ice
		// under the player is already playing "ice_break".
		Assert.False(fall.listRigidBodyBricks[0].isKinematic);
		Assert.True(fall.listRigidBodyBricks[1].isKinematic);
		Assert.Equal("ice_break", ice.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Host.RunSeconds(0.3f);
		// By 1 s the ice is inactive and the second brick has fallen below y 3.
		Assert.False(ice.gameObject.activeSelf);
		Assert.True(fall.listRigidBodyBricks[1].transform.position.y < 3);

		// Walking left reaches the FreeFallUnlocker, which sends the rock below y -1.
		Host.PressKey(KeyCode.LeftArrow);
		Host.RunSeconds(1.5f);
		Assert.True(rock.transform.position.y < -1);
		Host.RunSeconds(2);
		// Two seconds later the FallBrick object is destroyed, while the FallSpike still exists
		// and its spike has been released.
		Assert.True(fall == null);
		Assert.False(spikes.listRigidBodyBricks[0].isKinematic);
		Assert.True(spikes != null);
	}
}
