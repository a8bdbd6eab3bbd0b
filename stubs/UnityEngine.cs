// Stand-in for the Unity engine, which can't run here: a plain stand-in with only the members that the
// game's scripts call, plus Engine, the host's calls that run a frame and clear the scene. Nothing is
// drawn or heard; nothing turns (no rotation); colliders are axis-aligned boxes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2 (float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }
	public static Vector3 down { get { return new Vector3(0, -1, 0); } }
	public float this[int i] {
		get { return i == 0 ? x : i == 1 ? y : z; }
		set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
	}
	public void Normalize () {
		float m = (float)Math.Sqrt(x * x + y * y + z * z);
		this = m > 0 ? this * (1 / m) : new Vector3();
	}
	public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator - (Vector3 a, Vector3 b) { return a + b * -1; }
	public static Vector3 operator * (Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
	public override string ToString () { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
}

public struct Quaternion {
	public static Quaternion identity;
}

public record struct Color (float r, float g, float b, float a) {
	public static Color white { get { return new Color(1, 1, 1, 1); } }
	public static Color red { get { return new Color(1, 0, 0, 1); } }
}

public struct Ray {
	public Vector3 origin, direction;
	public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; direction.Normalize(); this.direction = direction; }
}

public struct RaycastHit {
	public Collider collider;
	public Vector3 point;
}

public struct LayerMask {
	public int value;
	public static implicit operator int (LayerMask mask) { return mask.value; }
}

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
public enum RuntimePlatform { WindowsPlayer, Android }
public enum KeyCode { Escape }
public enum AudioRolloffMode { Logarithmic, Linear }

public static class Mathf {
	public const float Infinity = float.PositiveInfinity;
	public static float Abs (float f) { return Math.Abs(f); }
}

public static class Random {
	static System.Random random = new System.Random();
	public static int Range (int min, int max) { return random.Next(min, max); }
}

public static class Time {
	public static float time, deltaTime;
}

public static class Screen {
	public static int width = 800, height = 480;
}

public static class Application {
	public static RuntimePlatform platform;
	// Set by Quit, for the host.
	public static bool Quitted;
	public static void Quit () { Quitted = true; }
}

// Fed by the host: keys held by name, and keys pressed in this frame.
public static class Input {
	public static HashSet<string> Held = new HashSet<string>(), Down = new HashSet<string>();
	public static bool GetKey (string name) { return Held.Contains(name); }
	public static bool GetKeyDown (KeyCode key) { return Down.Contains(key.ToString()); }
}

public static class PlayerPrefs {
	static Dictionary<string, object> prefs = new Dictionary<string, object>();
	/// <summary>
	/// Values are kept in memory only, so they last until the process ends or DeleteAll runs,
	/// unlike Unity, which stores them on disk.
	/// </summary>
	static T Get<T> (string key, T value) { object v; return prefs.TryGetValue(key, out v) ? (T)v : value; }
	public static int GetInt (string key, int value) { return Get(key, value); }
	public static float GetFloat (string key, float value) { return Get(key, value); }
	public static void SetInt (string key, int value) { prefs[key] = value; }
	public static void SetFloat (string key, float value) { prefs[key] = value; }
	public static void DeleteAll () { prefs.Clear(); }
}

public class Object {
	public string name;
	/// <summary>
	/// This is only a null test; Unity also gives false for a destroyed object.
	/// </summary>
	public static implicit operator bool (Object o) { return o != null; }
	// Clones a GameObject with its components and children, as a new root object.
	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
		// Only a GameObject can be cloned here; Unity also accepts a component.
		GameObject go = ((GameObject)original).Clone(null);
		go.name += "(Clone)";
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}
}

public class GameObject : Object {
	public string tag = "Untagged";
	public int layer;
	public bool activeSelf = true;
	public Transform transform;
	internal List<Component> components = new List<Component>();

	public GameObject (string name) {
		this.name = name;
		Engine.Objects.Add(this);
		transform = AddComponent<Transform>();
	}
	public bool active { get { return activeSelf; } }
	public bool activeInHierarchy { get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }
	public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	public void SetActive (bool value) { activeSelf = value; }
	public void SetActiveRecursively (bool value) { foreach (GameObject go in Tree()) go.activeSelf = value; }

	public static GameObject Find (string name) { return Engine.Objects.Find(o => o.name == name && o.activeInHierarchy); }
	public T GetComponent<T> () where T : Component { return components.OfType<T>().FirstOrDefault(); }
	public T[] GetComponents<T> () where T : Component { return components.OfType<T>().ToArray(); }
	public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }
	public Component AddComponent (string type) { return AddComponent(typeof(Object).Assembly.GetType("UnityEngine." + type) ?? typeof(Object).Assembly.GetType(type)); }
	public Component AddComponent (Type type) {
		Component c = (Component)Activator.CreateInstance(type);
		c.gameObject = this;
		components.Add(c);
		return c;
	}

	// The object and all below it.
	internal IEnumerable<GameObject> Tree () {
		return new[] { this }.Concat(Engine.Objects.Where(o => o.transform.parent == transform).ToList().SelectMany(o => o.Tree()));
	}
	internal GameObject Clone (Transform parent) {
		GameObject go = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
		go.components = components.Select(c => c.CloneTo(go)).ToList();
		go.transform = go.GetComponent<Transform>();
		go.transform.parent = parent;
		foreach (GameObject child in Engine.Objects.Where(o => o.transform.parent == transform).ToList())
			child.Clone(go.transform);
		return go;
	}

	public void SendMessage (string name, object value = null) { Send(new[] { this }, name, value, SendMessageOptions.RequireReceiver); }
	public void SendMessageUpwards (string name, object value) {
		List<GameObject> up = new List<GameObject>();
		for (Transform t = transform; t; t = t.parent)
			up.Add(t.gameObject);
		Send(up, name, value, SendMessageOptions.RequireReceiver);
	}
	// Calls the method of that name, with 0 or 1 argument, on every behaviour of those objects.
	internal static void Send (IEnumerable<GameObject> objects, string name, object value, SendMessageOptions options) {
		bool received = false;
		foreach (MonoBehaviour b in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()) {
			MethodInfo m = b.GetType().GetMethod(name, MonoBehaviour.Flags);
			if (m == null)
				continue;
			m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
			received = true;
		}
		if (!received && options == SendMessageOptions.RequireReceiver)
			Console.Error.WriteLine("SendMessage " + name + " has no receiver!");
	}
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform { get { return gameObject.transform; } }
	public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
	public void SendMessage (string name, object value) { gameObject.SendMessage(name, value); }
	public void SendMessage (string name, SendMessageOptions options) { GameObject.Send(new[] { gameObject }, name, null, options); }
	public void BroadcastMessage (string name, SendMessageOptions options = SendMessageOptions.RequireReceiver) { GameObject.Send(gameObject.Tree(), name, null, options); }
	internal virtual Component CloneTo (GameObject go) {
		// Fields are copied as they stand, so a cloned component still points at the original's
		// objects. Unity's Instantiate instead redirects references inside the copied hierarchy to
		// the copies.
		Component c = (Component)MemberwiseClone();
		c.gameObject = go;
		return c;
	}
}

public class Transform : Component {
	public Transform parent;
	public Vector3 localPosition;
	public Quaternion rotation;
	public Vector3 position {
		get { return parent ? parent.position + localPosition : localPosition; }
		set { localPosition = parent ? value - parent.position : value; }
	}
	public Vector3 forward { get { return Vector3.forward; } }
	public Vector3 TransformDirection (Vector3 direction) { return direction; }
	public void Translate (Vector3 translation) { position += translation; }
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	internal int stage; // 1 after Awake, 2 after Start

	internal override Component CloneTo (GameObject go) {
		MonoBehaviour b = (MonoBehaviour)base.CloneTo(go);
		b.stage = 0;
		return b;
	}
	internal object Call (string method) {
		MethodInfo m = GetType().GetMethod(method, Flags, Type.EmptyTypes);
		return m == null ? null : m.Invoke(this, null);
	}
	public void Invoke (string method, float time) { Engine.Pending.Add(new Engine.Call { Behaviour = this, Method = method, At = Time.time + time }); }
	public void CancelInvoke (string method) { Engine.Pending.RemoveAll(c => c.Behaviour == this && c.Method == method && c.Routine == null); }
	// The first step runs at once; each `yield return null` waits a frame.
	public void StartCoroutine (string method) {
		IEnumerator routine = (IEnumerator)Call(method);
		if (routine.MoveNext())
			Engine.Pending.Add(new Engine.Call { Behaviour = this, Method = method, Routine = routine });
	}
	public void StopCoroutine (string method) { Engine.Pending.RemoveAll(c => c.Behaviour == this && c.Method == method && c.Routine != null); }
}

public class GUITexture : Behaviour {}

// Plays for 0.1 s.
public class ParticleSystem : Component {
	float end = -1;
	public bool isPlaying { get { return Time.time < end; } }
	public void Play () { end = Time.time + 0.1f; }
}

public class AudioClip : Object {
	public float length = 1;
}

public class AudioSource : Behaviour {
	public AudioClip clip;
	public bool loop, playOnAwake;
	public float volume = 1;
	public AudioRolloffMode rolloffMode;
	bool playing;
	float start;
	/// <summary>
	/// AudioClip.length defaults to 1 here, so a source that does not loop plays for 1 s of game
	/// time; Unity takes the length from the clip's audio.
	/// </summary>
	public bool isPlaying { get { return playing && (loop || Time.time - start < clip.length); } }
	public void Play () { playing = clip; start = Time.time; }
	public void Stop () { playing = false; }
}

// Carries the push it is given; no gravity or collision here.
public class Rigidbody : MonoBehaviour {
	public Vector3 velocity;
	public void AddForce (Vector3 force) { velocity += force * 0.02f; }
	void Update () { transform.position += velocity * Time.deltaTime; }
}

public class Camera : Behaviour {
	public float fov = 60, farClipPlane = 1000;
	public static Camera main { get { return Engine.Objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); } }
	public static Camera mainCamera { get { return main; } }
	public Ray ScreenPointToRay (Vector3 point) {
		float t = (float)Math.Tan(fov * Math.PI / 360) / (Screen.height * 0.5f);
		return new Ray(transform.position, new Vector3((point.x - Screen.width * 0.5f) * t, (point.y - Screen.height * 0.5f) * t, 1));
	}
}

public class Collider : Component {
	public Vector3 size = new Vector3(1, 1, 1);
	internal Vector3 min { get { return transform.position - size * 0.5f; } }
	internal Vector3 max { get { return transform.position + size * 0.5f; } }
	internal static IEnumerable<Collider> Active () {
		return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>());
	}
}

public class BoxCollider : Collider {}

public static class Physics {
	/// <summary>
	/// Because near starts at 0, a collider that holds the ray's origin is hit here at distance 0.
	/// Unity's Raycast does not detect colliders the ray starts inside.
	/// </summary>
	public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
		hit = new RaycastHit();
		float best = maxDistance;
		foreach (Collider c in Collider.Active().Where(c => (layerMask >> c.gameObject.layer & 1) != 0)) {
			float near = 0, far = best;
			for (int i = 0; i < 3 && near <= far; i++) {
				float o = ray.origin[i], d = ray.direction[i];
				if (d == 0) {
					if (o < c.min[i] || o > c.max[i])
						far = -1;
					continue;
				}
				float a = (c.min[i] - o) / d, b = (c.max[i] - o) / d;
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			if (near <= far) {
				best = near;
				hit.collider = c;
				hit.point = ray.origin + ray.direction * near;
			}
		}
		return hit.collider;
	}
}

// A box of radius and height around center that stops against the box colliders, one axis at a time.
public class CharacterController : Component {
	public Vector3 center;
	public float radius = 0.5f, height = 2;
	public bool isGrounded;
	public void Move (Vector3 motion) {
		Vector3 p = transform.position, half = new Vector3(radius, height * 0.5f, radius);
		isGrounded = false;
		for (int i = 0; i < 3; i++) {
			p[i] += motion[i];
			foreach (Collider c in Collider.Active()) {
				Vector3 lo = p + center - half, hi = p + center + half;
				if (lo.x >= c.max.x || hi.x <= c.min.x || lo.y >= c.max.y || hi.y <= c.min.y || lo.z >= c.max.z || hi.z <= c.min.z)
					continue;
				if (motion[i] > 0) {
					p[i] = c.min[i] - half[i] - center[i];
				} else {
					p[i] = c.max[i] + half[i] - center[i];
					isGrounded |= i == 1;
				}
			}
		}
		transform.position = p;
	}
}

// The host's calls: Frame runs one frame, Clear empties the scene.
public static class Engine {
	internal class Call {
		public MonoBehaviour Behaviour;
		public string Method;
		public float At;
		public IEnumerator Routine;
	}
	public static List<GameObject> Objects = new List<GameObject>();
	internal static List<Call> Pending = new List<Call>();

	public static void Frame (float deltaTime) {
		Time.deltaTime = deltaTime;
		Time.time += deltaTime;
		List<MonoBehaviour> live = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		foreach (MonoBehaviour b in live.Where(b => b.stage == 0)) {
			b.stage = 1;
			b.Call("Awake");
		}
		foreach (MonoBehaviour b in live.Where(b => b.stage == 1 && b.enabled)) {
			b.stage = 2;
			b.Call("Start");
		}
		foreach (MonoBehaviour b in live.Where(b => b.stage == 2 && b.enabled && b.gameObject.activeInHierarchy))
			b.Call("Update");
		foreach (Call c in Pending.ToList()) {
			// A coroutine steps once every frame whatever it yields, so a yielded wait lasts one
			// frame, unlike Unity, which honours WaitForSeconds.
			if (c.Routine != null ? c.Routine.MoveNext() : c.At > Time.time)
				continue;
			Pending.Remove(c);
			if (c.Routine == null)
				c.Behaviour.Call(c.Method);
		}
		Input.Down.Clear();
	}

	public static void Clear () {
		Objects.Clear();
		Pending.Clear();
		Time.time = 0;
		Input.Held.Clear();
		Application.Quitted = false;
	}
}

}
