// The host: plays the part of the Unity player and its scene files, and no more. It builds each
// scene's objects when the scene loads, runs the frames, and turns typed commands into pointer
// input, the contacts Unity's physics would report, and UI button presses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Each command runs frames of this unscaled length in seconds, so "wait 1" runs 50 frames.
	/// Each frame's deltaTime is this times timeScale, so with timeScale 0 frames still run but
	/// game time stands still.
	/// </summary>
	public const float FrameTime = 0.02f;
	/// <summary>
	/// Only public instance fields declared on the type itself, not inherited ones. Build uses it
	/// to fill every ColorCollection palette and AudioManager source, and State uses it to list the
	/// sounds.
	/// </summary>
	const BindingFlags Own = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
	/// <summary>
	/// throwMode is set by Load before the scene loads, so Build can read it. loaded is set by
	/// Build and cleared by Settle, which runs one extra frame only after a load.
	/// </summary>
	static bool throwMode, loaded;
	/// <summary>
	/// Only BuildLevel assigns these. Run's land, hit and dot commands and State index into them.
	/// </summary>
	static GameObject[] dots, platforms;

	static Host()
	{
		// Scene names in build order, so LoadScene by name finds the index. Subscribing Build
		// means every load gets its objects built, including loads a game script starts during a
		// frame.
		Engine.Scenes = new[] { "MainMenu", "World1", "World2", "World3", "World4", "World5", "World6" };
		SceneManager.sceneLoaded += Build;
	}

	/// <summary>dotnet run --project example -- [SCENE] [throw], then one command a line.</summary>
	public static void Main(string[] args)
	{
		// The first argument that is not "throw" names the scene, with World1 as the default.
		// "throw" anywhere turns on throw mode, so "throw World3" loads World3 with
		// BallThrowScript.
		Load(Array.Find(args, a => a != "throw") ?? "World1", Array.IndexOf(args, "throw") >= 0);
		Console.WriteLine(State());
		string line;
		while ((line = Console.ReadLine()) != null) {
			// Run needs at least one word, so blank lines are skipped.
			if (line.Trim() == "") continue;
			try {
				Console.WriteLine(Run(line));
			}
			catch (Exception e) {
				// A failing command, such as an unknown word, a bad number or a missing argument,
				// prints only this error line and no state. Reading then goes on.
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	/// <summary>Starts afresh on the scene; with throwBall the ball gets BallThrowScript.</summary>
	public static void Load(string scene, bool throwBall = false)
	{
		// Reset destroys every object, including kept ones, clears PlayerPrefs and zeroes time and
		// the pointer. Each Load therefore starts with no saved progress.
		Engine.Reset();
		throwMode = throwBall;
		// LoadScene raises sceneLoaded at once, so Build runs and sets loaded. Settle then runs
		// one frame so that Start methods have run before the first State.
		SceneManager.LoadScene(scene);
		Settle();
	}

	/// <summary>Runs one command and returns the state line.</summary>
	public static string Run(string command)
	{
		// Arguments are read by position. A missing one throws, and Main reports it as an error.
		string[] word = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// In the menu no object has the Player tag, so ball is null and the ball commands fail
		// there with an error line.
		GameObject ball = GameObject.FindGameObjectWithTag("Player");
		switch (word[0]) {
			case "press":
			case "move":
				// The point is in screen pixels, with (0,0) at the bottom left of the 800×480
				// camera. GetMouseButtonDown is true only when the previous frame was not held, so
				// "move" after "press" drags rather than presses again.
				Engine.SetPointer(new Vector3(Number(word[1]), Number(word[2]), 0), true);
				Engine.Frame(FrameTime);
				break;
			case "release":
				// The pointer keeps its last position. GetMouseButtonUp is true only in this one
				// frame.
				Engine.SetPointer(Input.mousePosition, false);
				Engine.Frame(FrameTime);
				break;
			case "wait":
				// Seconds are rounded to whole frames: "wait 0.5" runs 25 frames, and anything
				// under half a frame runs none.
				for (int i = (int)Math.Round(Number(word[1]) / FrameTime); i > 0; i--) Engine.Frame(FrameTime);
				break;
			case "touch":
				// A short-lived object named and tagged after the word stands in for a pickup at
				// the ball's position. The ball gets a trigger message with its collider, and the
				// object is then destroyed so it does not stay in the scene.
				GameObject pickup = new GameObject(word[1]) { tag = word[1] };
				pickup.transform.position = ball.transform.position;
				ball.SendMessage("OnTriggerEnter2D", pickup.AddComponent<BoxCollider2D>());
				UnityEngine.Object.Destroy(pickup);
				break;
			case "land":
				GameObject platform = platforms[int.Parse(word[1])];
				// "land N" puts the ball one unit above platform N (0 to 2) and stops it, then
				// reports the contact to both objects. For example, "land 1" puts it at (4,0,0).
				ball.transform.position = platform.transform.position + new Vector3(0, 1, 0);
				ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				Contact(ball, platform);
				break;
			case "hit":
				Contact(platforms[int.Parse(word[1])], platforms[int.Parse(word[2])]);
				break;
			case "dot":
				// Any word other than "on" sends "uncollided". The message carries the dot object
				// itself.
				ball.SendMessage(word[2] == "on" ? "collided" : "uncollided", dots[int.Parse(word[1])]);
				break;
			case "click":
				// "click NAME METHOD" finds an active object by name.
				GameObject target = GameObject.Find(word[1]) ?? throw new ArgumentException("no object " + word[1]);
				Button button = target.GetComponent<Button>();
				// A Button that is not interactable swallows the click, as the UI would. Objects
				// without a Button always receive the message, which goes to every MonoBehaviour
				// on the object with no argument.
				if (button == null || button.interactable) target.SendMessage(word[2]);
				break;
			default:
				throw new ArgumentException("unknown command " + word[0]);
		}
		// This runs a frame only if the command loaded a scene, so the new scene's Start methods
		// run before State.
		Settle();
		return State();
	}

	/// <summary>
	/// scene, timeScale, main camera; in a level the second camera, the ball (position, velocity,
	/// gravity scale, colour), the arc (angle and scale) when shown, dots and line points shown, the
	/// help gesture, the platforms' bodies and the canvases shown; the sounds played; the PlayerPrefs.
	/// </summary>
	public static string State()
	{
		Camera cam = Camera.main;
		GameObject ball = GameObject.FindGameObjectWithTag("Player");
		GamePlay play = UnityEngine.Object.FindObjectOfType<GamePlay>();
		string state = "scene=" + SceneManager.GetActiveScene().name + " timeScale=" + Text(Time.timeScale)
			+ " camera=" + (cam ? Text(cam.transform.position) : "-");
		if (ball) {
			Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
			// Child 1 is "Arc" because BuildLevel adds "Ball Click" first.
			Transform arc = ball.transform.GetChild(1);
			LineRenderer line = ball.GetComponent<LineRenderer>();
			Color colour = ball.GetComponent<SpriteRenderer>().color;
			// For a rotation about z alone, z = sin(θ/2) and w = cos(θ/2), so 2·atan2(z, w) gives
			// θ. At 90°, z = w ≈ 0.707, and 2·45 = 90.
			state += " follow=" + Text(UnityEngine.Object.FindObjectOfType<CameraFollow>().transform.position)
				+ " ball=" + Text(ball.transform.position) + " velocity=" + Text(body.velocity) + " gravityScale=" + Text(body.gravityScale)
				+ " colour=(" + Text(colour.r) + "," + Text(colour.g) + "," + Text(colour.b) + ")"
				+ " arc=" + (arc.gameObject.activeSelf ? Text(2 * Mathf.Atan2(arc.rotation.z, arc.rotation.w) * Mathf.Rad2Deg) + "deg*" + Text(arc.localScale.x) : "-")
				+ " dots=" + Array.FindAll(dots, d => d.activeInHierarchy && d.GetComponent<SpriteRenderer>().enabled).Length
				+ " line=" + (line && line.enabled ? line.positionCount : 0)
				+ " gesture=" + (GameObject.Find("Help Gesture").GetComponent<Animator>().GetBool("Inactive") ? "inactive" : "active")
				+ " platforms=" + string.Join(",", Array.ConvertAll(platforms, p => p.GetComponent<Rigidbody2D>().bodyType));
		}
		// Lists by name those of the four canvases whose own active flag is set.
		if (play)
			state += " canvases=" + string.Join(",", Array.ConvertAll(Array.FindAll(new[] { play.pauseBTN, play.pauseCanvas, play.reviveCanvas, play.scoreCanvas }, c => c.activeSelf), c => c.name));
		// The AudioSource stub's Play sets isPlaying and nothing clears it, so this lists every
		// sound played since the sources were made.
		if (AudioManager.audInstance)
			state += " played=" + string.Join(",", Array.ConvertAll(Array.FindAll(typeof(AudioManager).GetFields(Own), f => ((AudioSource)f.GetValue(AudioManager.audInstance)).isPlaying), f => f.Name));
		// The same fixed keys are printed every time, and a key never set reads as 0.
		foreach (string key in new[] { "Revive", "ColorChange", "World1", "World2", "World3", "World4", "World5", "World6" })
			state += " " + key + "=" + PlayerPrefs.GetInt(key);
		return state;
	}

	static void Settle()
	{
		if (!loaded) return;
		loaded = false;
		Engine.Frame(FrameTime);
	}

	static void Contact(GameObject a, GameObject b)
	{
		// Both sides get a contact that names the other object, and only gameObject is filled in.
		a.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b });
		b.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a });
	}

	/// <summary>
	/// Invariant culture makes the decimal point a dot whatever the machine's locale. "0.##" keeps
	/// at most two decimals: 3.14159 prints as "3.14" and 2.0 as "2".
	/// </summary>
	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }
	static string Text(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
	static string Text(Vector3 v) { return "(" + Text(v.x) + "," + Text(v.y) + "," + Text(v.z) + ")"; }

	/// <summary>Builds the scene's objects inactive, sets their fields, then activates them in order, as a scene load does.</summary>
	static void Build(Scene scene)
	{
		// The roots are made inactive, so no Awake runs until every field below is set.
		loaded = true;
		List<GameObject> roots = new List<GameObject>();
		ColorCollection colours = Root("ColorCollection", roots).AddComponent<ColorCollection>();
		int palette = 0;
		foreach (FieldInfo field in typeof(ColorCollection).GetFields(Own)) {
			Color[] six = new Color[6];
			// Each palette runs from blue to red, and its index sets the green. Palette 0 gives
			// (0,0,1) for i = 0 and (1,0,0) for i = 5. The second palette's green is 1/12.
			for (int i = 0; i < 6; i++) six[i] = new Color(i / 5f, palette / 12f, 1 - i / 5f, 1);
			field.SetValue(colours, six);
			palette++;
		}
		GameObject sounds = Root("AudioManager", roots);
		AudioManager audio = sounds.AddComponent<AudioManager>();
		// Each field gets its own AudioSource on the same object.
		foreach (FieldInfo field in typeof(AudioManager).GetFields(Own))
			field.SetValue(audio, sounds.AddComponent<AudioSource>());
		if (scene.name == "MainMenu") BuildMenu(roots);
		else BuildLevel(roots);
		// Activating in list order runs Awake in that order. ColorCollection and AudioManager are
		// added first, so their Awake runs before the others'.
		foreach (GameObject root in roots) root.SetActive(true);
	}

	static void BuildMenu(List<GameObject> roots)
	{
		GameFeatures features = Root("GameFeatures", roots).AddComponent<GameFeatures>();
		features.moreGamesURL = "https://example.com/more-games";
		features.rateURL = "https://example.com/rate";
		Root("Buttons", roots).AddComponent<ButtonManager>();
		// The buttons are named World1 to World6, the same as the PlayerPrefs keys LockedLevels
		// reads. "Lock" is child 0, which LockedLevels shows or hides. World1 has no LockedLevels,
		// so it stays clickable.
		for (int i = 1; i <= 6; i++) {
			GameObject world = Root("World" + i, roots);
			world.AddComponent<ButtonManager>();
			world.AddComponent<Button>();
			Child("Lock", world);
			Child("Label", world);
			if (i > 1) world.AddComponent<LockedLevels>();
		}
	}

	static void BuildLevel(List<GameObject> roots)
	{
		GameObject gameplay = Root("GamePlay", roots);
		GamePlay play = gameplay.AddComponent<GamePlay>();
		play.pauseBTN = Child("pauseBTN", gameplay);
		// Hidden clears each canvas's own flag, so the canvases stay hidden when the GamePlay root
		// is activated.
		play.pauseCanvas = Hidden(Child("pauseCanvas", gameplay));
		play.reviveCanvas = Hidden(Child("reviveCanvas", gameplay));
		play.scoreCanvas = Hidden(Child("scoreCanvas", gameplay));
		play.reviveText = Child("reviveText", play.reviveCanvas).AddComponent<Text>();

		GameObject dotParent = Root("Trajectory Dots", roots);
		dots = new GameObject[40];
		for (int i = 0; i < 40; i++) {
			dots[i] = Child("Dot (" + i + ")", dotParent);
			dots[i].AddComponent<SpriteRenderer>();
		}
		// State reads this Animator's "Inactive" bool, which stays false, printed as active, until
		// a script sets it.
		Root("Help Gesture", roots).AddComponent<Animator>();

		GameObject ball = Root("Ball", roots);
		ball.tag = "Player";
		play.playerPos = ball.transform;
		Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
		ball.AddComponent<SpriteRenderer>();
		GameObject press = Child("Ball Click", ball);
		press.AddComponent<BoxCollider2D>();
		Child("Drag Marker", press);
		GameObject arc = Child("Arc", ball);
		Child("Arc Sprite", arc).AddComponent<SpriteRenderer>();
		Child("CamPosRef", ball);
		GameObject pos1 = Child("Pos1", ball);
		GameObject pos2 = Child("Pos2", pos1);
		GameObject aura = Child("Magic Aura", ball);
		aura.AddComponent<SpriteRenderer>();
		Child("Aura Glow", aura).AddComponent<SpriteRenderer>();
		TrailRenderer[] trail = { Child("Trail", ball).AddComponent<TrailRenderer>() };
		if (throwMode) {
			// In throw mode the ball has no gravity and gets a LineRenderer. The arc gets
			// ArcRotation, and the ball gets BallThrowScript instead of trajectoryScript.
			body.gravityScale = 0;
			ball.AddComponent<LineRenderer>();
			arc.AddComponent<ArcRotation>();
			BallThrowScript thrower = ball.AddComponent<BallThrowScript>();
			thrower.TrajectoryFloppyAmount = 1;
			thrower.Trail = trail;
		}
		else {
			trajectoryScript aim = ball.AddComponent<trajectoryScript>();
			aim.numberOfDots = 20;
			aim.dotSeparation = 5;
			aim.dotShift = 1;
			aim.idleTime = 5;
			aim.initialDotSize = 0.2f;
			aim.shootingPowerX = aim.shootingPowerY = 5;
			aim.usingHelpGesture = aim.explodeEnabled = true;
			aim.dots = new GameObject[40];
			aim.Trail = trail;
			aim.Pos1 = pos1.transform;
			aim.Pos2 = pos2.transform;
			aim.MagicAura = aura.AddComponent<Animation>();
		}

		GameObject main = AddCamera(Root("Main Camera", roots));
		// The tag lets Camera.main find this camera, whose Camera2DFollow GamePlay.AliveDead turns
		// back on.
		main.tag = "MainCamera";
		main.AddComponent<Camera2DFollow>();
		CameraFollow follow = AddCamera(Root("Follow Camera", roots)).AddComponent<CameraFollow>();
		// These names must match private instance fields of CameraFollow. If one is missing,
		// GetField gives null and the call throws.
		foreach ((string bound, float value) in new[] { ("xMin", -3f), ("xMax", 3f), ("yMin", -2f), ("yMax", 2f) })
			typeof(CameraFollow).GetField(bound, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(follow, value);

		GameObject buttons = Root("MainMenu", roots);
		buttons.AddComponent<ButtonManager>();
		Child("Panel", buttons);
		Child("End Panel", buttons);

		GameObject group = Root("Platforms", roots);
		platforms = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			GameObject platform = platforms[i] = Child("Platform " + i, group);
			// The group sits at the origin, so the platforms are at (0,-1), (4,-1) and (8,-1) in
			// the world.
			platform.transform.localPosition = new Vector3(4 * i, -1, 0);
			platform.tag = "Platform";
			platform.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			platform.AddComponent<HingeJoint2D>();
			QuarelioPlatformScript script = platform.AddComponent<QuarelioPlatformScript>();
			script.GradBack = new[] { Child("GradBack 0", platform), Child("GradBack 1", platform) };
			script.Perfect = Child("Perfect", platform).AddComponent<SpriteRenderer>();
		}
	}

	static GameObject Root(string name, List<GameObject> roots)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		roots.Add(root);
		return root;
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		// Setting the parent keeps the world position. A new object is at the origin, so it stays
		// there.
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Hidden(GameObject g)
	{
		g.SetActive(false);
		return g;
	}

	/// <summary>An 800×480 px screen, orthographic size 5, at (0,0,-10).</summary>
	static GameObject AddCamera(GameObject g)
	{
		// With a height of 480 px and size 5, one pixel is 10/480 ≈ 0.021 units. Pixel (400,240)
		// maps to the camera's own x and y, and pixel (800,240) maps to x ≈ 8.33.
		g.transform.position = new Vector3(0, 0, -10);
		Camera cam = g.AddComponent<Camera>();
		cam.pixelWidth = 800;
		cam.pixelHeight = 480;
		cam.orthographicSize = 5;
		return g;
	}
}
