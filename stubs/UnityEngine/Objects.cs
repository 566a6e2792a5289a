// Stand-in for the Unity engine's object model (no Unity runs here): objects, components, the
// transform hierarchy, the message loop, Invoke and coroutines. The static class Engine holds what
// Unity keeps to itself; a host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// This stub destroys at once. Unity defers Destroy to the end of the current frame, so
		/// there the object still counts as live until then.
		/// </summary>
		public static void Destroy(Object o) { DestroyImmediate(o); }

		public static void DestroyImmediate(Object o)
		{
			if (o == null) return;
			if (o is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject g = (GameObject)o;
			g.transform.parent?.children.Remove(g.transform);
			g.Wipe();
		}

		public static void DontDestroyOnLoad(Object o)
		{
			((o as GameObject) ?? ((Component)o).gameObject).kept = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject g in Engine.objects.ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is T t) found.Add(t);
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// This stub calls only Awake on activation. Unity also calls OnEnable when an object
		/// becomes active and OnDisable when it goes inactive, and neither is ever called here.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
			if (activeInHierarchy) Wake();
		}

		void Wake()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour m && !m.awoken && !destroyed) {
					m.awoken = true;
					Engine.Call(m, "Awake");
				}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelf) child.gameObject.Wake();
		}

		internal void Wipe()
		{
			destroyed = true;
			Engine.objects.Remove(this);
			foreach (Component c in components) c.destroyed = true;
			foreach (Transform child in transform.children) child.gameObject.Wipe();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour m && activeInHierarchy) {
				m.awoken = true;
				Engine.Call(m, "Awake");
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return default(T);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.Find(g => g.tag == tag && g.activeInHierarchy);
		}

		/// <summary>Calls the method on every MonoBehaviour of this object, private ones too.</summary>
		public void SendMessage(string method, object value = null)
		{
			// A message that no script handles is silently dropped here. Unity's default
			// SendMessage logs an error when nothing receives it.
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour m && !m.destroyed) Engine.Call(m, method, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string method, float delay) { InvokeRepeating(method, delay, 0); }

		public void InvokeRepeating(string method, float delay, float rate)
		{
			Engine.timers.Add(new Engine.Timer { owner = this, method = method, due = Time.time + delay, rate = rate });
		}

		public void CancelInvoke(string method)
		{
			Engine.timers.RemoveAll(t => t.owner == this && t.method == method);
		}

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Timer timer = new Engine.Timer { owner = this, routine = routine };
			Engine.timers.Add(timer);
			Engine.Step(timer);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get { return parentTransform; }
			// This stub keeps the world position and rotation but not the scale. Unity also
			// changes localScale so that the world scale stays the same.
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Transform GetChild(int index) { return children[index]; }

		Vector3 ToParent(Vector3 p) { return localPosition + localRotation * Vector3.Scale(localScale, p); }
		Vector3 ToWorld(Vector3 p) { return parent == null ? ToParent(p) : parent.ToWorld(ToParent(p)); }
		Vector3 FromWorld(Vector3 p)
		{
			p = Quaternion.Inverse(localRotation) * ((parent == null ? p : parent.FromWorld(p)) - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.ToWorld(localPosition); }
			set { localPosition = parent == null ? value : parent.FromWorld(value); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }
	}

	/// <summary>What Unity keeps to itself: the objects, the frame loop, the pointer and the build's scenes.</summary>
	public static class Engine
	{
		internal class Timer
		{
			internal MonoBehaviour owner;
			internal string method;
			internal IEnumerator routine;
			internal float due, rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();

		/// <summary>The build's scene names, in build order.</summary>
		public static string[] Scenes = new string[0];

		public static void Reset()
		{
			Unload(true);
			PlayerPrefs.DeleteAll();
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			SetPointer(Vector3.zero, false);
			Input.wasHeld = false;
		}

		internal static void Unload(bool all)
		{
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null && (all || !g.kept)) Object.DestroyImmediate(g);
			timers.RemoveAll(t => t.owner == null);
		}

		public static void SetPointer(Vector3 screenPosition, bool held)
		{
			Input.mousePosition = screenPosition;
			Input.held = held;
		}

		/// <summary>Runs one frame of the given unscaled length: Start, Update, due invokes and coroutines, LateUpdate.</summary>
		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			// This stub never calls FixedUpdate, unlike Unity, which runs it on its fixed time
			// step.
			MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour>();
			foreach (MonoBehaviour m in live)
				if (Runs(m) && !m.started) {
					m.started = true;
					Call(m, "Start");
				}
			foreach (MonoBehaviour m in live)
				if (Runs(m) && m.started) Call(m, "Update");
			// The timer list is copied after Update, so a coroutine started during Update that
			// yields null is stepped again in this same frame. Unity resumes such a coroutine in
			// the next frame.
			foreach (Timer t in timers.ToArray())
				if (t.owner != null && timers.Contains(t) && t.due <= Time.time) {
					if (t.routine != null) Step(t);
					else {
						if (t.rate > 0) t.due += t.rate;
						else timers.Remove(t);
						Call(t.owner, t.method);
					}
				}
			foreach (MonoBehaviour m in live)
				if (Runs(m) && m.started) Call(m, "LateUpdate");
			Input.wasHeld = Input.held;
		}

		static bool Runs(MonoBehaviour m) { return m != null && m.enabled && m.gameObject.activeInHierarchy; }

		internal static void Step(Timer t)
		{
			try {
				if (t.routine.MoveNext()) t.due = Time.time + ((t.routine.Current as WaitForSeconds)?.seconds ?? 0);
				else timers.Remove(t);
			}
			catch (Exception e) {
				timers.Remove(t);
				Console.WriteLine(e);
			}
		}

		/// <summary>Calls a message by name, as Unity does; an exception is printed and the frame goes on.</summary>
		internal static void Call(MonoBehaviour target, string method, object value = null)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try {
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e) {
				Console.WriteLine(e.InnerException);
			}
		}
	}
}
