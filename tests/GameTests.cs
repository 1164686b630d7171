/*
 * Checks the game end to end under the frame loop of Time.Step. Each test builds the scene with
 * Game.Start, steps whole frames of 0.02 s with Game.Run or Game.RunUntil, and then taps, moves
 * the player or calls managers directly to reach a state. It asserts on positions, animator
 * parameters, playing sounds, texts, and private fields read through reflection. Every test begins
 * with Game.Start, because it destroys the previous scene, clears the pending invokes and reseeds
 * Random with 5, so runs repeat.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void StartingARunPlacesThePlayerOnTheFirstPlatformAndPoolsTheRest()
	{
		var lm = Game.Start();
		// No frame has run yet, so no Start has been sent, and the player already stands at the
		// spawn point.
		Assert.Equal(lm.playerSpawnPos.position, Game.Player.transform.position);
		Assert.Equal("FirstPlatform", Game.PlatformAt(1).name);
		// One frame sends every pending Start, so the pooled platforms and the five progress bars
		// are checked only after it.
		Game.Run(0.02f);
		foreach (var name in new[] { "Roof0", "Roof1", "Roof2", "Road0", "Road1", "Road2" })
			Assert.False(lm.transform.FindChild(name).gameObject.activeInHierarchy);
		var bars = Game.Field<GameObject[]>(lm, "ProgressBar");
		Assert.Equal(5, bars.Length);
		Assert.All(bars, b => Assert.False(b.activeInHierarchy));

		// Debug.LogError writes to standard error, so that stream is sent to a StringWriter around
		// the second Instantiate and put back at once, and the message can then be read.
		var errors = new StringWriter();
		var stderr = System.Console.Error;
		System.Console.SetError(errors);
		Object.Instantiate(lm.gameObject);
		System.Console.SetError(stderr);
		Assert.Contains("Multiple instances of LevelManager!", errors.ToString());
		Assert.Same(lm, LevelManager.Instance);
	}

	[Fact]
	public void EnteringAPlatformLoadsTheNextAtItsExitAndLeavingItPoolsItTwoSecondsLater()
	{
		Game.Start();
		var first = Game.PlatformAt(1);
		// After five frames the platform whose ground lies at x 15 is expected to be a Roof placed
		// at Scene.Length.
		Game.Run(0.1f);
		var next = Game.PlatformAt(15).GetComponent<PlatformManager>();
		Assert.StartsWith("Roof", next.gameObject.name);
		Assert.Equal(new Vector3(Scene.Length, 0, 0), next.transform.position);
		Assert.InRange(next.ObsLevelActive, 1, 3);
		var levels = new[] { next.ObsLevel_1, next.ObsLevel_2, next.ObsLevel_3 };
		// Assert.Single over the sets of all three levels requires exactly one active set, and the
		// next assertion ties it to ObsLevelActive, a 1-based index into levels.
		var set = Assert.Single(levels.SelectMany(l => l), s => s.activeInHierarchy);
		Assert.Contains(set, levels[next.ObsLevelActive - 1]);
		Assert.Equal(5, set.GetComponentsInChildren<Collider>().Count(c => c.tag == "Coin"));

		// the taps clear the first platform's two obstacles
		Game.Run(1.1f);
		Game.Tap();
		Game.Run(1.3f);
		Game.Tap();
		// RunUntil gives up after 1000 frames (20 s) if the player never comes within 0.25 of the
		// platform's end.
		Game.RunUntil(() => Game.Player.transform.position.x >= Scene.Length - 0.25f);
		// The checks at 1.9 s and 2.1 s after leaving bracket the two-second delay before the
		// first platform is pooled.
		Game.Run(1.9f);
		Assert.True(first.activeInHierarchy);
		Game.Run(0.2f);
		Assert.False(first.activeInHierarchy);
	}

	[Fact]
	public void TheNextPlatformIsNeverOneOfTheTwoBefore()
	{
		var lm = Game.Start();
		Game.Run(0.02f);
		var loaded = Enumerable.Range(1, 8).Select(i =>
		{
			// Platforms are loaded 100 apart, so PlatformAt(100 * i + 5) hits only the one just
			// loaded. The loop then checks that no name repeats either of the two before it.
			lm.LoadNextPlatform(new Vector3(100 * i, 0, 0));
			return Game.PlatformAt(100 * i + 5).name;
		}).ToList();
		for (int i = 2; i < loaded.Count; i++)
			Assert.DoesNotContain(loaded[i], loaded.GetRange(i - 2, 2));
	}

	[Fact]
	public void ChangePlatformPutsATransitionNextThenPlatformsOfTheOtherSet()
	{
		var lm = Game.Start();
		string Next(float x)
		{
			lm.LoadNextPlatform(new Vector3(x, 0, 0));
			return Game.PlatformAt(x + 5).name;
		}
		// Game.Run(49.9f) is 2495 frames, and the switch to the other set must fall between 49.9 s
		// and 50.1 s of play. Run(100) then reaches the switch back.
		Game.Run(49.9f);
		Assert.StartsWith("Roof", Next(100));
		Game.Run(0.2f);
		Assert.Equal("FirstRoof", Next(200));
		Assert.StartsWith("Road", Next(300));
		Game.Run(100);
		Assert.Equal("FirstRoad", Next(400));
		Assert.StartsWith("Roof", Next(500));
	}

	[Fact]
	public void EnteringALevel3PlatformFiresItsBazookasAndRollingBalls()
	{
		Game.Start();
		Game.Run(0.1f);
		var pool = PooledBazuka.Instance.gameObject;
		// Put leaves y at its default of 0.01, on the ground, at x 10.4, ahead of the level-3 set
		// generated on the platform at x 15.
		Game.Obstacle(3, "BazukaLancher");
		Game.Put(10.4f);
		Game.Run(0.1f);
		var bazuka = Assert.Single(pool.GetComponentsInChildren<Rigidbody>());
		Assert.True(bazuka.velocity.x < 0);
		// back in the pool once it has flown through the camera's view
		Game.Run(2);
		Assert.Empty(pool.GetComponentsInChildren<Rigidbody>());

		var ball = Game.Obstacle(3, "RollingBall").GetComponent<CreateRollingBall>().Ball;
		Game.Put(10.4f);
		Game.Run(0.1f);
		Assert.True(ball.activeInHierarchy);
		Assert.True(ball.transform.position.x < Scene.Length + 9.5f);
	}

	[Fact]
	public void PooledBazukaHandsOutOnlyFreeBazookas()
	{
		Game.Start();
		var pool = PooledBazuka.Instance;
		var at = Camera.main.transform;
		// Taking PooledBazukaSize bazookas gives that many distinct objects. One more gives null,
		// because none is free, and deactivating fired[2] frees exactly that one.
		var fired = Enumerable.Range(0, pool.PooledBazukaSize).Select(i => pool.GetBazuka(at)).ToList();
		Assert.Equal(pool.PooledBazukaSize, fired.Distinct().Count());
		Assert.Null(pool.GetBazuka(at));
		fired[2].SetActive(false);
		Assert.Same(fired[2], pool.GetBazuka(at));
	}

	[Fact]
	public void ThePlayerRunsJumpsOnATapJumpsAgainInTheAirAndLands()
	{
		Game.Start();
		var animator = Game.Player.GetComponent<Animator>();
		// A tap is seen only in the frame after Input.Tap, because Time.Step clears it at the end
		// of each frame. That is why every tap is followed by a single 0.02 s frame before the
		// check.
		Game.Run(0.2f);
		Assert.True(Game.Player.transform.position.x > 0.5f);
		Assert.True(Game.Player.GetComponent<CharacterController>().isGrounded);
		Game.Tap();
		Game.Run(0.02f);
		Assert.Equal(1, animator.GetInteger("Jump"));
		Assert.True(Game.Playing("JumpAudio"));
		Game.Run(0.2f);
		float y = Game.Player.transform.position.y;
		Game.Tap();
		Game.Run(0.02f);
		Assert.Equal(2, animator.GetInteger("Jump"));
		Game.Run(0.2f);
		// The second jump must raise the player more than 0.3 above its height at the moment of
		// the second tap.
		Assert.True(Game.Player.transform.position.y > y + 0.3f);
		Game.Run(0.8f);
		Assert.True(Game.Player.GetComponent<CharacterController>().isGrounded);
		Assert.True(animator.GetBool("Falling"));
		Assert.True(SpecialEffectsHelper.Instance.LandSpark.activeInHierarchy);
	}

	[Fact]
	public void AJumpPadThrowsThePlayerUp()
	{
		Game.Start();
		Game.Run(0.1f);
		Game.Obstacle(2, "JumpPad");
		Game.Put(13.9f);
		Game.Run(0.3f);
		Assert.True(Game.Player.transform.position.y > 0.4f);
	}

	[Fact]
	public void TheSpeedRisesWithTheScore()
	{
		Game.Start();
		// The score follows the distance run, so placing the player at x sets the score that Speed
		// is read from. The height of 100 keeps the player above the platforms' ground.
		foreach (var (x, speed) in new[] { (50f, 2f), (120f, 2.2f), (200f, 2.5f), (310f, 2.8f) })
		{
			Game.Put(x, 100);
			Game.Run(0.02f);
			Assert.Equal(speed, Game.Skater.Speed);
		}
	}

	[Fact]
	public void TheScoreIsTheDistanceRunAndEachMultipleOf20IsShown()
	{
		var lm = Game.Start();
		Game.Run(1);
		// After 1 s the score text is the player's x, truncated to an int.
		Assert.Equal("" + (int)Game.Player.transform.position.x, lm.ScoreText.text);
		Game.Put(20, 100);
		Game.Run(0.04f);
		Assert.Equal("20", lm.DistanceText.text);
		// Two frames after the jump to x 20, both the distance text and the TextMesh under
		// HandleUI show the multiple 20.
		Assert.Equal("20", lm.HandleUI.GetComponentInChildren<TextMesh>().text);
	}

	[Fact]
	public void TouchingACoinCountsItAndTakesItAway()
	{
		var lm = Game.Start();
		var coin = Game.PlatformAt(1).transform.FindChild("Coin").gameObject;
		// With one tap at 1.2 s, four coins are counted by 2.4 s, and the Coin child found before
		// running is inactive.
		Game.Run(1.2f);
		Game.Tap();
		Game.Run(1.2f);
		Assert.Equal("4", lm.CoinText.text);
		Assert.False(coin.activeInHierarchy);
	}

	[Fact]
	public void TheMagnetPullsCoinsInRangeUntilItsBarRunsOut()
	{
		var lm = Game.Start();
		Game.Run(0.1f);
		// PowerBar takes 0.02 off timeLeft each frame and scales the bar by timeLeft / duration,
		// so with a duration of 1 the bar reads about 0.38 at 0.62 s. After the second activation
		// the power must still be on at 0.92 s and off at 1.02 s.
		GameManager.Instance.MagnetPowerDuration = 1;
		var coin = Game.Obstacle(1, "MagnetPower").transform.parent.gameObject.GetComponentsInChildren<Collider>().First(c => c.tag == "Coin").transform;
		Game.Put(11.2f);
		Game.Run(0.1f);
		Assert.True(lm.IsMagnetPower);
		var bar = Game.Field<GameObject>(lm, "MagnetPBar").GetComponent<PowerBar>();
		Assert.Same(lm.MagnetPowerIcon, bar.Icon);
		float distance = Vector3.Distance(coin.position, Game.Player.transform.position);
		Game.Run(0.02f);
		// In one frame the coin must come more than 0.04 nearer than the distance measured just
		// before.
		Assert.True(Vector3.Distance(coin.position, Game.Player.transform.position) < distance - 0.04f);

		Game.Run(0.5f);
		Assert.InRange(bar.Bar.localScale.x, 0.3f, 0.5f);
		// picked again, the same bar starts afresh
		lm.MagnetPowerActivated();
		Game.Run(0.02f);
		Assert.Same(bar.gameObject, Game.Field<GameObject>(lm, "MagnetPBar"));
		Assert.True(bar.Bar.localScale.x > 0.9f);
		Game.Run(0.9f);
		Assert.True(lm.IsMagnetPower);
		Game.Run(0.1f);
		Assert.False(lm.IsMagnetPower);
		Assert.False(bar.gameObject.activeInHierarchy);
		Assert.False(Game.Skater.IsDead);
	}

	[Fact]
	public void CoinX2MakesACoinWorthCoinValueUntilItsBarRunsOut()
	{
		var lm = Game.Start();
		Game.Run(0.1f);
		// With 1.5 s of coin x2, five coins in the first second count CoinValue each, which is 10
		// at the default of 2. At 1.6 s the value is back to 1.
		GameManager.Instance.CoinValueDuration = 1.5f;
		Game.Obstacle(1, "CoinPower");
		Game.Put(11.3f);
		Game.Run(1);
		Assert.Equal("" + 5 * GameManager.Instance.CoinValue, lm.CoinText.text);
		Game.Run(0.6f);
		Assert.Equal(1, lm.CurrentCoinValue);
		Assert.False(Game.Skater.IsDead);
		// generated again, the set has its coins back
		var set = Game.Obstacle(1, "CoinPower").transform.parent.gameObject;
		Assert.Equal(5, set.GetComponentsInChildren<Collider>().Count(c => c.tag == "Coin"));
	}

	[Fact]
	public void ASpeedBoostGivesSpeed32AndEndsByItself()
	{
		var lm = Game.Start();
		Game.Put(0, 200);
		// The player is placed at height 200 before activation. Two frames later Speed is 3.2, and
		// within 5 s the boost has ended by itself and Speed is back to 2.
		lm.SpeedBoostPowerActivated();
		Game.Run(0.04f);
		Assert.Equal(3.2f, Game.Skater.Speed);
		Game.Run(5);
		Assert.False(lm.SpeedBoostPower);
		Assert.Equal(2, Game.Skater.Speed);
		Assert.False(Game.Skater.IsDead);
	}

	[Fact]
	public void PoliceAndCameraFollowThePlayerAndThePoliceCatchesItWhenClose()
	{
		Game.Start();
		var cam = Camera.main.transform;
		var police = GameObject.FindGameObjectWithTag("Police");
		var follow = police.GetComponent<PlayerFallow>();
		Game.Run(1);
		var player = Game.Player.transform.position;
		// After 1 s the camera may trail the player by up to 0.5 or lead it by up to 0.2, and the
		// police must be 1 to 4 units behind.
		Assert.InRange(cam.position.x, player.x - 0.5f, player.x + 0.2f);
		Assert.InRange(police.transform.position.x, player.x - 4, player.x - 1);

		// At 0.6 behind, the police sets Catch and changes Distance and Side while it keeps
		// following. On the player's own position it stops following and faces along the turned
		// forward.
		police.transform.position = player + new Vector3(-0.6f, 0, 0);
		Game.Run(0.02f);
		Assert.True(police.GetComponent<Animator>().GetBool("Catch"));
		Assert.Equal((-0.1f, -0.2f), (follow.Distance, follow.Side));
		Assert.True(follow.enabled);
		police.transform.position = Game.Player.transform.position;
		Game.Run(0.02f);
		Assert.False(follow.enabled);
		Assert.Equal(Quaternion.EulerAngles(0, 160, 0) * new Vector3(0, 0, 1), police.transform.forward);
	}

	[Fact]
	public void RunningIntoAnObstacleKillsThePlayerAndShowsTheGameOverScreen()
	{
		var lm = Game.Start();
		Game.Run(0.1f);
		// Activating the magnet first lets the test check that death ends it within 0.9 s.
		lm.MagnetPowerActivated();
		Game.RunUntil(() => Game.Skater.IsDead);
		var at = Game.Player.transform.position;
		Assert.InRange(at.x, 2.9f, 2.96f);
		Assert.False(Game.Playing("LoopSound"));
		Assert.True(Game.Playing("PoliceSound"));
		Assert.Equal(at, GameObject.FindGameObjectWithTag("Death").transform.position);
		// The stepping brackets each delay to a 0.1 s window: the dead sound must start between
		// 0.9 s and 1.0 s after death, and the game-over flag between 1.9 s and 2.0 s.
		Game.Run(0.9f);
		Assert.False(lm.IsMagnetPower);
		Assert.False(Game.Playing("DeadSound"));
		Game.Run(0.1f);
		Assert.True(Game.Playing("DeadSound"));
		Game.Run(0.9f);
		Assert.False(lm.CanvasAnimator.GetBool("GameOver"));
		Game.Run(0.1f);
		Assert.True(lm.CanvasAnimator.GetBool("GameOver"));
	}

	[Fact]
	public void RunningIntoACarKillsThePlayer()
	{
		Game.Start();
		Game.Run(0.1f);
		Game.Obstacle(2, "Car");
		Game.Put(17.5f);
		Game.Run(0.2f);
		Assert.True(Game.Skater.IsDead);
	}

	[Fact]
	public void AChangeVTriggerSwapsSkateAndBikeOnceAPassAndBackAtTheNext()
	{
		var lm = Game.Start();
		var skater = Game.Skater;
		Game.Run(0.1f);
		// ChangePlatform is private, so it is called through reflection before the platform at x
		// 30 is loaded. Each Put at 34.6 crosses the trigger once, and the height shows which
		// vehicle is active: 0.42 for the bike, 0.48 for the skate.
		typeof(LevelManager).GetMethod("ChangePlatform", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(lm, null);
		lm.LoadNextPlatform(new Vector3(30, 0, 0));
		Game.Put(34.6f);
		Game.Run(0.5f);
		Assert.True(skater.Bike.activeInHierarchy && !skater.Skate.activeInHierarchy);
		Assert.Equal(0.42f, Game.Player.GetComponent<CharacterController>().height);
		Game.Put(34.6f);
		Game.Run(0.5f);
		Assert.True(skater.Skate.activeInHierarchy && !skater.Bike.activeInHierarchy);
		Assert.Equal(0.48f, Game.Player.GetComponent<CharacterController>().height);
	}

	[Fact]
	public void LoadLevlStartsANewRun()
	{
		var lm = Game.Start();
		// Four seconds without a tap are enough to reach the game-over screen.
		Game.Run(4);
		Assert.True(lm.CanvasAnimator.GetBool("GameOver"));
		lm.LoadLevl();
		var next = LevelManager.Instance;
		// The old manager compares equal to null once the reload has destroyed it, while the
		// variable still holds the object.
		Assert.True(lm == null);
		Assert.NotSame(lm, next);
		Assert.Equal(next.playerSpawnPos.position, next.Player.transform.position);
		Game.Run(1);
		Assert.False(Game.Skater.IsDead);
		Assert.False(next.CanvasAnimator.GetBool("GameOver"));
	}

	[Fact]
	public void IsVisibleFromTellsWhetherABoxIsInTheCameraView()
	{
		Game.Start();
		var cam = Camera.main;
		// The bazooka serves only as a box with a Renderer. With the Camera defaults of 60 degrees
		// and 800 by 600 pixels, the view at depth 2 reaches about 1.54 to either side, so an
		// offset of 5 is outside it and a box 2 behind fails the near plane.
		var box = PooledBazuka.Instance.GetBazuka(cam.transform).GetComponent<Renderer>();
		box.transform.position = cam.transform.position + new Vector3(0, 0, 2);
		Assert.True(box.IsVisibleFrom(cam));
		box.transform.position = cam.transform.position + new Vector3(0, 0, -2);
		Assert.False(box.IsVisibleFrom(cam));
		box.transform.position = cam.transform.position + new Vector3(5, 0, 2);
		Assert.False(box.IsVisibleFrom(cam));
	}

	[Fact]
	public void StopRotationKeepsItsObjectUpright()
	{
		Game.Start();
		Game.Run(0.1f);
		var ball = Game.Obstacle(3, "RollingBall").GetComponent<CreateRollingBall>();
		ball.ActivateBall();
		// The ball is tilted by EulerAngles(0.5, 1, 0), and after one frame it must face +z again.
		ball.Ball.transform.rotation = Quaternion.EulerAngles(0.5f, 1, 0);
		Game.Run(0.02f);
		Assert.Equal(new Vector3(0, 0, 1), ball.Ball.transform.forward);
	}
}
