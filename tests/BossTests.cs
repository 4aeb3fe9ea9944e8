/*
 * Builds Classic levels with boss, shooter and fire enemies, advances time with Host.RunSeconds,
 * and checks movement, fired shots, hit counts, deaths and the player's life. Child attaches
 * shot-origin transforms inside each enemy's setup callback, before the enemy wakes. Burn fires
 * player fireballs at a target one at a time and waits between them, so the number of hits equals
 * its times argument. The static import of Scenes supplies V for the short vectors.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

public class BossTests : GameTest
{
	static Transform Child(Component parent, Vector3 local)
	{
		Transform child = new GameObject("ShotPos").transform;
		child.parent = parent.transform;
		// The position is set after parenting, so the offset is relative to the enemy. V(-0.8, 0)
		// puts the shot origin 0.8 left of the boss.
		child.localPosition = local;
		return child;
	}

	static void Burn(Component target, int times)
	{
		for (int i = 0; i < times; i++)
		{
			// The fireball starts 0.6 left of the target and moves right at 6 units/s, so it
			// arrives in about 0.1 s. That is well inside the 0.3 s wait, so each shot lands
			// before the next one.
			Scenes.FireBall(target.transform.position + Vector3.left * 0.6f, new Vector2(6, 0));
			Host.RunSeconds(0.3f);
		}
	}

	[Fact]
	public void BossFireMovesShootsAtThePlayerInRangeAndDiesAfterFiveFireballs()
	{
		Level level = Scenes.Level(GameMode.Classic);
		BossFire boss = Scenes.Enemy<BossFire>(V(5, 0.5f), Const.ENEMY_TAG, 1, 1, b =>
		{
			b.shotLeftPos = Child(b, V(-0.8f, 0));
			b.shootDuration = 1;
		}, V(5, 0.5f), V(7, 0.5f));
		// Within 0.2 s the boss has moved right of x 5 and fired one shot moving left.
		Host.RunSeconds(0.2f);
		ShotItem shot = Object.FindObjectsOfType<ShotItem>().Single();
		Assert.True(shot.GetComponent<Rigidbody2D>().velocity.x < 0);
		Assert.True(boss.transform.position.x > 5);
		// With shootDuration 1, one more second lets the shot reach the player, whose animator
		// then plays "cdeath".
		Host.RunSeconds(1);
		Assert.Equal("cdeath", level.Player.animator.CurrentClip.name);

		Host.Reset();
		Scenes.Level(GameMode.Classic);
		// startDelay 100 keeps this boss idle, so the only thing acting on it is the fireballs.
		boss = Scenes.Enemy<BossFire>(V(5, 0.5f), Const.ENEMY_TAG, 1, 1, b => b.startDelay = 100, V(5, 0.5f), V(5.1f, 0.5f));
		Host.Step();
		// Four hits leave the collider enabled. The fifth plays "boss_fire_die", disables the
		// collider and sets the movement state to FALLING.
		Burn(boss, 4);
		Assert.True(boss.GetComponent<Collider2D>().enabled);
		Burn(boss, 1);
		Assert.Equal("boss_fire_die", boss.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.False(boss.GetComponent<Collider2D>().enabled);
		Assert.Equal(MoveState.FALLING, boss.GetComponent<Movement>().MoveState);
	}

	[Fact]
	public void StompsCountAsHitsOnTheBosses()
	{
		Level level = Scenes.Level(GameMode.Classic);
		BossShotRotate boss = Scenes.Enemy<BossShotRotate>(V(4.1f, 0.5f), Const.ENEMY_TAG, 1, 1, b =>
		{
			b.shotLeftPos = Child(b, V(-0.8f, 0));
			b.startDelay = 10;
		}, V(4.1f, 0.5f), V(4.2f, 0.5f));
		// The player is placed just above the boss at (4.1, 0.5) and lands on it. Within 3 s the
		// stomps kill it while life stays 3, and startDelay 10 keeps the boss from firing
		// meanwhile.
		level.Player.transform.position = V(4, 1.4f);
		Host.RunSeconds(3);
		Assert.Equal("boss_fire_die", boss.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.Equal(3, PrefManager.CurrentLife());
	}

	[Fact]
	public void HammersAndTheShotBossThrowSpinningShotsAndAHammerDiesToOneHit()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// The hammer's shot origin sits 0.5 above it. The hammer and the boss each throw one
		// ShotRotate within 0.2 s, and both shots rise.
		Hammer hammer = Scenes.Enemy<Hammer>(V(-2, 0.5f), Const.ENEMY_TAG, 0.5f, 1, h => h.shotLeftPos = Child(h, V(0, 0.5f)));
		BossShotRotate boss = Scenes.Enemy<BossShotRotate>(V(-4, 1), Const.ENEMY_TAG, 1, 1, b => b.shotLeftPos = Child(b, V(-0.8f, 0)), V(-4, 1), V(-3, 1));
		Host.RunSeconds(0.2f);
		Assert.Equal(2, Object.FindObjectsOfType<ShotRotate>().Length);
		Assert.True(Object.FindObjectsOfType<ShotRotate>().All(s => s.GetComponent<Rigidbody2D>().velocity.y > 0));

		// One fireball kills the hammer. Three seconds later its object is destroyed, so Unity's
		// overloaded == reports null, and one ShotRotate is left.
		Burn(hammer, 1);
		Assert.Equal("hammer_death", hammer.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Host.RunSeconds(3);
		Assert.Equal(1, Object.FindObjectsOfType<ShotRotate>().Length);
		Assert.True(hammer == null);
	}

	[Fact]
	public void BossFlyFollowsThePlayerWithinItsBoundsDropsTroopasAndDiesAfterFiveFireballs()
	{
		Level level = Scenes.Level(GameMode.Classic);
		BoosFly boss = Scenes.Enemy<BoosFly>(V(3, 3), Const.ENEMY_TAG, 1, 1, b =>
		{
			// The bounds limit x to between 2 and 5. Following a player at x 4 brings the boss to
			// 3.5–4.1 after 1.2 s. A player at x 20 leaves it pinned near the upper bound of 5.
			b.minXAndY = new Vector2(2, 0);
			b.maxXAndY = new Vector2(5, 0);
		});
		level.Player.transform.position = V(4, 0.34f);
		Host.RunSeconds(1.2f);
		Assert.InRange(boss.transform.position.x, 3.5f, 4.1f);
		KoopaNormal troopa = Object.FindObjectOfType<KoopaNormal>();
		Assert.Equal("troopa_run", troopa.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);

		level.Player.transform.position = V(20, 0.34f);
		Host.RunSeconds(3);
		Assert.InRange(boss.transform.position.x, 4.9f, 5f);

		Burn(boss, 5);
		Assert.False(boss.GetComponent<Collider2D>().enabled);
		Assert.Equal("boss_fire_die", boss.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
	}

	[Fact]
	public void AShooterFiresTowardThePlayersSideWhileInRange()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// The shot origins and shootDuration are set before SetActive(true), so the component
		// wakes with them.
		GameObject go = Scenes.Make("Shooter", V(3, 0.5f), typeof(ShooterAI));
		ShooterAI shooter = go.GetComponent<ShooterAI>();
		shooter.shotLeftPos = Child(shooter, V(-0.6f, 0));
		shooter.shotRightPos = Child(shooter, V(0.6f, 0));
		shooter.shootDuration = 0.5f;
		go.SetActive(true);
		Host.RunSeconds(0.2f);
		Assert.True(Object.FindObjectsOfType<ShotItem>().Single().GetComponent<Rigidbody2D>().velocity.x < 0);

		// Moving the player to the shooter's right brings a rightward shot within one 0.5 s
		// shooting period.
		level.Player.transform.position = V(6, 3);
		Host.RunSeconds(0.5f);
		Assert.Contains(Object.FindObjectsOfType<ShotItem>(), s => s.GetComponent<Rigidbody2D>().velocity.x > 0);
	}

	[Fact]
	public void AStompedShotFallsAndBouncesThePlayer()
	{
		Level level = Scenes.Level(GameMode.Classic);
		ShotItem shot = PoolUtil.Spawn<ShotItem>("ShotItem", V(4.1f, 0.5f));
		shot.Shoot(true, 1);
		// The player starts 1.05 high, just above the shot, and falls onto it. The shot then
		// falls, the player bounces up and no life is lost.
		level.Player.transform.position = V(4, 1.05f);
		Host.RunSeconds(0.2f);

		Assert.True(shot.GetComponent<Rigidbody2D>().velocity.y < 0);
		Assert.True(level.Player.Controller.velocity.y > 0);
		Assert.Equal(3, PrefManager.CurrentLife());
		Host.RunSeconds(2);
		// The stomped shot is still active 2 s later and inactive after a third second.
		Assert.True(shot.gameObject.activeSelf);
		Host.RunSeconds(1);
		Assert.False(shot.gameObject.activeSelf);
	}

	[Fact]
	public void FlyFireKillsAndAFirePipeRisesSinksAndHurts()
	{
		Level level = Scenes.Level(GameMode.Classic);
		// activeRangeLeft 0.5 bounds the FlyFire's reach. The player loses nothing until moved to
		// x 0.8, 0.2 from the FlyFire, and then life drops from 3 to 2.
		Scenes.Enemy<FlyFire>(V(1, 0.3f), Const.ENEMY_TAG, 0.5f, 0.3f, f => f.activeRangeLeft = 0.5f);
		Host.RunSeconds(0.2f);
		Assert.Equal(3, PrefManager.CurrentLife());
		level.Player.transform.position = V(0.8f, 0.34f);
		Host.RunSeconds(0.2f);
		Assert.Equal(2, PrefManager.CurrentLife());

		Host.Reset();
		level = Scenes.Level(GameMode.Classic);
		// With delay 1, the pipe starts at y -0.5, is up near 0.5 after about 1 s, down again
		// after one more second and up again two seconds later. A player standing on it at y 1.3
		// loses a life.
		FirePipe pipe = Scenes.Enemy<FirePipe>(V(3, -0.5f), Const.FIREPIPE_TAG, 0.5f, 1, p => p.delay = 1);
		Host.RunSeconds(1.05f);
		Assert.InRange(pipe.transform.position.y, 0.45f, 0.5f);
		Host.RunSeconds(1);
		Assert.InRange(pipe.transform.position.y, -0.5f, -0.45f);
		Host.RunSeconds(2);
		Assert.InRange(pipe.transform.position.y, 0.45f, 0.5f);
		level.Player.transform.position = V(3, 1.3f);
		Host.RunSeconds(0.4f);
		Assert.Equal(2, PrefManager.CurrentLife());
	}
}
