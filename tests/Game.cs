using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// the engine's state is one for all: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// the scene of the start, stepped frame by frame
static class Game
{
	public static LevelManager Start()
	{
		// A fixed seed, so the platforms and obstacle levels picked come out the same each run.
		Random.InitState(5);
		// The scene is registered as level 0 so LoadLevel(0) finds it.
		Application.Levels[0] = Scene.Build;
		Application.LoadLevel(0);
		return LevelManager.Instance;
	}

	public static void Run(float seconds)
	{
		// The count is recomputed each pass and rounded, not truncated: at 0.02 s a step, 0.1/0.02
		// may come out just under 5 and would lose a step.
		for (int i = 0; i < System.Math.Round(seconds / Time.deltaTime); i++) Time.Step();
	}

	// at most 20 s
	public static void RunUntil(System.Func<bool> done)
	{
		// done is checked before each step, so a condition already true takes no step.
		for (int i = 0; i < 1000 && !done(); i++) Time.Step();
	}

	// a tap in the middle of the screen
	public static void Tap() => Input.Tap(new Vector3(400, 300, 0));

	public static GameObject Player => LevelManager.Instance.Player;
	public static SkaterController Skater => Player.GetComponent<SkaterController>();
	public static void Put(float x, float y = 0.01f) => Player.transform.position = new Vector3(x, y, 0);
	public static bool Playing(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponent<AudioSource>().isPlaying;
	/// <summary>
	/// Only non-public instance fields; a wrong name gives a null FieldInfo and GetValue throws.
	/// </summary>
	public static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

	// the platform whose ground is at x
	public static GameObject PlatformAt(float x) =>
		Physics.Raycast(new Ray(new Vector3(x, 1, 0.8f), -Vector3.up), out var hit) ? hit.collider.transform.parent.gameObject : null;

	// the object of that name on the platform after the first, its obstacle set of that level active
	public static GameObject Obstacle(int level, string name)
	{
		var pm = PlatformAt(15).GetComponent<PlatformManager>();
		Transform Find() => pm.gameObject.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.gameObject.name == name);
		pm.ObsLevelActive = level;
		pm.CreateObs();
		// One more call when the first left no object of that name; a second miss throws at
		// Find().gameObject.
		if (Find() == null) pm.CreateObs();
		return Find().gameObject;
	}
}
