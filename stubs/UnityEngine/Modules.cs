// Stand-in for the Unity engine's modules (no Unity runs here): time, input, camera, 2D physics
// queries, renderers, audio, animation, saved prefs, scenes and UI, with the members the game's
// scripts call. Nothing is drawn, played or simulated: bodies keep the velocity they are given, and
// the host delivers contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public enum KeyCode { Mouse0 = 323 }

	/// <summary>One pointer, button 0; Down and Up hold only in the frame where it changed.</summary>
	public static class Input
	{
		internal static bool held, wasHeld;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButton(int button) { return held; }
		public static bool GetMouseButtonDown(int button) { return held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return !held && wasHeld; }
		public static bool GetKey(KeyCode key) { return held; }
		public static bool GetKeyUp(KeyCode key) { return !held && wasHeld; }
	}

	/// <summary>An orthographic camera; screen pixel (0,0) is the bottom left.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public int pixelWidth, pixelHeight;

		public static Camera main
		{
			get {
				foreach (GameObject g in Engine.objects)
					if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 pixel)
		{
			float unitsPerPixel = 2 * orthographicSize / pixelHeight;
			Vector3 p = transform.position;
			return new Vector3(p.x + (pixel.x - pixelWidth / 2f) * unitsPerPixel, p.y + (pixel.y - pixelHeight / 2f) * unitsPerPixel, p.z + pixel.z);
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);

		/// <summary>With a zero direction: the first enabled collider that holds the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
				if (c.enabled && c.OverlapPoint(origin)) return new RaycastHit2D { collider = c };
			return new RaycastHit2D();
		}
	}

	public class Collider2D : Behaviour
	{
		public virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 centre = transform.position, scale = transform.lossyScale;
			return Mathf.Abs(point.x - centre.x) <= Mathf.Abs(size.x * scale.x) / 2 && Mathf.Abs(point.y - centre.y) <= Mathf.Abs(size.y * scale.y) / 2;
		}
	}

	public class Collision2D
	{
		/// <summary>The other object of the contact.</summary>
		public GameObject gameObject { get; set; }
	}

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1, mass = 1;
		public RigidbodyType2D bodyType;
		public bool isKinematic
		{
			get { return bodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}
		/// <summary>A force for one physics step.</summary>
		public void AddForce(Vector2 force) { velocity += force * (Time.fixedDeltaTime / mass); }
	}

	public class HingeJoint2D : Behaviour { }

	public class Renderer : Behaviour { }

	public class Sprite : Object { }

	public class SpriteRenderer : Renderer
	{
		public Color color = new Color(1, 1, 1, 1);
		public Sprite sprite;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[0];
		public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
	}

	public class TrailRenderer : Renderer
	{
		public Color startColor, endColor;
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class Animation : Behaviour { }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		public static int GetInt(string key) { return Engine.prefs.TryGetValue(key, out int value) ? value : 0; }
		public static void SetInt(string key, int value) { Engine.prefs[key] = value; }
		public static void DeleteAll() { Engine.prefs.Clear(); }
	}

	public static class Application
	{
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class Header : Attribute { public Header(string header) { } }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public int buildIndex;
	}

	public static class SceneManager
	{
		static Scene active;
		/// <summary>Raised once a scene is loaded; the host builds its objects here.</summary>
		public static event Action<Scene> sceneLoaded;

		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string name) { LoadScene(Array.IndexOf(Engine.Scenes, name)); }

		/// <summary>Destroys every object not kept by DontDestroyOnLoad, then makes the scene active.</summary>
		public static void LoadScene(int buildIndex)
		{
			if (buildIndex < 0 || buildIndex >= Engine.Scenes.Length) throw new ArgumentException("Scene " + buildIndex + " is not in the build");
			Engine.Unload(false);
			active = new Scene { name = Engine.Scenes[buildIndex], buildIndex = buildIndex };
			sceneLoaded?.Invoke(active);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
