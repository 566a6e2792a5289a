using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One per level: the ball, the pause button and the canvases shown on pause, death and the end
/// of a run. The ball's last resting place is kept so a revive can put it back there.
/// </summary>
public class GamePlay : MonoBehaviour {

	public Transform playerPos;
	public GameObject pauseBTN;
	public GameObject pauseCanvas;
	public GameObject reviveCanvas;
	public GameObject scoreCanvas;
	public Text reviveText;

	Vector3 restPos;

	// Use this for initialization
	void Start () {
		restPos = playerPos.position;
		ReviveSet();
	}

	// Update is called once per frame
	void Update () {
		Vector2 velocity = playerPos.GetComponent<Rigidbody2D>().velocity;
		if (velocity.x == 0 && velocity.y == 0)
			restPos = playerPos.position;
	}

	public void Death()
	{
		pauseBTN.SetActive(false);
		reviveCanvas.SetActive(true);
	}

	public void ReviveSet()
	{
		reviveText.text = PlayerPrefs.GetInt("Revive").ToString();
	}

	/// <summary>
	/// Puts the ball back at rest where it last stood and lets the camera follow it again.
	/// </summary>
	public void AliveDead()
	{
		playerPos.position = restPos;
		playerPos.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
		Camera.main.GetComponent<Camera2DFollow>().enabled = true;
		reviveCanvas.SetActive(false);
		pauseBTN.SetActive(true);
	}

	public void ShowScoreCanvas()
	{
		reviveCanvas.SetActive(false);
		scoreCanvas.SetActive(true);
	}
}
