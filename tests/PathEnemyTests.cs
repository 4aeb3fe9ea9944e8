/*
 * Spawns single enemies with Scenes.Enemy, giving a position, tag, collider size, a callback that
 * sets speeds, and optional path points. It then runs time on Host and checks position, facing,
 * animation clip and death. Path enemies move between their points and turn at the ends, and they
 * are hit either by fireballs from Scenes.FireBall or by a player placed above them. Destroyed
 * enemies are checked with == null, which Unity's object equality treats as true once the object
 * is destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class PathEnemyTests : GameTest
{
	[Fact]
	public void AFlyKoopaFliesItsPathBackAndForthAndWalksAsAKoopaOnceStomped()
	{
		Level level = Scenes.Level(GameMode.Classic);
		FlyKoopa fly = Scenes.Enemy<FlyKoopa>(V(4, 3), Const.FLYKOOPA_TAG, 0.5f, 0.7f, k => k.speed = 1, V(4, 3), V(5, 3));
		// At speed 1 on a one-unit path, the koopa is at the far end, 4.9 to 5, after 1.02
		// seconds. Half a second later it is back near 4.5 and mirrored with scale -1.
		Host.RunSeconds(1.02f);
		Assert.Equal("koopa_fly", fly.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.InRange(fly.transform.position.x, 4.9f, 5f);
		Host.RunSeconds(0.5f);
		Assert.InRange(fly.transform.position.x, 4.4f, 4.6f);
		Assert.Equal(-1f, fly.transform.localScale.x);

		// The player is placed 0.05 left of the koopa and just above it at y 3.9, so it falls onto
		// it and stomps it.
		level.Player.transform.position = new Vector3(fly.transform.position.x - 0.05f, 3.9f, 0);
		Host.RunSeconds(0.3f);
		Assert.True(fly == null);
		// The stomp replaces the flying koopa with a KoopaNormal, which lands at y 0.3 to 0.38 and
		// walks left.
		KoopaNormal koopa = Object.FindObjectOfType<KoopaNormal>();
		Assert.Equal("koopa_run", koopa.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Host.RunSeconds(2);
		Assert.InRange(koopa.transform.position.y, 0.3f, 0.38f);
		Assert.Equal(MoveState.MOVING_LEFT, koopa.GetComponent<Movement>().MoveState);
	}

	[Fact]
	public void AFishSwimsItsPathTurningAndDropsACoinWhenHit()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Fish fish = Scenes.Enemy<Fish>(V(4, 2), Const.ENEMY_TAG, 0.5f, 0.5f, f => f.speed = 2, V(4, 2), V(6, 2));
		// At speed 2 over two units, the fish reaches x 6 after about 1 second. At 1.1 seconds it
		// has turned back, so x is 5.7 to 6 and the scale is -1.
		Host.RunSeconds(1.1f);
		Assert.Equal(-1f, fish.transform.localScale.x);
		Assert.InRange(fish.transform.position.x, 5.7f, 6f);

		Scenes.FireBall(fish.transform.position + Vector3.left, new Vector2(6, 0));
		Host.RunSeconds(0.5f);
		// The collider goes off at once, the HUD counts one coin, and the fish is destroyed within
		// two more seconds.
		Assert.False(fish.GetComponent<Collider2D>().enabled);
		Assert.Equal("1", level.Standard.coin.text);
		Host.RunSeconds(2);
		Assert.True(fish == null);
	}

	/// <summary>
	/// Spawns T at x 3 and the given height, with activeRangeLeft and activeRangeRight set to 0.
	/// speed and slowSpeed are set through reflection because they aren't members of BaseEnemy.
	/// GetField finds only public instance fields, so each T needs public float fields with these
	/// names, or SetValue fails.
	/// </summary>
	static T Swimmer<T>(float y) where T : BaseEnemy
	{
		T swimmer = Scenes.Enemy<T>(V(3, y), Const.ENEMY_TAG, 0.5f, 0.5f, s => s.activeRangeLeft = s.activeRangeRight = 0);
		typeof(T).GetField("speed").SetValue(swimmer, 2f);
		typeof(T).GetField("slowSpeed").SetValue(swimmer, 2f);
		return swimmer;
	}

	[Fact]
	public void FishAIAndJellyfishSinkFromHighUpAndRiseFromBelowZero()
	{
		Scenes.Level(GameMode.Classic);
		// Started at y 5.5 and sent slowly upward, both drop below 5 within 0.8 seconds.
		fishAI highFish = Swimmer<fishAI>(5.5f);
		Jellyfish highJelly = Swimmer<Jellyfish>(5.5f);
		highFish.SwimSlowUp();
		highJelly.SwimSlowUp();
		Host.RunSeconds(0.8f);
		Assert.True(highFish.transform.position.y < 5);
		Assert.True(highJelly.transform.position.y < 5);

		RisesFromBelowZero<fishAI>(fish => fish.SwimSlowDown());
		RisesFromBelowZero<Jellyfish>(jelly => jelly.SwimSlowDown());
	}

	// Below y 0 the next swim never goes down again.
	static void RisesFromBelowZero<T>(System.Action<T> swimDown) where T : BaseEnemy
	{
		for (int i = 0; i < 10; i++)
		{
			// Each of the ten swimmers starts at y -1 and stays in the scene. Each is told to swim
			// down, yet over 15 frames it never goes below -1.15.
			T swimmer = Swimmer<T>(-1);
			swimDown(swimmer);
			for (int frame = 0; frame < 15; frame++)
			{
				Host.Step();
				Assert.True(swimmer.transform.position.y > -1.15f);
			}
		}
	}

	[Fact]
	public void StompedOrBurntFishAIAndJellyfishDie()
	{
		Level level = Scenes.Level(GameMode.Classic);
		Jellyfish jelly = Scenes.Enemy<Jellyfish>(V(4, 1.5f), Const.ENEMY_TAG, 0.5f, 0.5f, j => { j.speed = 0.1f; j.slowSpeed = 0.1f; });
		fishAI fish = Scenes.Enemy<fishAI>(V(-4, 1.5f), Const.ENEMY_TAG, 0.5f, 0.5f, f => { f.speed = 4; f.slowSpeed = 0.1f; });
		Host.Step();
		// The fireball starts 1 unit left of the jellyfish and moves right, and the player drops
		// from 0.7 above the fishAI to stomp it. The two kills give one coin in total.
		Scenes.FireBall(V(3, 1.5f), new Vector2(6, 0));
		level.Player.transform.position = V(-4, 2.2f);
		Host.RunSeconds(0.5f);

		Assert.Equal("jellyfish_death", jelly.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.Equal("1", level.Standard.coin.text);
		Assert.Equal("jellyfish_death", fish.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Host.RunSeconds(3);
		Assert.True(jelly == null);
		Assert.True(fish == null);
	}

	[Fact]
	public void FishAIAndJellyfishHitInTheirFreeFallStayDead()
	{
		Scenes.Level(GameMode.Classic);
		// Both start at y 5.5 and sink onto fireballs that sit still at y 3, so they are hit while
		// falling. Afterwards they keep falling in the death clip, the jellyfish below 3 and the
		// fishAI below 0.
		Jellyfish jelly = Scenes.Enemy<Jellyfish>(V(4, 5.5f), Const.ENEMY_TAG, 0.5f, 0.5f, j => { j.speed = 1; j.slowSpeed = 1; });
		fishAI fish = Scenes.Enemy<fishAI>(V(-4, 5.5f), Const.ENEMY_TAG, 0.5f, 0.5f, f => { f.speed = 4; f.slowSpeed = 1; });
		Scenes.FireBall(V(4, 3), Vector2.zero);
		Scenes.FireBall(V(-4, 3), Vector2.zero);
		Host.RunSeconds(2.5f);

		Assert.Equal("jellyfish_death", jelly.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.Equal("jellyfish_death", fish.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.True(jelly.transform.position.y < 3);
		Assert.True(fish.transform.position.y < 0);
	}

	[Fact]
	public void APathGoombaTurnsAtEachEndUntilAFireballKillsIt()
	{
		Scenes.Level(GameMode.Classic);
		// Passing null keeps the default speed, and the path runs from x 4 to 5.
		Goomba goomba = Scenes.Enemy<Goomba>(V(4, 0.25f), Const.GOOMBA_TAG, 0.5f, 0.5f, null, V(4, 0.25f), V(5, 0.25f));
		Host.RunSeconds(0.6f);
		Assert.Equal(-1f, goomba.GetComponent<tk2dSprite>().scale.x);
		// The fireball is fired from 0.6 to the right and moves left. The scale then stays at -1,
		// so the killed goomba no longer turns.
		Scenes.FireBall(goomba.transform.position + Vector3.right * 0.6f, new Vector2(-6, 0));
		Host.RunSeconds(0.6f);
		Assert.Equal(-1f, goomba.GetComponent<tk2dSprite>().scale.x);
	}

	[Fact]
	public void ABirdFliesItsPathOnceFasterAtFirstAndFallsWhenHit()
	{
		Scenes.Level(GameMode.Classic);
		// Speed 2 with a 0.5-second speed-up: at 0.52 seconds the bird has risen about 2 units, to
		// y 2.9 to 3.1, which is about twice speed 2. It flies the path once and is destroyed by
		// 2.12 seconds.
		BirdFlyUp bird = Scenes.Enemy<BirdFlyUp>(V(4, 1), Const.ENEMY_TAG, 0.5f, 0.5f, b => { b.speed = 2; b.speedUpDuration = 0.5f; }, V(4, 1), V(4, 5));
		Host.RunSeconds(0.52f);
		Assert.InRange(bird.transform.position.y, 2.9f, 3.1f);
		Assert.Equal("bird_fly", bird.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Host.RunSeconds(1.6f);
		Assert.True(bird == null);

		BirdFlyUp hit = Scenes.Enemy<BirdFlyUp>(V(3, 1), Const.ENEMY_TAG, 0.5f, 0.5f, b => b.speed = 1, V(3, 1), V(3, 5));
		Host.Step();
		Scenes.FireBall(V(2, 1), new Vector2(6, 0));
		Host.RunSeconds(0.5f);
		// Once hit, the bird's collider goes off and it falls below y 2 within half a second.
		Assert.False(hit.GetComponent<Collider2D>().enabled);
		Assert.True(hit.GetComponent<Rigidbody2D>().velocity.y < 6);
		Assert.True(hit.transform.position.y < 2);
	}
}
