// Stand-in for the Unity engine, which can't run here: vectors, rotations, boxes and random numbers.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => System.MathF.Sqrt(Dot(this, this));
		/// <summary>
		/// Any index other than 0 or 1 reads z here, unlike Unity's indexer, which throws for an
		/// index outside 0 to 2.
		/// </summary>
		internal float this[int i] => i == 0 ? x : i == 1 ? y : z;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
		public static Vector3 operator -(Vector3 a) => a * -1;
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && this == v;
		public override int GetHashCode() => (x, y, z).GetHashCode();
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * System.Math.Clamp(t, 0, 1);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			var d = target - current;
			return d.magnitude <= maxDistanceDelta ? target : current + d / d.magnitude * maxDistanceDelta;
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	}

	// rotations in System.Numerics' quaternions
	public struct Quaternion
	{
		internal System.Numerics.Quaternion q;
		Quaternion(System.Numerics.Quaternion q) { this.q = q; }

		public static Quaternion identity => new Quaternion(System.Numerics.Quaternion.Identity);
		// radians, z then x then y, as Unity's obsolete form
		public static Quaternion EulerAngles(float x, float y, float z) => new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(y, x, z));
		internal Quaternion inverse => new Quaternion(System.Numerics.Quaternion.Inverse(q));
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

		public static Vector3 operator *(Quaternion r, Vector3 v)
		{
			var n = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), r.q);
			return new Vector3(n.X, n.Y, n.Z);
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min => center - size / 2;
		public Vector3 max => center + size / 2;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction / direction.magnitude; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	// the points p with Dot(normal, p) + distance >= 0 are on its inner side
	public struct Plane
	{
		public Vector3 normal;
		public float distance;
	}

	public struct Color
	{
		/// <summary>
		/// There is no alpha channel here, unlike Unity's Color, whose red, green and blue have
		/// alpha 1.
		/// </summary>
		public float r, g, b;
		public static Color red => new Color { r = 1 };
		public static Color green => new Color { g = 1 };
		public static Color blue => new Color { b = 1 };
	}

	public static class Mathf
	{
		public static int Clamp(int value, int min, int max) => System.Math.Clamp(value, min, max);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int Range(int min, int max) => rng.Next(min, max);
		/// <summary>
		/// This seeds System.Random, so a seed gives other numbers than Unity's own generator
		/// would.
		/// </summary>
		public static void InitState(int seed) => rng = new System.Random(seed);
	}
}
