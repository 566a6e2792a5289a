/*
 * Keeps one persistent holder for the game's music and sound-effect sources, which other scripts
 * reach through the static audInstance after a null check. Awake keeps the first instance across
 * scene loads and destroys any later copy.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    public AudioSource World1Music;
    public AudioSource World2Music;
    public AudioSource World3Music;
    public AudioSource World4Music;
    public AudioSource World5Music;
    public AudioSource World6Music;
    public AudioSource JumpSound;
    public AudioSource PlatformDrop;
    public AudioSource DieSound;
    public AudioSource ButtonSound;
    public AudioSource DiamondSound;
    public AudioSource LevelComplete;

    //Awake is always called before any Start functions
    void Awake()
    {

        // A copy loaded with a later scene finds audInstance already set and removes itself.
        if (audInstance)
            DestroyImmediate(gameObject);

        else
        {
            DontDestroyOnLoad(gameObject);
            audInstance = this;
        }

    }

    public static AudioManager audInstance;

    void Update()
    {
    }
}
