/*
 * Checks the jet's weapons, shield and death in the Level scene from end to end. Each test plays
 * the level through FlightTests.Play, drives it with Host.Input and Run, and then reads
 * JetControls state, HUD text through FlightTests.TextOf, and the targets' TestShootable health
 * and active flags. Targets and poolers are found by their names in the scene, so renaming those
 * scene objects breaks these tests. The expected timings and ranges come from the values set on
 * the level's components.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Guns, missiles, the shield and item drops in the example's Level.</summary>
public class CombatTests : TestBase
{
    /// <summary>
    /// Every test here starts from a freshly played Level and uses the jet it returns.
    /// </summary>
    static JetControls Level()
    {
        return FlightTests.Play("Level");
    }

    /// <summary>
    /// GameObject.Find gives null for a name that is missing or inactive, and the GetComponent call
    /// then throws.
    /// </summary>
    static TestShootable Target(string name)
    {
        return GameObject.Find(name).GetComponent<TestShootable>();
    }

    [Fact]
    public void TheGunLocksOnFiresAndDestroysTheTarget()
    {
        JetControls jet = Level();
        TestShootable target = Target("Target");
        Assert.Equal(GunLockStatus.Locking, jet.MainGunStatus);
        // The HUD line is the label, a newline, a hyphen, the distance rounded to whole metres,
        // then a trailing space; for example, a distance of 391.6 gives "Target:\n-392m ".
        Assert.Equal("Target:\n-" + Mathf.Round(jet.TargetInfo.distance) + "m ", FlightTests.TextOf("Target Text"));
        Assert.InRange(jet.TargetInfo.distance, 380, 400);
        // At the starting distance of 380 to 400, one second is enough for Locking to become
        // LockedOn.
        Run(1);
        Assert.Equal(GunLockStatus.LockedOn, jet.MainGunStatus);

        Host.Input("Shoot", 1);
        // A quarter second of fire takes the target from its full 5 health (restored below) down
        // to 3, and by 0.65 s it is dead and inactive.
        Run(0.25f);
        Assert.Equal(3, target.Health);
        Run(0.4f);
        Assert.False(target.gameObject.activeSelf);
        Assert.Equal(-1, GameInfo.Instance.GetEnemiesActive(EnemyType.none));
        Assert.Equal(target.transform.position, Object.FindObjectOfType<Explosion>().transform.position);
        Host.Input("Shoot", 0);
        Run(0.1f);
        // Once the target is gone, the status falls back to NoTarget rather than Locking.
        Assert.Equal(GunLockStatus.NoTarget, jet.MainGunStatus);
        // When the dead target is re-enabled, it has its full 5 health again.
        target.gameObject.SetActive(true);
        Assert.Equal(5, target.Health);
    }

    [Fact]
    public void TheLockIsLostWhenTheTargetLeavesTheAngles()
    {
        JetControls jet = Level();
        // The 1.1 s gives the one-second lock a margin. A full pitch input for a second then takes
        // the target out of the lock angles, and the status goes straight to NoTarget.
        Run(1.1f);
        Assert.Equal(GunLockStatus.LockedOn, jet.MainGunStatus);
        Host.Input("Pitch", -1);
        Run(1);
        Assert.Equal(GunLockStatus.NoTarget, jet.MainGunStatus);
    }

    [Fact]
    public void FiringPastTheOverheatTimeStopsTheGunsForThePenalty()
    {
        JetControls jet = Level();
        Host.Input("Yaw", 1);
        Run(1.5f);
        Host.Input("Yaw", 0);
        Host.Input("Shoot", 1);
        // Continuous fire overheats the guns within 3.1 s. They are still stopped 1.8 s later and
        // free again 2.1 s later, so the penalty ends inside that 0.3 s window.
        Run(3.1f);
        Assert.True(jet.MainGunsOverheated);
        Run(1.8f);
        Assert.True(jet.MainGunsOverheated);
        Run(0.3f);
        Assert.False(jet.MainGunsOverheated);
        // Shoot is still held here, yet OverheatProgress keeps falling during the half second
        // after the penalty.
        float heat = jet.OverheatProgress;
        Run(0.5f);
        Assert.True(jet.OverheatProgress < heat);
    }

    [Fact]
    public void MissilesTargetUpToTheirCountThenFlyToTheTargets()
    {
        JetControls jet = Level();
        TestShootable[] targets = new[] { "Target", "Target Right", "Target Left", "Target High" }.Select(Target).ToArray();
        // A press with no value starts targeting. All four level targets get locks, which is the
        // maximum, so the warning reports that locking is maxed out.
        Host.Input("Fire Missiles");
        Run(0.1f);
        Assert.Equal(GunLockStatus.MissileTargeting, jet.MainGunStatus);
        Assert.Equal(4, jet.PotentialMissilesUsed);
        Assert.Equal(4, Host.Find<MissileLockReticle>().Count);
        Assert.Equal("MTS ERROR:\nMISSILE LOCKING MAXED OUT!", FlightTests.TextOf("Warning"));
        // A lock reticle of text alone, with no Image, is placed on its target as well.
        GameObject text = new GameObject("Lock Text", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
        text.transform.SetParent(GameObject.Find("HUD").transform, false);
        MissileLockReticle textReticle = text.AddComponent<MissileLockReticle>();
        textReticle.SetTarget(targets[0].transform);
        Assert.True(Vector3.Distance(Host.Find<MissileLockReticle>().First(r => r.Target == targets[0].transform).transform.localPosition, textReticle.transform.localPosition) < 0.1f);
        // It is destroyed at once so that the reticle count after launch sees only the scene's own
        // reticles.
        Object.DestroyImmediate(text);

        // A second press launches: the meter is spent to zero within two decimals, every lock
        // reticle is gone, and one missile per target is in flight.
        Host.Input("Fire Missiles");
        Assert.Equal(0, jet.MeterLevel, 2);
        Assert.Empty(Host.Find<MissileLockReticle>());
        Assert.Equal(4, Host.Find<Missile>().Count);
        Run(4);
        Assert.Empty(Host.Find<Missile>());
        // Within four seconds every missile is gone, and each target is left at exactly -5 from a
        // full 5, then deactivated.
        Assert.All(targets, t => Assert.Equal(-5, t.Health));
        Assert.All(targets, t => Assert.False(t.gameObject.activeSelf));
    }

    [Fact]
    public void WithoutEnergyMissilesWarnInstead()
    {
        JetControls jet = Level();
        Host.Input("Boost", 1);
        // Holding boost for 4.5 s drains the energy, so the press is refused: targeting never
        // starts. This warning has a space before its newline, unlike the maxed-out one.
        Run(4.5f);
        Host.Input("Fire Missiles");
        Assert.False(jet.MissileTargeting);
        Assert.Equal("MTS ERROR: \nENERGY DEPLETED!", FlightTests.TextOf("Warning"));
    }

    [Fact]
    public void CrashesShotsAndCellsChangeTheShieldWhichRegenerates()
    {
        JetControls jet = Level();
        // This position puts the jet into the crash that the comment below relies on; 0.6 s later
        // the shield reads between 90 and 91.
        jet.transform.position = new Vector3(300, 100, -60);
        Run(0.6f);
        Assert.InRange(jet.ShieldHealth, 90, 91);

        // Within the grace time after a crash a shot costs nothing; after it, its damage.
        Pooler shots = GameObject.Find("Turret Projectile Pooler").GetComponent<Pooler>();
        GameObject shot = shots.Get();
        shot.transform.position = jet.transform.position;
        Run(0.05f);
        // The shot is used up within one 0.05 s step (it goes inactive), yet the shield does not
        // drop.
        Assert.False(shot.activeSelf);
        Assert.InRange(jet.ShieldHealth, 90, 91);
        Run(1);
        shot = shots.Get();
        shot.transform.position = jet.transform.position;
        Run(0.05f);
        // After a second more the grace time has passed. The range 91 − Damage to 92 − Damage is
        // one point above the earlier 90..91, which allows for regeneration since the crash.
        Assert.InRange(jet.ShieldHealth, 91 - shot.GetComponent<EnemyProjectile>().Damage, 92 - shot.GetComponent<EnemyProjectile>().Damage);

        // At this point the jet picks up the shield cell: the shield is back to a full 100, and
        // Find no longer sees the cell.
        jet.transform.position = new Vector3(0, 100, -150);
        Run(0.05f);
        Assert.Equal(100, jet.ShieldHealth);
        Assert.Null(GameObject.Find("Shield Cell"));
    }

    [Fact]
    public void AFastCrashCostsAThirdAndAtZeroTheJetDiesAndTheLevelRestarts()
    {
        JetControls jet = Level();
        Host.Input("Boost", 1);
        // Two seconds of boost make the following crash count as fast.
        Run(2);
        jet.transform.position = new Vector3(300, 100, -150);
        Run(1.5f);
        // A fast crash costs a third of 100, which leaves 66.67; the extra 2 allows for
        // regeneration during the 1.5 s.
        Assert.InRange(jet.ShieldHealth, 100 - 100 / 3f, 100 - 100 / 3f + 2);

        // Damage of 100 kills the jet whatever shield is left. Death removes or hides the jet's
        // Graphics object, shows the comms warning, and plays the explosion at the jet's position.
        jet.TakeDamage(100);
        Assert.True(jet.Dead);
        Assert.False(GameObject.Find("Graphics") != null);
        Assert.Equal("COMMS ERROR: CONNECTION LOST", FlightTests.TextOf("Warning"));
        Assert.Equal(jet.transform.position, Object.FindObjectOfType<Explosion>().transform.position);
        // Just over three seconds after death, the level has loaded again: there is a new, living
        // JetControls, and the active scene is still Level.
        Run(3.1f);
        JetControls next = Object.FindObjectOfType<JetControls>();
        Assert.NotSame(jet, next);
        Assert.False(next.Dead);
        Assert.Equal("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ADestroyedCrateDropsAnItemWithOddsFromTheEnergy()
    {
        JetControls jet = Level();
        Host.Input("Boost", 1);
        // The energy is drained first. With it empty, the test expects exactly one Energy Cell
        // drop, so at that level the odds must give nothing else.
        Run(4.5f);
        TestShootable crate = Target("Supply Crate");
        crate.OnShot(crate.transform.position, 10);
        // A drop is found through its SphereCollider and the "(Clone)" suffix that Unity adds to
        // instantiated objects. It must land 1 to 10 units from the crate.
        List<GameObject> items = Host.Find<SphereCollider>().Select(c => c.gameObject).Where(o => o.name == "Energy Cell(Clone)").ToList();
        Assert.Single(items);
        Assert.InRange(Vector3.Distance(items[0].transform.position, crate.transform.position), 1, 10);
    }
}
