/*
 * Makes a platform flash and then fall after a first qualifying hit. The first child of the parent
 * reacts to the player. Its other children react to another platform and disable that platform's
 * hinge. Flashing swaps the gradient backgrounds and Perfect sprite every 0.08 seconds, and after
 * 3 seconds the body turns dynamic.
 */
using UnityEngine;

public class QuarelioPlatformScript : MonoBehaviour {
	/// <summary>
	/// Works as a one-shot guard so that repeated collisions do not restart the timers.
	/// </summary>
	[HideInInspector]
	public int count;
	public GameObject[] GradBack;
	public SpriteRenderer Perfect;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		// The platform's position among its siblings decides which collider tag sets it off.
		if (transform.parent.GetChild(0) == transform)
		{
			if (col.gameObject.tag == "Player" && count == 0)
			{
				count++;
				InvokeRepeating("ChildAct", .01f, .08f);
				Invoke("PlatformActive", 3);

			}
		}

		else
		{
			if (col.gameObject.tag == "Platform" && count == 0)
			{
				count++;
				// Releasing the other platform's hinge lets it come loose once this platform is
				// hit.
				col.gameObject.GetComponent<HingeJoint2D>().enabled = false;
				InvokeRepeating("ChildAct", .01f, .08f);
				Invoke("PlatformActive", 3);
			}
		}
	}

	void PlatformActive()
	{
		CancelInvoke("ChildAct");
		GradBack[0].SetActive(false);
		GradBack[1].SetActive(false);
		Perfect.enabled = false;
		// Switching to Dynamic lets gravity act on the platform, so it drops.
		GetComponent<Rigidbody2D>().bodyType= RigidbodyType2D.Dynamic;
	}


	/// <summary>
	/// Each call flips between two states, Perfect shown with the second background or Perfect
	/// hidden with the first, which gives the flashing effect.
	/// </summary>
	void ChildAct()
	{
		if (Perfect.enabled)
		{
			GradBack[0].SetActive(true);
			GradBack[1].SetActive(false);
			Perfect.enabled = false;
		}

		else
		{
			GradBack[0].SetActive(false);
			GradBack[1].SetActive(true);
			Perfect.enabled = true;
		}
	}
	
}
