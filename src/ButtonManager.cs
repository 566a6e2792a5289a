/*
 * Holds the handlers for the game's UI buttons. Each handler plays the shared button sound when
 * AudioManager.audInstance exists, then does its action. In-game buttons act on the GamePlay found
 * at Start. Menu buttons hand off to the purchase, leaderboard and store helpers. Reload buttons
 * first pick a new stored colour index and then reload the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonManager : MonoBehaviour {

    /// <summary>
    /// Found once in Start, so the pause and revive handlers depend on a GamePlay being present in
    /// the scene.
    /// </summary>
    GamePlay gp;

    /// <summary>
    /// These store product IDs are passed unchanged to AdRemover.BuyNonConsumable.
    /// </summary>
    public static string removeADSID = "removeads_theleap";
    public static string buyPremiumID = "premium_theleap";
    
    // Use this for initialization
    void Start () {
        gp = FindObjectOfType<GamePlay>();
    }

    void Update () {
    }

    public void btnPause()
    {
        // A timeScale of zero freezes physics and scaled time while the pause canvas is shown.
        // btnPlay sets it back to 1.
        Time.timeScale = 0;

        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        // The trajectory component is switched off so the player cannot aim while the game is
        // paused.
        gp.playerPos.gameObject.GetComponent<trajectoryScript>().enabled = false;
        gp.pauseBTN.SetActive(false);
        gp.pauseCanvas.SetActive(true);
    }

    public void btnPlay()
    {
        Time.timeScale = 1;

        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        gp.playerPos.gameObject.GetComponent<trajectoryScript>().enabled = true;
        gp.pauseBTN.SetActive(true);
        gp.pauseCanvas.SetActive(false);
    }

    public void btnReload()
    {
        ColChange();

        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();
        // This resets the scale in case the game was paused, because timeScale is not reset by
        // loading a scene.
        Time.timeScale = 1;

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void btnCross()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
    }

    public void btnReveiveWatchVideo()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        HeyzapManager.instance.showRewardedVideoAd();
    }

    public void btnRevivebyScore()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        // Reviving costs 10 points from the stored "Revive" count. With 9 or fewer, nothing
        // happens beyond the click sound.
        if(PlayerPrefs.GetInt("Revive") >= 10)
        {
            PlayerPrefs.SetInt("Revive", PlayerPrefs.GetInt("Revive") - 10);
            gp.ReviveSet();
            gp.AliveDead();
        }
    }

    public void btnCrossRevive()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        gp.ShowScoreCanvas();
    }

    public void btnEndReload()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        // Moves the second child down 15 units before the scene load.
        Vector3 pos = new Vector3(transform.GetChild(1).position.x, transform.GetChild(1).position.y - 15, transform.GetChild(1).position.z);
        transform.GetChild(1).position = pos;

        ColChange();

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void btnMainMenu()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        Vector3 pos = new Vector3(transform.GetChild(1).position.x, transform.GetChild(1).position.y - 15, transform.GetChild(1).position.z);
        transform.GetChild(1).position = pos;
        // The scene to load is the one whose name matches this button's GameObject name.
        SceneManager.LoadScene(this.gameObject.name);
    }

    public void removeAds()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        AdRemover.instance.BuyNonConsumable(removeADSID);
    }

    public void buyPremium()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        AdRemover.instance.BuyNonConsumable(buyPremiumID);
    }

    public void restoreIAP()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        AdRemover.instance.RestorePurchases();
    }

    public void leaderboardButton()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        Leaderboard.showLeaderboard();
    }

    public void MoreGamesButton()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        GameFeatures.instance.MoreGamesUrl();
    }

    public void RateGameButton()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        GameFeatures.instance.RateAppInStore();
    }

    public void getPremium()
    {
        if (AudioManager.audInstance != null)
            AudioManager.audInstance.ButtonSound.Play();

        // Sets the unlock flag for all six worlds, then refreshes every LockedLevels in the
        // current scene so the change shows without a reload.
        PlayerPrefs.SetInt("World1", 1);
        PlayerPrefs.SetInt("World2", 1);
        PlayerPrefs.SetInt("World3", 1);
        PlayerPrefs.SetInt("World4", 1);
        PlayerPrefs.SetInt("World5", 1);
        PlayerPrefs.SetInt("World6", 1);
        LockedLevels[] lockedlevels = FindObjectsOfType<LockedLevels>();
        for (int i = 0; i < lockedlevels.Length; i++)
        {
            lockedlevels[i].UnLockLevels();
        }
    }

    /// <summary>
    /// Picks a new value for "ColorChange" from 0 to 2. If the value matches the old one, it rolls
    /// again, up to two more times. For example, with an old value of 1 and rolls of 1, 1, 2, the
    /// result is 2. With rolls of 1, 1, 1, the value stays 1.
    /// </summary>
    void ColChange()
    {
        int currentNum = PlayerPrefs.GetInt("ColorChange");
        PlayerPrefs.SetInt("ColorChange", Random.Range(0, 3));
        if (PlayerPrefs.GetInt("ColorChange") == currentNum)
            PlayerPrefs.SetInt("ColorChange", Random.Range(0, 3));

        if (PlayerPrefs.GetInt("ColorChange") == currentNum)
            PlayerPrefs.SetInt("ColorChange", Random.Range(0, 3));
    }

    public void Facebook()
    {
        Application.OpenURL("https://www.facebook.com/ralbevo");
    }
}
