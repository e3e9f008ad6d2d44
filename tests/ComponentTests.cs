/*
 * Checks the smaller behaviours of the Level and Tutorial scenes by letting time pass and reading
 * their visible results: particle and audio state, HUD sprites and colours, RectTransform
 * positions, marker transforms and the player position stored in GameInfo. Private serialized
 * fields such as sprite arrays, sliders and clips are read through Get by their field names, so
 * renaming those fields breaks the tests. Frame lengths are chosen on purpose: Steps uses 0.02 s
 * frames, while other checks use 1/60 s or 0.015 s frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The remaining components, where the example's scenes place them: wingtips, effects, meters, reticle, markers.</summary>
public class ComponentTests : TestBase
{
    /// <summary>Frames of one physics step each, so that trigger stays and updates alternate.</summary>
    static void Steps(int count)
    {
        // Three of these are used below so that a move of the jet has shown its effect before the
        // assertions run.
        for (int i = 0; i < count; i++)
            Host.Frame(0.02f);
    }

    [Fact]
    public void WingtipDustPlaysOnTheSurfaceBelowAndStopsWhenClear()
    {
        JetControls jet = FlightTests.Play("Level");
        Host.Input("Brake", 1);
        Run(2);
        Transform wingtip = GameObject.Find("Left Wingtip").transform;
        ParticleSystem dust = wingtip.GetComponentInChildren<ParticleSystem>();
        Assert.False(dust.isPlaying);

        // At height 10 the wingtip is near the ground at y 0, so the dust starts. It sits straight
        // below the wingtip on the surface and is tilted a fifth of the way from world up toward
        // the wingtip's back.
        jet.transform.position = new Vector3(0, 10, 0);
        Steps(3);
        Assert.True(dust.isPlaying);
        Assert.Equal(new Vector3(wingtip.position.x, 0, wingtip.position.z), dust.transform.position);
        Assert.True(Vector3.Angle(Vector3.Lerp(Vector3.up, -wingtip.forward, 0.2f), dust.transform.up) < 1);
        // At 60 frames a second, frames without a physics step keep the dust on.
        for (int i = 0; i < 6; i++)
        {
            Host.Frame(1 / 60f);
            Assert.True(dust.isPlaying);
        }

        // At height 100 nothing is within reach below, and the dust stops.
        jet.transform.position = new Vector3(0, 100, 0);
        Steps(3);
        Assert.False(dust.isPlaying);

        // At (300, 135, 0) the surface below is at y 125, so the dust follows whatever lies under
        // the wingtip, not a fixed ground height.
        jet.transform.position = new Vector3(300, 135, 0);
        Steps(3);
        Assert.True(dust.isPlaying);
        Assert.Equal(125, dust.transform.position.y, 2);
    }

    [Fact]
    public void TheExplosionPlaysARandomClipAtARandomPitchWhereItIsAsked()
    {
        FlightTests.Play("Level");
        Explosion explosion = Object.FindObjectOfType<Explosion>();
        AudioSource source = explosion.GetComponent<AudioSource>();
        AudioClip[] clips = Get<AudioClip[]>(explosion.GetComponent<MultiSound>(), "clips");
        // Each of the twelve plays moves the explosion to the point asked for and starts the
        // source at a pitch between 0.8 and 1.2.
        var played = Enumerable.Range(0, 12).Select(i =>
        {
            explosion.Play(new Vector3(i, 2, 3));
            Assert.Equal(new Vector3(i, 2, 3), explosion.transform.position);
            Assert.True(source.isPlaying);
            Assert.InRange(source.pitch, 0.8f, 1.2f);
            return (source.clip, source.pitch);
        }).ToList();
        Assert.All(played, p => Assert.Contains(p.clip, clips));
        // Seeing more than one distinct clip and more than one distinct pitch shows that both are
        // drawn at random; the MultiSound therefore needs at least two clips.
        Assert.True(played.Select(p => p.clip).Distinct().Count() > 1);
        Assert.True(played.Select(p => p.pitch).Distinct().Count() > 1);
    }

    [Fact]
    public void MetersFlickerAtAHalfStepSlideBothSidesAndTheOverheatIconFlashes()
    {
        FlightTests.Play("Level");
        HUD hud = Object.FindObjectOfType<HUD>();
        // The HUD is switched off so that only the values set here drive the meters.
        hud.enabled = false;
        BlipMeter meter = GameObject.Find("Shield Gauge").GetComponent<BlipMeter>();
        Sprite[] states = Get<Sprite[]>(meter, "meterStates");
        Image image = meter.GetComponent<Image>();
        meter.Value = 0.5f;
        Steps(3);
        Assert.Same(states[2], image.sprite);
        // The chosen state follows value × 4, so 0.5 gives states[2]. At 0.625 (2.5) the meter
        // flickers: after two 0.015 s frames it shows states[3], and after two more it shows
        // states[2] again.
        meter.Value = 0.625f;
        Assert.Same(states[2], image.sprite);
        Host.Frame(0.015f);
        Host.Frame(0.015f);
        Assert.Same(states[3], image.sprite);
        Host.Frame(0.015f);
        Host.Frame(0.015f);
        Assert.Same(states[2], image.sprite);
        // A value of 1.5 gives states[4] at once, with no flicker.
        meter.Value = 1.5f;
        Assert.Same(states[4], image.sprite);

        DoubleSidedMeter balance = Object.FindObjectOfType<DoubleSidedMeter>();
        // At 0.25 both bars sit at x −150; at 2 the left bar sits at 0.
        balance.Value = 0.25f;
        Assert.Equal(-150, GameObject.Find("Left").GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(-150, GameObject.Find("Right").GetComponent<RectTransform>().anchoredPosition.x);
        balance.Value = 2;
        Assert.Equal(0, GameObject.Find("Left").GetComponent<RectTransform>().anchoredPosition.x);

        hud.enabled = true;
        Graphic icon = GameObject.Find("Overheat Icon").GetComponent<Graphic>();
        Host.Input("Shoot", 1);
        Run(1);
        // After a second of fire with the HUD back on, the icon is still fully clear.
        Assert.Equal(Color.clear, icon.color);
        // Past the threshold it fades in from hidden, flashes, and fades out once under it again.
        Run(1.2f);
        // At 2.2 s of fire the alpha is part way through the fade; at 2.4 s it is opaque, and 0.1
        // s later the colour has changed with the flash. After the release it is fading by 0.5 s
        // and fully clear 0.3 s after that.
        Assert.InRange(icon.color.a, 0.1f, 0.9f);
        Run(0.2f);
        Assert.Equal(1, icon.color.a);
        Color flashing = icon.color;
        Run(0.1f);
        Assert.NotEqual(flashing, icon.color);
        Host.Input("Shoot", 0);
        Run(0.5f);
        Assert.InRange(icon.color.a, 0.1f, 0.9f);
        Run(0.3f);
        Assert.Equal(Color.clear, icon.color);
    }

    [Fact]
    public void TheOldReticleFollowsTheGunStatus()
    {
        JetControls jet = FlightTests.Play("Level");
        MainReticleOld reticle = Object.FindObjectOfType<MainReticleOld>();
        Image image = reticle.GetComponent<Image>();
        Assert.Same(Get<Sprite>(reticle, "targetSprite"), image.sprite);
        Assert.Equal(Color.yellow, image.color);
        Assert.Equal(Color.yellow, Get<Image>(reticle, "reticleDot").color);
        Assert.Equal(jet.LockOnProgress, Get<Slider>(reticle, "lockOnSlider").value);
        // Before the lock, the reticle shows targetSprite in yellow. Its status text uses
        // truncating int casts of distance and angle, unlike the rounded Target Text.
        Assert.Equal((int)jet.TargetInfo.distance + "m\n" + (int)jet.TargetInfo.angle + "º", FlightTests.TextOf("Old Reticle Status"));

        Run(1);
        // After a second the lock is on, and the reticle switches to lockedSprite in red.
        Assert.Same(Get<Sprite>(reticle, "lockedSprite"), image.sprite);
        Assert.Equal(Color.red, image.color);
        Host.Input("Shoot", 1);
        Run(0.15f);
        Assert.Equal(0.8f, Get<Slider>(reticle, "enemyHealthSlider").value, 3);
        // The overheat slider mirrors OverheatProgress to two decimals after 0.15 s of fire.
        Assert.Equal(jet.OverheatProgress, Get<Slider>(reticle, "overheatSlider").value, 2);
    }

    [Fact]
    public void MarkersMatchTheJetsHeadingAndKeepOppositeTheCamera()
    {
        JetControls jet = FlightTests.Play("Level");
        Host.Input("Pitch", -1);
        Host.Input("Yaw", 1);
        Run(0.5f);
        Vector3 forward = jet.transform.forward;
        // Half a second of pitch and yaw raises the nose, so the check that follows shows the
        // heading marker drops the vertical part: it matches forward flattened onto the ground
        // plane.
        Assert.True(forward.y > 0.2f);
        Vector3 heading = GameObject.Find("Heading Marker").transform.forward;
        Assert.True(Vector3.Angle(new Vector3(forward.x, 0, forward.z), heading) < 0.5f);

        Vector3 pivot = jet.transform.position;
        // The lead marker sits 50 units beyond the jet, on the line from the camera through the
        // jet.
        Vector3 expected = pivot + (pivot - Camera.main.transform.position).normalized * 50;
        Assert.True(Vector3.Distance(expected, GameObject.Find("Lead Marker").transform.position) < 0.5f);
    }

    [Fact]
    public void TheTutorialJetsPostionUpdaterKeepsThePlayersPosition()
    {
        JetControls jet = FlightTests.Play("Tutorial");
        Assert.NotNull(jet.GetComponent<PostionUpdater>());
        Run(0.5f);
        // The jet moves during the half second, so an exact match means GameInfo holds the jet's
        // current position, not its start.
        Assert.Equal(jet.transform.position, GameInfo.Instance.v3PlayerPos);
    }
}
