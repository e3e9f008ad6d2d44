/*
 * Passes Unity PlayerInput messages for flight, weapon and menu controls on to public delegate
 * fields that other scripts assign, and holds control options restored from PlayerPrefs. Awake
 * fills every delegate with a logging fallback, restores the saved control scheme and options, and
 * switches to the "Menu" action map. Each OnX message method then calls its delegate with a fixed
 * action label and the value. SetupMouseControls adds pointer-position bindings once per process,
 * and the option setters change values in memory only, since nothing here writes PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

// Singleton class that handles player input via the new input system
// Other classes can subscribe to input events and callbacks will be invoked
// with the input value
[RequireComponent(typeof(PlayerInput), typeof(SceneLoader))]
public class InputManager : Singleton<InputManager>
{
    /// <summary>
    /// Static, so it is shared by every instance and never reset here; a later InputManager or
    /// camera will not add the mouse bindings a second time.
    /// </summary>
    static bool setUp;

    // Properties
    public bool InvertX { get; private set; }
    public bool InvertY { get; private set; }
    public bool ToggleBoost { get; private set; }
    public bool ToggleBrake { get; private set; }
    public float BrakingMouseSensitivity { get; private set; }
    public string CurrentControlScheme
    {
        get
        {
            return input.currentControlScheme;
        }
    }
    public Vector2 ScreenMouseDelta
    {
        get
        {
            // For a full-screen camera this divides the frame's pixel movement by the screen size,
            // so moving 192 px on a 1920 px wide screen gives x = 0.1; it needs Camera.main and a
            // connected mouse.
            return Camera.main.ScreenToViewportPoint(Mouse.current.delta.ReadValue());
        }
    }

    /// <summary>
    /// Button-only actions (throttle up and down, fire missiles, pause, back) pass null for val, so
    /// handlers for those must not read it.
    /// </summary>
    public delegate void OnInput(string inputName, InputValue val);
    public OnInput onPitch;
    public OnInput onYaw;
    public OnInput onRoll;
    public OnInput onThrottleUp;
    public OnInput onThrottleDown;
    public OnInput onBoost;
    public OnInput onBrake;
    public OnInput onShoot;
    public OnInput onFireMissiles;
    public OnInput onPause;
    public OnInput onBack;
    public OnInput onMouseDelta;

    PlayerInput input;

    // Your basic init function
    protected override void Awake()
    {
        base.Awake();
        // Unity's equality reports a destroyed object as null, so if base.Awake destroyed this
        // duplicate, setup stops before touching its components.
        if (this == null)
            return;

        input = GetComponent<PlayerInput>();

        // Set input callbacks to a default method by default
        onPitch = DefaultInputCallback;
        onYaw = DefaultInputCallback;
        onRoll = DefaultInputCallback;
        onThrottleUp = DefaultInputCallback;
        onThrottleDown = DefaultInputCallback;
        onBoost = DefaultInputCallback;
        onBrake = DefaultInputCallback;
        onShoot = DefaultInputCallback;
        onFireMissiles = DefaultInputCallback;
        onPause = DefaultInputCallback;
        onBack = DefaultInputCallback;
        onMouseDelta = DefaultInputCallback;

        // A saved "Gamepad" or "Stick" scheme with no matching device connected falls back to
        // "Keyboard" inside SetScheme.
        if (PlayerPrefs.HasKey("controlScheme"))
            SetScheme(PlayerPrefs.GetString("controlScheme"));
        else
            SetScheme("Keyboard");

        // Options are stored as ints, so any positive value reads as true and 0 or a negative
        // value as false.
        if (PlayerPrefs.HasKey("invertMouseX"))
            InvertX = PlayerPrefs.GetInt("invertMouseX") > 0;
        else
            InvertX = false;

        if (PlayerPrefs.HasKey("invertMouseY"))
            InvertY = PlayerPrefs.GetInt("invertMouseY") > 0;
        else
            InvertY = false;

        if (PlayerPrefs.HasKey("toggleBoost"))
            ToggleBoost = PlayerPrefs.GetInt("toggleBoost") > 0;
        else
            ToggleBoost = false;

        if (PlayerPrefs.HasKey("toggleBrake"))
            ToggleBrake = PlayerPrefs.GetInt("toggleBrake") > 0;
        else
            ToggleBrake = false;

        if (PlayerPrefs.HasKey("brakingMouseSensitivity"))
            BrakingMouseSensitivity = PlayerPrefs.GetFloat("brakingMouseSensitivity");
        else
            BrakingMouseSensitivity = 10;

        SetActionMap("Menu");
    }

    // Sets up the binding of mouse position to control the aircraft
    public void SetupMouseControls(Camera cam)
    {
        if (setUp)
            return;

        // Worked example at 1920x1080: halfX 960, halfY 540, radius 540, so 0.75 of the radius is
        // 405 px.
        int x = cam.pixelWidth;
        int y = cam.pixelHeight;
        int halfX = x / 2;
        int halfY = y / 2;
        int radius = Mathf.Min(halfX, halfY);

        // With those numbers, pitch normalizes Y from 135 to 945 around 540 and yaw normalizes X
        // from 555 to 1365 around 960; Invariant keeps a period as the decimal mark in the
        // processor text, clamp caps the result at ±1 and the dead zone drops the central 5%.
        input.actions["Pitch"].AddBinding("<Pointer>/position/Y").WithGroup("Keyboard & Mouse")
            .WithProcessor(FormattableString.Invariant($"normalize(min={halfY - radius * .75f},max={halfY + radius * .75f},zero={halfY})"))
            .WithProcessor("clamp(min=-1,max=1)")
            .WithProcessor("axisdeadzone(min=.05,max=1)");
        input.actions["Yaw"].AddBinding("<Pointer>/position/X").WithGroup("Keyboard & Mouse")
            .WithProcessor(FormattableString.Invariant($"normalize(min={halfX - radius * .75f},max={halfX + radius * .75f},zero={halfX})"))
            .WithProcessor("clamp(min=-1,max=1)")
            .WithProcessor("axisdeadzone(min=.05,max=1)");
        setUp = true;
    }

    // Setting values of control options
    public void SetInvertMouseX(bool invert)
    {
        InvertX = invert;
    }
    public void SetInvertMouseY(bool invert)
    {
        InvertY = invert;
    }
    public void SetHoverMouseSensitivity(float sensitivity)
    {
        BrakingMouseSensitivity = sensitivity;
    }
    public void SetToggleBoost(bool toggle)
    {
        ToggleBoost = toggle;
    }
    public void SetToggleBrake(bool toggle)
    {
        ToggleBrake = toggle;
    }
    public void SetScheme(string scheme)
    {
        Debug.Log("hello");
        // A name that matches no case below only gets this activation, with no device pairing.
        input.user.ActivateControlScheme(scheme);
        // Set the input device depending on the given control scheme
        switch (scheme)
        {
            case "Keyboard":
            case "Keyboard & Mouse":
                input.SwitchCurrentControlScheme(scheme, Keyboard.current, Mouse.current);
                break;
            case "Gamepad":
                // The gamepad scheme pairs the first connected gamepad along with the keyboard and
                // mouse.
                if (Gamepad.all.Count == 0)
                    SetScheme("Keyboard");
                else
                    input.SwitchCurrentControlScheme(scheme, Keyboard.current, Mouse.current, Gamepad.all[0]);
                break;
            case "Stick":
                if (Joystick.all.Count == 0)
                    SetScheme("Keyboard");
                else
                    input.SwitchCurrentControlScheme(scheme, Keyboard.current, Mouse.current, Joystick.all[0]);
                break;
        }
    }

    public void SetActionMap(string map)
    {
        input.SwitchCurrentActionMap(map);
    }

    // Input method callbacks, these are called by the player input component
    // and invoke the respective subscribers of the input events
    void OnPitch(InputValue val)
    {
        // PlayerInput calls these methods by name when it sends messages for the matching action.
        onPitch("Pitch", val);
    }
    void OnYaw(InputValue val)
    {
        onYaw("Yaw", val);
    }
    void OnRoll(InputValue val)
    {
        onRoll("Roll", val);
    }
    void OnThrottleUp()
    {
        // These actions carry no InputValue parameter, so null is passed on to the subscriber.
        onThrottleUp("Throttle Up", null);
    }
    void OnThrottleDown()
    {
        onThrottleDown("Throttle Down", null);
    }
    void OnBoost(InputValue val)
    {
        onBoost("Boost", val);
    }
    void OnBrake(InputValue val)
    {
        onBrake("Brake", val);
    }
    void OnShoot(InputValue val)
    {
        onShoot("Shoot", val);
    }
    void OnFireMissiles()
    {
        onFireMissiles("Fire Missiles", null);
    }
    void OnPause()
    {
        onPause("Pause", null);
    }
    void OnBack()
    {
        onBack("Back", null);
    }
    void OnMouseDelta(InputValue val)
    {
        onMouseDelta("MouseDelta", val);
    }

    void DefaultInputCallback(string inputName, InputValue val)
    {
        // Logs the action label so that an action with no subscriber shows up in the console.
        Debug.Log("No input callback set up for " + inputName);
    }
}
