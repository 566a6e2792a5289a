using UnityEngine;

/// <summary>
/// The main menu's links, shared through instance.
/// </summary>
public class GameFeatures : MonoBehaviour {

	public static GameFeatures instance;
	public string moreGamesURL;
	public string rateURL;

	void Awake () {
		instance = this;
	}

	public void MoreGamesUrl()
	{
		Application.OpenURL(moreGamesURL);
	}

	public void RateAppInStore()
	{
		Application.OpenURL(rateURL);
	}
}
