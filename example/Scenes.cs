/*
 * Builds the game's three scenes entirely in code and registers them with the host, along with the
 * global layer collision rules. Tutorial and Level both start from Flight, which makes the input,
 * camera, jet, explosion and HUD shared by flying, and then add their own triggers, targets,
 * enemies and objectives on top. Options builds a standalone menu canvas. Serialized fields are
 * filled through Set by field name, and pools and triggers are linked to other objects by object
 * name. The prefabs root and the input asset are kept in static fields that Flight resets or
 * reuses each time a flight scene is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.VFX;

/// <summary>
/// The game's scenes, built in code as short as they can be: one object for each kind the jobs
/// need, serialized values set as the inspector would, blank placeholder art.
/// </summary>
public static class Scenes
{
    /// <summary>The project's input actions, one asset shared by every scene, as Unity's assets are.</summary>
    static InputActionAsset controls;

    /// <summary>
    /// The scene builders are passed as delegates, so nothing is built until the host loads a scene
    /// by that name. The collision rules are project-wide physics settings and are set once here.
    /// </summary>
    public static void Register()
    {
        // The Tutorial passes fadeIn false and the Level true; Hud turns this into the Fader's
        // fadeOnStart of 1 or 0. Each uses a different position updater type.
        Host.AddScene("Tutorial", () => Tutorial(Flight(false, typeof(PostionUpdater))));
        Host.AddScene("Level", () => Level(Flight(true, typeof(PositionUpdater))));
        Host.AddScene("Options Scene", Options);
        // The project's layers: 2 triggers and cells (ignored by rays), 6 the jet, 7 its missiles,
        // 8 enemy shots, 9 enemies, 10 the wingtips; the collision matrix keeps shots off their own
        // side and out of the triggers, and the wingtips on the ground.
        foreach (int layer in new[] { IgnoreRaycastLayer, PlayerShotLayer, EnemyShotLayer })
            Physics.IgnoreLayerCollision(WingtipLayer, layer);
        // Unity's layer matrix is symmetric, so one call covers both directions of a pair. The
        // same-layer calls keep shots from striking one another.
        Physics.IgnoreLayerCollision(PlayerShotLayer, IgnoreRaycastLayer);
        Physics.IgnoreLayerCollision(EnemyShotLayer, IgnoreRaycastLayer);
        Physics.IgnoreLayerCollision(PlayerLayer, PlayerShotLayer);
        Physics.IgnoreLayerCollision(PlayerShotLayer, PlayerShotLayer);
        Physics.IgnoreLayerCollision(EnemyShotLayer, EnemyLayer);
        Physics.IgnoreLayerCollision(EnemyShotLayer, EnemyShotLayer);
    }

    /// <summary>
    /// The raycast mask and the enemy missile's hit mask below are built from these same numbers.
    /// </summary>
    const int IgnoreRaycastLayer = 2, PlayerLayer = 6, PlayerShotLayer = 7, EnemyShotLayer = 8, EnemyLayer = 9, WingtipLayer = 10;

    // ---- small builders ----

    static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        // The components are added as the object is created. SetParent with false keeps local
        // values, so a child starts at its parent's origin.
        GameObject go = new GameObject(name, components);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    static T Set<T>(T target, string field, object value)
    {
        // The builders rely on getting back the target they passed in. Message nests two calls on
        // one section, and Pool, Tracker and Spawner return the result as the component they
        // built.
        return Host.Set(target, field, value);
    }

    /// <summary>A UI object at (x, y) on its parent, w by h.</summary>
    static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, params Type[] components)
    {
        // Passing RectTransform to the constructor gives the object a RectTransform from the
        // start, which the cast below needs. Position and size are set before the extra components
        // are added.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        RectTransform rect = (RectTransform)go.transform;
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(w, h);
        foreach (Type type in components)
            go.AddComponent(type);
        return rect;
    }

    static TMP_Text Text(string name, Transform parent, float x, float y)
    {
        // Every text gets the same 300 by 60 box; only its position varies.
        return Ui(name, parent, x, y, 300, 60).gameObject.AddComponent<TextMeshProUGUI>();
    }

    /// <summary>A curve through (time, value) pairs.</summary>
    static AnimationCurve Curve(params float[] pairs)
    {
        // Pairs are read two by two, so Curve(0, 60, 150, 90) gives keys (0, 60) and (150, 90); an
        // odd last number is dropped by the integer division.
        Keyframe[] keys = new Keyframe[pairs.Length / 2];
        for (int i = 0; i < keys.Length; i++)
            keys[i] = new Keyframe(pairs[2 * i], pairs[2 * i + 1]);
        return new AnimationCurve(keys);
    }

    static Sprite[] Sprites(int count)
    {
        Sprite[] sprites = new Sprite[count];
        // These are nameable placeholders with no texture, numbered from "Blank 0".
        for (int i = 0; i < count; i++)
            sprites[i] = new Sprite { name = "Blank " + i };
        return sprites;
    }

    /// <summary>
    /// The index is passed to make, though the builders here ignore it and make identical items.
    /// </summary>
    static T[] Many<T>(Func<int, T> make, int count)
    {
        T[] items = new T[count];
        for (int i = 0; i < count; i++)
            items[i] = make(i);
        return items;
    }

    /// <summary>Prefabs are kept under an inactive root, so they never wake themselves.</summary>
    static GameObject prefabs;

    /// <summary>
    /// The root is created lazily on first use. Flight clears the field at each flight scene build,
    /// so a root left from an earlier scene is not reused.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        if (prefabs == null)
        {
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
        }
        return Make(name, prefabs.transform, components);
    }

    static Pooler Pool(string name, GameObject prefab, int size)
    {
        // Each pooler sits on its own object named after the pool, because some components find
        // their pooler by that name ("Item Pooler", "Turret Projectile Pooler").
        Pooler pooler = Make(name).AddComponent<Pooler>();
        Set(pooler, "prefab", prefab);
        return Set(pooler, "initialPoolSize", size);
    }

    // ---- the scenes ----

    /// <summary>What flying and the HUD need: input, camera, jet, explosion, HUD and ground.</summary>
    /// <summary>The scenes' designers used either of the two position updaters on the jet.</summary>
    static JetControls Flight(bool fadeIn, Type positionUpdater)
    {
        // A new prefab root is made for the scene being built.
        prefabs = null;
        // The input asset is read once from Controls.inputactions beside the executable and shared
        // by every later scene build.
        if (controls == null)
            controls = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Controls.inputactions")));
        GameObject input = Make("InputManager");
        input.AddComponent<InputManager>();
        // This relies on AddComponent<InputManager> having also put a PlayerInput on the object,
        // which then gets the shared actions.
        input.GetComponent<PlayerInput>().actions = controls;

        Make("EventSystem", null, typeof(EventSystem));
        GameObject ground = Make("Ground", null, typeof(Terrain), typeof(TerrainCollider));

        // The jet's other components, including the chosen position updater, exist before
        // JetControls is added. It is tagged "Player", set on layer 6 and placed 100 m up at the
        // origin.
        GameObject jetObject = Make("Jet", null, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), positionUpdater);
        jetObject.tag = "Player";
        jetObject.layer = PlayerLayer;
        jetObject.transform.position = new Vector3(0, 100, 0);
        jetObject.GetComponent<BoxCollider>().size = new Vector3(6, 2, 8);
        JetControls jet = jetObject.AddComponent<JetControls>();

        GameObject camera = Make("Main Camera", null, typeof(Camera));
        // The MainCamera tag is what lets Camera.main find this camera.
        camera.tag = "MainCamera";
        FollowCam follow = camera.AddComponent<FollowCam>();
        Set(follow, "target", jet);
        Set(follow, "normalOffset", new Vector3(0, 3, 0));
        Set(follow, "boostingOffset", new Vector3(0, 2, -4));
        Set(follow, "brakingOffset", new Vector3(0, 4, 2));
        // The FOV curve runs from 60 at 0 to 90 at 150, the same number given to the jet as
        // maxSpeed.
        Set(follow, "fovCurve", Curve(0, 60, 150, 90));
        Set(follow, "screenShakeCurve", Curve(0, 1, 1, 0));

        GameObject explosion = Make("Explosion", null, typeof(VisualEffect));
        MultiSound blast = explosion.AddComponent<MultiSound>();
        // Three blank clips are played with a random pitch between 0.8 and 1.2.
        Set(blast, "clips", Many(i => new AudioClip { name = "Blast " + i }, 3));
        Set(blast, "pitchRandomizeMin", 0.8f);
        Set(blast, "pitchRandomizeMax", 1.2f);
        explosion.AddComponent<Explosion>();

        // The missile prefab is on layer 7, a gravity-free trigger, so the matrix above keeps it
        // off the jet, off other missiles and out of trigger volumes.
        GameObject missile = Prefab("Missile", typeof(Rigidbody), typeof(SphereCollider), typeof(Missile));
        missile.layer = PlayerShotLayer;
        missile.GetComponent<Rigidbody>().useGravity = false;
        missile.GetComponent<SphereCollider>().isTrigger = true;

        // The HUD is built before the jet's fields are set, since the jet takes the HUD and the
        // "Signal Lost" sign is looked up under it.
        HUD hud = Hud(fadeIn);

        // Thrust and lift
        Set(jet, "maxThrust", 100f);
        Set(jet, "boosterThrust", 200f);
        Set(jet, "boosterMeterCost", 0.25f);
        Set(jet, "maxSpeed", 150f);
        Set(jet, "liftPower", 0.0005f);
        Set(jet, "yawLiftPower", 0.0005f);
        Set(jet, "yawThrustMultiplier", 1f);
        // Lift goes from -1 at -30 to 1 at 30, passing through 0 at 0.
        Set(jet, "liftAOA", Curve(-30, -1, 0, 0, 30, 1));
        // Drag
        Set(jet, "drag", 0.01f);
        Set(jet, "inducedDrag", 0.0001f);
        Set(jet, "inducedDragCurve", Curve(0, 1, 150, 1));
        Set(jet, "hoverDrag", 0.05f);
        // Steering
        Set(jet, "steeringCurve", Curve(0, 0.5f, 100, 1));
        Set(jet, "turnSpeed", new Vector3(60, 30, 120));
        Set(jet, "turnAcceleration", new Vector3(180, 90, 360));
        Set(jet, "hoverTurnSpeed", 2f);
        Set(jet, "hoverTurnAcceleration", 0.1f);
        // Combat
        Set(jet, "maxShieldHealth", 100f);
        Set(jet, "shieldRegenSpeed", 1f);
        Set(jet, "sheildCellRegenAmount", 30f);
        Set(jet, "energyRegenSpeed", 0.05f);
        Set(jet, "energyCellRegenAmount", 0.3f);
        Set(jet, "maxRaycastDist", 1000f);
        // The mask is ~(4 + 64 + 128 + 256) = ~452. Rays then pass through triggers, cells, the
        // jet and every shot, but still hit the ground, obstacles and enemies on layer 9.
        Set(jet, "raycastMask", ~((1 << IgnoreRaycastLayer) | (1 << PlayerLayer) | (1 << PlayerShotLayer) | (1 << EnemyShotLayer)));
        Set(jet, "gunFireInterval", 0.1f);
        Set(jet, "overheatTime", 3f);
        Set(jet, "coolOffSpeed", 1f);
        Set(jet, "overheatPenaltyTime", 2f);
        Set(jet, "lockOnTime", 1f);
        Set(jet, "lockOnAngle", 10f);
        Set(jet, "stayLockedAngle", 20f);
        // Four missile copies are kept in the pool.
        Set(jet, "missilePooler", Pool("Missile Pooler", missile, 4));
        Set(jet, "missileFireSpeed", 50f);
        Set(jet, "missileAcceleration", 3000f);
        Set(jet, "missileMeterCost", 0.25f);
        Set(jet, "missileRaycastLevels", 3);
        Set(jet, "missileRaycastsPerLevel", 8);
        Set(jet, "missileRaycastAngle", 10f);
        // Sounds: blank placeholder clips, each source on its own child
        foreach (string clip in new[] { "shootSound", "gunLockSound", "gunOverheatSound", "missileTargetEngageSound", "missileTargetLockSound", "missileTargetDisengageSound", "missileFireSound", "boostSound", "brakeSound" })
            Set(jet, clip, new AudioClip { name = clip });
        // The hit sound child is made before the lookup, and the jet object itself has no
        // MultiSound, so GetComponentInChildren finds this one.
        Set(Make("Hit Sound", jetObject.transform).AddComponent<MultiSound>(), "clips", new[] { new AudioClip() });
        Set(jet, "hitSoundSource", jetObject.GetComponentInChildren<MultiSound>());
        foreach (string source in new[] { "gunLockingSoundSource", "gunOverheatSoundSource", "engineSoundSource", "boostSoundSource", "brakeSoundSource" })
            Set(jet, source, Make(source, jetObject.transform).AddComponent<AudioSource>());
        // Other
        Set(jet, "startSpeed", 50f);
        // The jet starts at medium throttle with a full meter.
        Set(jet, "startThrottle", ThrottleLevel.Medium);
        Set(jet, "startMeter", 1f);
        Set(jet, "collisionDamageThreshold", 20f);
        Set(jet, "highCollisionDamageThreshold", 80f);
        // Graphics: plain transforms and blank effects
        GameObject graphics = Make("Graphics", jetObject.transform);
        // The graphics are a child of the jet, so they can be removed while the jet object stays;
        // OnDestoryEnable is placed on this child further down.
        Set(jet, "graphics", graphics);
        // Two of each effect and part are made, all plain children of the graphics.
        Set(jet, "thrusterTrails", Many(i => Make("Thruster Trail", graphics.transform).AddComponent<VisualEffect>(), 2));
        Set(jet, "boosterEffect", Make("Booster", graphics.transform).AddComponent<VisualEffect>());
        Set(jet, "boosterPop", Make("Booster Pop", graphics.transform).AddComponent<VisualEffect>());
        Set(jet, "machineGunMuzzleFlashes", Many(i => Make("Muzzle Flash", graphics.transform).AddComponent<VisualEffect>(), 2));
        Set(jet, "overheatSmokeTrails", Many(i => Make("Overheat Smoke", graphics.transform).AddComponent<VisualEffect>(), 2));
        Set(jet, "bulletTrails", Many(i => Make("Bullet Trail", graphics.transform), 2));
        Set(jet, "bulletTrailMaterial", new Material());
        Set(jet, "hud", hud);
        Set(jet, "pitchRudders", Many(i => Make("Pitch Rudder", graphics.transform).transform, 2));
        Set(jet, "yawRudders", Many(i => Make("Yaw Rudder", graphics.transform).transform, 2));
        Set(jet, "rollRudders", Many(i => Make("Roll Rudder", graphics.transform).transform, 2));
        Set(jet, "engineFlaps", Many(i => Make("Engine Flap", graphics.transform).transform, 2));
        // One stabilizer, turned with the steering while braking (default angle zero), and its effect
        Type stabilizerType = typeof(JetControls).GetNestedType("StabilizerStates", BindingFlags.NonPublic);
        object stabilizer = Activator.CreateInstance(stabilizerType);
        Set(stabilizer, "stabilizer", Make("Stabilizer", graphics.transform).transform);
        Set(stabilizer, "pitchUpAngle", new Vector3(-20, 0, 0));
        Set(stabilizer, "pitchDownAngle", new Vector3(20, 0, 0));
        Set(stabilizer, "yawLeftAngle", new Vector3(0, -20, 0));
        Set(stabilizer, "yawRightAngle", new Vector3(0, 20, 0));
        Set(stabilizer, "rollLeftAngle", new Vector3(0, 0, 20));
        Set(stabilizer, "rollRightAngle", new Vector3(0, 0, -20));
        Array stabilizers = Array.CreateInstance(stabilizerType, 1);
        stabilizers.SetValue(stabilizer, 0);
        Set(jet, "stabilizers", stabilizers);
        Set(jet, "stabilizerEffects", new[] { Make("Stabilizer Effect", graphics.transform).AddComponent<VisualEffect>() });
        // When the jet dies its graphics go, and the HUD's "signal lost" sign shows and flashes.
        FlashingGraphic signalLost = hud.transform.parent.GetComponentsInChildren<FlashingGraphic>(true).First(f => f.name == "Signal Lost");
        OnDestoryEnable onLost = graphics.AddComponent<OnDestoryEnable>();
        // Both lists are filled because the sign's object is inactive and its FlashingGraphic
        // disabled, so each must be switched on.
        Set(onLost, "toBeEnabled", new List<MonoBehaviour> { signalLost });
        Set(onLost, "objectToBeEnabled", new List<GameObject> { signalLost.gameObject });
        // Wingtips raise dust near the ground; markers keep the jet's level heading and the point
        // ahead of it opposite the camera.
        foreach (float side in new[] { -8f, 8f })
        {
            GameObject wingtip = Make(side < 0 ? "Left Wingtip" : "Right Wingtip", jetObject.transform, typeof(SphereCollider));
            wingtip.layer = WingtipLayer;
            wingtip.transform.localPosition = new Vector3(side, 0, 0);
            wingtip.GetComponent<SphereCollider>().isTrigger = true;
            wingtip.GetComponent<SphereCollider>().radius = 15;
            Set(wingtip.AddComponent<WingtipTrigger>(), "particles", Make("Dust", wingtip.transform).AddComponent<ParticleSystem>());
        }
        // The marker follows the jet's rotation except about Y.
        RotationMatcher heading = Make("Heading Marker", graphics.transform).AddComponent<RotationMatcher>();
        Set(heading, "transformToMatch", jetObject.transform);
        Set(heading, "matchY", false);
        // The marker is kept 50 m from the jet, opposite the camera on all three axes.
        MaintainPositionOpposite lead = Make("Lead Marker").AddComponent<MaintainPositionOpposite>();
        Set(lead, "oppositePosition", camera.transform);
        Set(lead, "pivot", jetObject.transform);
        Set(lead, "distance", 50f);
        Set(lead, "x", true);
        Set(lead, "y", true);
        Set(lead, "z", true);
        return jet;
    }

    /// <summary>A cell the jet flies through; its tag says what it restores.</summary>
    static GameObject Cell(string tag, Vector3 position, bool prefab = false)
    {
        // The tag is also used as the name. Layer 2 keeps cells out of the jet's raycasts and out
        // of both shot layers' collisions.
        GameObject cell = prefab ? Prefab(tag, typeof(SphereCollider)) : Make(tag, null, typeof(SphereCollider));
        cell.tag = tag;
        cell.layer = IgnoreRaycastLayer;
        cell.transform.position = position;
        cell.GetComponent<SphereCollider>().isTrigger = true;
        cell.GetComponent<SphereCollider>().radius = 5;
        return cell;
    }

    /// <summary>A target box of the given side, with its hit effect and sound.</summary>
    static TestShootable Target(string name, Vector3 position, float side, EnemyType type = EnemyType.none, bool prefab = false)
    {
        Type[] components = { typeof(BoxCollider), typeof(AudioSource) };
        // The same shape serves as a live target or, with prefab true, a hidden template for a
        // pool.
        GameObject target = prefab ? Prefab(name, components) : Make(name, null, components);
        target.transform.position = position;
        // The box is a cube, so a side of 16 gives a box 16 m across.
        target.GetComponent<BoxCollider>().size = Vector3.one * side;
        TestShootable shootable = target.AddComponent<TestShootable>();
        Set(shootable, "hitEffect", Make("Hit Effect", target.transform).AddComponent<VisualEffect>());
        Set(shootable, "hitSound", new AudioClip());
        Set(shootable, "type", type);
        return shootable;
    }

    /// <summary>A radio message of (text, wait time) sections, made as the asset would be.</summary>
    static RadioMessage Message(params (string text, float wait)[] sections)
    {
        RadioMessage message = ScriptableObject.CreateInstance<RadioMessage>();
        RadioMessageSection[] list = new RadioMessageSection[sections.Length];
        for (int i = 0; i < list.Length; i++)
            list[i] = Set(Set(new RadioMessageSection(), "text", sections[i].text), "waitTime", sections[i].wait);
        return Set(message, "sections", list);
    }

    /// <summary>A UnityEvent that shows the objective, as the scene's inspector wires it.</summary>
    static UnityEvent ShowObjective(string objective)
    {
        UnityEvent shown = new UnityEvent();
        // The display is looked up when the event fires, not when it is built, so the one present
        // in the scene at that time is used.
        shown.AddListener(() => UnityEngine.Object.FindObjectOfType<ObjectiveDisplay>().SetObjective(objective));
        return shown;
    }

    static GameObject Trigger(string name, Vector3 position, Vector3 size)
    {
        GameObject trigger = Make(name, null, typeof(BoxCollider));
        trigger.transform.position = position;
        trigger.GetComponent<BoxCollider>().size = size;
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        trigger.layer = IgnoreRaycastLayer;
        return trigger;
    }

    static RadioTrigger Radio(Vector3 position, RadioMessage message, string objective)
    {
        // The radio trigger is a 100 by 100 slab, 20 m deep, that the jet flies through.
        RadioTrigger radio = Trigger("Radio Trigger", position, new Vector3(100, 100, 20)).AddComponent<RadioTrigger>();
        Set(radio, "message", message);
        return Set(radio, "onMessageFinished", ShowObjective(objective));
    }

    /// <summary>The tutorial: a radio briefing ahead of the jet and the exit to the Level.</summary>
    static void Tutorial(JetControls jet)
    {
        // The briefing trigger is 300 m ahead of the jet's start, at the same height, so the
        // message plays early in the flight; its objective shows once the message finishes.
        Radio(new Vector3(0, 100, 300), Message(("@bControl@b: welcome, pilot.[0.5] Fly through the @#ffcc00gate@c\\ ahead.", 2), ("@iGood luck.@i", 1)), "Fly through the gate");
        GameObject exit = Trigger("Tutorial Exit", new Vector3(0, 100, 1500), new Vector3(200, 200, 20));
        exit.AddComponent<SceneLoader>();
        // "Level" matches the name registered in Register.
        Set(exit.AddComponent<TutorialExitTrigger>(), "sceneNameToLoad", "Level");
    }

    /// <summary>Combat: targets ahead of the jet, cells, an obstacle and a crate that drops items.</summary>
    static void Level(JetControls jet)
    {
        // The centre box covers x from -5 to 5 and the right one from 15 to 31, leaving 10 m gaps;
        // the high box is offset by the same 23 m upward.
        Target("Target", new Vector3(0, 100, 400), 10);
        Target("Target Right", new Vector3(23, 100, 400), 16);
        Target("Target Left", new Vector3(-23, 100, 400), 16);
        Target("Target High", new Vector3(0, 123, 400), 16);
        // The cells lie behind the jet's start, at negative z.
        Cell("Shield Cell", new Vector3(0, 100, -150));
        Cell("Energy Cell", new Vector3(0, 100, -200));
        GameObject obstacle = Make("Obstacle", null, typeof(BoxCollider));
        obstacle.transform.position = new Vector3(300, 100, 0);
        obstacle.GetComponent<BoxCollider>().size = Vector3.one * 50;

        // The pooled template is an Energy Cell built as a prefab. The pool's name is the one the
        // crate's PacketDrop is given to find.
        Pool("Item Pooler", Cell("Energy Cell", Vector3.zero, true), 3);
        PacketDrop drop = Target("Supply Crate", new Vector3(0, 100, -300), 10).gameObject.AddComponent<PacketDrop>();
        Set(drop, "scaling", 1);
        Set(drop, "dropItemPoolerName", "Item Pooler");
        Enemies();
        // Enemies runs before Objectives, and both run after Flight has built the HUD, which
        // Objectives looks up.
        Objectives();
    }

    /// <summary>The towers under the objective manager, the boss they guard, and the briefing.</summary>
    static void Objectives()
    {
        Radio(new Vector3(0, 100, 150), Message(("Destroy the @btowers@b.", 1)), "Destroy the towers");
        GameObject manager = Make("Objectives");
        foreach (Vector3 tower in new[] { new Vector3(-400, 100, 900), new Vector3(400, 100, 900), new Vector3(0, 100, 1300) })
            Target("Tower", tower, 20).transform.SetParent(manager.transform);
        TestShootable boss = Target("Boss", new Vector3(0, 150, 1500), 30, EnemyType.bossPoint);
        Set(boss, "maxHealth", 50);
        // The boss is built inactive with 50 health and type bossPoint; the manager holds a
        // reference to it.
        boss.gameObject.SetActive(false);
        LevelObjectiveManager objectives = manager.AddComponent<LevelObjectiveManager>();
        Set(objectives, "boss", boss.gameObject);
        // The HUDRadio exists because Flight built the HUD before Level called this.
        Set(objectives, "radio", UnityEngine.Object.FindObjectOfType<HUDRadio>());
        Set(objectives, "allObjectivesDestroyedMessage", Message(("All towers down.[0.5] The @bboss@b is exposed!", 1)));
        Set(objectives, "onMessageFinished", ShowObjective("Destroy the boss"));
    }

    /// <summary>An enemy shot on the enemy shot layer, sent along its facing.</summary>
    static GameObject Shot(string name, float speed, float damage)
    {
        GameObject shot = Prefab(name, typeof(SphereCollider));
        // Enemy shots are on layer 8, which the matrix keeps off enemies, other enemy shots and
        // triggers.
        shot.layer = EnemyShotLayer;
        shot.GetComponent<SphereCollider>().isTrigger = true;
        EnemyProjectile projectile = shot.AddComponent<EnemyProjectile>();
        shot.GetComponent<Rigidbody>().useGravity = false;
        Set(projectile, "speed", speed);
        Set(projectile, "damage", damage);
        return shot;
    }

    static PlayerTracking Tracker(GameObject enemy, float speed, float avoidanceRadius)
    {
        // An existing PlayerTracking is reused and only gets new values.
        PlayerTracking tracker = enemy.GetComponent<PlayerTracking>() ?? enemy.AddComponent<PlayerTracking>();
        Set(tracker, "speed", speed);
        Set(tracker, "turningSpeed", 60f);
        Set(tracker, "avoidanceRadius", avoidanceRadius);
        // A mask of 1 is layer 0 alone, the layer of the ground and the obstacle.
        return Set(tracker, "avoidanceMask", 1);
    }

    static EnemySpawner Spawner(string name, Pooler pooler, EnemyType type, float spawnTime)
    {
        EnemySpawner spawner = Make(name).AddComponent<EnemySpawner>();
        Set(spawner, "enemyPooler", pooler);
        Set(spawner, "type", type);
        Set(spawner, "minSpawnDistance", 200f);
        Set(spawner, "spawnTime", spawnTime);
        // Every spawner keeps enemies at least 200 m away and at least one active.
        return Set(spawner, "minEnemiesActive", 1);
    }

    /// <summary>Spawn points, wisps and turrets with their spawners and pools, a test turret and an enemy missile.</summary>
    static void Enemies()
    {
        // The four spawn points are 150 m up: three ahead and to the sides, one behind.
        foreach (Vector3 point in new[] { new Vector3(0, 150, 700), new Vector3(500, 150, 500), new Vector3(-500, 150, 500), new Vector3(0, 150, -700) })
            Make("Spawn Point", null, typeof(SpawnPoint)).transform.position = point;

        GameObject laser = Shot("Laser", 150, 10);
        laser.AddComponent<LineRenderer>();
        laser.AddComponent<LaserBeamUpdater>();
        // The laser pool holds 5 shots of speed 150 and damage 10; the turret pool holds 20 of
        // speed 120 and damage 2.
        Pool("Laser Projectile Pooler", laser, 5);
        Pool("Turret Projectile Pooler", Shot("Turret Projectile", 120, 2), 20);

        GameObject wisp = Target("Wisp", Vector3.zero, 6, EnemyType.wisp, true).gameObject;
        // Wisps go on layer 9, which the jet's raycasts can hit.
        wisp.layer = EnemyLayer;
        Tracker(wisp, 30, 10);
        WhispShooting shooting = wisp.AddComponent<WhispShooting>();
        wisp.AddComponent<LineRenderer>().enabled = false;
        Set(shooting, "range", 300f);
        // As with avoidanceMask, a value of 1 is layer 0 alone.
        Set(shooting, "blocksLineOfSight", 1);
        // The pool holds three wisps, and the spawner's spawnTime is 20.
        Spawner("Wisp Spawner", Pool("Wisp Pooler", wisp, 3), EnemyType.wisp, 20);

        GameObject turret = Target("Turret", Vector3.zero, 8, EnemyType.turret, true).gameObject;
        turret.layer = EnemyLayer;
        // A speed of 0 leaves the tracking component on the turret but gives it no speed to move
        // with.
        Tracker(turret, 0, -1);
        TurretScript turretScript = turret.AddComponent<TurretScript>();
        Set(turretScript, "blocksLineOfSight", 1);
        Set(turretScript, "projectilePoolerName", "Turret Projectile Pooler");
        Set(turretScript, "range", 500f);
        Spawner("Turret Spawner", Pool("Turret Pooler", turret, 2), EnemyType.turret, 30);

        GameObject missile = Prefab("Enemy Missile", typeof(SphereCollider), typeof(Rigidbody));
        missile.layer = EnemyShotLayer;
        missile.GetComponent<Rigidbody>().isKinematic = true;
        EnemyMissile enemyMissile = missile.AddComponent<EnemyMissile>();
        Tracker(missile, 60, 10);
        // The mask is 1 | 64 = 65, which is the Default layer and the jet's layer 6.
        Set(enemyMissile, "hits", 1 | (1 << PlayerLayer));
        Set(enemyMissile, "destroyAfter", 8f);
        GameObject launcher = Make("Test Turret");
        launcher.transform.position = new Vector3(-300, 100, 300);
        // The direction (1, 0, -1) from (-300, 100, 300) passes over the origin, where the jet
        // starts.
        launcher.transform.rotation = Quaternion.LookRotation(new Vector3(1, 0, -1));
        TestTurret testTurret = launcher.AddComponent<TestTurret>();
        Set(testTurret, "projectile", missile);
        Set(testTurret, "fireInterval", 5f);
        Set(testTurret, "firePosition", Make("Fire Position", launcher.transform).transform);
    }

    static Slider Slider(string name, Transform parent, float y, float min, float max, UnityAction<float> changed)
    {
        // Sliders are 400 by 40, centred on the panel, at the given height.
        Slider slider = Ui(name, parent, 0, y, 400, 40).gameObject.AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        slider.onValueChanged.AddListener(changed);
        return slider;
    }

    static Toggle Toggle(string name, Transform parent, float y, UnityAction<bool> changed)
    {
        Toggle toggle = Ui(name, parent, 0, y, 40, 40).gameObject.AddComponent<Toggle>();
        toggle.onValueChanged.AddListener(changed);
        return toggle;
    }

    static Button Button(string name, Transform parent, float y, UnityAction clicked)
    {
        // The Image is added before the Button, so the button has a graphic to show.
        Button button = Ui(name, parent, 0, y, 300, 60, typeof(Image)).gameObject.AddComponent<Button>();
        button.onClick.AddListener(clicked);
        return button;
    }

    /// <summary>The game's menu, loaded beside a level: settings and controls, with its own event system.</summary>
    static void Options()
    {
        RectTransform canvas = Ui("Options Canvas", null, 0, 0, 1920, 1080, typeof(Canvas));
        EventSystem eventSystem = Make("Options Event System", null, typeof(EventSystem)).GetComponent<EventSystem>();
        // The menu's own event system starts disabled; SettingsMenu receives it in its eventSystem
        // field.
        eventSystem.enabled = false;
        SettingsMenu menu = canvas.gameObject.AddComponent<SettingsMenu>();
        RebindMenuController rebind = canvas.gameObject.AddComponent<RebindMenuController>();
        Set(menu, "eventSystem", eventSystem);
        Set(menu, "rebindMenu", rebind);
        menu.audioMixer = new UnityEngine.Audio.AudioMixer();

        RectTransform settings = Ui("Settings Menu", canvas, 0, 0, 800, 600);
        Set(menu, "settingsMenu", settings.gameObject);
        // Volume spans -80 to 0 and FOV 90 to 140. The FOV slider and text field both go to
        // SetFov, one with a number and one with a string.
        menu.volumeSlider = Slider("Volume", settings, 200, -80, 0, menu.SetVolume);
        menu.fovSlider = Slider("FOV", settings, 100, 90, 140, value => menu.SetFov(value));
        menu.fovText = Ui("FOV Field", settings, 300, 100, 100, 40).gameObject.AddComponent<InputField>();
        menu.fovText.onEndEdit.AddListener(text => menu.SetFov(text));
        menu.fullscreenToggle = Toggle("Fullscreen", settings, 0, menu.SetFullScreen);
        menu.resolutionDropdown = Ui("Resolution", settings, 0, -100, 400, 40).gameObject.AddComponent<Dropdown>();
        menu.resolutionDropdown.onValueChanged.AddListener(menu.SetResolution);
        // Both panels start hidden; the Settings and Controls buttons lead to their toggles.
        settings.gameObject.SetActive(false);

        RectTransform controls = Ui("Controls Menu", canvas, 0, 0, 800, 600);
        Set(rebind, "controlMenu", controls.gameObject);
        Dropdown schemes = Ui("Control Scheme", controls, 0, 250, 400, 40).gameObject.AddComponent<Dropdown>();
        schemes.AddOptions(new List<string> { "Keyboard", "Keyboard & Mouse", "Gamepad", "Stick" });
        schemes.onValueChanged.AddListener(index => rebind.OnSchemeChanged());
        Set(rebind, "schemeDropdown", schemes);
        // One rebind menu is made per dropdown option and named after its text, so the option
        // order and the menus line up, for example "Gamepad Bindings" for option 2.
        Set(rebind, "rebindMenus", schemes.options.Select(o => new SchemeRebindMenu { schemeName = o.text, menu = Ui(o.text + " Bindings", controls, 0, 150).gameObject }).ToArray());
        Set(rebind, "invertMouseX", Toggle("Invert X", controls, 50, on => rebind.OnToggleInvertMouseX()));
        Set(rebind, "invertMouseY", Toggle("Invert Y", controls, 0, on => rebind.OnToggleInvertMouseY()));
        Set(rebind, "hoverSensitivitySlider", Slider("Hover Sensitivity", controls, -50, 1, 50, value => rebind.OnHoverMouseSensitivityChange()));
        Set(rebind, "toggleBoost", Toggle("Toggle Boost", controls, -100, on => rebind.OnToggleToggleBoost()));
        Set(rebind, "toggleBrake", Toggle("Toggle Brake", controls, -150, on => rebind.OnToggleToggleBrake()));
        controls.gameObject.SetActive(false);

        // The three buttons are stacked 80 apart below the centre.
        Button("Exit", canvas, -300, menu.ExitMenu);
        Button("Settings", canvas, -380, menu.OnToggle);
        Button("Controls", canvas, -460, rebind.OnToggle);
    }

    /// <summary>The HUD on a 1920x1080 canvas, with every field it reads.</summary>
    static HUD Hud(bool fadeIn)
    {
        // Everything hangs under one 1920 by 1080 canvas: the tape, the HUD branch and, last, the
        // fader.
        RectTransform screen = Ui("Canvas", null, 0, 0, 1920, 1080, typeof(Canvas));
        // The caution tape is made first, so that it has started when the HUD reads its colour.
        RectTransform tape = Ui("Caution Tape", screen, 0, 0, 1920, 1080);
        Ui("Tape", tape, 0, 0, 1920, 1080, typeof(Image)).GetComponent<Image>().color = new Color(1, 0.8f, 0, 0.6f);
        HUDElement cautionTape = tape.gameObject.AddComponent<HUDElement>();
        RectTransform canvas = Ui("HUD", screen, 0, 0, 1920, 1080);
        HUD hud = canvas.gameObject.AddComponent<HUD>();
        Set(hud, "cautionTape", cautionTape);
        Ui("Frame", canvas, 0, 0, 1920, 1080, typeof(Image));

        Set(hud, "gunReticle", Reticle(canvas));
        Set(hud, "energyMeter", Meter("Energy Meter", canvas, -700, -400));
        Set(hud, "meterInfo", Text("Energy Info", canvas, -700, -460));
        Set(hud, "missileUsageMeter", Meter("Missile Usage Meter", canvas, -700, -350));
        Set(hud, "missileUsageInfo", Text("Missile Usage Info", canvas, -700, -300));
        Set(hud, "throttleGauge", Meter("Throttle Gauge", canvas, 700, -400));
        Set(hud, "throttleInfo", Text("Throttle Info", canvas, 700, -460));
        Set(hud, "shieldGauge", Meter("Shield Gauge", canvas, 700, -300));
        Set(hud, "shieldInfo", Text("Shield Info", canvas, 700, -250));
        TMP_Text warning = Text("Warning", canvas, 0, 300);
        // The warning starts hidden and is handed to the HUD in that state.
        warning.gameObject.SetActive(false);
        Set(hud, "warning", warning);

        RectTransform radio = Ui("Radio", canvas, -600, 300, 500, 200, typeof(Animator), typeof(Image));
        HUDRadio hudRadio = radio.gameObject.AddComponent<HUDRadio>();
        Set(hudRadio, "text", Text("Radio Text", radio, 0, 0));
        Set(hud, "radio", hudRadio);

        RectTransform mode = Ui("Mode", canvas, 0, -450, 300, 60, typeof(Animator));
        Text("Mode Text", mode, 0, 0);
        Set(hud, "modeText", mode.gameObject.AddComponent<ModeText>());
        Set(hud, "generalInfoText", Text("General Info", canvas, -700, 400));

        RectTransform missileReticle = (RectTransform)Prefab("Missile Lock Reticle", typeof(RectTransform), typeof(Image)).transform;
        missileReticle.gameObject.AddComponent<MissileLockReticle>();
        Set(hud, "missileReticlePrefab", missileReticle.gameObject);

        // The damage strips sit on the left and right edges (x = ±960) with zero width. The curve
        // goes from 200 at 0 to 0 at 1, and damageEffectTime is half a second.
        Set(hud, "damageEffects", new[] { Ui("Damage Left", canvas, -960, 0, 0, 1080, typeof(Image)), Ui("Damage Right", canvas, 960, 0, 0, 1080, typeof(Image)) });
        Set(hud, "damageEffectWidth", Curve(0, 200, 1, 0));
        Set(hud, "damageEffectTime", 0.5f);

        RectTransform targetInfo = Ui("Target Info", canvas, 300, 0, 300, 120, typeof(Animator));
        Set(hud, "targetInfoText", Text("Target Text", targetInfo, 0, 0));
        Set(hud, "targetAngleText", Text("Target Angle", targetInfo, 0, -60));
        Set(hud, "targetInfoAnim", targetInfo.GetComponent<Animator>());

        Text("Jet Readout", canvas, 700, 400).gameObject.AddComponent<JetReadout>();
        OldReticle(canvas);
        RectTransform balance = Ui("Balance Meter", canvas, 0, -500, 400, 20);
        DoubleSidedMeter meter = balance.gameObject.AddComponent<DoubleSidedMeter>();
        Set(meter, "leftMeter", Ui("Left", balance, 0, 0, 200, 20, typeof(Image)));
        Set(meter, "rightMeter", Ui("Right", balance, 0, 0, 200, 20, typeof(Image)));

        RectTransform objective = Ui("Objective", canvas, 0, 480, 600, 60, typeof(Animator));
        Set(objective.gameObject.AddComponent<ObjectiveDisplay>(), "text", Text("Objective Text", objective, 0, 0));
        RectTransform signalLost = Ui("Signal Lost", canvas, 0, 200, 400, 60, typeof(Image));
        Text("Signal Lost Text", signalLost, 0, 0).text = "SIGNAL LOST";
        FlashingGraphic flashing = signalLost.gameObject.AddComponent<FlashingGraphic>();
        Set(flashing, "color1", Color.red);
        Set(flashing, "color2", Color.clear);
        Set(flashing, "flashTime", 0.5f);
        Set(flashing, "transitionCurve", Curve(0, 0, 1, 1));
        Set(flashing, "playOnAwake", true);
        flashing.enabled = false;
        // The sign is made inactive with its flasher disabled; Flight's OnDestoryEnable lists both
        // to be enabled.
        signalLost.gameObject.SetActive(false);

        // The fader is the last child of the canvas, so Unity UI draws it over everything else.
        RectTransform fader = Ui("Fader", screen, 0, 0, 1920, 1080);
        Ui("Black", fader, 0, 0, 1920, 1080, typeof(Image)).GetComponent<Image>().color = Color.black;
        Set(fader.gameObject.AddComponent<Fader>(), "fadeOnStart", fadeIn ? 0 : 1);
        return hud;
    }

    /// <summary>The other gun reticle: sprites and colours a lock status, sliders and a status text.</summary>
    static MainReticleOld OldReticle(Transform canvas)
    {
        // The old reticle is built alongside the main one and returned, but nothing here stores
        // the result.
        RectTransform root = Ui("Old Reticle", canvas, 0, 0, 80, 80, typeof(Image));
        MainReticleOld reticle = root.gameObject.AddComponent<MainReticleOld>();
        // Four blank sprites, one for each state, paired with white, yellow, red and blue.
        Sprite[] sprites = Sprites(4);
        Set(reticle, "noTargetSprite", sprites[0]);
        Set(reticle, "noTargetColor", Color.white);
        Set(reticle, "targetSprite", sprites[1]);
        Set(reticle, "targetColor", Color.yellow);
        Set(reticle, "lockedSprite", sprites[2]);
        Set(reticle, "lockedColor", Color.red);
        Set(reticle, "missileTargetingSprite", sprites[3]);
        Set(reticle, "missileTargetingColor", Color.blue);
        Set(reticle, "reticleDot", Ui("Old Dot", root, 0, 0, 6, 6, typeof(Image)).GetComponent<Image>());
        foreach (string slider in new[] { "lockOnSlider", "overheatSlider", "enemyHealthSlider" })
            Set(reticle, slider, Ui(slider, root, 0, -50, 80, 10).gameObject.AddComponent<Slider>());
        Text("Old Reticle Status", root, 60, 0);
        return reticle;
    }

    static BlipMeter Meter(string name, Transform parent, float x, float y)
    {
        BlipMeter meter = Ui(name, parent, x, y, 200, 40, typeof(Image)).gameObject.AddComponent<BlipMeter>();
        // Each meter gets five blank state sprites.
        return Set(meter, "meterStates", Sprites(5));
    }

    static MainReticle Reticle(Transform canvas)
    {
        RectTransform root = Ui("Main Reticle", canvas, 0, 0, 100, 100, typeof(Image));
        MainReticle reticle = root.gameObject.AddComponent<MainReticle>();
        RectTransform brackets = Ui("Brackets", root);
        for (int i = 0; i < 4; i++)
        {
            // Four brackets are made, each told its index 0 to 3 through "position" and given two
            // 20 by 4 arms.
            RectTransform b = Ui("Bracket " + i, brackets, 0, 0, 20, 20);
            MainReticleBracket bracket = b.gameObject.AddComponent<MainReticleBracket>();
            Set(bracket, "position", i);
            Set(bracket, "bracket0", Ui("Arm 0", b, 0, 0, 20, 4, typeof(Image)));
            Set(bracket, "bracket90", Ui("Arm 90", b, 0, 0, 20, 4, typeof(Image)));
            Set(bracket, "maxOffsetFromFlip", 8f);
        }
        Set(reticle, "bracketsParent", brackets);
        Set(reticle, "maxBracketDist", 60f);
        Set(reticle, "overheatMeter", Meter("Overheat Meter", root, -40, 0));
        Set(reticle, "maxOverheatMeterDist", 40f);
        Set(reticle, "overheatMeterOffset", -20f);
        FlashingGraphic icon = Ui("Overheat Icon", root, 0, -60, 30, 30, typeof(Image)).gameObject.AddComponent<FlashingGraphic>();
        Set(icon, "color1", Color.red);
        Set(icon, "color2", Color.yellow);
        Set(icon, "hiddenColor", Color.clear);
        Set(icon, "flashTime", 0.25f);
        Set(icon, "transitionCurve", Curve(0, 0, 1, 1));
        Set(reticle, "overheatWarningIcon", icon);
        // overheatWarningThreshold is set to 0.7.
        Set(reticle, "overheatWarningThreshold", 0.7f);
        Set(reticle, "enemyHealthMeter", Meter("Enemy Health Meter", root, 40, 0));
        Set(reticle, "maxEnemyHealthMeterDist", 40f);
        Set(reticle, "enemyHealthMeterOffset", 20f);
        Set(reticle, "noTargetBracketsDist", 1f);
        Set(reticle, "lockingOnBracketsFlip", 0.5f);
        Set(reticle, "lockingOnBracketsDist", 0.6f);
        Set(reticle, "lockedBracketsFlip", 1f);
        // The locked state has flip 1 and dist 0.3, against 0.5 and 0.6 while locking on and 1
        // with no target; missileBracketsDist is 1.5.
        Set(reticle, "lockedBracketsDist", 0.3f);
        Set(reticle, "missileBracketsDist", 1.5f);
        Set(reticle, "reticleDot", Ui("Dot", root, 0, 0, 8, 8, typeof(Image)).GetComponent<Image>());
        return reticle;
    }
}
