using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The options scene over a level: pause, settings and controls, as a player uses its widgets.</summary>
public class OptionsTests : TestBase
{
    static T Widget<T>(string name)
    {
        // A missing object fails the test with a null reference rather than an assertion.
        return GameObject.Find(name).GetComponent<T>();
    }

    static void Click(string name)
    {
        Widget<Button>(name).onClick.Invoke();
    }

    /// <summary>Pauses into the options scene and lets its scripts start.</summary>
    static void Pause()
    {
        Host.Input("Pause");
        Run(0.05f);
    }

    [Fact]
    public void PauseOpensTheMenuOverTheStoppedLevelAndBackOrExitLeavesIt()
    {
        JetControls jet = FlightTests.Play("Level");
        EventSystem levelEvents = Object.FindObjectOfType<EventSystem>();
        Pause();
        Assert.Equal(0, Time.timeScale);
        Assert.True(Object.FindObjectOfType<SettingsMenu>() != null);
        // Only the options scene's event system may take input while paused.
        Assert.False(levelEvents.enabled);
        Assert.Equal("Options Event System", EventSystem.current.name);
        Vector3 position = jet.transform.position;
        Run(0.5f);
        Assert.Equal(position, jet.transform.position);
        // A second Pause while the menu is open is expected to go unhandled.
        Assert.False(Host.Input("Pause"));

        Host.Input("Back");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Object.FindObjectOfType<SettingsMenu>());
        Assert.True(levelEvents.enabled);
        Assert.Same(levelEvents, EventSystem.current);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);

        // Back from the running level opens the menu as Pause does, so it needs the same short
        // run.
        Host.Input("Back");
        Run(0.05f);
        Assert.Equal(0, Time.timeScale);
        Click("Controls");
        Assert.True(GameObject.Find("Controls Menu") != null);
        Click("Exit");
        Assert.Null(Object.FindObjectOfType<SettingsMenu>());
        Assert.Equal(1, Time.timeScale);
        // Pause is handled again once the menu has exited. The scheme is saved as Keyboard even
        // though it was never changed.
        Assert.True(Host.Input("Pause"));
        Assert.Equal("Keyboard", PlayerPrefs.GetString("controlScheme"));
    }

    [Fact]
    public void SettingsAreAppliedSavedAndShownAgainOnTheNextRun()
    {
        FlightTests.Play("Level");
        Run(2);
        float fieldOfView = Camera.main.fieldOfView;
        Pause();
        Assert.Equal(1920, PlayerPrefs.GetInt("Width"));
        Click("Settings");
        Dropdown resolution = Widget<Dropdown>("Resolution");
        Assert.Equal(Screen.resolutions.Select(r => r.width + "x" + r.height), resolution.options.Select(o => o.text));
        Assert.Equal("1920x1080", resolution.options[resolution.value].text);

        Widget<Slider>("Volume").value = -20;
        Widget<Toggle>("Fullscreen").isOn = false;
        resolution.value = 0;
        Widget<Slider>("FOV").value = 100;
        Assert.Equal("100", Widget<InputField>("FOV Field").text);
        InputField field = Widget<InputField>("FOV Field");
        field.text = "150";
        field.onEndEdit.Invoke("150");
        // 150 is past the slider's top, so both the slider and the field settle on 140.
        Assert.Equal(140, Widget<Slider>("FOV").value);
        field.text = "";
        // Submitting an empty field keeps the last valid value instead of clearing it.
        field.onEndEdit.Invoke("");
        Assert.Equal("140", field.text);
        Assert.Equal(140, Widget<Slider>("FOV").value);
        Object.FindObjectOfType<SettingsMenu>().audioMixer.GetFloat("mainVolume", out float volume);
        Assert.Equal(-20, volume);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1280, Screen.width);
        Application.Quit();

        Host.Reset();
        FlightTests.Play("Level");
        Pause();
        Click("Settings");
        Assert.Equal(-20, Widget<Slider>("Volume").value);
        Assert.False(Widget<Toggle>("Fullscreen").isOn);
        Assert.Equal(140, Widget<Slider>("FOV").value);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(0, Widget<Dropdown>("Resolution").value);
        Host.Input("Back");
        Run(2);
        // Both field-of-view samples come after two seconds of flight, so they compare like with
        // like.
        Assert.True(Camera.main.fieldOfView > fieldOfView + 40);
    }

    [Fact]
    public void ControlsChangeTheInputAtOnceAndAreReadBackOnTheNextRun()
    {
        JetControls jet = FlightTests.Play("Level");
        InputManager.Instance.SetHoverMouseSensitivity(12);
        Pause();
        Click("Controls");
        Assert.Equal(12, Widget<Slider>("Hover Sensitivity").value);
        Assert.True(GameObject.Find("Keyboard Bindings") != null);
        Assert.Null(GameObject.Find("Gamepad Bindings"));

        Dropdown schemes = Widget<Dropdown>("Control Scheme");
        // Dropdown indices map to schemes in a fixed order: 1 is Keyboard & Mouse and 2 is
        // Keyboard.
        schemes.value = 2;
        Assert.Equal("Keyboard", InputManager.Instance.CurrentControlScheme);
        schemes.value = 1;
        Assert.Equal("Keyboard & Mouse", InputManager.Instance.CurrentControlScheme);
        Assert.True(GameObject.Find("Keyboard & Mouse Bindings") != null);
        Widget<Toggle>("Toggle Boost").isOn = true;
        Widget<Toggle>("Invert Y").isOn = true;
        Assert.True(InputManager.Instance.ToggleBoost && InputManager.Instance.InvertY);
        Click("Controls");
        Click("Exit");

        Host.Input("Boost", 1);
        // With Toggle Boost on, a press and release leaves the jet boosting.
        Host.Input("Boost", 0);
        Run(0.1f);
        Assert.True(jet.Boosting);

        // The pointer right of the centre yaws the jet right through the added bindings.
        Vector3 heading = jet.transform.forward;
        Host.Pointer(1800, 540);
        Run(0.5f);
        Assert.True(jet.transform.forward.x > heading.x + 0.1f);

        Host.Reset();
        FlightTests.Play("Level");
        Assert.True(InputManager.Instance.ToggleBoost);
        Assert.True(InputManager.Instance.InvertY);
        Assert.Equal("Keyboard & Mouse", InputManager.Instance.CurrentControlScheme);

        // The stick must be connected before the menu opens so that index 3 exists in the scheme
        // list.
        Host.Connect("stick");
        Pause();
        Click("Controls");
        Widget<Dropdown>("Control Scheme").value = 3;
        Assert.Equal("Stick", InputManager.Instance.CurrentControlScheme);
        // Clicking Controls again leaves that menu, and this is where the scheme is saved.
        Click("Controls");
        Assert.Equal("Stick", PlayerPrefs.GetString("controlScheme"));
    }
}
