// A plain stand-in for the Unity engine (UnityEngine, UnityEngine.UI and the Android bridge), which can't be
// had here. No renderer, sound device or physics engine: a scene of objects and components, the frame loop
// (Player) with triggers, coroutines and Invoke, audio state, quit and screenshot, just enough for the game's
// scripts to run as they do in Unity. Only the members that the scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 0 ? this * (1 / m) : zero; } }

		public static float Magnitude(Vector3 v) { return v.magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Math.Clamp(t, 0, 1); return a + (b - a) * t; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static float value { get { return (float)random.NextDouble(); } }
		public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }
		public static void InitState(int seed) { random = new System.Random(seed); }
	}

	public static class Time
	{
		public static float timeScale = 1;
		/// <summary>
		/// Every frame lasts exactly Step times timeScale, unlike Unity, where deltaTime follows
		/// the real frame time.
		/// </summary>
		public static float deltaTime { get { return Player.Step * timeScale; } }
		public static float time { get { return (float)Player.now; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Application
	{
		// A folder that is there, as on the device.
		public static string persistentDataPath { get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "player-" + Environment.ProcessId)).FullName; } }

		public static void Quit()
		{
			Player.quit = true;
			Console.WriteLine("Application.Quit: the game has ended");
		}

		/// <summary>
		/// Only the name is recorded; the frame then writes an empty file instead of Unity's PNG
		/// image.
		/// </summary>
		public static void CaptureScreenshot(string filename) { Player.screenshot = filename; }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Object
	{
		public string name;

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// Unlike Unity, the clone is an empty object carrying none of the original's
			// components or children, and the rotation is ignored.
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			return (T)(Object)clone;
		}

		/// <summary>
		/// Takes only GameObjects; Unity also destroys single components.
		/// </summary>
		public static void Destroy(Object obj, float t) { Player.destroys.Add(new KeyValuePair<GameObject, double>((GameObject)obj, Player.now + t)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in Player.objects)
				if (go.activeInHierarchy)
					found.AddRange(go.components.FindAll(type.IsInstanceOfType));
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo((Component[])result);
			return result;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal bool destroyed;
		internal readonly List<Component> components = new List<Component>();

		// A RectTransform among the types makes the object a UI object, as in Unity.
		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			transform.gameObject = this;
			Player.objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;

		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// No OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour)
			{
				Player.behaviours.Add(component as MonoBehaviour);
				Player.Call(component, "Awake");
			}
			return component;
		}

		public T GetComponent<T>() { return (T)(object)components.Find(c => c is T); }

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T)
					found.Add((T)(object)c);
			foreach (Transform child in transform.children)
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public static GameObject Find(string name) { return Player.objects.Find(go => go.name == name && go.activeInHierarchy); }

		public static GameObject[] FindGameObjectsWithTag(string tag) { return Player.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public Vector3 position
		{
			// Parent rotation and scale are ignored, unlike Unity; the world position is just the
			// sum of the local positions.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform GetChild(int index) { return children[index]; }

		public void LookAt(Vector3 point)
		{
			Vector3 d = point - position;
			if (d.magnitude > 0)
				eulerAngles = new Vector3((float)(-Math.Asin(d.y / d.magnitude) * 180 / Math.PI), (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
		}

		// Only the vertical axis is used: position turns about the point in the x-z plane.
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			double a = angle * Math.PI / 180;
			Vector3 d = position - point;
			position = point + new Vector3((float)(d.x * Math.Cos(a) + d.z * Math.Sin(a)), d.y, (float)(d.z * Math.Cos(a) - d.x * Math.Sin(a)));
			eulerAngles = eulerAngles + axis * angle;
		}
	}

	public class RectTransform : Transform
	{
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Player.timers.Add(new Player.Timer { owner = this, method = methodName, due = Player.now + time, every = repeatRate }); }

		public void CancelInvoke(string methodName) { Player.timers.RemoveAll(t => t.owner == this && t.method == methodName); }

		public void StartCoroutine(string methodName) { StartCoroutine((IEnumerator)Player.Call(this, methodName)); }

		public void StartCoroutine(IEnumerator routine)
		{
			Player.Timer timer = new Player.Timer { owner = this, routine = routine };
			if (timer.Resume())
				Player.timers.Add(timer);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Renderer : Component
	{
		public bool enabled = true;

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		bool playing, paused;
		double from;

		/// <summary>
		/// With no clip length, a played source stays playing until Stop, where Unity's stops at
		/// the clip's end; volume changes nothing.
		/// </summary>
		public bool isPlaying { get { return playing && !paused && Player.now >= from; } }

		public void Play() { PlayDelayed(0); }
		public void PlayDelayed(float delay) { playing = true; paused = false; from = Player.now + delay; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		public void Stop() { playing = false; }
	}

	public class Texture2D : Object
	{
	}

	public class Sprite : Object
	{
	}

	/// <summary>
	/// Android's Java side: an object keeps its class name, its constructor's arguments and the calls made on it.
	/// </summary>
	public class AndroidJavaObject
	{
		public static AndroidJavaObject startedIntent;		// The intent of the last startActivity
		public readonly string className;
		public readonly object[] args;
		public readonly List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();

		public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }

		public void Call(string methodName, params object[] args)
		{
			calls.Add(new KeyValuePair<string, object[]>(methodName, args));
			if (methodName == "startActivity")
			{
				// Nothing reaches Java: each call is only recorded, and startActivity also keeps
				// and prints its intent.
				startedIntent = (AndroidJavaObject)args[0];
				Console.WriteLine("startActivity: " + startedIntent);
			}
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			if (className == "java.io.File" && methodName == "exists")
				return (T)(object)File.Exists((string)this.args[0]);
			// Other calls return the object itself rather than the Java method's result.
			return (T)(object)this;
		}

		/// <summary>
		/// Static members give new objects named after the class and member, or, for strings, the
		/// dotted name itself, not Java's values.
		/// </summary>
		public T CallStatic<T>(string methodName, params object[] args) { return (T)(object)new AndroidJavaObject(className + "." + methodName, args); }

		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(string))
				return (T)(object)(className + "." + fieldName);
			return (T)(object)new AndroidJavaObject(className + "." + fieldName);
		}

		public override string ToString()
		{
			string text = className + "(" + string.Join(", ", args) + ")";
			foreach (KeyValuePair<string, object[]> call in calls)
				text += " " + call.Key + "(" + string.Join(", ", call.Value) + ")";
			return text;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>
	/// The frame loop: fixed frames of 0.02 s of Start, FixedUpdate and triggers, Update, due timers and
	/// coroutines, tweens, destroys and the screenshot. The host builds its scene after Clear and drives Frame or Run.
	/// </summary>
	public static class Player
	{
		public const float Step = 0.02f;
		public static bool quit;
		internal static double now;
		internal static string screenshot;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static readonly List<KeyValuePair<GameObject, double>> destroys = new List<KeyValuePair<GameObject, double>>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<KeyValuePair<BoxCollider, BoxCollider>> touching = new HashSet<KeyValuePair<BoxCollider, BoxCollider>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// An Invoke, InvokeRepeating (every >= 0) or coroutine waiting for its time.
		internal class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public IEnumerator routine;
			public double due;
			public float every;

			// Runs the coroutine on to its next yield; false once it has ended.
			public bool Resume()
			{
				try
				{
					if (!routine.MoveNext())
						return false;
				}
				catch (Exception e)
				{
					Debug.Log(e);
					return false;
				}
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				due = now + (wait == null ? 0 : wait.seconds);
				return true;
			}
		}

		public static void Clear()
		{
			objects.Clear();
			behaviours.Clear();
			timers.Clear();
			destroys.Clear();
			started.Clear();
			touching.Clear();
			DG.Tweening.DOTween.Clear();
			now = 0;
			Time.timeScale = 1;
			quit = false;
			screenshot = null;
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Step) && !quit; i++)
				Frame();
		}

		public static void Frame()
		{
			foreach (MonoBehaviour b in Live())
				if (started.Add(b))
					Call(b, "Start");
			// FixedUpdate runs exactly once per frame while timeScale is above 0, whereas Unity
			// runs it as many times as real time calls for.
			if (Time.timeScale > 0)
			{
				foreach (MonoBehaviour b in Live())
					Call(b, "FixedUpdate");
				Triggers();
			}
			foreach (MonoBehaviour b in Live())
				Call(b, "Update");

			now += Time.deltaTime;
			foreach (Timer t in timers.ToArray())
			{
				if (t.due > now + 1e-5 || !timers.Contains(t))
					continue;
				if (t.routine != null)
				{
					if (!t.Resume())
						timers.Remove(t);
				}
				else
				{
					if (t.every < 0)
						timers.Remove(t);
					else
						t.due += t.every;
					Call(t.owner, t.method);
				}
			}
			DG.Tweening.DOTween.Update(Time.deltaTime);

			foreach (KeyValuePair<GameObject, double> d in destroys.ToArray())
				if (d.Value <= now + 1e-5)
				{
					destroys.Remove(d);
					Remove(d.Key);
				}
			if (screenshot != null)
			{
				File.WriteAllBytes(Path.Combine(Application.persistentDataPath, screenshot), new byte[0]);
				screenshot = null;
			}
		}

		static void Remove(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children)
				Remove(child.gameObject);
		}

		// The enabled behaviours on active objects still in the scene, in the order added.
		static List<MonoBehaviour> Live() { return behaviours.FindAll(b => b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.destroyed); }

		// Sends OnTriggerEnter for every pair of boxes that overlap now and did not at the step before.
		static void Triggers()
		{
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is BoxCollider && ((BoxCollider)c).enabled)
							boxes.Add((BoxCollider)c);
			HashSet<KeyValuePair<BoxCollider, BoxCollider>> now = new HashSet<KeyValuePair<BoxCollider, BoxCollider>>();
			List<KeyValuePair<BoxCollider, BoxCollider>> entered = new List<KeyValuePair<BoxCollider, BoxCollider>>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					Vector3 d = boxes[i].transform.position - boxes[j].transform.position;
					Vector3 reach = (boxes[i].size + boxes[j].size) * 0.5f;
					// Any two enabled boxes trigger here, with no Rigidbody or isTrigger needed as
					// in Unity, and no OnTriggerExit or OnTriggerStay is ever sent.
					if (Math.Abs(d.x) >= reach.x || Math.Abs(d.y) >= reach.y || Math.Abs(d.z) >= reach.z)
						continue;
					KeyValuePair<BoxCollider, BoxCollider> pair = new KeyValuePair<BoxCollider, BoxCollider>(boxes[i], boxes[j]);
					now.Add(pair);
					if (!touching.Contains(pair))
						entered.Add(pair);
				}
			touching = now;
			foreach (KeyValuePair<BoxCollider, BoxCollider> pair in entered)
			{
				Send(pair.Key.gameObject, pair.Value);
				Send(pair.Value.gameObject, pair.Key);
			}
		}

		// OnTriggerEnter goes to the object and to its parents, where Unity's Rigidbody would take the contact.
		static void Send(GameObject go, Collider other)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is MonoBehaviour)
						Call(c, "OnTriggerEnter", other);
		}

		// Calls a callback by name, private or not, as Unity does; what it throws is logged.
		internal static object Call(object target, string name, params object[] args)
		{
			Type type = target.GetType();
			string key = type.FullName + "." + name + args.Length;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length == args.Length)
							method = m;
				methods[key] = method;
			}
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
				return null;
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = new Color(1, 1, 1, 1);

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		protected virtual void Awake() { }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Button : MonoBehaviour
	{
		/// <summary>
		/// There is no onClick event here, unlike Unity's Button; the host calls the handler
		/// itself.
		/// </summary>
		public bool interactable = true;
	}
}
