// Stand-in for the Unity engine, which can't run here: box physics, the camera and its view.
using System.Collections.Generic;
using System.Linq;
using static System.MathF;

namespace UnityEngine
{
	// a box: the object's position and scale
	public class Collider : Component
	{
		public bool isTrigger;
		public virtual Bounds bounds => transform.box;
	}

	public class BoxCollider : Collider { }

	// a box 2 radius wide and deep, height tall
	public class CharacterController : Collider
	{
		const float skin = 0.01f;
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		public bool isGrounded { get; private set; }
		List<Collider> touching = new List<Collider>();

		public override Bounds bounds => new Bounds(transform.TransformPoint(center), new Vector3(2 * radius, height, 2 * radius));

		// axis by axis, stopped by solid boxes, resting a skin above the ground; then the triggers' messages
		public void Move(Vector3 motion)
		{
			isGrounded = false;
			var others = Physics.Active().Where(c => c.gameObject != gameObject).ToList();
			for (int i = 0; i < 3; i++)
			{
				float m = motion[i];
				var b = bounds;
				foreach (var o in others.Where(c => !c.isTrigger).Select(c => c.bounds).Where(o => Physics.Overlap(b, o, i)))
				{
					if (m > 0 && o.min[i] >= b.max[i] - Physics.tolerance) m = Min(m, o.min[i] - b.max[i]);
					float rest = o.max[i] + (i == 1 ? skin : 0) - b.min[i];
					if (m < 0 && o.max[i] <= b.min[i] + Physics.tolerance && rest > m)
					{
						m = rest;
						isGrounded |= i == 1;
					}
				}
				transform.position += new Vector3(i == 0 ? m : 0, i == 1 ? m : 0, i == 2 ? m : 0);
			}
			var now = others.Where(c => c.isTrigger && Physics.Overlap(bounds, c.bounds, -1)).ToList();
			foreach (var c in now.Except(touching))
			{
				gameObject.Send("OnTriggerEnter", c);
				c.gameObject.Send("OnTriggerEnter", this);
			}
			foreach (var c in touching.Except(now))
			{
				gameObject.Send("OnTriggerExit", c);
				c.gameObject.Send("OnTriggerExit", this);
			}
			touching = now;
		}
	}

	// its velocity moves it every frame
	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Renderer : Component
	{
		public Bounds bounds => transform.box;
	}

	public static class Physics
	{
		internal const float tolerance = 1e-4f;

		internal static IEnumerable<Collider> Active() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>());

		// the boxes overlap on every axis but skip
		internal static bool Overlap(Bounds a, Bounds b, int skip)
		{
			for (int i = 0; i < 3; i++)
				if (i != skip && (a.min[i] >= b.max[i] - tolerance || b.min[i] >= a.max[i] - tolerance)) return false;
			return true;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);

		// the nearest box, triggers too, but for the layer "Ignore Raycast" and a box the ray starts inside of
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			var d = direction / direction.magnitude;
			foreach (var c in Active().Where(c => c.gameObject.layer != 2))
			{
				var b = c.bounds;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int i = 0; i < 3 && enter <= exit; i++)
				{
					if (d[i] == 0)
					{
						if (origin[i] < b.min[i] || origin[i] > b.max[i]) exit = float.NegativeInfinity;
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
					enter = Max(enter, Min(t1, t2));
					exit = Min(exit, Max(t1, t2));
				}
				if (enter <= exit && enter >= -tolerance && enter <= maxDistance)
				{
					maxDistance = Max(enter, 0);
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => Active().Where(c =>
		{
			var b = c.bounds;
			var nearest = new Vector3(System.Math.Clamp(position.x, b.min.x, b.max.x), System.Math.Clamp(position.y, b.min.y, b.max.y), System.Math.Clamp(position.z, b.min.z, b.max.z));
			return (layerMask >> c.gameObject.layer & 1) != 0 && Vector3.Distance(nearest, position) <= radius;
		}).ToArray();
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Coin" };
		public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
	}

	// a perspective camera of a fixed size in pixels, looking along its forward
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public int pixelWidth = 800, pixelHeight = 600;
		internal float tan => Tan(fieldOfView * PI / 360);
		internal float aspect => (float)pixelWidth / pixelHeight;

		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation
			* new Vector3((position.x / pixelWidth * 2 - 1) * tan * aspect, (position.y / pixelHeight * 2 - 1) * tan, 1));
	}

	public static class GeometryUtility
	{
		// near, far, left, right, bottom, top, facing inwards
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			float v = Atan(camera.tan), h = Atan(camera.tan * camera.aspect);
			var n = new[] { new Vector3(0, 0, 1), new Vector3(0, 0, -1), new Vector3(Cos(h), 0, Sin(h)), new Vector3(-Cos(h), 0, Sin(h)), new Vector3(0, Cos(v), Sin(v)), new Vector3(0, -Cos(v), Sin(v)) };
			var k = new[] { camera.nearClipPlane, -camera.farClipPlane, 0, 0, 0, 0 };
			return n.Select((m, i) =>
			{
				var w = camera.transform.rotation * m;
				return new Plane { normal = w, distance = -Vector3.Dot(w, camera.transform.position) - k[i] };
			}).ToArray();
		}

		// inside or crossing: the box's corner furthest along each normal is on the inner side
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) => planes.All(p => p.distance + Vector3.Dot(p.normal,
			new Vector3(p.normal.x >= 0 ? bounds.max.x : bounds.min.x, p.normal.y >= 0 ? bounds.max.y : bounds.min.y, p.normal.z >= 0 ? bounds.max.z : bounds.min.z)) >= 0);
	}
}
