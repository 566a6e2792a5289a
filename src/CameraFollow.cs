/*
 * After a one-second delay, moves the camera toward the "Player" at Speed × 10 units per second.
 * Once the camera reaches (0,0,-10) within Unity's vector tolerance, it instead snaps to the
 * player clamped to the min/max bounds.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	[SerializeField]
	private float Speed = 5f;

	[SerializeField]
	private float xMax;

	[SerializeField]
	private float yMax;

	[SerializeField]
	private float xMin;

	[SerializeField]
	private float yMin;

	GameObject target;
	bool canMove = false;
	bool wait = false;

	void Awake () {
		
	} 

	void Start () {
		// Invoke finds the method by its name string, so renaming CamMove would stop the wait flag
		// from ever being set.
		Invoke("CamMove", 1.0f);
	}

	void Update()
	{
		// The target is looked up again by tag every frame, so a replaced player object is picked
		// up.
		target = GameObject.FindGameObjectWithTag("Player");
	}

	void LateUpdate () {
		if(canMove == false && wait == true){
			
			transform.position = Vector3.MoveTowards(this.transform.position, new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z), Speed * Time.deltaTime * 10);
		}
		if(target != null && canMove == true){
			

			transform.position = new Vector3(
				Mathf.Clamp(target.transform.position.x, xMin, xMax),
				Mathf.Clamp(target.transform.position.y, yMin, yMax),
				transform.position.z);
		}
		if(transform.position == new Vector3(0,0,-10)){
			canMove = true;
		}

	}
	void CamMove()
	{
		
		wait = true;
	}
}
