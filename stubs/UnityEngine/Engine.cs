// Stand-in for the Unity engine, which can't run here: the frame loop, levels, input, log, animation, sound and text.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public const float deltaTime = 0.02f;
		internal static double time;
		internal static List<(MonoBehaviour b, string method, double at, float repeat)> invokes = new List<(MonoBehaviour, string, double, float)>();

		// host side: one frame of the active, enabled behaviours: pending Starts, FixedUpdate, the bodies' move, Update, the invokes due
		public static void Step()
		{
			var cs = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
			var bs = cs.OfType<MonoBehaviour>().ToList();
			bool Live(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;
			foreach (var b in bs.Where(b => !b.started && Live(b)))
			{
				b.started = true;
				b.Send("Start");
			}
			bs.ForEach(b => { if (b.started && Live(b)) b.Send("FixedUpdate"); });
			cs.OfType<Rigidbody>().ToList().ForEach(r => r.transform.position += r.velocity * deltaTime);
			bs.ForEach(b => { if (b.started && Live(b)) b.Send("Update"); });
			time += deltaTime;
			foreach (var i in invokes.Where(i => i.at <= time + deltaTime / 2).ToList())
			{
				invokes.Remove(i);
				if (i.b.destroyed) continue;
				if (i.repeat > 0) invokes.Add((i.b, i.method, i.at + i.repeat, i.repeat));
				i.b.Send(i.method);
			}
			Input.tapped = false;
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool tapped;
		public static bool GetMouseButtonDown(int button) => tapped && button == 0;

		// host side: a tap at a screen point, seen in the next frame
		public static void Tap(Vector3 position)
		{
			mousePosition = position;
			tapped = true;
		}
	}

	public static class Application
	{
		// host side: the builders of the levels
		public static Dictionary<int, System.Action> Levels = new Dictionary<int, System.Action>();

		// destroys the scene and builds the level; its Awakes run once it is all built
		public static void LoadLevel(int index)
		{
			GameObject.all.ToList().ForEach(Object.Destroy);
			Time.invokes.Clear();
			GameObject.loading = true;
			Levels[index]();
			GameObject.loading = false;
			GameObject.all.ToList().ForEach(g => g.Wake());
		}
	}

	public static class Debug
	{
		public static void Log(object message) => System.Console.WriteLine(message);
		public static void LogError(object message) => System.Console.Error.WriteLine(message);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	// keeps its parameters; a trigger reads as a true bool
	public class Animator : Behaviour
	{
		Dictionary<string, int> parameters;  // made on first use, so that each clone of a prefab has its own
		Dictionary<string, int> Parameters => parameters ??= new Dictionary<string, int>();
		public void SetBool(string name, bool value) => Parameters[name] = value ? 1 : 0;
		public void SetInteger(string name, int value) => Parameters[name] = value;
		public void SetTrigger(string name) => Parameters[name] = 1;
		public bool GetBool(string name) => GetInteger(name) != 0;
		public int GetInteger(string name) => Parameters.GetValueOrDefault(name);
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class GUIText : Behaviour
	{
		public string text;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Texture : Object { }

	public class HideInInspector : System.Attribute { }

	public class ExecuteInEditMode : System.Attribute { }
}

namespace UnityEngine.UI { }
