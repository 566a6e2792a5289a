/*
 * Stores the colour palettes used for the camera, gradients, UI, flares, player and each world's
 * pillars. It uses the same single-persistent-instance pattern as AudioManager, so other code
 * reads the palettes through colInstance.
 */
using UnityEngine;

public class ColorCollection : MonoBehaviour
{

    public Color[] CameraColor;
    public Color[] GradientColor;
    public Color[] UIColor;
    public Color[] LensFlare;
    public Color[] PlayerColor;
    public Color[] World1RandomColor;

    [Header("Pillar Color")]
    public Color[] World1Pillar;
    public Color[] World2Pillar;
    public Color[] World3Pillar;
    public Color[] World4Pillar;
    public Color[] World5Pillar;
    public Color[] World6Pillar;

    //Awake is always called before any Start functions
    void Awake()
    {

        // The first instance to wake survives scene loads. Any later one is destroyed at once, so
        // colInstance always points to the original.
        if (colInstance)
            DestroyImmediate(gameObject);

        else
        {
            DontDestroyOnLoad(gameObject);
            colInstance = this;
        }

    }

    public static ColorCollection colInstance;

    // Update is called once per frame
    void Update()
    {

    }
}
