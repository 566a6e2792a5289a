/*
 * Checks the main menu's store, world locks and link buttons by clicking through Host and reading
 * printed lines, PlayerPrefs and button state. The constructor loads the menu, and since xUnit
 * builds a new instance for each test, every test starts from a fresh menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.SceneManagement.SceneManager;

/// <summary>Each job of the main menu, played through the host.</summary>
public class MenuTests : Session
{
	public MenuTests()
	{
		Host.Load("MainMenu");
	}

	[Fact]
	public void Store_refuses_purchases_unpaid_and_restores_nothing()
	{
		// With no payment, both purchases print failures, a restore finds nothing and World2 stays
		// locked.
		Run("click Buttons removeAds", "click Buttons buyPremium", "click Buttons restoreIAP");
		Assert.Contains("removeads_theleap failed", output.ToString());
		Assert.Contains("premium_theleap failed", output.ToString());
		Assert.Contains("No purchases restored", output.ToString());
		Assert.Equal(0, PlayerPrefs.GetInt("World2"));
		Assert.False(GameObject.Find("World2").GetComponent<Button>().interactable);
	}

	[Fact]
	public void Premium_opens_every_world()
	{
		Run("click Buttons getPremium");
		for (int i = 1; i <= 6; i++) {
			Assert.Equal(1, PlayerPrefs.GetInt("World" + i));
			Assert.True(GameObject.Find("World" + i).GetComponent<Button>().interactable);
		}
		// Child 0 of a world button is its lock icon, so unlocking has to hide it.
		Assert.False(GameObject.Find("World6").transform.GetChild(0).gameObject.activeSelf);
		Run("click World3 btnMainMenu");
		Assert.Equal("World3", GetActiveScene().name);
	}

	[Fact]
	public void Locked_world_shows_its_lock_and_refuses_the_click()
	{
		Assert.True(GameObject.Find("World3").transform.GetChild(0).gameObject.activeSelf);
		// A click on a locked world leaves the menu scene active.
		Run("click World3 btnMainMenu");
		Assert.Equal("MainMenu", GetActiveScene().name);
	}

	[Fact]
	public void Leaderboard_reaches_its_stand_in()
	{
		Run("click Buttons leaderboardButton");
		Assert.Contains("no player is signed in", output.ToString());
	}

	[Fact]
	public void Links_open_their_urls()
	{
		// Each of the three buttons prints an OpenURL line, and the Contains checks match the
		// exact addresses.
		Run("click Buttons MoreGamesButton", "click Buttons RateGameButton", "click Buttons Facebook");
		Assert.Contains("OpenURL https://example.com/more-games", output.ToString());
		Assert.Contains("OpenURL https://example.com/rate", output.ToString());
		Assert.Contains("OpenURL https://www.facebook.com/ralbevo", output.ToString());
	}
}
