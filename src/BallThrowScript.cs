/*
 * Lets the player launch a 2D rigidbody slingshot-style with the left mouse button. On press it
 * records the screen position and shows the arc child. While the button is held it scales the arc
 * and draws a predicted parabola in the LineRenderer, both capped by maxDis. On release it pushes
 * the body away from the drag direction. Awake takes child 0 as the press marker, its first child
 * as the drag marker and child 1 as the arc, so the order of children in the hierarchy matters.
 * Trigger contacts end the run or collect a revive, and colours are picked from the active scene
 * name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BallThrowScript : MonoBehaviour {
	LineRenderer pathLine;
	Vector3 mMouseDownPos;
	Vector3 mMouseUpPos;
	Vector3 mMouseDragPos;
	public float speed = 420;
	public int resolutions = 5;

	public float TrajectoryFloppyAmount;

	public float maxDis = 1f;
	public TrailRenderer[] Trail;

	private float dist;
	private GameObject mouseDownPoint, mouseDragPoint;
	private GameObject Arc;
	private GamePlay gm;
	private ColorCollection colIns;

	/// <summary>
	/// ColourSet reads colIns, so colIns must be assigned before ColourSet is called.
	/// </summary>
	void Awake () {
		colIns = ColorCollection.colInstance;
		ColourSet();
		gm = FindObjectOfType<GamePlay>();
		Arc = transform.GetChild(1).gameObject;
		Arc.SetActive(false);
		pathLine = GetComponent<LineRenderer>();
		mouseDownPoint = transform.GetChild(0).gameObject;
		mouseDragPoint = transform.GetChild(0).GetChild(0).gameObject;

		// Each axis is clamped to the range -1 to 1 in absolute world units, using this object's
		// own position as the input.
		mouseDragPoint.transform.position = new Vector3(Mathf.Clamp(this.transform.position.x, -1f, 1f), Mathf.Clamp(this.transform.position.y, -1f, 1f), this.transform.position.z);
	}
	void OnTriggerEnter2D(Collider2D col)
	{
		// A "Platform" contact turns off the main camera's Camera2DFollow before gm.Death runs. A
		// "Revive" contact adds one to the stored counter and destroys the pickup.
		if(col.gameObject.tag=="Platform"){
			Camera.main.GetComponent<Camera2DFollow>().enabled = false;

			gm.Death();
		}
		if(col.gameObject.tag=="Revive"){
			PlayerPrefs.SetInt("Revive", PlayerPrefs.GetInt("Revive") + 1);
			gm.ReviveSet();
			Destroy(col.gameObject);
		}
	}


	// Update is called once per frame
	void Update () {
		#region Left Click
		if (Input.GetMouseButtonDown(0))
		{
			Arc.SetActive(true);
			mMouseDownPos = Input.mousePosition;
			mouseDownPoint.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Zeroing z here only affects the stored screen coordinate; GetWorldPosition replaces
			// z again later.
			mMouseDownPos.z = 0;
		}

		if (Input.GetMouseButtonUp(0))
		{


			Arc.SetActive(false);
			mMouseUpPos = Input.mousePosition;
			mMouseUpPos.z = 0;
			// The direction is press minus release, so the launch is opposite to the drag. For
			// example, press at (0,0) and release at (-1,0) in world space gives a direction of
			// (1,0).
			Vector3 launchDirection = GetWorldPosition(mMouseDownPos) - GetWorldPosition(mMouseUpPos);
			// The force grows linearly with drag length up to maxDis. With speed 420 and maxDis 1,
			// a drag of 0.5 gives a force of 210, and a drag of 3 gives 420.
			float dist = Vector3.Distance(GetWorldPosition(mMouseDownPos), GetWorldPosition(mMouseUpPos));
			launchDirection.Normalize();

			// Gravity scale is set to 1 on every release, just before the force is applied.
			GetComponent<Rigidbody2D>().gravityScale = 1;
			if (dist < maxDis)
			{
				GetComponent<Rigidbody2D>().AddForce(launchDirection * speed * dist);
			}else{
				GetComponent<Rigidbody2D>().AddForce(launchDirection * speed * maxDis);
			}
			SetTrajectoryLineRendererActive(false);
		}

		if (Input.GetMouseButton(0))
		{
			mouseDragPoint.transform.position = new Vector3(Mathf.Clamp(this.transform.position.x, -1f, 1f), Mathf.Clamp(this.transform.position.y, -1f, 1f), this.transform.position.z);
			mouseDragPoint.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mMouseDragPos = Input.mousePosition;
			float dist = Vector3.Distance(GetWorldPosition(mMouseDownPos), GetWorldPosition(mMouseDragPos));
			Vector3 dragVector = GetWorldPosition(mMouseDownPos) - GetWorldPosition(mMouseDragPos);
			// The preview uses the same cap, so the arc's uniform scale equals the drag length up
			// to maxDis.
			if (dist < maxDis)
			{
				DisplayTrajectoryLineRenderer(dist, dragVector);
				Arc.transform.localScale = new Vector3(dist, dist, dist);
			}
			else
			{
				DisplayTrajectoryLineRenderer(maxDis, dragVector);
				Arc.transform.localScale = new Vector3(maxDis, maxDis, maxDis);
			}
		}
		#endregion
	}

	/// <summary>
	/// Converts a screen point to world space and forces z to this object's z, so distances between
	/// converted points measure only x and y.
	/// </summary>
	Vector3 GetWorldPosition(Vector3 inputPosition)
	{
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(inputPosition);
		worldPosition.z = this.transform.position.z;
		return worldPosition;

	}
	/// <summary>
	/// Samples resolutions points of p0 + v·t + ½·g·t², with v = dragVector ×
	/// TrajectoryFloppyAmount × distance. The time step is 5 fixed steps, so with fixedDeltaTime
	/// 0.02, point 2 is at t = 0.2. resolutions must be at least 1 because segments[0] is always
	/// written.
	/// </summary>
	void DisplayTrajectoryLineRenderer(float distance, Vector3 dragVector)
	{
		SetTrajectoryLineRendererActive(true);
		Vector2[] segments = new Vector2[resolutions];
		segments[0] = this.transform.position;

		Vector2 segVelocity = new Vector2(dragVector.x, dragVector.y) *TrajectoryFloppyAmount* distance ;

		for (int i = 1; i < resolutions; i++)
		{
			float time = i * Time.fixedDeltaTime * 5;
			segments[i] = segments[0] + segVelocity * time + 0.5f * Physics2D.gravity * Mathf.Pow(time, 2);
		}
		pathLine.positionCount = resolutions;
		for (int i = 0; i < resolutions; i++)
		{
			pathLine.SetPosition(i, segments[i]);
		}
	}


	void SetTrajectoryLineRendererActive(bool active)
	{
		pathLine.enabled = active;
	}
	/// <summary>
	/// Maps scenes World1 to World6 onto indices 0 to 5 of PlayerColor and UIColor. Any other scene
	/// leaves the sprite and trail colours as they were.
	/// </summary>
	private void ColourSet()
	{
		if(SceneManager.GetActiveScene().name == "World1")
		{
			int bg = 0;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
		else if(SceneManager.GetActiveScene().name == "World2")
		{
			int bg = 1;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
		else if(SceneManager.GetActiveScene().name == "World3")
		{
			int bg = 2;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];

			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
		else if(SceneManager.GetActiveScene().name == "World4")
		{
			int bg = 3;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
		else if(SceneManager.GetActiveScene().name == "World5")
		{
			int bg = 4;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
		else if(SceneManager.GetActiveScene().name == "World6")
		{
			int bg = 5;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}

	}

}
