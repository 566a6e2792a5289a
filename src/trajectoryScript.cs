/*
 * Drives a drag-to-shoot 2D ball. Each frame a point raycast under the cursor decides whether the
 * ball's child 0 is being pressed. While the button is held on a resting ball, it aims the arc,
 * derives shotForce from the Pos1–Pos2 offset and lays dots named "Dot (n)" along the predicted
 * parabola. Releasing fires the ball only if the dots were showing. Start must run first to
 * collect the dots and "Trajectory Dots". Trigger contacts kill the player, collect revives or
 * store pickup flags, and collided/uncollided hide or reshow the dots past a hit dot.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class trajectoryScript : MonoBehaviour {

	public Sprite dotSprite;
	public bool changeSpriteAfterStart;
	public float initialDotSize;
	public int numberOfDots;
	public float dotSeparation;
	public float dotShift;
	public float idleTime;
	/// <summary>
	/// Counts down while the ball rests, and the help gesture is marked Inactive once it reaches 0.
	/// Each drag resets it to idleTime, and it starts at 7 seconds.
	/// </summary>
	float idleTimer = 7f;

	GameObject trajectoryDots;
	GameObject ball;
	Rigidbody2D ballRB;

	Vector3 ballPos;
	Vector3 fingerPos;
	Vector3 ballFingerDiff;
	Vector2 shotForce;

	float x1, y1;
	GameObject helpGesture;
	bool ballIsClicked = false;
	bool ballIsDragged;
	GameObject ballClick;

	public float shootingPowerX;
	public float shootingPowerY;

	/// <summary>
	/// Caps the pull length; the arc's scale is half the capped length.
	/// </summary>
	public float maxDis = 2.5f;

	public bool usingHelpGesture;
	public bool explodeEnabled;
	public bool grabWhileMoving;

	/// <summary>
	/// Needs at least 40 elements, because Start writes indices 0 to 39.
	/// </summary>
	public GameObject[] dots;

	public bool mask;
	private BoxCollider2D[] dotColliders;

	private GameObject Arc;
	private GamePlay gp;
	private ColorCollection colIns;
	public TrailRenderer[] Trail;
	public Transform Pos1, Pos2;
	public Animation MagicAura;
	int dieCont;
	private Vector2 velo;
	private bool grounded;
	void Start () {
		grabWhileMoving = false;
		ball = gameObject;
		ballClick = transform.GetChild(0).gameObject;
		trajectoryDots = GameObject.Find("Trajectory Dots");
		colIns = ColorCollection.colInstance;
		gp = FindObjectOfType<GamePlay>();
		Arc = transform.GetChild(1).gameObject;
		Arc.SetActive(false);
		if(usingHelpGesture){
			helpGesture = GameObject.Find("Help Gesture");
		}
		ballRB = GetComponent<Rigidbody2D>();
		// Scales the dot parent's x and y to initialDotSize and keeps its z.
		trajectoryDots.transform.localScale = new Vector3(initialDotSize, initialDotSize, trajectoryDots.transform.localScale.z);

		// All 40 dots are found while they are still active, because GameObject.Find does not
		// return inactive objects. Dots at numberOfDots and above are then disabled, and the
		// parent is hidden last so the children can still be found.
		for (int i = 0; i < 40; i++) {
			dots[i] = GameObject.Find("Dot (" + i + ")"); 
			if(dotSprite!=null){
				dots [i].GetComponent<SpriteRenderer> ().sprite = dotSprite;
			}
		}
		for (int i = numberOfDots; i < 40; i++) {
			GameObject.Find ("Dot (" + i + ")").SetActive (false);
		}

		trajectoryDots.SetActive(false);
		// Runs after colIns and Arc are assigned, both of which ColourSet reads.
		ColourSet();
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// Death disables the camera follow, plays the die sound only if an AudioManager instance
		// exists, then calls gp.Death.
		if(col.gameObject.tag=="Platform"){
			Camera.main.GetComponent<Camera2DFollow>().enabled = false;

			if(AudioManager.audInstance != null){
				AudioManager.audInstance.DieSound.Play();
			}

			gp.Death();
		}
		if(col.gameObject.tag=="Revive"){
			PlayerPrefs.SetInt("Revive", PlayerPrefs.GetInt("Revive") + 1);
			if(AudioManager.audInstance != null){
				AudioManager.audInstance.DiamondSound.Play();
			}
			gp.ReviveSet();
			Destroy(col.gameObject);
		}
		// Each of these pickups stores the value 1 under its own key and destroys the pickup; this
		// class does not read those keys.
		if(col.gameObject.tag == "ExtendedTrajectory"){
			PlayerPrefs.SetInt("ExtendedTrajectory", 1);
			Destroy(col.gameObject);
		}
		if(col.gameObject.tag == "LifeRune"){
			PlayerPrefs.SetInt("LifeRune", 1);
			Destroy(col.gameObject);
		}
		if(col.gameObject.tag == "GrabWhileMoving"){
			PlayerPrefs.SetInt("GrabWhileMoving", 1);
			Destroy(col.gameObject);
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.tag == "Platform")
		{
			grounded = true;
		}
	}

	void OnCollisionExit2D(Collision2D col)
	{
		if(col.gameObject.tag =="Platform")
		{
			grounded = false;
		}
	}

	void Update () {
		// Limits numberOfDots to the 40 entries that Start filled.
		if(numberOfDots>40){
			numberOfDots =40;
		}
		if(usingHelpGesture){
			helpGesture.transform.position = ballPos;
		}
		// A zero direction makes the raycast a point test at the cursor's world position.
		RaycastHit2D ray = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		// While a drag is in progress the hit test is skipped, and ballIsClicked is forced true
		// below, so the drag continues even if the cursor leaves the ball.
		if(ray.collider !=null && (!ballIsDragged))
		{
			if(ray.collider.gameObject.name == ballClick.name)
			{
				ballIsClicked = true;			
			}
			else
			{
				ballIsClicked = false;
			}
		}
		else{
			ballIsClicked = false;
		}
		if (ballIsDragged)
			ballIsClicked = true;

		// A squared speed of at most 0.0085 (a speed of about 0.092) counts as rest. The velocity
		// is zeroed so the exact-zero test below passes, and the idle timer counts down. Any
		// faster motion hides the dots.
		if (ballRB.velocity.x* ballRB.velocity.x + ballRB.velocity.y* ballRB.velocity.y <= 0.0085f) {
			ballRB.velocity = new Vector2(0, 0);
			idleTimer-= Time.deltaTime;
		}else{
			trajectoryDots.SetActive(false);

		}
		if(usingHelpGesture){
			if(idleTimer <= 0){
				helpGesture.GetComponent<Animator>().SetBool("Inactive", true);
			}}
		ballPos = ball.transform.position;
		if(changeSpriteAfterStart){
			for (int i = 0; i < numberOfDots; i++) {
				if (dotSprite != null) {
					dots [i].GetComponent<SpriteRenderer> ().sprite = dotSprite;
				}
			}
		}
		if(Input.GetKey(KeyCode.Mouse0) && ballIsClicked){
			// && binds tighter than ||, so aiming needs either a stopped ball or grabWhileMoving.
			if(ballRB.velocity.x == 0 && ballRB.velocity.y == 0 || grabWhileMoving == true){
				ballIsDragged = true;
				if(usingHelpGesture){
					idleTimer = idleTime;
					helpGesture.GetComponent<Animator>().SetBool("Inactive", false);}
				fingerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				fingerPos.z = 0;
				velo = ballRB.velocity;
				// Grabbing a moving ball resets its rotation, stops it and makes it kinematic, so
				// it stays in place while the player aims.
				if (grabWhileMoving == true) {
					transform.eulerAngles = Vector3.zero;
					ballRB.velocity = new Vector2 (0, 0);
					ballRB.isKinematic = true;
				}
				Arc.SetActive(true);
				Vector3 diff = fingerPos - ballPos;
				// The angle is taken from the ball to the finger; a finger directly left of the
				// ball gives 180 degrees, which is applied to both Arc and Pos1.
				float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
				Arc.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
				Pos1.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
				float dist = Vector3.Distance(fingerPos,ballPos);
				// With maxDis 2.5 and a pull of 3, the arc is scaled to 1.25 and Pos2's local x is
				// set to 2.5. Pos2 keeps Pos1's local y and z.
				if (dist < maxDis)
				{
					Arc.transform.localScale = new Vector3(dist/2, dist/2, dist/2);
					Pos2.localPosition = new Vector3(dist, Pos1.localPosition.y, Pos1.localPosition.z);
				}else{
					Arc.transform.localScale = new Vector3(maxDis/2, maxDis/2, maxDis/2);
					Pos2.localPosition = new Vector3(maxDis, Pos1.localPosition.y, Pos1.localPosition.z);
				}

				ballFingerDiff = Pos1.position - Pos2.position;
				// The x and y parts of the Pos1–Pos2 offset are scaled separately by
				// shootingPowerX and shootingPowerY.
				shotForce = new Vector2(ballFingerDiff.x* shootingPowerX, ballFingerDiff.y* shootingPowerY);
				// The dots show only when the offset is longer than 0.4. A shorter pull hides them
				// and releases the kinematic hold, so releasing at that point does not fire.
				if((Mathf.Sqrt(ballFingerDiff.x* ballFingerDiff.x + ballFingerDiff.y* ballFingerDiff.y)) >0.4f){
					trajectoryDots.SetActive(true);
				}
				else{
					trajectoryDots.SetActive(false);
					if (ballRB.isKinematic) {
						ballRB.isKinematic = false;
					}
				}
				// Dot i sits at time t = fixedDeltaTime·(dotSeparation·i + dotShift), with x =
				// ball x + vx·t and y = ball y + vy·t − (g/2)·t², where g = −gravity.y. With
				// fixedDeltaTime 0.02, dotSeparation 5 and dotShift 3, dot 2 has t = 0.26. Each
				// dot keeps its own z.
				for (int i = 0; i < numberOfDots; i++) {
					x1 = ballPos.x + (shotForce.x*Time.fixedDeltaTime*(dotSeparation*i + dotShift));
					y1 = ballPos.y + (shotForce.y* Time.fixedDeltaTime*(dotSeparation* i + dotShift)) - ((-Physics2D.gravity.y)/2*Time.fixedDeltaTime*Time.fixedDeltaTime*(dotSeparation*i+dotShift)*(dotSeparation*i+dotShift));
					dots[i].transform.position = new Vector3(x1,y1,dots[i].transform.position.z);
				}
			}
		}
			
		// Every release hides the arc and ends the drag. The shot fires only if the dots are
		// active, and it sets the velocity directly, so the body's mass does not change the
		// result.
		if(Input.GetKeyUp(KeyCode.Mouse0)){
			Arc.SetActive(false);
			ballIsDragged = false;
			if(trajectoryDots.activeInHierarchy == true){
				if(explodeEnabled){
					StartCoroutine(explode());
				}
				trajectoryDots.SetActive(false);
				ballRB.velocity = shotForce;

				if(AudioManager.audInstance != null){
					AudioManager.audInstance.JumpSound.Play();
				}
				if (ballRB.isKinematic) {
					ballRB.isKinematic = false;
				}
			}

		}
	}

	public IEnumerator explode(){
		// Waits as long as the last dot's spacing time,
		// fixedDeltaTime·dotSeparation·(numberOfDots−1), then only writes a log message.
		yield return new WaitForSeconds(Time.fixedDeltaTime*(dotSeparation * (numberOfDots -1f)));
		Debug.Log("exploded");
	}

	void OnMouseDown(){
		

	}

	/// <summary>
	/// If the dot's name matches "Dot (i)" for some i below numberOfDots, the sprites of every
	/// later dot are hidden. A name that matches nothing changes nothing.
	/// </summary>
	public void collided(GameObject dot){
		for (int i = 0; i < numberOfDots; i++) {
			if(dot.name=="Dot (" + i + ")" ){
				for (int j = i+1; j < numberOfDots; j++) {
					dots[j].GetComponent<SpriteRenderer> ().enabled = false;
				}
			}
		}
	}
	/// <summary>
	/// Stops early if any dot from 1 to i−1 is hidden. Otherwise, if dot i is hidden, dots i down
	/// to 1 are shown again. Neither loop touches index 0.
	/// </summary>
	public void uncollided(GameObject dot){
		
		for (int i = 0; i < numberOfDots; i++) {
			if(dot.name=="Dot (" + i + ")" ){
				for (int j = i-1; j > 0; j--) {
					if(!dots[j].GetComponent<SpriteRenderer> ().enabled){
						Debug.Log("An earlier dot is still hidden");
						return;
					}
				}
				if(!dots[i].GetComponent<SpriteRenderer> ().enabled){
					for (int j = i; j > 0; j--) {
						dots[j].GetComponent<SpriteRenderer> ().enabled = true;
					}

				}

			}
		}
	}

	/// <summary>
	/// Scenes World1 to World6 map onto colour index 0 to 5. The UI colour tints the arc's first
	/// child, the trails and MagicAura plus its first child, and the MagicAura sprites get alpha 0.
	/// Any other scene changes nothing.
	/// </summary>
	private void ColourSet()
	{
		if(SceneManager.GetActiveScene().name == "World1")
		{
			int bg = 0;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			Arc.transform.GetChild(0).GetComponent<SpriteRenderer>().color = colIns.UIColor[bg];
			MagicAura.GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			MagicAura.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
		else if(SceneManager.GetActiveScene().name == "World2")
		{
			int bg = 1;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			Arc.transform.GetChild(0).GetComponent<SpriteRenderer>().color = colIns.UIColor[bg];
			MagicAura.GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			MagicAura.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
		else if(SceneManager.GetActiveScene().name == "World3")
		{
			int bg = 2;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			Arc.transform.GetChild(0).GetComponent<SpriteRenderer>().color = colIns.UIColor[bg];
			MagicAura.GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			MagicAura.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
		else if(SceneManager.GetActiveScene().name == "World4")
		{
			int bg = 3;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			Arc.transform.GetChild(0).GetComponent<SpriteRenderer>().color = colIns.UIColor[bg];
			MagicAura.GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);

			MagicAura.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
		else if(SceneManager.GetActiveScene().name == "World5")
		{
			int bg = 4;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			Arc.transform.GetChild(0).GetComponent<SpriteRenderer>().color = colIns.UIColor[bg];
			MagicAura.GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			MagicAura.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
		else if(SceneManager.GetActiveScene().name == "World6")
		{
			int bg = 5;
			GetComponent<SpriteRenderer>().color = colIns.PlayerColor[bg];
			Arc.transform.GetChild(0).GetComponent<SpriteRenderer>().color = colIns.UIColor[bg];
			MagicAura.GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			MagicAura.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(colIns.UIColor[bg].r,colIns.UIColor[bg].g,colIns.UIColor[bg].b,0f);
			for (int i = 0; i < Trail.Length; i++) {
				Trail[i].startColor = colIns.UIColor[bg];
				Trail[i].endColor = colIns.UIColor[bg];
			}
		}
	}
}
