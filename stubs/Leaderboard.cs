// Stand-in for the leaderboard service, which needs a signed-in player: no one signs in here.
using UnityEngine;

public static class Leaderboard {

	public static void showLeaderboard()
	{
		Debug.Log("Leaderboard unavailable: no player is signed in (leaderboard stand-in)");
	}
}
