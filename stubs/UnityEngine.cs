// Stand-in for the Unity engine (UnityEngine): only the members the game's scripts call, plain,
// with no rendering, sound or physics behind them.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object obj) => obj != null;
		public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj)
		{
			if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
				if (component.gameObject.activeInHierarchy)
				{
					component.Send("OnDisable");
				}
				component.destroyed = true;
			}
			else if (obj is GameObject gameObject)
			{
				List<GameObject> tree = gameObject.Tree().ToList();
				foreach (GameObject o in tree.Where(o => o.activeInHierarchy).ToList())
				{
					o.Notify(false);
				}
				foreach (GameObject o in tree)
				{
					o.destroyed = true;
					o.components.ForEach(c => c.destroyed = true);
					EngineLoop.objects.Remove(o);
				}
				gameObject.transform.parent = null;
			}
		}

		/// <summary>
		/// Destroy takes effect at once here, while Unity delays it to the end of the current
		/// frame; DestroyImmediate is the same call.
		/// </summary>
		public static void DestroyImmediate(Object obj) => Destroy(obj);

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			// Casts to GameObject, so only GameObjects can be copied here; Unity also copies a
			// component together with its object.
			GameObject copy = ((GameObject)(Object)original).Clone(parent);
			copy.name += "(Clone)";
			foreach (GameObject o in copy.Tree().Where(o => o.activeInHierarchy).ToList())
			{
				o.Notify(true);
			}
			return (T)(Object)copy;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			AddComponent<Transform>();
			foreach (Type type in components)
			{
				AddComponent(type);
			}
			EngineLoop.objects.Add(this);
		}

		public GameObject gameObject => this;

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			if (component is Transform t)
			{
				components.Remove(transform);
				transform = t;
			}
			components.Add(component);
			if (activeInHierarchy)
			{
				component.Enable();
			}
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public void SetActive(bool value)
		{
			List<GameObject> before = Tree().Where(o => o.activeInHierarchy).ToList();
			activeSelf = value;
			foreach (GameObject o in Tree().ToList())
			{
				if (before.Contains(o) != o.activeInHierarchy)
				{
					o.Notify(o.activeInHierarchy);
				}
			}
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();

		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

		internal void Notify(bool enable)
		{
			foreach (Component component in components.ToList())
			{
				if (enable)
				{
					component.Enable();
				}
				else
				{
					component.Send("OnDisable");
				}
			}
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.components.Clear();
			foreach (Component component in components)
			{
				Component c = component.Copy(copy);
				if (c is Transform t)
				{
					copy.transform = t;
				}
			}
			copy.transform.parent = parent;
			foreach (Transform child in transform.children)
			{
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform => gameObject.transform;

		public string tag
		{
			get => gameObject.tag;
			set => gameObject.tag = value;
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal void Enable()
		{
			if (!awoken)
			{
				awoken = true;
				Send("Awake");
			}
			Send("OnEnable");
		}

		internal void Send(string method, params object[] args)
		{
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal Component Copy(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			copy.awoken = copy.started = false;
			owner.components.Add(copy);
			if (copy is Transform t)
			{
				t.children = new List<Transform>();
				t.parentTransform = null;
			}
			return copy;
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Yielded values are ignored and each later step runs once per frame, whereas Unity waits
		/// on what is yielded, such as WaitForEndOfFrame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				EngineLoop.coroutines.Add((this, routine));
			}
		}

		public void Invoke(string methodName, float time) => EngineLoop.invokes.Add((this, methodName, Time.time + time));

		public static void print(object message) => Console.WriteLine(message);
	}

	public class Transform : Component
	{
		/// <summary>
		/// Positions are independent here: a child does not move with its parent, unlike Unity.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation;
		internal List<Transform> children = new List<Transform>();
		internal Transform parentTransform;

		/// <summary>
		/// Same as rotation here, ignoring the parent; in Unity it is relative to the parent.
		/// </summary>
		public Quaternion localRotation
		{
			get => rotation;
			set => rotation = value;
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

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Vector3 e = rotation.eulerAngles;
			rotation = Quaternion.Euler(e.x + xAngle, e.y + yAngle, e.z + zAngle);
		}
	}

	public class RectTransform : Transform
	{
	}

	public class Camera : Behaviour
	{
		public static Camera main => EngineLoop.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == "MainCamera")?.GetComponent<Camera>();
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;

		/// <summary>
		/// Does nothing here; Unity plays the clip through this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
		}
	}

	public enum ForceMode
	{
		Force,
		Impulse
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;

		public void AddForce(Vector3 force, ForceMode mode) => velocity += force * ((mode == ForceMode.Impulse ? 1 : Time.deltaTime) / mass);
	}

	public class Collider : Component
	{
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public class WaitForEndOfFrame
	{
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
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

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 back => new Vector3(0, 0, -1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles { get; private set; }

		public static Quaternion identity => default;

		public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };

		private static float Wrap(float angle) => (angle % 360 + 360) % 360;

		public override string ToString() => eulerAngles.ToString();
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime;
		public static float time;
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here; in Unity it is true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => false;
	}

	public static class PlayerPrefs
	{
		private static readonly string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");

		private static Dictionary<string, string> Load() => File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		public static bool HasKey(string key) => Load().ContainsKey(key);

		public static void SetInt(string key, int value)
		{
			Dictionary<string, string> prefs = Load();
			prefs[key] = value.ToString();
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll() => File.Delete(file);
	}

	/// <summary>
	/// The host's loop, no engine API: runs frames of a fixed length and unloads the scene.
	/// </summary>
	public static class EngineLoop
	{
		public const float frame = 1f / 32;
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new();
		internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new();

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += frame)
			{
				Time.deltaTime = frame * Time.timeScale;
				Time.time += Time.deltaTime;
				foreach (Component component in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList())
				{
					if (component && !component.started)
					{
						component.started = true;
						component.Send("Start");
					}
					if (component)
					{
						component.Send("Update");
					}
				}
				foreach (var c in coroutines.ToList())
				{
					if (!c.owner || !c.routine.MoveNext())
					{
						coroutines.Remove(c);
					}
				}
				foreach (var i in invokes.ToList())
				{
					if (!i.owner || Time.time >= i.due)
					{
						invokes.Remove(i);
						if (i.owner)
						{
							i.owner.Send(i.method);
						}
					}
				}
			}
		}

		public static void Unload()
		{
			foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList())
			{
				Object.Destroy(o);
			}
			coroutines.Clear();
			invokes.Clear();
		}
	}
}
