using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VFX;
using Xunit;

/// <summary>Flying the jet and its HUD, in the example's scenes, with the player's input.</summary>
public class FlightTests : TestBase
{
    public static JetControls Play(string scene = "Tutorial")
    {
        // The 0.1 s of frames lets the loaded scene wake before the jet is looked up.
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Run(0.1f);
        return Object.FindObjectOfType<JetControls>();
    }

    public static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<TMP_Text>().text;
    }

    [Fact]
    public void ThrottleMovesInHalfStepsAndBelowATenthGravityPullsTheJetDown()
    {
        JetControls jet = Play();
        Assert.Equal(0.5f, jet.Throttle);
        // From 0.5, two presses with a release between reach 1, a half step each.
        Host.Input("Throttle Up");
        Host.Input("Throttle Up", 0);
        Host.Input("Throttle Up");
        Assert.Equal(1f, jet.Throttle);
        float speed = jet.Velocity.magnitude;
        Run(2);
        Assert.True(jet.Velocity.magnitude > speed + 10);
        // At full throttle, the speed gains more than 10 in 2 s while altitude holds at 100.
        Assert.Equal(100, jet.transform.position.y, 1);

        for (int i = 0; i < 3; i++)
            Host.Input("Throttle Down");
        Assert.Equal(0f, jet.Throttle);
        Run(2);
        // Three presses from 1 reach 0, and the jet then sinks more than 10 in 2 s.
        Assert.True(jet.transform.position.y < 90);
    }

    [Fact]
    public void PitchYawAndRollSteerTheJet()
    {
        JetControls jet = Play();
        // Pitch −1 gives a positive PitchAngle and Roll +1 a negative RollAngle.
        Host.Input("Pitch", -1);
        Run(1);
        Assert.True(jet.PitchAngle > 10);
        Host.Input("Pitch", 0);
        Host.Input("Roll", 1);
        Run(0.5f);
        Assert.True(jet.RollAngle < -10);
        Host.Input("Roll", 0);
        Vector3 heading = jet.transform.forward;
        Host.Input("Yaw", 1);
        Run(1);
        Assert.True(Vector3.Angle(heading, jet.transform.forward) > 10);
    }

    [Fact]
    public void BoostDrainsEnergyUntilItIsEmpty()
    {
        JetControls jet = Play();
        Host.Input("Boost", 1);
        Run(1);
        Assert.True(jet.Boosting);
        Assert.Equal("MODE: BOOST", TextOf("Mode Text"));
        // One second of boost leaves 0.7 to 0.8 of the meter. By 4.5 s it is nearly empty, and
        // boost ends though the input is held.
        Assert.InRange(jet.MeterLevel, 0.7f, 0.8f);
        Assert.True(jet.Velocity.magnitude > 100);
        Run(3.5f);
        Assert.False(jet.Boosting);
        Assert.Equal("MODE: NORMAL", TextOf("Mode Text"));
        Assert.True(jet.MeterLevel < 0.1f);
    }

    [Fact]
    public void BrakeHoversAndWithTheMouseSchemeTheMouseSteers()
    {
        JetControls jet = Play();
        InputManager.Instance.SetScheme("Keyboard & Mouse");
        Host.Input("Brake", 1);
        Run(2);
        Assert.Equal("MODE: HOVER", TextOf("Mode Text"));
        Assert.True(jet.Velocity.magnitude < 20);

        for (int i = 0; i < 30; i++)
        {
            Host.MouseDelta(50, 0);
            Host.Frame(1 / 60f);
        }
        Assert.True(jet.transform.forward.x > 0.1f);
        // Half a second of rightward mouse turns the jet toward +x. It also yaws the stabilizer
        // past 10 degrees and sets its effect's Rate to 1.
        Assert.True(GameObject.Find("Stabilizer").transform.localEulerAngles.y > 10 && GameObject.Find("Stabilizer Effect").GetComponent<VisualEffect>().GetFloat("Rate") == 1);

        InputManager.Instance.SetInvertMouseX(true);
        Vector3 before = jet.transform.forward;
        for (int i = 0; i < 60; i++)
        {
            Host.MouseDelta(50, 0);
            Host.Frame(1 / 60f);
        }
        // With X inverted, the same mouse moves turn the jet back.
        Assert.True(jet.transform.forward.x < before.x);
    }

    [Fact]
    public void TheCameraFollowsAndWidensWithSpeed()
    {
        JetControls jet = Play();
        Camera cam = Camera.main;
        Host.Input("Throttle Up");
        Run(3);
        // The camera eases after the jet, so it trails behind it, but keeps up.
        Vector3 toJet = jet.transform.position - cam.transform.position;
        Assert.True(jet.transform.position.z > 200);
        Assert.InRange(toJet.magnitude, 10, 80);
        Assert.True(Vector3.Dot(toJet, jet.transform.forward) > 0);
        Assert.True(cam.fieldOfView > 70);
    }

    [Fact]
    public void TheHudShowsSpeedGaugesWarningsCautionAndTheReticle()
    {
        JetControls jet = Play();
        Run(1);
        // Speed is shown rounded to one decimal.
        Assert.StartsWith("Vel: " + Mathf.Round(jet.Velocity.magnitude * 10) / 10 + "m/s", TextOf("General Info"));
        Assert.Contains("altitude: 100", TextOf("Jet Readout"));
        Assert.Equal(0.5f, GameObject.Find("Throttle Gauge").GetComponent<BlipMeter>().Value, 2);

        Host.Input("Boost", 1);
        Run(1);
        Host.Input("Boost", 0);
        Assert.Equal("Energy" + Mathf.RoundToInt(jet.MeterLevel * 100) + "%", TextOf("Energy Info"));
        Assert.InRange(GameObject.Find("Energy Meter").GetComponent<BlipMeter>().Value, 0.7f, 0.85f);

        HUDElement tape = GameObject.Find("Caution Tape").GetComponent<HUDElement>();
        // The tape is invisible at full shield and shows after 80 damage.
        Assert.Equal(0, tape.GetColor().a, 2);
        jet.TakeDamage(80);
        Run(2);
        Assert.Equal("Shield" + Mathf.RoundToInt(jet.ShieldHealthNormalized * 100) + "%", TextOf("Shield Info"));
        Assert.True(tape.GetColor().a > 0.4f);

        HUD hud = Object.FindObjectOfType<HUD>();
        hud.DisplayWarning("CHECK");
        Run(1.9f);
        Assert.Equal("CHECK", TextOf("Warning"));
        Run(0.2f);
        // The warning lasts between 1.9 s and 2.1 s, then its object is removed.
        Assert.Null(GameObject.Find("Warning"));

        Vector3 view = Camera.main.WorldToViewportPoint(jet.AimPoint);
        Vector3 reticle = GameObject.Find("Main Reticle").transform.localPosition;
        // The canvas is 1920 × 1080 and centred, so viewport (0.5, 0.5) maps to (0, 0) and (1, 1)
        // maps to (960, 540).
        Assert.Equal(view.x * 1920 - 960, reticle.x, 0);
        Assert.Equal(view.y * 1080 - 540, reticle.y, 0);
    }
}
