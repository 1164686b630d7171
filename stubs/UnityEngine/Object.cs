// Stand-in for the Unity engine, which can't run here: objects, components, transforms and their messages.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// a destroyed object equals null, as in Unity
		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object b && this == b;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Only a GameObject can be cloned here, and a component throws at the cast, unlike Unity,
		/// which copies the component's whole object and returns the copied component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var g = Clone((GameObject)(Object)original);
			g.Wake();
			return (T)(Object)g;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var g = Clone((GameObject)original);
			g.transform.position = position;
			g.transform.rotation = rotation;
			g.Wake();
			return g;
		}

		// copies the hierarchy and its components' fields, pointing references inside it at the copies
		static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			void Copy(GameObject g)
			{
				map[g] = (Object)g.MemberwiseClone();
				foreach (var c in g.components) map[c] = (Object)c.MemberwiseClone();
				foreach (var t in g.transform.children) Copy(t.gameObject);
			}
			object Map(object v)
			{
				if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
				if (v is not IList l) return v;
				var n = v is System.Array a ? (IList)a.Clone() : (IList)System.Activator.CreateInstance(v.GetType(), l);
				for (int i = 0; i < n.Count; i++) n[i] = Map(n[i]);
				return n;
			}
			Copy(original);
			foreach (var c in map.Values)
			{
				for (var t = c.GetType(); t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(c, Map(f.GetValue(c)));
				if (c is MonoBehaviour b) b.awoken = b.started = false;
				if (c is GameObject g) GameObject.all.Add(g);
			}
			var root = (GameObject)map[original];
			root.transform.parent = null;
			return root;
		}

		/// <summary>
		/// Destruction is immediate and takes only a GameObject, unlike Unity, which destroys at
		/// the end of the frame and can remove a single component.
		/// </summary>
		public static void Destroy(Object obj)
		{
			var g = (GameObject)obj;
			g.transform.parent = null;
			foreach (var d in g.Tree().ToList())
			{
				d.destroyed = true;
				GameObject.all.Remove(d);
				d.components.ForEach(c => c.destroyed = true);
			}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal static bool loading;
		internal bool activeSelf = true;
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			all.Add(this);
		}

		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Turning an object on only runs Awakes not yet run, and turning it off calls nothing,
		/// whereas Unity also sends OnEnable and OnDisable.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			if (value) Wake();
		}

		// host side, as in Unity
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			Wake();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

		// Awake, once, when the object is first active in the scene; a level being built wakes when it is done
		internal void Wake()
		{
			if (loading) return;
			foreach (var g in Tree().Where(g => g.activeInHierarchy).ToList())
				foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
				{
					b.awoken = true;
					b.Send("Awake");
				}
		}

		internal void Send(string message, object arg) => components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Send(message, arg));
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		static Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Time.invokes.Add((this, methodName, Time.time + time, repeatRate));

		// a message by name, private ones too
		internal void Send(string message, object arg = null)
		{
			var key = (GetType(), message);
			if (!methods.TryGetValue(key, out var m))
				methods[key] = m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		Transform p;
		internal List<Transform> children = new List<Transform>();

		// keeps the world position and rotation
		public Transform parent
		{
			get => p;
			set
			{
				var w = position;
				var r = rotation;
				p?.children.Remove(this);
				p = value;
				p?.children.Add(this);
				position = w;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get => p == null ? localPosition : p.TransformPoint(localPosition);
			set => localPosition = p == null ? value : p.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => p == null ? localRotation : p.rotation * localRotation;
			set => localRotation = p == null ? value : p.rotation.inverse * value;
		}

		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		internal Vector3 lossyScale => p == null ? localScale : Vector3.Scale(p.lossyScale, localScale);
		internal Bounds box => new Bounds(position, lossyScale);

		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

		internal Vector3 TransformPoint(Vector3 v)
		{
			var q = localPosition + localRotation * Vector3.Scale(localScale, v);
			return p == null ? q : p.TransformPoint(q);
		}

		Vector3 InverseTransformPoint(Vector3 v)
		{
			var q = localRotation.inverse * ((p == null ? v : p.InverseTransformPoint(v)) - localPosition);
			return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
		}

		public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
	}
}
