using UnityEngine;

public class ArcRotation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// While held, points this object from the parent's first child toward that child's own
		// first child.
		if(Input.GetMouseButton(0))
		{
			Vector3 diff = transform.parent.GetChild(0).position;
			diff = transform.parent.GetChild(0).GetChild(0).position - diff;
			float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
	}
}
