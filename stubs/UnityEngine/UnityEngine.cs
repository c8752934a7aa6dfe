// A plain stand-in for the Unity engine: only the members that the scripts of src/, the example and
// the tests call, a frame loop, a plain physics step and circle contacts. No renderer and no sound:
// Debug.Log and AudioSource.Play write a line to standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0f, 0f);
	public float magnitude => (float)Math.Sqrt(x * x + y * y);
	public Vector2 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : zero;
	public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public override bool Equals(object o) => o is Vector2 v && this == v;
	public override int GetHashCode() => (x, y).GetHashCode();
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : new Vector3();
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion {
	public static Quaternion identity => new Quaternion();
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public class Object {
	string n;
	internal bool gone;
	public virtual string name { get => n; set => n = value; }
	public static implicit operator bool(Object o) => o is not null && !o.gone;
	/// <summary>
	/// Ignores the rotation argument, unlike Unity, which gives the copy that rotation. Here the
	/// copy keeps the original's own angle, and only its position is set.
	/// </summary>
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Copy(original, position);
	public static void Destroy(Object o) { if (o) Engine.doomed.Add(o); }
	public static T[] FindObjectsOfType<T>() where T : Component => Engine.Live<T>().ToArray();
}

public class Component : Object {
	internal GameObject go;
	public GameObject gameObject => go;
	public Transform transform => go.transform;
	public string tag => go.tag;
	public override string name { get => go.name; set => go.name = value; }
	public T GetComponent<T>() where T : Component => go.GetComponent<T>();
}

public class Behaviour : Component {
	/// <summary>
	/// Only the collision step reads this flag here. A disabled MonoBehaviour still gets
	/// FixedUpdate and Update, unlike Unity, which stops calling both on it.
	/// </summary>
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	internal bool woke, began;
	public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
}

public class GameObject : Object {
	internal List<Component> comps = new List<Component>();
	internal bool active = true;
	public string tag = "Untagged";
	public GameObject(string name) {
		this.name = name;
		Add(new Transform());
		Engine.all.Add(this);
	}
	public Transform transform => (Transform)comps[0];
	public bool activeSelf => active;
	internal bool live => !gone && active && (transform.p == null || transform.p.go.live);
	public void SetActive(bool value) => active = value;
	public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
	internal Component Add(Component c) { c.go = this; comps.Add(c); return c; }
	public T GetComponent<T>() where T : Component => comps.OfType<T>().FirstOrDefault();
	public static GameObject Find(string name) => Engine.all.FirstOrDefault(g => g.live && g.name == name);
}

// Rotation is about z only; scale and rotation of parents carry their children.
public class Transform : Component, IEnumerable {
	internal Vector3 lp;
	internal float la;
	internal Transform p;
	internal List<Transform> kids = new List<Transform>();
	public Vector3 localScale = new Vector3(1f, 1f, 1f);
	internal Vector3 scale => p == null ? localScale : Mul(p.scale, localScale, false);
	internal float angle => p == null ? la : p.angle + la;
	public Vector3 eulerAngles => new Vector3(0f, 0f, (angle % 360f + 360f) % 360f);
	public Vector3 position {
		get => p == null ? lp : p.position + Turn(Mul(p.scale, lp, false), p.angle);
		set => lp = p == null ? value : Mul(p.scale, Turn(value - p.position, -p.angle), true);
	}
	public Transform parent {
		get => p;
		set {
			Vector3 w = position;
			float a = angle;
			p?.kids.Remove(this);
			p = value;
			p?.kids.Add(this);
			la = a - (p == null ? 0f : p.angle);
			position = w;
		}
	}
	public void Rotate(Vector3 eulers) => la += eulers.z;
	public void Translate(Vector3 translation) => position += Turn(translation, angle);
	public Transform GetChild(int index) => kids[index];
	public IEnumerator GetEnumerator() => kids.GetEnumerator();
	static Vector3 Mul(Vector3 s, Vector3 v, bool divide) => divide
		? new Vector3(v.x / s.x, v.y / s.y, v.z / s.z) : new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
	static Vector3 Turn(Vector3 v, float deg) {
		double r = deg * Math.PI / 180.0, c = Math.Cos(r), s = Math.Sin(r);
		return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
	}
}

public class Camera : Behaviour {
	public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
}

public class Rigidbody2D : Component {
	public Vector2 velocity;
	public float angularVelocity, mass = 1f, drag, angularDrag = 0.05f;
	public void AddForce(Vector2 force) => velocity = velocity + force * (Time.deltaTime / mass);
	public void AddTorque(float torque) => angularVelocity += torque / mass * Time.deltaTime;
}

public abstract class Collider2D : Behaviour {
	public bool isTrigger;
	internal abstract float Reach(Vector3 s);
}

public class CircleCollider2D : Collider2D {
	public float radius = 0.5f;
	internal override float Reach(Vector3 s) => radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
}

// Counts as the circle around the box.
public class BoxCollider2D : Collider2D {
	public Vector2 size = new Vector2(1f, 1f);
	internal override float Reach(Vector3 s) => new Vector2(size.x * s.x / 2f, size.y * s.y / 2f).magnitude;
}

public struct ContactPoint2D {
	public Vector2 point;
}

public class Collision2D {
	public Collider2D collider;
	public Rigidbody2D rigidbody;
	public GameObject gameObject;
	public ContactPoint2D[] contacts;
}

public class SpriteRenderer : Component {
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int sortingOrder;
}

public class TextMesh : Component {
	public string text = "";
}

public class AudioClip : Object {
}

public class AudioSource : Behaviour {
	public AudioClip clip;
	public void Play() { if (clip) Console.WriteLine(clip.name); }
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
}

public static class Input {
	internal static HashSet<string> now = new HashSet<string>(), was = new HashSet<string>();
	public static bool GetKey(string name) => now.Contains(name);
	public static bool GetKeyDown(string name) => now.Contains(name) && !was.Contains(name);
	public static bool GetKeyUp(string name) => was.Contains(name) && !now.Contains(name);
}

public static class Time {
	public static float time { get; internal set; }
	/// <summary>
	/// A fixed 0.02 seconds every frame, unlike Unity, where deltaTime follows the real frame time.
	/// So 50 frames are always one second here, and each frame runs FixedUpdate exactly once, where
	/// Unity may run it zero or more times.
	/// </summary>
	public static float deltaTime => 0.02f;
}

public static class Application {
	public static int loadedLevel { get; internal set; }
	public static void LoadLevel(int index) => Engine.next = index;
}

public static class Random {
	static System.Random r = new System.Random();
	public static void InitState(int seed) => r = new System.Random(seed);
	public static int Range(int min, int max) => min < max ? r.Next(min, max) : min;
	public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
}

// The stand-in's own: the host registers a builder for each level and runs frames with keys held.
public static class Engine {
	internal static List<GameObject> all = new List<GameObject>();
	internal static List<Object> doomed = new List<Object>();
	internal static List<(MonoBehaviour b, string m, float t)> invokes = new List<(MonoBehaviour, string, float)>();
	internal static int? next;
	static Dictionary<int, Action> levels = new Dictionary<int, Action>();
	static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
	static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

	public static void AddLevel(int index, Action build) => levels[index] = build;

	internal static IEnumerable<T> Live<T>() => all.Where(g => g.live).SelectMany(g => g.comps.OfType<T>()).ToList();

	public static void Frame(params string[] keys) {
		Input.was = Input.now;
		Input.now = new HashSet<string>(keys);
		Time.time += Time.deltaTime;
		// Awake waits for the next Frame here, unlike Unity, which calls it as soon as an active
		// object is created or instantiated. A level built at the end of one frame wakes and
		// starts together on the following one.
		foreach (var b in Live<MonoBehaviour>().Where(b => !b.woke)) { b.woke = true; Send(b, "Awake"); }
		foreach (var b in Live<MonoBehaviour>().Where(b => !b.began)) { b.began = true; Send(b, "Start"); }
		var run = Live<MonoBehaviour>().Where(b => b.began).ToList();
		foreach (var b in run.Where(b => b.go.live)) Send(b, "FixedUpdate");
		Physics();
		foreach (var b in run.Where(b => b.go.live)) Send(b, "Update");
		foreach (var v in invokes.Where(v => v.t <= Time.time + 1e-4f).ToList()) {
			invokes.Remove(v);
			if (v.b) Send(v.b, v.m);
		}
		foreach (var o in doomed.ToList()) Remove(o);
		doomed.Clear();
		if (next is int i) {
			next = null;
			foreach (var g in all.ToList()) Remove(g);
			invokes.Clear();
			Application.loadedLevel = i;
			levels[i]();
		}
	}

	static void Send(Component c, string m, params object[] args) {
		if (!methods.TryGetValue((c.GetType(), m), out var f))
			methods[(c.GetType(), m)] = f = c.GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		f?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	static void Remove(Object o) {
		if (o is GameObject g) {
			foreach (var k in g.transform.kids.ToList()) Remove(k.go);
			g.transform.p?.kids.Remove(g.transform);
			all.Remove(g);
			g.comps.ForEach(c => c.gone = true);
		}
		else ((Component)o).go.comps.Remove((Component)o);
		o.gone = true;
	}

	// Copies the whole object with its children, components and public fields; references into the
	// copied hierarchy point at the copy.
	internal static Object Copy(Object original, Vector3 position) {
		var map = new Dictionary<Object, Object>();
		var src = original as GameObject ?? ((Component)original).go;
		var top = Clone(src, null, map);
		top.name = src.name + "(Clone)";
		top.transform.position = position;
		foreach (var (s, c) in map)
			if (s is Component && !(s is Transform))
				foreach (var f in s.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					var v = f.GetValue(s);
					f.SetValue(c, v is Object o && map.TryGetValue(o, out var to) ? to : v);
				}
		return map[original];
	}

	static GameObject Clone(GameObject s, Transform parent, Dictionary<Object, Object> map) {
		var g = new GameObject(s.name) { tag = s.tag, active = s.active };
		var t = g.transform;
		map[s] = g;
		map[s.transform] = t;
		if (parent != null) {
			t.p = parent;
			parent.kids.Add(t);
			t.lp = s.transform.lp;
			t.la = s.transform.la;
		}
		t.localScale = s.transform.localScale;
		foreach (var c in s.comps.Skip(1)) map[c] = g.Add((Component)Activator.CreateInstance(c.GetType()));
		foreach (var k in s.transform.kids) Clone(k.go, t, map);
		return g;
	}

	static Rigidbody2D Body(Collider2D c) {
		for (var t = c.transform; t != null; t = t.p)
			if (t.GetComponent<Rigidbody2D>() is Rigidbody2D r) return r;
		return null;
	}

	// No gravity; drag damps; bodies are not pushed apart. A pair that starts to overlap gets one
	// message on each side.
	static void Physics() {
		float dt = Time.deltaTime;
		foreach (var r in Live<Rigidbody2D>()) {
			r.velocity = r.velocity * (1f / (1f + r.drag * dt));
			r.angularVelocity *= 1f / (1f + r.angularDrag * dt);
			r.transform.position += (Vector3)(r.velocity * dt);
			r.transform.la += r.angularVelocity * dt;
		}
		var cs = Live<Collider2D>().Where(c => c.enabled).ToList();
		var now = new HashSet<(Collider2D, Collider2D)>();
		for (int i = 0; i < cs.Count; i++)
			for (int j = i + 1; j < cs.Count; j++) {
				Collider2D a = cs[i], b = cs[j];
				if (Body(a) == Body(b)) continue;
				Vector3 pa = a.transform.position, pb = b.transform.position;
				float ra = a.Reach(a.transform.scale), rb = b.Reach(b.transform.scale);
				if (((Vector2)(pb - pa)).magnitude >= ra + rb) continue;
				now.Add((a, b));
				if (touching.Contains((a, b)) || !a.enabled || !b.enabled) continue;
				if (a.isTrigger || b.isTrigger) {
					Tell(a, "OnTriggerEnter2D", b);
					Tell(b, "OnTriggerEnter2D", a);
				}
				else {
					Vector2 point = pa + (pb - pa) * (ra / (ra + rb));
					Tell(a, "OnCollisionEnter2D", Hit(b, point));
					Tell(b, "OnCollisionEnter2D", Hit(a, point));
				}
			}
		touching = now;
	}

	static Collision2D Hit(Collider2D c, Vector2 point) {
		var r = Body(c);
		return new Collision2D { collider = c, rigidbody = r, gameObject = r ? r.go : c.go, contacts = new[] { new ContactPoint2D { point = point } } };
	}

	static void Tell(Collider2D c, string m, object arg) {
		var r = Body(c);
		foreach (var b in c.go.comps.OfType<MonoBehaviour>().ToList()) Send(b, m, arg);
		if (r && r.go != c.go)
			foreach (var b in r.go.comps.OfType<MonoBehaviour>().ToList()) Send(b, m, arg);
	}
}

}
