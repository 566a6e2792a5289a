/*
 * Drives whole levels through text commands sent to Host and then checks scene objects, physics
 * bodies, saved PlayerPrefs values and printed output. Session sends console output to a fresh
 * writer so that each test can search for log lines, and Run passes commands one at a time and in
 * order. The static helpers in LevelTests search the scene on every access, so after a reload they
 * return the new objects. Each test starts by loading a scene. The angle, speed and timing
 * assertions fix the behaviour that changes to the game code must keep.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Catches what the game prints, and runs host commands.</summary>
public abstract class Session
{
	/// <summary>
	/// xUnit creates a new test class instance for each test, so each test gets its own writer and
	/// only sees the text printed during that test.
	/// </summary>
	protected readonly StringWriter output = new StringWriter();

	protected Session()
	{
		// Any later Console.SetOut elsewhere would stop the capture, and the Contains checks on
		// output would then fail.
		System.Console.SetOut(output);
	}

	protected static void Run(params string[] commands)
	{
		// Commands run in the order given, so a press must come before its move and its release.
		foreach (string command in commands) Host.Run(command);
	}
}

/// <summary>Each job of a level, played through the host as a user would.</summary>
public class LevelTests : Session
{

	/// <summary>
	/// Each property runs a new search when read, so a reference kept across a reload can point to
	/// a destroyed object, while a fresh read finds the new scene's object.
	/// </summary>
	static GameObject Ball { get { return GameObject.FindGameObjectWithTag("Player"); } }
	static Rigidbody2D Body { get { return Ball.GetComponent<Rigidbody2D>(); } }
	static GamePlay Play { get { return Object.FindObjectOfType<GamePlay>(); } }
	/// <summary>
	/// Child index 1 of the ball is the arc; reordering the ball's children breaks this helper and
	/// every test that uses it.
	/// </summary>
	static GameObject Arc { get { return Ball.transform.GetChild(1).gameObject; } }
	/// <summary>
	/// GameObject.Find returns only active objects, so this is false both when the dots are
	/// inactive and when they are absent.
	/// </summary>
	static bool DotsShown { get { return GameObject.Find("Trajectory Dots") != null; } }
	/// <summary>
	/// Twice atan2(z, w) gives the angle in degrees, and it is valid only for a rotation about the
	/// z axis.
	/// </summary>
	static float Angle(Quaternion q) { return 2 * Mathf.Atan2(q.z, q.w) * Mathf.Rad2Deg; }
	static Transform Platform(int i) { return GameObject.Find("Platforms").transform.GetChild(i); }

	[Fact]
	public void Aim_and_fling()
	{
		Host.Load("World1");
		// Moving from (400, 240) to (304, 144) is a drag of (-96, -96) pixels, and atan2(-96, -96)
		// is -135 degrees, which the arc must match.
		Run("press 400 240", "move 304 144");
		Assert.Equal(-135, Angle(Arc.transform.rotation), 2);
		Assert.Equal(1.25, Arc.transform.localScale.x, 3);
		Vector3 dot = GameObject.Find("Dot (2)").transform.position;
		Assert.Equal(1.94, dot.x, 2);
		Assert.Equal(1.71, dot.y, 2);
		Run("release");
		// The fling velocity points up and to the right, which is opposite to the down-left drag.
		Assert.Equal(8.84, Body.velocity.x, 2);
		Assert.Equal(8.84, Body.velocity.y, 2);
		Assert.True(AudioManager.audInstance.JumpSound.isPlaying);
		// After a release, the arc and the trajectory dots are both hidden.
		Assert.False(Arc.activeSelf || DotsShown);
	}

	[Theory]
	[InlineData("", "press 400 240", "move 392 240")]
	[InlineData("", "press 100 100", "move 50 50")]
	[InlineData("press 400 240;move 304 144;release", "press 400 240", "move 496 336")]
	public void Short_pull_press_off_the_ball_and_moving_ball_fire_nothing(string before, string press, string move)
	{
		Host.Load("World1");
		// A before string holds commands separated by semicolons, for example a full fling, so the
		// third case presses while the ball is still moving.
		if (before != "") Run(before.Split(';'));
		// The ball's velocity is recorded before the gesture, so any shot fired by mistake would
		// show up as a change in it.
		Vector2 velocity = Body.velocity;
		Run(press, move);
		Assert.False(DotsShown);
		Run("release");
		Assert.Equal(velocity.x, Body.velocity.x);
		Assert.Equal(velocity.y, Body.velocity.y);
	}

	[Fact]
	public void Help_gesture_flags_idle_resets_on_drag_and_follows_the_ball()
	{
		Host.Load("World1");
		Animator gesture = GameObject.Find("Help Gesture").GetComponent<Animator>();
		// The idle flag must switch on between 6.9 and 7.1 seconds, and moving that threshold
		// breaks these two checks.
		Run("wait 6.9");
		Assert.False(gesture.GetBool("Inactive"));
		Run("wait 0.2");
		Assert.True(gesture.GetBool("Inactive"));
		Run("press 400 240", "release");
		Assert.False(gesture.GetBool("Inactive"));
		// Only about 5.14 seconds pass after the reset, yet landing on platform 2 sets the flag
		// and moves the gesture to x = 8.
		Run("wait 5.1", "land 2", "wait 0.04");
		Assert.True(gesture.GetBool("Inactive"));
		Assert.Equal(8, gesture.transform.position.x);
	}

	[Fact]
	public void Dot_clipping_hides_the_dots_after_a_touch_and_shows_them_again()
	{
		Host.Load("World1");
		// When dot 3 reports contact, the dots after it are hidden and dot 3 itself stays visible.
		Run("press 400 240", "move 304 144", "dot 3 on");
		Assert.False(GameObject.Find("Dot (4)").GetComponent<SpriteRenderer>().enabled);
		Assert.True(GameObject.Find("Dot (3)").GetComponent<SpriteRenderer>().enabled);
		// When dot 4 reports that contact has ended, dot 4 is shown again.
		Run("dot 4 off");
		Assert.True(GameObject.Find("Dot (4)").GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void Explode_logs_after_the_last_dots_time()
	{
		Host.Load("World1");
		// The log line must appear after 1.8 seconds have passed since the release and no later
		// than 2.0 seconds.
		Run("press 400 240", "move 304 144", "release", "wait 1.8");
		Assert.DoesNotContain("exploded", output.ToString());
		Run("wait 0.2");
		Assert.Contains("exploded", output.ToString());
	}

	[Fact]
	public void Pickups_count_revives_and_set_flags()
	{
		Host.Load("World1");
		Run("touch Revive");
		Assert.Equal(1, PlayerPrefs.GetInt("Revive"));
		Assert.Equal("1", Play.reviveText.text);
		Assert.True(AudioManager.audInstance.DiamondSound.isPlaying);
		// A picked-up object is destroyed or deactivated, so Find returns null for it.
		Assert.Null(GameObject.Find("Revive"));
		foreach (string flag in new[] { "ExtendedTrajectory", "LifeRune", "GrabWhileMoving" }) {
			Run("touch " + flag);
			Assert.Equal(1, PlayerPrefs.GetInt(flag));
		}
	}

	[Fact]
	public void Death_stops_the_camera_and_offers_a_revive()
	{
		Host.Load("World1");
		Run("touch Platform");
		Assert.False(Camera.main.GetComponent<Camera2DFollow>().enabled);
		Assert.True(AudioManager.audInstance.DieSound.isPlaying);
		Assert.True(Play.reviveCanvas.activeSelf);
		Assert.False(Play.pauseBTN.activeSelf);
	}

	[Theory]
	[InlineData(12, 2, true)]
	[InlineData(9, 9, false)]
	public void Revive_with_diamonds_costs_ten(int diamonds, int left, bool revived)
	{
		Host.Load("World1");
		// The revive costs 10 diamonds: 12 leaves 2 and a revive, while 9 is too few, so the count
		// stays 9 and the revive canvas stays open.
		PlayerPrefs.SetInt("Revive", diamonds);
		Run("land 1", "wait 0.02");
		// The ball is moved away from platform 1 so that the revive check can show it was put
		// back, at x = 4.
		Ball.transform.position = new Vector3(6, 3, 0);
		Body.velocity = new Vector2(2, 2);
		Run("touch Platform", "click MainMenu btnRevivebyScore");
		Assert.Equal(left, PlayerPrefs.GetInt("Revive"));
		Assert.True(AudioManager.audInstance.ButtonSound.isPlaying);
		Assert.Equal(revived, !Play.reviveCanvas.activeSelf);
		// A refused revive leaves the ball where the test placed it, at x = 6.
		Assert.Equal(revived ? 4 : 6, Ball.transform.position.x);
		if (revived) {
			Assert.Equal("2", Play.reviveText.text);
			Assert.Equal(0, Body.velocity.x);
			Assert.True(Camera.main.GetComponent<Camera2DFollow>().enabled && Play.pauseBTN.activeSelf);
		}
	}

	[Fact]
	public void Revive_by_video_through_the_ad_stand_in()
	{
		Host.Load("World1");
		Run("touch Platform", "click MainMenu btnReveiveWatchVideo");
		Assert.False(Play.reviveCanvas.activeSelf);
		Assert.True(Camera.main.GetComponent<Camera2DFollow>().enabled && Play.pauseBTN.activeSelf);
	}

	[Fact]
	public void Declining_a_revive_shows_the_score()
	{
		Host.Load("World1");
		Run("touch Platform", "click MainMenu btnCrossRevive");
		Assert.True(Play.scoreCanvas.activeSelf);
		Assert.False(Play.reviveCanvas.activeSelf);
	}

	[Fact]
	public void Pause_stops_aiming_and_play_resumes()
	{
		Host.Load("World1");
		Run("click MainMenu btnPause", "press 400 240", "move 304 144");
		Assert.Equal(0, Time.timeScale);
		Assert.False(Arc.activeSelf || Play.pauseBTN.activeSelf);
		Assert.True(Play.pauseCanvas.activeSelf);
		Run("release", "click MainMenu btnPlay");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Ball.GetComponent<trajectoryScript>().enabled && Play.pauseBTN.activeSelf);
		Assert.False(Play.pauseCanvas.activeSelf);
	}

	[Theory]
	[InlineData("click MainMenu btnPause", "btnReload", 0)]
	[InlineData("touch Platform;click MainMenu btnCrossRevive", "btnEndReload", -15)]
	public void Reload_restarts_the_level_with_a_new_colour(string screen, string button, float panelY)
	{
		Host.Load("World2");
		GameObject ball = Ball;
		Transform panel = GameObject.Find("MainMenu").transform.GetChild(1);
		// The value 7 lies outside 0 to 2, so the range check at the end proves that a reload
		// picked a new colour.
		PlayerPrefs.SetInt("ColorChange", 7);
		Run(screen.Split(';'));
		Run("click MainMenu " + button);
		Assert.Equal("World2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// The old ball compares equal to null after the reload because Unity's overloaded ==
		// treats destroyed objects as null.
		Assert.True(ball == null && Ball != null);
		// The panel's y position after the reload depends on the screen it was reloaded from: 0
		// from pause and -15 from the score screen.
		Assert.Equal(panelY, panel.position.y);
		Assert.Equal(1, Time.timeScale);
		Assert.InRange(PlayerPrefs.GetInt("ColorChange"), 0, 2);
	}

	[Fact]
	public void Cross_leaves_for_the_menu()
	{
		Host.Load("World2");
		// Time is frozen first, so the check below proves that leaving for the menu sets timeScale
		// back to 1.
		Time.timeScale = 0;
		Run("click MainMenu btnCross");
		Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(1, Time.timeScale);
	}

	[Theory]
	[InlineData("World3", false)]
	[InlineData("World5", true)]
	public void Ball_and_trails_take_the_worlds_colours(string world, bool throwBall)
	{
		Host.Load(world, throwBall);
		// The character at index 5 of the scene name is the world number, so "World3" gives 2 and
		// "World5" gives 4 as zero-based colour indices.
		int index = world[5] - '1';
		ColorCollection colours = ColorCollection.colInstance;
		Assert.Equal(colours.PlayerColor[index], Ball.GetComponent<SpriteRenderer>().color);
		Assert.Equal(colours.UIColor[index], Ball.transform.GetChild(5).GetComponent<TrailRenderer>().startColor);
		// The arc sprite and the fourth child's colour are checked only when throwBall is false;
		// for child 4 only the blue channel has to match.
		if (!throwBall) {
			Assert.Equal(colours.UIColor[index], Arc.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
			Assert.Equal(colours.UIColor[index].b, Ball.transform.GetChild(4).GetComponent<SpriteRenderer>().color.b);
		}
	}

	[Fact]
	public void One_AudioManager_and_ColorCollection_survive_scene_loads()
	{
		Host.Load("World1");
		AudioManager audio = AudioManager.audInstance;
		ColorCollection colours = ColorCollection.colInstance;
		// The menu is loaded and then World1 again, so a second copy of either singleton would
		// show up in the Single checks.
		Run("click MainMenu btnCross", "click World1 btnMainMenu");
		Assert.Same(audio, Assert.Single(Object.FindObjectsOfType<AudioManager>()));
		Assert.Same(colours, Assert.Single(Object.FindObjectsOfType<ColorCollection>()));
		Assert.True(audio.ButtonSound.isPlaying);
	}

	[Fact]
	public void Drag_anywhere_previews_the_line_and_throws()
	{
		// With true passed to Host.Load, a press away from the ball still starts an aim and shows
		// a line preview.
		Host.Load("World1", true);
		Run("press 200 200", "move 152 152");
		LineRenderer line = Ball.GetComponent<LineRenderer>();
		Assert.True(line.enabled);
		Assert.Equal(5, line.positionCount);
		Assert.Equal(0.051, line.GetPosition(1).y, 3);
		// In this mode the arc scale stays at 1, unlike the 1.25 it reaches in Aim_and_fling.
		Assert.Equal(1, Arc.transform.localScale.x);
		Run("release");
		// Gravity is turned on at the release, and the throw goes up and to the right at 5.94 on
		// each axis.
		Assert.Equal(1, Body.gravityScale);
		Assert.Equal(5.94, Body.velocity.x, 2);
		Assert.Equal(5.94, Body.velocity.y, 2);
		Run("touch Revive", "touch Platform");
		Assert.Equal(1, PlayerPrefs.GetInt("Revive"));
		Assert.True(Play.reviveCanvas.activeSelf);
		Assert.False(Camera.main.GetComponent<Camera2DFollow>().enabled);
	}

	[Fact]
	public void Arc_points_from_the_press_to_the_drag()
	{
		Host.Load("World1", true);
		Run("press 400 240", "move 300 300");
		// The drag (-100, 60) gives atan2(60, -100) = 149.04 degrees, which shows that the arc
		// follows the direction from the press to the drag.
		Assert.Equal(149.04, Angle(Arc.transform.rotation), 2);
	}

	[Fact]
	public void Main_camera_follows_with_look_ahead_and_finds_the_player()
	{
		Host.Load("World1");
		Run("land 2", "wait 3");
		Assert.InRange(Camera.main.transform.position.x, 8.5, 11);
		// Object.Destroy takes effect at the end of the frame, so the wait lets the camera notice
		// that its reference is gone and fall back to the ball.
		Object.Destroy(GameObject.Find("CamPosRef"));
		Run("wait 0.04");
		Assert.Same(Ball.transform, Camera.main.GetComponent<Camera2DFollow>().target);
	}

	[Fact]
	public void Second_camera_follows_within_its_bounds()
	{
		Host.Load("World1");
		Run("land 2", "wait 0.04");
		Vector3 position = Object.FindObjectOfType<CameraFollow>().transform.position;
		Assert.Equal(3, position.x);
		Assert.Equal(-10, position.z);

		// A camera placed away from the origin glides there first, keeping its depth.
		System.Action<Scene> away = scene => Object.FindObjectOfType<CameraFollow>().transform.position = new Vector3(2, 1, -10);
		// The handler moves the camera right after the next load; it is removed straight away so
		// that later loads in this test are unaffected.
		SceneManager.sceneLoaded += away;
		Host.Load("World1");
		SceneManager.sceneLoaded -= away;
		Run("wait 1.5", "land 2", "wait 0.04");
		// Starting from (2, 1, -10), the camera settles at the same (3, 0, -10) target as before
		// and keeps z = -10.
		Assert.Equal(new Vector3(3, 0, -10), Object.FindObjectOfType<CameraFollow>().transform.position);
	}

	[Fact]
	public void First_platform_blinks_then_falls_once_when_landed_on()
	{
		Host.Load("World1");
		QuarelioPlatformScript first = Platform(0).GetComponent<QuarelioPlatformScript>();
		Run("land 0", "wait 0.02");
		// Partway through the blink, Perfect is off and the first background is on, and 0.08
		// seconds later both Perfect and the second background are on.
		Assert.False(first.Perfect.enabled);
		Assert.True(first.GradBack[0].activeSelf);
		Run("wait 0.08");
		Assert.True(first.Perfect.enabled && first.GradBack[1].activeSelf);
		Run("wait 3");
		Rigidbody2D body = first.GetComponent<Rigidbody2D>();
		Assert.Equal(RigidbodyType2D.Dynamic, body.bodyType);
		// After about 3.1 seconds the platform drops as a dynamic body and all of its highlights
		// are off.
		Assert.False(first.GradBack[0].activeSelf || first.GradBack[1].activeSelf || first.Perfect.enabled);
		body.bodyType = RigidbodyType2D.Kinematic;
		// The body is set back to kinematic by hand, so a second landing that changed it again
		// would fail here: the fall happens only once.
		Run("land 0", "wait 3.1");
		Assert.Equal(RigidbodyType2D.Kinematic, body.bodyType);
	}

	[Fact]
	public void Later_platform_falls_when_struck_not_when_landed_on()
	{
		Host.Load("World1");
		// Landing on a later platform does not make it fall, even after 3.1 seconds.
		Run("land 1", "wait 3.1");
		Assert.Equal(RigidbodyType2D.Kinematic, Platform(1).GetComponent<Rigidbody2D>().bodyType);
		// The hit disables platform 1's hinge, and 3.1 seconds later platform 2 has become
		// dynamic.
		Run("hit 1 2");
		Assert.False(Platform(1).GetComponent<HingeJoint2D>().enabled);
		Run("wait 3.1");
		Assert.Equal(RigidbodyType2D.Dynamic, Platform(2).GetComponent<Rigidbody2D>().bodyType);
	}
}
