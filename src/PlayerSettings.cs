/*
 * Keeps FOV, resolution, fullscreen and volume settings in a persistent singleton and stores them
 * in PlayerPrefs. LoadData reads them once per instance. When nothing has been saved yet, it takes
 * the current screen size and saves the defaults at once.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PlayerSettings : Singleton<PlayerSettings>
{
    //save keys
    private const string KEY_FOV = "FOV";
    private const string KEY_WIDTH = "Width";
    private const string KEY_HEIGHT = "Height";
    private const string KEY_HAS_DATA = "hasData";
    private const string KEY_ISFULLSCREEN = "isFullscreen";
    private const string KEY_VOLUME = "Volume";

    //Audio 
    public float volume = 0f;

    //resolution
    public int FOV = 90;
    public int screenWidth = -1;
    public int screenHeight = -1;
    public bool isFullScreen = true;

    private bool hasLoaded = false;
    public bool HasLoaded { get => hasLoaded; }

    public bool hasSaveData
    {
        get
        {
            // Only the key's presence counts; SaveData always writes 0 under it.
            if (PlayerPrefs.HasKey(KEY_HAS_DATA))
            {
                return true; 
            }
            return false; 
        }
    }

    /// <summary>
    /// Saves player settings. 
    /// </summary>
    public void SaveData()
    {
        
        PlayerPrefs.SetInt(KEY_HAS_DATA, 0);
        PlayerPrefs.SetInt(KEY_FOV, FOV);
        PlayerPrefs.SetInt(KEY_WIDTH, screenWidth);
        PlayerPrefs.SetInt(KEY_HEIGHT, screenHeight);
        if (isFullScreen)
        {
            // PlayerPrefs has no boolean type, so fullscreen is stored as 1 or 0.
            PlayerPrefs.SetInt(KEY_ISFULLSCREEN, 1);
        } else
        {
            PlayerPrefs.SetInt(KEY_ISFULLSCREEN, 0);
        }
        
        PlayerPrefs.SetFloat(KEY_VOLUME, volume);
    }

    public void LoadData()
    {
        if (hasLoaded) return;

        if (hasSaveData)
        {
            FOV = PlayerPrefs.GetInt(KEY_FOV);
            screenWidth = PlayerPrefs.GetInt(KEY_WIDTH);
            screenHeight = PlayerPrefs.GetInt(KEY_HEIGHT);
            isFullScreen = PlayerPrefs.GetInt(KEY_ISFULLSCREEN) == 1;
            volume = PlayerPrefs.GetFloat(KEY_VOLUME);
        }
        else
        {
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            // Saving here writes the marker key, so a later LoadData on a fresh instance takes the
            // reading branch.
            SaveData();
        }
        hasLoaded = true;
    }
}
