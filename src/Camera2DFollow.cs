/*
 * Moves the camera smoothly after a target in 2D, leading it horizontally in the direction it
 * moves. Update reads the target's x-motion since the last frame, sets or eases back a look-ahead
 * offset, and damps toward that point while keeping the camera's original z distance. If the
 * target is lost, the camera looks for a "Player"-tagged object at most twice a second.
 */
using UnityEngine;

public class Camera2DFollow : MonoBehaviour {
	
	public Transform target;
	public float damping = 1;
	public float lookAheadFactor = 3;
	public float lookAheadReturnSpeed = 0.5f;
	public float lookAheadMoveThreshold = 0.1f;
	
	private float offsetZ;
	private Vector3 lastTargetPosition;
	private Vector3 currentVelocity;
	private Vector3 lookAheadPos;
	
	// Use this for initialization
	private void Awake()
    {
		// The target is set in Awake so that Start can read its position.
		target = GameObject.Find("CamPosRef").transform;
    }
    void Start () {
		lastTargetPosition = target.position;
		// Storing only the z gap keeps the camera at its starting depth, whatever the target's
		// depth.
		offsetZ = (transform.position - target.position).z;
		// Detaching the camera means it moves only through the damping below, not through a parent
		// transform.
		transform.parent = null;
	}

	// Update is called once per frame
	void Update () {
		// only update lookahead pos if accelerating or changed direction
		if (target == null)
		{
			FindPlayer();
			return;
		}
		float xMoveDelta = (target.position - lastTargetPosition).x;
		bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;
		
		if (updateLookAheadTarget)
		{
			// A jump in x of more than the threshold snaps the look-ahead to full. For example, a
			// move of 0.3 with a threshold of 0.1 gives (3,0,0).
			lookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);
		}
		else
		{
			// When x-motion is below the threshold, the look-ahead eases back toward zero at
			// lookAheadReturnSpeed units per second.
			lookAheadPos = Vector3.MoveTowards(lookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);
		}
		
		Vector3 aheadTargetPos = target.position + lookAheadPos + Vector3.forward * offsetZ;
		Vector3 newPos = Vector3.SmoothDamp (transform.position, aheadTargetPos, ref currentVelocity, damping);
		
		transform.position = newPos;
		
		lastTargetPosition = target.position; 
	}

	float nextTimeToSearch = 0f;

	void FindPlayer ()
	{
		// Searching is limited to once every 0.5 seconds because FindGameObjectWithTag scans the
		// scene.
		if (nextTimeToSearch <= Time.time)
		{
			GameObject searchResult = GameObject.FindGameObjectWithTag ("Player");
			if (searchResult != null)
				target = searchResult.transform;
			nextTimeToSearch = Time.time + 0.5f;
		}
	}
}
