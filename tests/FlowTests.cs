using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Radio messages, level objectives and the flow between the example's scenes.</summary>
public class FlowTests : TestBase
{
    static Animator Radio()
    {
        return GameObject.Find("Radio").GetComponent<Animator>();
    }

    [Fact]
    public void FlyingIntoTheRadioTriggerPrintsTheMessageOnceThenSetsTheObjective()
    {
        JetControls jet = FlightTests.Play("Tutorial");
        RadioTrigger trigger = Host.Find<RadioTrigger>().Single();
        // With gravity off, the crate stays inside the trigger. A body other than the jet must not
        // open the radio.
        GameObject crate = new GameObject("Crate", typeof(Rigidbody), typeof(BoxCollider));
        crate.GetComponent<Rigidbody>().useGravity = false;
        crate.transform.position = trigger.transform.position;
        Run(0.05f);
        Assert.False(Radio().GetBool("IsOpen"));
        // Destroyed at once, so the crate is gone before the jet enters.
        Object.DestroyImmediate(crate);
        jet.transform.position = trigger.transform.position;
        Run(0.05f);
        Assert.True(Radio().GetBool("IsOpen"));

        Run(0.35f);
        Assert.Equal("<b>Control</b>: welcome, pilot.", FlightTests.TextOf("Radio Text"));
        Run(0.4f);
        Assert.Equal("<b>Control</b>: welcome, pilot.", FlightTests.TextOf("Radio Text"));
        Run(0.6f);
        // The first sentence holds from 0.4 s to 0.8 s, then the next is typed on. Rich-text tags
        // only ever appear whole.
        Assert.Equal("<b>Control</b>: welcome, pilot. Fly through the <#ffcc00>gate</color> ahead.", FlightTests.TextOf("Radio Text"));
        Run(2.2f);
        Assert.Equal("<i>Good luck.</i>", FlightTests.TextOf("Radio Text"));
        // The objective stays empty while the radio is open and is set once it closes.
        Assert.Equal("", FlightTests.TextOf("Objective Text"));
        Run(1.2f);
        Assert.False(Radio().GetBool("IsOpen"));
        Assert.Equal("", FlightTests.TextOf("Radio Text"));
        Assert.Equal("Fly through the gate", FlightTests.TextOf("Objective Text"));

        jet.transform.position = trigger.transform.position + Vector3.forward * 30;
        Run(0.1f);
        jet.transform.position = trigger.transform.position;
        Run(0.1f);
        // Leaving and re-entering the trigger does not open the radio again.
        Assert.False(Radio().GetBool("IsOpen"));

        Radio().GetComponent<HUDRadio>().ShowRadio(Get<RadioMessage>(trigger, "message"), new UnityEvent());
        Run(0.05f);
        // Shown directly, the message types again from the start, with the <b> tag whole before
        // the first letters.
        Assert.StartsWith("<b>Co", FlightTests.TextOf("Radio Text"));
    }

    [Fact]
    public void DestroyingEveryTowerShowsTheBossWhichStaysAfterARestartUntilASingleLoad()
    {
        JetControls jet = FlightTests.Play("Level");
        LevelObjectiveManager manager = Host.Find<LevelObjectiveManager>().Single();
        TestShootable[] towers = manager.GetComponentsInChildren<TestShootable>();
        GameObject boss = Get<GameObject>(manager, "boss");
        Assert.Equal(3, towers.Length);
        foreach (TestShootable tower in towers.Skip(1))
            tower.OnShot(tower.transform.position, 100);
        // The boss appears only when the last of the three towers is shot.
        Assert.False(boss.activeSelf);
        towers[0].OnShot(towers[0].transform.position, 100);
        Assert.True(GameInfo.Instance.hasClearedTowers);
        Assert.True(boss.activeSelf);
        Assert.True(Radio().GetBool("IsOpen"));
        Run(3);
        Assert.Equal("Destroy the boss", FlightTests.TextOf("Objective Text"));

        // After the jet's death the Level loads again with the towers hidden and the boss shown.
        jet.TakeDamage(1000);
        Run(3.1f);
        manager = Host.Find<LevelObjectiveManager>().Single();
        Assert.Empty(manager.GetComponentsInChildren<TestShootable>());
        // hasClearedTowers survives the reload, so the towers and the radio trigger stay gone and
        // the boss stays shown.
        Assert.True(Get<GameObject>(manager, "boss").activeSelf);
        Assert.False(Radio().GetBool("IsOpen"));
        Assert.Empty(Host.Find<RadioTrigger>());

        Time.timeScale = 0;
        Object.FindObjectOfType<SceneLoader>().SingleLoadScene("Level");
        // SingleLoadScene clears the flag and restores a time scale of 1 before the next frame.
        Assert.False(GameInfo.Instance.hasClearedTowers);
        Assert.Equal(1, Time.timeScale);
        Run(0.1f);
        manager = Host.Find<LevelObjectiveManager>().Single();
        Assert.Equal(3, manager.GetComponentsInChildren<TestShootable>().Length);
        Assert.False(Get<GameObject>(manager, "boss").activeSelf);
        Assert.Single(Host.Find<RadioTrigger>());
    }

    [Fact]
    public void OnlyTheJetLeavesTheTutorialAndTheLevelFadesIn()
    {
        JetControls jet = FlightTests.Play("Tutorial");
        Vector3 exit = GameObject.Find("Tutorial Exit").transform.position;
        GameObject crate = new GameObject("Crate", typeof(Rigidbody), typeof(BoxCollider));
        crate.GetComponent<Rigidbody>().useGravity = false;
        crate.transform.position = exit;
        Run(0.1f);
        // The crate reaches the exit without leaving the scene.
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        jet.transform.position = exit;
        Run(0.05f);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);

        Image black = GameObject.Find("Black").GetComponent<Image>();
        Host.Frame(1 / 60f);
        // The Level starts nearly black and is clear within 1.5 s.
        Assert.True(black.color.a > 0.9f);
        Run(1.5f);
        Assert.Equal(0, black.color.a);

        Fader fader = Object.FindObjectOfType<Fader>();
        int started = 0, ended = 0;
        Get<UnityEvent>(fader, "onFadeOutStart").AddListener(() => started++);
        Get<UnityEvent>(fader, "onFadeEnd").AddListener(() => ended++);
        fader.FadeOut();
        // onFadeOutStart fires as soon as FadeOut is called. Halfway through, alpha is about 0.5.
        Assert.Equal(1, started);
        Run(0.75f);
        Assert.InRange(black.color.a, 0.4f, 0.6f);
        Assert.Equal(0, ended);
        Run(0.8f);
        Assert.Equal(1, black.color.a);
        // onFadeEnd fires once, only when the fade completes.
        Assert.Equal(1, ended);
        fader.FadeIn();
        Run(1.6f);
        Assert.Equal(0, black.color.a);
        // A fade-in fires onFadeEnd as well.
        Assert.Equal(2, ended);
    }

    [Fact]
    public void TheSignalLostSignFlashesFromTheJetsDeathUntilTheRespawnAndQuitAsksTheHostToQuit()
    {
        JetControls jet = FlightTests.Play("Level");
        Assert.Null(GameObject.Find("Signal Lost"));
        jet.TakeDamage(100);
        Assert.True(jet.Dead);
        Assert.True(GameObject.Find("Signal Lost").GetComponent<FlashingGraphic>().enabled);
        // The towers still stand as the Level unloads; that counts none of them as destroyed.
        System.IO.TextWriter error = System.Console.Error;
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.Console.SetError(log);
        Run(3.1f);
        System.Console.SetError(error);
        // Console error output is captured to check that no exception is logged while the Level
        // unloads and reloads.
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Equal(3, Host.Find<LevelObjective>().Count);
        // Within 3.1 s of the death, the Level has reloaded with a live jet and the sign gone.
        Assert.False(Object.FindObjectOfType<JetControls>().Dead);
        Assert.Null(GameObject.Find("Signal Lost"));

        Object.FindObjectOfType<SceneLoader>().QuitGame();
        Assert.True(Host.quitRequested);
    }
}
