// Stand-in for the Unity engine (UnityEngine), not the engine itself: just the types the game's
// scripts use, run the way Unity runs them (lifecycle, frames, Invoke, coroutines, SendMessage,
// scene loads, PlayerPrefs kept in the save folder). Engine is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied in this stub. Unity also accepts a component,
			// cloning its whole object and returning the copy of that component.
			GameObject o = (GameObject)original, copy = new GameObject(o.name + "(Clone)") { tag = o.tag };
			copy.transform.position = position;
			foreach (Component c in o.components)
			{
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour b)
					b.awake = b.started = false;
				copy.components.Add(clone);
			}
			if (copy.activeSelf)
				Engine.Wake(copy);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Only a GameObject can be destroyed here. A component passed in fails this cast,
			// while Unity removes just that component.
			Engine.dying.Add((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			// Only this object's own behaviours are woken or sent OnDisable. Unity also enables or
			// disables the behaviours of children that are active themselves.
			if (value)
				Engine.Wake(this);
			else
				Engine.Send(this, "OnDisable");
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			if (c is MonoBehaviour b && activeInHierarchy)
				Engine.Wake(b);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				received |= Engine.Call(b, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Transform parent;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, -1);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invoked { behaviour = this, method = methodName, at = Time.time + time, repeat = repeatRate });
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.invokes.Any(i => i.behaviour == this && i.method == methodName);
		}

		public void StartCoroutine(IEnumerator routine)
		{
			// Whatever the routine yields is ignored and it resumes on the next frame. Unity waits
			// on yield instructions such as WaitForSeconds, and its StartCoroutine returns a
			// Coroutine, where this one returns nothing.
			if (routine.MoveNext())
				Engine.routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get { return Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>(); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (2 * p.x / Screen.width - 1) * orthographicSize * aspect,
			                   c.y + (2 * p.y / Screen.height - 1) * orthographicSize, c.z + p.z);
		}
	}

	public class ParticleSystem : Component { }

	public class Renderer : Component
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public bool mute, isPlaying;

		public void Play()
		{
			isPlaying = true;
			Debug.Log("audio: " + gameObject.name + " plays" + (mute ? " (muted)" : ""));
		}
	}

	public class Collider2D : Behaviour { }

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity;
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
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public enum TextAnchor { UpperCenter, LowerCenter }
	public enum KeyCode { Escape }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("error: " + message);
		}
	}

	public static class PlayerPrefs
	{
		public static bool HasKey(string key)
		{
			return SaveFile.Read("prefs.txt").ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			return HasKey(key) ? int.Parse(SaveFile.Read("prefs.txt")[key]) : 0;
		}

		public static void SetInt(string key, int value)
		{
			// The value is written to the file at once, while Unity holds it in memory until
			// PlayerPrefs.Save or quitting.
			SaveFile.Write("prefs.txt", key, value);
		}
	}

	// A file of key and value lines in the save folder, named by SAVE_DIR ("save" when unset).
	internal static class SaveFile
	{
		static string PathOf(string file)
		{
			return Path.Combine(Environment.GetEnvironmentVariable("SAVE_DIR") ?? "save", file);
		}

		internal static Dictionary<string, string> Read(string file)
		{
			string path = PathOf(file);
			return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
			                         : new Dictionary<string, string>();
		}

		internal static void Write(string file, string key, object value)
		{
			Dictionary<string, string> data = Read(file);
			data[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
			Directory.CreateDirectory(Path.GetDirectoryName(PathOf(file)));
			File.WriteAllLines(PathOf(file), data.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public class AsyncOperation
	{
		public bool isDone;
	}

	public static class Application
	{
		public static int targetFrameRate;

		public static void LoadLevel(string name)
		{
			Engine.next = name;
			Engine.nextFrames = 0;
			Engine.operation = null;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			Engine.nextFrames = 1;
			return Engine.operation = new AsyncOperation();
		}

		public static void Quit()
		{
			Debug.Log("the game quits");
			Engine.quit = true;
		}
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keys.Contains(key);
		}
	}

	public static class Random
	{
		static readonly System.Random _random = new System.Random();

		public static int Range(int min, int max)
		{
			return _random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			// The max is never returned here, while Unity's float Range includes it.
			return min + (float)_random.NextDouble() * (max - min);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed in this stub and never changes.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class Time
	{
		public static float deltaTime, time, unscaledDeltaTime, timeScale = 1;
	}

	// The phone's side of the JNI calls: a launch intent only for a package in installedPackages.
	public class AndroidJavaObject
	{
		public static readonly List<string> installedPackages = new List<string>();

		public T Call<T>(string method, params object[] args)
		{
			if (method == "getLaunchIntentForPackage" && !installedPackages.Contains((string)args[0]))
				return default(T);
			// Apart from a launch intent for a package that is not installed, every call returns a
			// new empty object, whatever the method. The real class runs the Java method.
			return (T)(object)new AndroidJavaObject();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }

		public T GetStatic<T>(string field)
		{
			// Any static field gives a new empty object, unlike Unity, which reads the field from
			// Java.
			return (T)(object)new AndroidJavaObject();
		}
	}

	// The host's side: scene builders, the objects of the scene, frames and the keys of the next frame.
	public static class Engine
	{
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool quit;
		internal static readonly List<GameObject> dying = new List<GameObject>();
		internal static readonly List<Invoked> invokes = new List<Invoked>();
		internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		internal static string next;
		internal static int nextFrames;
		internal static AsyncOperation operation;
		static bool _building;

		internal class Invoked
		{
			public MonoBehaviour behaviour;
			public string method;
			public float at, repeat;
		}

		// Takes an object the builder made out of the scene, as a prefab.
		public static void Prefab(GameObject o)
		{
			o.inScene = false;
			objects.Remove(o);
		}

		public static void Frame(float seconds)
		{
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Live().Where(b => !b.started))
				if (Alive(b))
				{
					b.started = true;
					Call(b, "Start", null);
				}
			foreach (MonoBehaviour b in Live())
				if (Alive(b))
					Call(b, "Update", null);
			foreach (Invoked i in invokes.Where(i => i.at <= Time.time).ToList())
			{
				if (i.repeat < 0)
					invokes.Remove(i);
				else
					i.at += i.repeat;
				Call(i.behaviour, i.method, null);
			}
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> r in routines.ToList())
				Safe(() => { if (!r.Value.MoveNext()) routines.Remove(r); });
			keys.Clear();
			Remove(dying.Distinct().Where(o => o.inScene).ToList());
			dying.Clear();
			if (next != null && nextFrames-- == 0)
				Load();
		}

		static void Load()
		{
			string name = next;
			next = null;
			Remove(objects.ToList());
			_building = true;
			scenes[name]();
			_building = false;
			foreach (GameObject o in objects.ToList().Where(o => o.activeInHierarchy))
				Wake(o);
			if (operation != null)
				operation.isDone = true;
			Debug.Log("scene " + name + " loaded");
		}

		// Disables, then destroys the objects, with their Invoke calls and coroutines.
		static void Remove(List<GameObject> gone)
		{
			foreach (GameObject o in gone.Where(o => o.activeInHierarchy))
				Send(o, "OnDisable");
			foreach (GameObject o in gone)
			{
				Send(o, "OnDestroy");
				o.inScene = false;
				objects.Remove(o);
			}
			invokes.RemoveAll(i => !i.behaviour.gameObject.inScene);
			routines.RemoveAll(r => !r.Key.gameObject.inScene);
		}

		static List<MonoBehaviour> Live()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Alive(MonoBehaviour b)
		{
			return b.awake && b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy && b.gameObject.components.Contains(b);
		}

		internal static void Wake(GameObject o)
		{
			foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
				Wake(b);
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (_building || !b.gameObject.inScene)
				return;
			if (!b.awake)
			{
				b.awake = true;
				Call(b, "Awake", null);
			}
			if (b.enabled)
				Call(b, "OnEnable", null);
		}

		// Sends a callback to the behaviours of the object that have woken.
		internal static void Send(GameObject o, string method)
		{
			foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => b.awake).ToList())
				Call(b, method, null);
		}

		// Calls a method of any access by name, converting the argument to its parameter's type.
		internal static bool Call(MonoBehaviour b, string method, object arg)
		{
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null)
				return false;
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 1 && arg is IConvertible && p[0].ParameterType.IsPrimitive)
				arg = Convert.ChangeType(arg, p[0].ParameterType);
			Safe(() => m.Invoke(b, p.Length == 0 ? null : new[] { arg }));
			return true;
		}

		// Runs a script's code; what it throws is logged as an error and the frame goes on.
		public static void Safe(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException)
					e = e.InnerException;
				Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
			}
		}
	}
}
