// Level 0, built in code as Unity would load it from the scene: bare boxes, no art.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Build is the level builder that Program registers. It runs while the stub's loader holds back
/// Awake. The prefabs it makes sit under an inactive holder, so none of their behaviours wake,
/// update or collide until they are cloned out of it.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Each platform's ground spans x 0 to Length, with its enter trigger at x 0.5 and its exit
	/// trigger at x Length.
	/// </summary>
	public const float Length = 10;   // of a platform
	static Transform prefabs;   // the inactive holder
	/// <summary>
	/// Build sets this before any Platform call, because each coin row's SpawnCoin takes it as its
	/// prefab.
	/// </summary>
	static GameObject coin;

	static Vector3 V(float x, float y, float z = 0) => new Vector3(x, y, z);

	static GameObject Obj(string name, Transform parent = null, Vector3 position = default, string tag = "Untagged")
	{
		// The parent is set before localPosition because the stub's parent setter keeps the world
		// position. Set the other way round, the position would not end up relative to the parent.
		var g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		g.transform.localPosition = position;
		return g;
	}

	// a box as big as its scale
	static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, string tag = "Untagged", bool trigger = false, int layer = 0)
	{
		var g = Obj(name, parent, position, tag);
		// Layer 2 is "Ignore Raycast", which Physics.Raycast skips. The enter, exit and ChangeV
		// triggers use it.
		g.layer = layer;
		// The scale is the collider's size because a collider's bounds here are the object's
		// position and lossy scale, so a box under a scaled parent would grow with it.
		g.transform.localScale = size;
		g.AddComponent<BoxCollider>().isTrigger = trigger;
		return g;
	}

	// a platform prefab from x 0 to Length with its ground top at y 0; each set of obstacles has a low obstacle,
	// a row of coins and what its maker adds
	static GameObject Platform(string name, string groundTag, params System.Action<Transform>[] sets)
	{
		var p = Obj(name, prefabs);
		// The box is centred at half of Length and y -0.5 with height 1, so the ground top lies at
		// y 0. Its depth of 2 covers z -1 to 1.
		Box("Ground", p.transform, V(Length / 2, -0.5f), V(Length, 1, 2), groundTag);
		Box("PlatformEnter", p.transform, V(0.5f, 0), V(0.2f, 1, 1), trigger: true, layer: 2).AddComponent<PlatformEnter>();
		Box("PlatformExit", p.transform, V(Length, 0), V(0.2f, 1, 1), trigger: true, layer: 2).AddComponent<PlatformExit>();
		// Each action builds one "Obstacles" group: a 0.2-tall solid obstacle at x 5 and a coin
		// row starting at x 2, y 0.3, then whatever the action adds.
		var obs = sets.Select(add =>
		{
			var s = Obj("Obstacles", p.transform);
			Box("Obstacle", s.transform, V(5, 0.1f), V(0.2f, 0.2f, 1));
			// With SpawnCoin's defaults of 5 coins 0.3 apart, the row runs from x 2 to x 3.2 once
			// CreateCoins places it.
			Obj("Coins", s.transform, V(2, 0.3f)).AddComponent<SpawnCoin>().CoinPrefab = coin;
			add(s.transform);
			return s;
		}).ToList();
		var pm = p.AddComponent<PlatformManager>();
		// The groups split by order: the first two are level 1, the next two level 2 and the rest
		// level 3. A platform built with no actions gets three empty lists.
		pm.ObsLevel_1 = obs.Take(2).ToList();
		pm.ObsLevel_2 = obs.Skip(2).Take(2).ToList();
		pm.ObsLevel_3 = obs.Skip(4).ToList();
		return p;
	}

	public static void Build()
	{
		prefabs = Obj("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		// The coin prefab is a 0.1 trigger cube on the layer named "Coin".
		coin = Box("Coin", prefabs, V(0, 0), V(0.1f, 0.1f, 0.1f), "Coin", true, LayerMask.NameToLayer("Coin"));

		Obj("GameManager").AddComponent<GameManager>();
		Obj("Power", tag: "Power").AddComponent<PowerManager>();
		var fx = Obj("SpecialEffects").AddComponent<SpecialEffectsHelper>();
		fx.LandSpark = Obj("Spark", fx.transform);
		fx.LandSpark.SetActive(false);
		// Each sound object carries its own name as its tag, so the loop sound can be found by tag
		// just below and started.
		foreach (var sound in new[] { "JumpAudio", "LoopSound", "PoliceSound", "DeadSound" })
			Obj(sound, tag: sound).AddComponent<AudioSource>();
		GameObject.FindGameObjectWithTag("LoopSound").GetComponent<AudioSource>().Play();

		// BazukaLancher reads the Renderer to tell when a fired bazooka has left the camera's
		// view, and the stub moves a Rigidbody by its velocity each frame.
		var bazuka = Box("Bazuka", prefabs, V(0, 0), V(0.3f, 0.1f, 0.1f), "Car", true);
		bazuka.AddComponent<Rigidbody>();
		bazuka.AddComponent<MoveScript>();
		bazuka.AddComponent<Renderer>();
		Obj("PooledBazuka").AddComponent<PooledBazuka>().BazukaPrefab = bazuka;

		// the camera looks at the player's side, the police runs behind it
		var cam = Obj("Main Camera", null, V(0.2f, 1, -2), "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<Animator>();
		cam.AddComponent<PlayerFallow>().Damper = 5;
		// With no rotation the camera looks along +z. The middle of the screen, where Program
		// taps, gives the ray (0, 0, 1) from z -2. That ray meets this box, which spans z -1.05 to
		// -0.95, at distance 0.95, nearer than anything on the track.
		Box("TouchBox", cam.transform, V(0, 0, 1), V(4, 4, 0.1f), "TouchBox");
		// The police starts 1 behind the player's spawn at x 0.
		var police = Obj("Police", null, V(-1, 0), "Police");
		police.AddComponent<Animator>();
		var follow = police.AddComponent<PlayerFallow>();
		follow.Distance = 0;
		follow.Height = 0;
		follow.Side = -1;
		police.AddComponent<PoliceController>();

		var lm = Obj("LevelManager").AddComponent<LevelManager>();
		var ui = Obj("UI");
		ui.AddComponent<HandleUI>();
		lm.HandleUI = ui;
		lm.CoinText = Obj("CoinText", ui.transform).AddComponent<GUIText>();
		lm.ScoreText = Obj("ScoreText", ui.transform).AddComponent<GUIText>();
		lm.DistanceText = Obj("DistanceText", ui.transform).AddComponent<GUIText>();
		// HandleUI.GameOver sets the "GameOver" trigger on this animator. The stub reads a trigger
		// as a true bool, which ends Program's frame loop.
		lm.CanvasAnimator = Obj("Canvas", ui.transform).AddComponent<Animator>();
		var motivator = Obj("Motivator", ui.transform);
		motivator.AddComponent<Motivator>().end = V(0, 1);
		Obj("Text", motivator.transform).AddComponent<TextMesh>();

		// the player faces +x
		var player = Obj("Player", prefabs, V(0, 0), "Player");
		// EulerAngles takes radians, so a yaw of π/2 turns forward (0, 0, 1) into (1, 0, 0).
		player.transform.rotation = Quaternion.EulerAngles(0, (float)System.Math.PI / 2, 0);
		var cc = player.AddComponent<CharacterController>();
		// The box is 0.3 wide and deep and 0.48 tall, with its bottom at the player's origin. On
		// the ground it overlaps coin rows at y 0.25 to 0.35, and the 0.2-tall solid obstacles
		// block it.
		cc.center = V(0, 0.24f);
		cc.radius = 0.15f;
		cc.height = 0.48f;
		player.AddComponent<Animator>();
		var skater = player.AddComponent<SkaterController>();
		skater.Skate = Obj("Skate", player.transform);
		skater.Bike = Obj("Bike", player.transform);
		skater.death = Obj("Death", prefabs, tag: "Death");
		lm.PlayerPrefab = player;
		// The spawn point is 0.2 above the ground top.
		lm.playerSpawnPos = Obj("SpawnPoint", null, V(0, 0.2f)).transform;

		var bar = Obj("PowerBar", prefabs);
		// PowerBar sets Bar's x scale to the share of time left: with a 10 s duration, 5 s in, the
		// scale is 0.5.
		bar.AddComponent<PowerBar>().Bar = Obj("Bar", bar.transform).transform;
		lm.ProgressBarPrefab = bar;
		lm.MagnetPowerIcon = new Texture();
		lm.MageCoinIcon = new Texture();
		lm.Coin2xIcon = new Texture();

		// the first platform: two obstacles to jump, coins between them
		var first = Platform("FirstPlatform", "Building");
		// Obstacles stand at x 3.2 and 5.8, with four coins at x 4, 4.3, 4.6 and 4.9 between them.
		// These coins are placed directly, not by a SpawnCoin, and no action is passed, so this
		// platform's obstacle-level lists are empty.
		Box("Obstacle", first.transform, V(3.2f, 0.1f), V(0.2f, 0.2f, 1));
		Box("Obstacle", first.transform, V(5.8f, 0.1f), V(0.2f, 0.2f, 1));
		for (int i = 0; i < 4; i++)
			Box("Coin", first.transform, V(4 + i * 0.3f, 0.3f), V(0.1f, 0.1f, 0.1f), "Coin", true, coin.layer);
		lm.FirstPlatformPrefab = first;

		// the transition platforms swap skate and bike
		lm.FirstRoofPlatformPrefab = Platform("FirstRoof", "Building");
		lm.FirstRoadPlatformPrefab = Platform("FirstRoad", "Road");
		foreach (var t in new[] { lm.FirstRoofPlatformPrefab, lm.FirstRoadPlatformPrefab })
			Box("ChangeV", t.transform, V(Length / 2, 0.5f), V(0.2f, 1, 1), "ChangeV", true, 2);

		lm.RoofPlatformsPrefab = new List<GameObject>();
		lm.RoadPlatformsPrefab = new List<GameObject>();
		// Three roof and three road tracks are made, each built by Track.
		for (int i = 0; i < 3; i++)
		{
			lm.RoofPlatformsPrefab.Add(Track("Roof" + i, "Building"));
			lm.RoadPlatformsPrefab.Add(Track("Road" + i, "Road"));
		}
	}

	// obstacle levels 1 to 3, two sets each
	static GameObject Track(string name, string groundTag) => Platform(name, groundTag,
		s => Box("MagnetPower", s, V(1.5f, 0.3f), V(0.2f, 0.2f, 1), "MagnetPower", true),
		s => Box("CoinPower", s, V(1.5f, 0.3f), V(0.2f, 0.2f, 1), "CoinPower", true),
		s => Box("JumpPad", s, V(4.3f, 0.0025f), V(0.6f, 0.005f, 1), "Jump"),
		s => Box("Car", s, V(8, 0.2f), V(0.6f, 0.4f, 1), "Car", true),
		s => Obj("BazukaLancher", s, V(9.5f, 0.25f)).AddComponent<BazukaLancher>(),
		s =>
		{
			// Track passes six actions, so by Platform's split the two powers are level 1, the
			// jump pad and car level 2, and the bazooka launcher and this rolling ball level 3.
			var launcher = Obj("RollingBall", s, V(9.5f, 0.1f)).AddComponent<CreateRollingBall>();
			launcher.Ball = Box("Ball", launcher.transform, V(0, 0), V(0.2f, 0.2f, 0.2f), "Car", true);
			launcher.Ball.AddComponent<Rigidbody>();
			launcher.Ball.AddComponent<MoveScript>().speed = new Vector2(3, 0);
			launcher.Ball.AddComponent<StopRotation>();
			// The ball is hidden last, so when its group is shown the ball stays off until
			// ActivateBall moves it to the launcher and turns it on.
			launcher.Ball.SetActive(false);
		});
}
