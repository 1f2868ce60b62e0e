// A stand-in for the Unity engine, not Unity: only the part of UnityEngine that the game's scripts call,
// doing that part for real, and Engine, the player loop that Unity runs (steps, clicks, the screen's listing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 left => new Vector2(-1, 0);
		public static Vector2 right => new Vector2(1, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 left => new Vector3(-1, 0);
		public static Vector3 right => new Vector3(1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion { }
	public struct Rect { public float width, height; }

#pragma warning disable CS0660, CS0661
	public class Object {
		public string name;
		internal bool dead;
		internal T Alive<T>(T v) => dead ? throw new InvalidOperationException(name + " has been destroyed") : v;
		bool Gone => (this as Component)?.go.dead ?? dead;
		public static bool operator ==(Object a, Object b) => a is null || a.Gone ? b is null || b.Gone : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static GameObject Instantiate(GameObject original) {
			var map = new Dictionary<Object, Object>();
			var copy = Copy(original, map);
			copy.name += "(Clone)";
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != null; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (f.GetValue(c) is Object v && map.TryGetValue(v, out var n)) f.SetValue(c, n);
			foreach (var g in map.Values.OfType<GameObject>()) { g.asset = false; GameObject.all.Add(g); }
			foreach (var b in map.Values.OfType<MonoBehaviour>()) Engine.Send(b, "Awake");
			return copy;
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			var g = Instantiate(original);
			g.t.position = position;
			g.t.rotation = rotation;
			return g;
		}

		static GameObject Copy(GameObject o, Dictionary<Object, Object> map) {
			var g = new GameObject(o.name, true) { tag = o.tag, layer = o.layer, activeSelf = o.activeSelf };
			map[o] = g;
			map[o.t] = g.t;
			g.t.localPosition = o.t.localPosition;
			foreach (var c in o.comps) g.comps.Add((Component)(map[c] = (Component)c.MemberwiseClone()));
			foreach (var k in o.t.kids) Copy(k.go, map).t.SetParent(g.t, false);
			return g;
		}

		public static void Destroy(GameObject o) => Engine.doomed.Add(o);

		public static void DestroyImmediate(GameObject o) {
			if (o.dead) return;
			o.dead = true;
			GameObject.all.Remove(o);
			o.t.up?.kids.Remove(o.t);
			foreach (var k in o.t.kids.ToArray()) DestroyImmediate(k.go);
		}

		public static void DontDestroyOnLoad(GameObject o) => o.kept = true;
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new();
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		internal readonly Transform t;
		internal List<Component> comps = new();
		internal bool kept, asset;

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset) {
			this.name = name;
			t = new Transform { go = this };
			if (!(this.asset = asset)) all.Add(this);
		}

		// A prefab: an asset that runs nothing until it is instantiated.
		public static GameObject Prefab(string name) => new GameObject(name, true);

		public Transform transform => Alive(t);
		internal bool Active => activeSelf && (t.up == null || t.up.go.Active);
		public void SetActive(bool value) => Alive(this).activeSelf = value;
		public T GetComponent<T>() => Alive(comps).OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { go = this };
			Alive(comps).Add(c);
			if (!asset) Engine.Send(c, "Awake");
			return c;
		}

		public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.Active);
		public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.Active);
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go.Alive(go);
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion rotation;
		internal Transform up;
		internal List<Transform> kids = new();

		public Vector3 position {
			get => up == null ? localPosition : up.position + localPosition;
			set => localPosition = up == null ? value : value - up.position;
		}

		public void SetParent(Transform parent, bool worldPositionStays) {
			var world = position;
			up?.kids.Remove(this);
			(up = parent)?.kids.Add(this);
			if (worldPositionStays) position = world;
		}
	}

	public class RectTransform : Component { public Rect rect; }

	public class MonoBehaviour : Component {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, it = routine });
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class Animator : Component {
		/// <summary>
		/// Both do nothing in this stub, unlike Unity, which sets the parameter or plays the state
		/// on the animator.
		/// </summary>
		public void SetBool(string name, bool value) { }
		public void Play(string stateName) { }
	}

	public class Collider2D : Component { public Vector2 size = new Vector2(1, 1); }
	public class BoxCollider2D : Collider2D { }
	public struct RaycastHit2D { public Collider2D collider; }

	public static class Physics2D {
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = ~4) {
			var hit = new RaycastHit2D();
			foreach (var c in Engine.Live<Collider2D>().Where(c => (layerMask >> c.go.layer & 1) != 0)) {
				Vector2 p = c.go.t.position;
				float near = 0, far = distance;
				bool Slab(float o, float d, float at, float half) {
					if (d == 0) return Math.Abs(o - at) < half;
					float a = (at - half - o) / d, b = (at + half - o) / d;
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
					return near <= far;
				}
				// A collider that holds the origin is skipped here, unlike Unity, where by default
				// the ray reports it as hit at distance zero.
				bool inside = Math.Abs(origin.x - p.x) < c.size.x / 2 && Math.Abs(origin.y - p.y) < c.size.y / 2;
				if (!inside && Slab(origin.x, direction.x, p.x, c.size.x / 2) && Slab(origin.y, direction.y, p.y, c.size.y / 2)) {
					hit.collider = c;
					distance = near;
				}
			}
			return hit;
		}

		internal static bool Overlap(Collider2D a, Collider2D b) {
			Vector2 p = a.go.t.position, q = b.go.t.position;
			return Math.Abs(p.x - q.x) < (a.size.x + b.size.x) / 2 && Math.Abs(p.y - q.y) < (a.size.y + b.size.y) / 2;
		}
	}

	public static class Time {
		/// <summary>
		/// Always the fixed step in this stub, unlike Unity, where inside Update it is the time the
		/// last frame took.
		/// </summary>
		public static float deltaTime => Engine.Step;
	}

	public static class Random {
		static System.Random r = new();
		public static void InitState(int seed) => r = new System.Random(seed);
		public static int Range(int min, int max) => r.Next(min, max);
		public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which shows the ray in the editor.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public static class Engine {
		public const float Step = 0.02f;
		internal class Routine { public MonoBehaviour owner; public IEnumerator it; public double wake; }
		static double now;
		static List<Routine> routines = new();
		static HashSet<(Collider2D, Collider2D)> touching = new();
		static Dictionary<(Type, string), MethodInfo> found = new();
		internal static List<GameObject> doomed = new();

		internal static T[] Live<T>() => GameObject.all.Where(g => g.Active).SelectMany(g => g.comps.OfType<T>()).ToArray();

		// Calls a message as Unity does: by name, private or on a base class too.
		internal static void Send(Component c, string message, params object[] args) {
			var type = c.GetType();
			if (!found.TryGetValue((type, message), out var m))
				for (var t = type; t != null && m == null; t = t.BaseType)
					found[(type, message)] = m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { m?.Invoke(c, args); } catch (TargetInvocationException e) { Log(e.InnerException); }
		}

		static void Log(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message);

		internal static void Resume(Routine r) {
			routines.Remove(r);
			try { if (!r.it.MoveNext()) return; } catch (Exception e) { Log(e); return; }
			r.wake = now + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
			routines.Add(r);
		}

		static void Load(string scene) {
			SceneManager.next = null;
			SceneManager.scenes[scene]();
		}

		// Starts afresh in the named scene, with nothing kept.
		public static void Boot(string scene) {
			foreach (var g in GameObject.all.ToArray()) Object.DestroyImmediate(g);
			routines.Clear();
			Load(scene);
		}

		// Destroys what Destroy was given, at a step's end and before the next step.
		static void Flush() {
			foreach (var g in doomed.ToArray()) Object.DestroyImmediate(g);
			doomed.Clear();
		}

		// One fixed step of game time; a click lands in it as the event system's does, after Update.
		public static void Tick(GameObject clicked = null) {
			Flush();
			// Each step runs FixedUpdate and Update once apiece, unlike Unity, where Update
			// follows rendered frames and FixedUpdate may run zero or several times per frame.
			foreach (var b in Live<MonoBehaviour>().Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
			foreach (var b in Live<MonoBehaviour>().Where(b => b.started)) Send(b, "FixedUpdate");
			var cols = Live<Collider2D>();
			var overlaps = new HashSet<(Collider2D, Collider2D)>();
			// Trigger messages go to any two overlapping colliders here, unlike Unity, which needs
			// a Rigidbody2D on one of them and at least one set as a trigger.
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
					if (Physics2D.Overlap(cols[i], cols[j]) && overlaps.Add((cols[i], cols[j])) && !touching.Contains((cols[i], cols[j])))
						foreach (var (a, b) in new[] { (cols[i], cols[j]), (cols[j], cols[i]) })
							foreach (var m in a.go.comps.OfType<MonoBehaviour>().ToArray()) Send(m, "OnTriggerEnter2D", b);
			touching = overlaps;
			foreach (var b in Live<MonoBehaviour>().Where(b => b.started)) Send(b, "Update");
			var button = clicked != null ? clicked.GetComponent<Button>() : null;
			if (button != null && button.interactable) Send(button.target, button.method);
			foreach (var r in routines.ToArray())
				if (r.owner.go.dead) routines.Remove(r);
				else if (now + 1e-6 >= r.wake) Resume(r);
			Flush();
			if (SceneManager.next is string scene) {
				foreach (var g in GameObject.all.Where(g => g.t.up == null && !g.kept).ToArray()) Object.DestroyImmediate(g);
				Load(scene);
			}
			now += Step;
		}

		public static void Wait(float seconds) {
			for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Tick();
		}

		// Clicks the live object of that name; false when there is none.
		public static bool Click(string name) {
			var g = GameObject.Find(name);
			if (g != null) Tick(g);
			return g is not null;
		}

		// The screen: each live object with its position, text and slider value.
		public static string Show() => string.Join("\n", GameObject.all.Where(g => g.Active).Select(g => {
			var p = g.t.position;
			var text = g.GetComponent<Text>();
			var bar = g.GetComponent<Slider>();
			return $"{g.name} ({p.x:0.##}, {p.y:0.##})" + (text != null ? $" \"{text.text}\"" : "") + (bar != null ? $" {bar.value:0.##}" : "");
		}));
	}
}
