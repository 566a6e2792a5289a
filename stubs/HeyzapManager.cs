// Stand-in for the rewarded-video ad service: no ad network is reached. Every video counts as
// watched to the end, and its reward, a revive, is granted.
using UnityEngine;

public class HeyzapManager {

	public static HeyzapManager instance = new HeyzapManager();

	public void showRewardedVideoAd()
	{
		Debug.Log("Rewarded video shown (ad stand-in)");
		Object.FindObjectOfType<GamePlay>().AliveDead();
	}
}
