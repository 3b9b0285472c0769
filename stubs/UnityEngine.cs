// Stand-in for the game engine's scripting API (namespace UnityEngine), not the engine: only the members that the
// game's scripts call, with the engine behaviour that they rely on, and Engine, through which the start plays the
// engine's part. No rendering; physics is boxes alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		internal virtual bool Gone => false;

		// A destroyed object compares equal to null.
		static bool IsNull(Object o) => (object)o == null || o.Gone;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		// Copies a template with its components and their field values into the scene; returns the copy of the original's kind.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name) { tag = source.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
				copy.Add((Component)c.MemberwiseClone());
			return original is GameObject ? copy : copy.components.First(c => c.GetType() == original.GetType());
		}

		// The object and its children leave the scene at the end of the frame.
		public static void Destroy(Object obj) => Engine.toDestroy.Add((GameObject)obj);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool destroyed;

		internal override bool Gone => destroyed;

		// A template (prefab) is made with inScene false: only its copies are in the scene.
		public GameObject(string name, bool inScene = true)
		{
			this.name = name;
			transform = Add(new Transform());
			if (inScene)
				Engine.scene.Add(this);
		}

		internal T Add<T>(T c) where T : Component
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// Each public GUIStyle left empty gets one named after its field, as the editor fills them.
		public T AddComponent<T>() where T : Component, new()
		{
			T c = Add(new T());
			foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.FieldType == typeof(GUIStyle) && f.GetValue(c) == null))
				f.SetValue(c, new GUIStyle { name = f.Name });
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(o => o.tag == tag).ToArray();

		public void SendMessage(string method, object value)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				b.Call(method, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		internal override bool Gone => gameObject.destroyed;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		// Message methods (Start, Update, OnGUI ...) are called by name, whatever their access.
		internal object Call(string method, params object[] args) =>
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

		// Runs the routine to its first yield; a WaitForSeconds resumes it after that much game time.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				Engine.coroutines.Add((this, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	// Children move with their parent and are destroyed with it.
	public class Transform : Component
	{
		Vector3 place;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Quaternion rotation;

		public Vector3 position
		{
			get => place;
			set
			{
				foreach (Transform child in children)
					child.position += value - place;
				place = value;
			}
		}

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		// Turned by the rotation's pitch (x) and yaw (y).
		public Vector3 forward
		{
			get
			{
				double pitch = rotation.eulerAngles.x * Math.PI / 180, yaw = rotation.eulerAngles.y * Math.PI / 180;
				return new Vector3((float)(Math.Cos(pitch) * Math.Sin(yaw)), (float)-Math.Sin(pitch), (float)(Math.Cos(pitch) * Math.Cos(yaw)));
			}
		}
	}

	public class Collider : Component
	{
		public Vector3 center, size;

		internal Vector3 min => transform.position + center - size / 2;
		internal Vector3 max => transform.position + center + size / 2;

		// Boxes that only touch do not overlap.
		internal bool Overlaps(Collider other)
		{
			for (int axis = 0; axis < 3; axis++)
				if (min[axis] >= other.max[axis] - 0.001f || other.min[axis] >= max[axis] - 0.001f)
					return false;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
	}

	public class ControllerColliderHit
	{
		public GameObject gameObject;
	}

	// A box moved by Move alone, one axis after another, stopping against the scene's other colliders.
	public class CharacterController : Collider
	{
		public bool isGrounded;

		public void Move(Vector3 motion)
		{
			isGrounded = false;
			List<Collider> hits = new List<Collider>();
			for (int axis = 0; axis < 3; axis++)
			{
				if (motion[axis] == 0)
					continue;
				Vector3 p = transform.position;
				p[axis] += motion[axis];
				transform.position = p;
				foreach (Collider other in Engine.Colliders().Where(c => c != this && Overlaps(c)))
				{
					float push = motion[axis] > 0 ? other.min[axis] - max[axis] : other.max[axis] - min[axis];
					// An overlap deeper than the step was there before it and does not throw the box back.
					if (Math.Abs(push) <= Math.Abs(motion[axis]) + 0.001f)
					{
						p = transform.position;
						p[axis] += push;
						transform.position = p;
						isGrounded |= axis == 1 && motion.y < 0;
					}
					if (!hits.Contains(other))
						hits.Add(other);
				}
			}
			foreach (Collider hit in hits)
				gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { gameObject = hit.gameObject });
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;

		// The force acts for one fixed step.
		public void AddForce(Vector3 force) => velocity += force / mass * Engine.Step;
	}

	public class ParticleEmitter : Component
	{
		public float minEnergy;
		public bool emit = true;
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public float this[int axis]
		{
			get => axis == 0 ? x : axis == 1 ? y : z;
			set
			{
				if (axis == 0) x = value;
				else if (axis == 1) y = value;
				else z = value;
			}
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	}

	// Kept as the Euler angles, in degrees, that it was made from.
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity => new Quaternion();
		public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 center => new Vector2(x + width / 2, y + height / 2);
		public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black => new Color(0, 0, 0);
		public static Color white => new Color(1, 1, 1);
		public static Color green => new Color(0, 1, 0);
		public static Color yellow => new Color(1, 0.92f, 0.016f);
	}

	public enum TextAnchor { UpperCenter }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public string name;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
	}

	// Records what it draws in the frame, in pixels from the top left; a Button is pressed in the frame in which the host's click falls inside it.
	public static class GUI
	{
		public static List<(string kind, Rect rect, string text, GUIStyle style)> drawn = new List<(string, Rect, string, GUIStyle)>();
		public static Vector2? click;

		public static void Box(Rect position, string text, GUIStyle style) => drawn.Add(("Box", position, text, style));
		public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(("Label", position, text, style));

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			drawn.Add(("Button", position, text, style));
			if (click == null || !position.Contains(click.Value))
				return false;
			click = null; // the first button under the click takes it
			return true;
		}
	}

	public struct Touch
	{
		public Vector2 position;
	}

	// The host sets the touches of each frame, in pixels from the bottom left.
	public static class Input
	{
		public static List<Touch> touches = new List<Touch>();

		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
	}

	public static class Screen
	{
		public static int width, height;
	}

	// deltaTime is the fixed step times timeScale, so 0 halts the game; time adds it up.
	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		// Either end may come out.
		public static float Range(float min, float max) => min + (max - min) * random.Next(16777217) / 16777216f;
		// Never max.
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static float Abs(float f) => Math.Abs(f);
		public static float Round(float f) => (float)Math.Round(f);
	}

	// Keeps its values in the plain text file that the host names, one "key value" a line, or in memory alone.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		static string file;

		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (file != null && File.Exists(file))
				foreach (string[] pair in File.ReadAllLines(file).Select(line => line.Split(' ')))
					values[pair[0]] = int.Parse(pair[1]);
		}

		public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			if (file != null)
				File.WriteAllLines(file, values.Select(pair => pair.Key + " " + pair.Value));
		}
	}

	public static class Application
	{
		// The scene is replaced at the end of the frame.
		public static void LoadLevel(string name) => Engine.levelToLoad = name;
	}

	// The host's side: scenes registered by name, one frame at a fixed step, the scene's objects.
	public static class Engine
	{
		public const float Step = 0.02f;
		public static List<GameObject> scene = new List<GameObject>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static List<GameObject> toDestroy = new List<GameObject>();
		internal static List<(MonoBehaviour owner, IEnumerator routine, float due)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
		internal static string levelToLoad;

		public static void Register(string name, Action build) => builders[name] = build;

		public static void Load(string name)
		{
			foreach (GameObject o in scene)
				o.destroyed = true;
			scene.Clear();
			toDestroy.Clear();
			coroutines.Clear();
			touching.Clear();
			builders[name]();
		}

		static IEnumerable<Component> Components() => scene.SelectMany(o => o.components);
		internal static IEnumerable<Collider> Colliders() => Components().OfType<Collider>();

		// Start and Main for the newcomers, bodies, Update, due coroutines, OnGUI; then destruction and a level to load.
		public static void Frame()
		{
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> behaviours = Components().OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
			{
				b.started = true;
				foreach (string message in new[] { "Start", "Main" })
					if (b.Call(message) is IEnumerator routine)
						b.StartCoroutine(routine);
			}
			MoveBodies();
			foreach (MonoBehaviour b in behaviours)
				b.Call("Update");
			foreach (var c in coroutines.Where(c => c.due <= Time.time).ToList())
			{
				coroutines.Remove(c);
				if (c.owner != null)
					c.owner.StartCoroutine(c.routine);
			}
			GUI.drawn.Clear();
			foreach (MonoBehaviour b in behaviours)
				b.Call("OnGUI");
			toDestroy.ForEach(Remove);
			toDestroy.Clear();
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				Load(name);
			}
		}

		// Each body moves by its velocity and sends OnTriggerEnter when its collider comes to overlap another.
		static void MoveBodies()
		{
			foreach (Rigidbody body in Components().OfType<Rigidbody>().ToList())
			{
				body.transform.position += body.velocity * Time.deltaTime;
				Collider mine = body.GetComponent<Collider>();
				foreach (Collider other in Colliders().Where(c => c != mine).ToList())
				{
					if (!mine.Overlaps(other))
						touching.Remove((mine, other));
					else if (touching.Add((mine, other)))
						body.gameObject.SendMessage("OnTriggerEnter", other);
				}
			}
		}

		static void Remove(GameObject o)
		{
			o.destroyed = true;
			scene.Remove(o);
			foreach (Transform child in o.transform.children.ToList())
				Remove(child.gameObject);
			o.transform.parent = null;
		}
	}
}
