using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On a world's button, named after the world's scene. The world is open when PlayerPrefs holds 1
/// under that name; while it is locked the first child, the lock icon, shows and the button
/// refuses clicks.
/// </summary>
public class LockedLevels : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UnLockLevels();
	}

	public void UnLockLevels()
	{
		bool open = PlayerPrefs.GetInt(gameObject.name) == 1;
		transform.GetChild(0).gameObject.SetActive(!open);
		GetComponent<Button>().interactable = open;
	}
}
