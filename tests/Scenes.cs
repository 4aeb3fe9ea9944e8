/*
 * Shared fixtures for the tests: Scenes builds levels, enemies, popups, HUDs and ground in code,
 * Level holds handles to what Scenes.Level built, and GameTest gives each test a cleared Host and
 * a check of its log. Scenes.Level stores the mode and level in PrefManager. It then builds, in
 * order, the coin swings, the ground, the prefab manager, the player, the three HUDs, the
 * GameManager wired to them and the camera, activating each only after what it refers to exists.
 * Parallel test runs are turned off for the assembly, because every test shares the static Host
 * and the saved preferences.
 */
using System;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds what the game's scenes hold, as Unity would load them: each object is made inactive,
/// its fields set, then activated, so that Awake sees a whole scene.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The level's PrefabManager receives these prefabs from Resources/Prefabs in this order.
	/// </summary>
	public static readonly string[] PoolPrefabs = { "CoinNumber", "Coin", "MushRoom", "FlowerBonus", "StarBonus", "CoinBox", "MushRoomBox", "FlowerBox",
		"StarBox", "FireBall", "KoopaRoot", "KoopaNoAutoMove", "TroopaNoAutoMove", "BrickBreaker", "Bomb", "ShotItem", "ShotFire", "ShotRotate" };

	public static Vector3 V(float x, float y)
	{
		return new Vector3(x, y, 0);
	}

	/// <summary>
	/// Returns the object still inactive, with the components added in the order given; the caller
	/// sets fields and then calls SetActive(true).
	/// </summary>
	public static GameObject Make(string name, Vector3 position, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>
	/// The new child sits under parent, and while that parent is inactive the child is inactive in
	/// the hierarchy too, so its component's Awake waits for the parent to activate.
	/// </summary>
	public static T Text<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	/// <summary>An enemy as a level holds it: sprite, animator, a body moved by its velocity, a trigger box, Movement and its HOPath when it has points.</summary>
	public static T Enemy<T>(Vector3 position, string tag, float width, float heigh, Action<T> setup = null, params Vector3[] path) where T : BaseEnemy
	{
		GameObject go = Make(typeof(T).Name, position, typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Movement));
		go.tag = tag;
		go.layer = LayerMask.NameToLayer(Const.ENEMY_LAYER);
		go.GetComponent<Rigidbody2D>().gravityScale = 0;
		go.GetComponent<BoxCollider2D>().size = new Vector2(width, heigh);
		go.GetComponent<BoxCollider2D>().isTrigger = true;
		// Only a non-empty path adds an HOPath and switches Movement to path moves.
		if (path.Length > 0)
		{
			go.AddComponent<Holoville.HOTween.Path.HOPath>().Points = path;
			go.GetComponent<Movement>().moveByPath = true;
		}
		T enemy = go.AddComponent<T>();
		enemy.width = width;
		enemy.heigh = heigh;
		// setup runs while the object is still inactive, so what it sets is already in place when
		// the enemy wakes.
		if (setup != null)
		{
			setup(enemy);
		}
		go.SetActive(true);
		return enemy;
	}

	/// <summary>A fireball from the pool, flying at the given velocity.</summary>
	public static FireBall FireBall(Vector3 position, Vector2 velocity)
	{
		// Gravity is zeroed so the ball keeps the given velocity in a straight line.
		FireBall ball = PoolUtil.Spawn<FireBall>(Const.FIREBALL_TAG, position);
		ball.GetComponent<Rigidbody2D>().velocity = velocity;
		ball.GetComponent<Rigidbody2D>().gravityScale = 0;
		return ball;
	}

	/// <summary>A popup as a scene holds it: its manager with one show tween.</summary>
	public static T Popup<T>() where T : BaseUIManager
	{
		// The tween starts disabled so it plays only when the popup shows, and its 0.3 seconds is
		// why the tests wait 0.5 seconds after a show or a click.
		GameObject go = Make(typeof(T).Name, Vector3.zero, typeof(UITweener), typeof(T));
		go.GetComponent<UITweener>().enabled = false;
		go.GetComponent<UITweener>().duration = 0.3f;
		T popup = go.GetComponent<T>();
		popup.tweens = new[] { go.GetComponent<UITweener>() };
		go.SetActive(true);
		return popup;
	}

	public static AudioSource Music()
	{
		// The music is the looping AudioSource on the sound manager and the effects are the
		// non-looping one; First throws if no source matches.
		return SoundManager.Instance.gameObject.GetComponents<AudioSource>().First(a => a.loop);
	}

	public static AudioSource Effects()
	{
		return SoundManager.Instance.gameObject.GetComponents<AudioSource>().First(a => !a.loop);
	}

	/// <summary>A solid block of ground, tagged and layered as the level's background.</summary>
	public static GameObject Ground(Vector2 center, Vector2 size, string tag = Const.BACKGROUND_TAG, string layer = Const.BACKGROUND_LAYER)
	{
		// The ground is active at once, and its box is not a trigger, so it blocks what moves
		// against it.
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.position = center;
		go.AddComponent<BoxCollider2D>().size = size;
		return go;
	}

	public static HudManager Hud(string name)
	{
		// The HUD stays inactive while its texts and sprites are attached as children, and the
		// caller activates it; buttonFire is the fire sprite's own object.
		HudManager hud = Make(name, Vector3.zero, typeof(HudManager)).GetComponent<HudManager>();
		Transform t = hud.transform;
		hud.life = Text<tk2dTextMesh>("life", t);
		hud.world = Text<tk2dTextMesh>("world", t);
		hud.message = Text<tk2dTextMesh>("message", t);
		hud.coin = Text<tk2dTextMesh>("coin", t);
		hud.marioScore = Text<tk2dTextMesh>("score", t);
		hud.shot = Text<tk2dTextMesh>("shot", t);
		hud.time = Text<tk2dTextMesh>("time", t);
		hud.spriteDown = Text<tk2dSlicedSprite>("down", t);
		hud.spriteJump = Text<tk2dSlicedSprite>("jump", t);
		hud.spriteFire = Text<tk2dSlicedSprite>("fire", t);
		hud.buttonFire = hud.spriteFire.gameObject;
		hud.hand = Text<tk2dSprite>("hand", t).gameObject;
		hud.background = Text<tk2dSprite>("background", t).gameObject;
		return hud;
	}

	/// <summary>A level as the game's level scenes hold it: ground from x -10 to 90 with its top at y 0.</summary>
	public static Level Level(GameMode mode, int level = 1, int coinSwings = 0)
	{
		PrefManager.SetGameMode(mode);
		PrefManager.SaveCurrentLevel(level);
		Level scene = new Level();
		// Coin swings sit one unit apart, starting at x 10, at height 3.
		for (int i = 0; i < coinSwings; i++)
		{
			GameObject coin = Make("CoinSwing", new Vector3(10 + i, 3, 0), typeof(BoxCollider2D), typeof(CoinSwing));
			coin.GetComponent<BoxCollider2D>().isTrigger = true;
			coin.SetActive(true);
		}

		Ground(new Vector2(40, -0.5f), new Vector2(100, 1));

		GameObject prefabs = Make("PrefabManager", Vector3.zero, typeof(PrefabManager));
		prefabs.GetComponent<PrefabManager>().prefabReferences = PoolPrefabs.Select(n => ((GameObject)Resources.Load("Prefabs/" + n)).transform).ToArray();
		prefabs.SetActive(true);

		// The player stands at y 0.34, half of the Scaler height 0.68, so its bottom rests on the
		// ground's top at y 0.
		GameObject player = Make("Player", new Vector3(0, 0.34f, 0), typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(MeshRenderer),
			typeof(CharacterController2D), typeof(Scaler), typeof(PipeMovement), typeof(Player));
		player.tag = Const.PLAYER_TAG;
		player.layer = LayerMask.NameToLayer(Const.PLAYER_LAYER);
		BoxCollider2D box = player.GetComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = Player.PLAYER_SMALL_STAND_SIZE;
		box.center = Player.PLAYER_SMALL_STAND_CENTER;
		player.GetComponent<Rigidbody2D>().isKinematic = true;
		player.GetComponent<Rigidbody2D>().gravityScale = 0;
		// The box is a trigger and the body is kinematic without gravity, so movement is left to
		// CharacterController2D, which collides with the background layer and stands on the
		// one-way layer through these single-bit masks.
		player.GetComponent<CharacterController2D>().platformMask = 1 << LayerMask.NameToLayer(Const.BACKGROUND_LAYER);
		player.GetComponent<CharacterController2D>().oneWayPlatformMask = 1 << LayerMask.NameToLayer(Const.ONEWAY_BACKGROUND_LAYER);
		player.GetComponent<Scaler>().heigh = 0.68f;
		scene.Player = player.GetComponent<Player>();
		// One child transform 0.3 right of the player serves as both the standing and the jumping
		// fire point on the right.
		scene.Player.fireBallPosRight = new GameObject("FireRight").transform;
		scene.Player.fireBallPosRight.parent = player.transform;
		scene.Player.fireBallPosRight.localPosition = new Vector3(0.3f, 0, 0);
		scene.Player.fireBallPosJumpRight = scene.Player.fireBallPosRight;
		player.SetActive(true);

		// All three HUDs are active before the GameManager that holds them wakes.
		scene.Standard = Hud("StandardHUD");
		scene.Zoom = Hud("ZoomHUD");
		scene.Modern = Hud("ModernHUD");
		foreach (HudManager hud in new[] { scene.Standard, scene.Zoom, scene.Modern })
		{
			hud.gameObject.SetActive(true);
		}

		GameObject manager = Make("GameManager", Vector3.zero, typeof(GameManager));
		scene.Game = manager.GetComponent<GameManager>();
		scene.Game.standardHUD = scene.Standard;
		scene.Game.zoomHUD = scene.Zoom;
		scene.Game.modernHUD = scene.Modern;
		// The standard map reaches x 80 and y 2, the other map x 80 and y 1.
		scene.Game.standarMapMinXY = new Vector2(0, 0);
		scene.Game.standarMapMaxXY = new Vector2(80, 2);
		scene.Game.mapMinXY = new Vector2(0, 0);
		scene.Game.mapMaxXY = new Vector2(80, 1);
		manager.SetActive(true);

		// The camera comes last, placed behind the scene at z -10.
		GameObject camera = Make("Camera", new Vector3(0, 0, -10), typeof(Camera), typeof(tk2dCamera), typeof(CameraFollow));
		scene.Camera = camera.GetComponent<CameraFollow>();
		camera.SetActive(true);
		return scene;
	}
}

/// <summary>
/// Handles to the objects Scenes.Level built, for tests to read and drive.
/// </summary>
public class Level
{
	public GameManager Game;
	public Player Player;
	public HudManager Standard;
	public HudManager Zoom;
	public HudManager Modern;
	public CameraFollow Camera;
}

/// <summary>Each test starts on a cleared engine, and fails when a message threw (the engine logs it and goes on).</summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this reset runs before every test and Dispose
	/// after it.
	/// </summary>
	protected GameTest()
	{
		Host.Reset();
	}

	public virtual void Dispose()
	{
		// Any logged line that begins with Exception: fails the test, even when every assert has
		// passed.
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Exception:"));
	}
}
