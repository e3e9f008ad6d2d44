/*
 * Runs the options scene, loaded additively over another scene. Awake takes over UI input by
 * disabling the current EventSystem, enabling this scene's own and switching to the Menu action
 * map. ExitMenu undoes this and unloads the scene. Start loads the saved PlayerSettings, applies
 * and displays them, and fills the resolution dropdown. Each setter applies its value and saves
 * PlayerSettings immediately.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    [SerializeField] private GameObject settingsMenu;
    [SerializeField] private RebindMenuController rebindMenu;
    
    [SerializeField] private EventSystem eventSystem;

    public AudioMixer audioMixer;

    public Dropdown resolutionDropdown;

    public Slider volumeSlider;
    public Slider fovSlider;
    public InputField fovText;

    public Toggle fullscreenToggle;

    Resolution[] resolutions;
    
    EventSystem originalEventSystem;

    void Awake()
    {
        InputManager.Instance.SetActionMap("Menu");
        // Kept so ExitMenu can hand UI input back to the scene underneath.
        originalEventSystem = EventSystem.current;
        if (originalEventSystem != null)
            originalEventSystem.enabled = false;
        eventSystem.enabled = true;
    }

    void Start()
    {
        // Must run before the PlayerSettings values below are read.
        PlayerSettings.Instance.LoadData();
        Screen.SetResolution(PlayerSettings.Instance.screenWidth, PlayerSettings.Instance.screenHeight, PlayerSettings.Instance.isFullScreen);
        // These setters also save PlayerSettings again.
        SetVolume(PlayerSettings.Instance.volume);
        SetFullScreen(PlayerSettings.Instance.isFullScreen);
        SetFov(PlayerSettings.Instance.FOV);

        if (volumeSlider)
            volumeSlider.value = PlayerSettings.Instance.volume;
        if (fullscreenToggle)
            fullscreenToggle.isOn = PlayerSettings.Instance.isFullScreen;

        resolutions = Screen.resolutions;
        List<string> options = new List<string>();

        // Stays -1 when no listed resolution matches the current screen size.
        int currentResolutionIndex = -1;
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + "x" + resolutions[i].height;
            options.Add(option);

            // Only width and height are compared. When a size is listed at several refresh rates,
            // the last matching entry is the one selected.
            if (resolutions[i].width == Screen.currentResolution.width && resolutions[i].height == Screen.currentResolution.height)
            {
                currentResolutionIndex = i;
            }
        }

        resolutionDropdown.ClearOptions();
        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = currentResolutionIndex;

    }

    public void ExitMenu()
    {
        // Closing the rebind menu through its own toggle saves its settings before the scene goes
        // away.
        if (rebindMenu.Menu.activeInHierarchy)
        {
            rebindMenu.OnToggle();
        }

        InputManager.Instance.SetActionMap("Gameplay");
        eventSystem.enabled = false;
        if (originalEventSystem != null)
            originalEventSystem.enabled = true;
        // Restores normal time in case the game was paused behind the menu.
        Time.timeScale = 1f;
        
        // The name must match this scene's name, or nothing is unloaded.
        SceneManager.UnloadSceneAsync("Options Scene");
    }

    public void OnToggle()
    {
        settingsMenu.SetActive(!settingsMenu.activeInHierarchy);
    }

    public void SetVolume(float v)
    {
        // The value goes to the mixer's exposed "mainVolume" parameter unchanged, so the slider
        // range must be in that parameter's units.
        audioMixer.SetFloat("mainVolume", v);
        PlayerSettings.Instance.volume = v;
        PlayerSettings.Instance.SaveData();
    }

    public void SetFullScreen(bool f)
    {
        Screen.fullScreen = f;
        PlayerSettings.Instance.isFullScreen = f;
        PlayerSettings.Instance.SaveData();
    }

    public void SetResolution(int resolutionIndex)
    {
        // The index refers to the array built in Start, which has the same order as the dropdown
        // options.
        Resolution resolution = resolutions[resolutionIndex];
        PlayerSettings.Instance.screenHeight = resolution.height;
        PlayerSettings.Instance.screenWidth = resolution.width;
        PlayerSettings.Instance.SaveData();
        // Keeps the current fullscreen state and changes only the size.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }

    public void SetFov(float f)
    {
        // The cast truncates, for example 95.7 becomes 95. This overload does no clamping, so the
        // slider's range bounds it.
        PlayerSettings.Instance.FOV = (int)f;
        if (fovSlider)
            fovSlider.value = PlayerSettings.Instance.FOV;
        if (fovText != null)
            fovText.text = PlayerSettings.Instance.FOV.ToString();
        PlayerSettings.Instance.SaveData();
    }
    public void SetFov(string f)
    {
        // Set the fov from settings menu input field; text that is no number keeps the current fov
        if (!float.TryParse(f, out float fFloat))
            fFloat = PlayerSettings.Instance.FOV;
        // Clamps typed values to 90 through 140. For example, "200" becomes 140, and "abc" falls
        // back to the current FOV before clamping.
        if (fFloat < 90)
            fFloat = 90;

        else if (fFloat > 140)
            fFloat = 140;
        SetFov(fFloat);
    }
}
