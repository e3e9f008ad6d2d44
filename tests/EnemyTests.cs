/*
 * Checks enemy behaviour in the Level and the steering code. Most tests play the level, hold the
 * brake for two seconds, and then place the single wisp, turret or test turret relative to the
 * jet. They then follow line renderers, pooled projectiles, missiles and the jet's shield over
 * time. The turret's state is read through its private flags isLockedOn and burstOnCoolDown. The
 * last test builds its own Seeker vehicles, so it checks SteeringBehaviors.Seek and Wander and the
 * Vehicle's turn limit without a scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Wisps, turrets, the test turret's missiles and steering, in the example's Level.</summary>
public class EnemyTests : TestBase
{
    /// <summary>The Level with the jet hovering; the enemy is put ahead of it, facing it.</summary>
    static JetControls Hovering()
    {
        JetControls jet = FlightTests.Play("Level");
        Host.Input("Brake", 1);
        Run(2);
        return jet;
    }

    static void PutAhead(Component enemy, JetControls jet, float distance)
    {
        // Places the enemy the given distance along the jet's nose and turns it to face back at
        // the jet.
        enemy.transform.position = jet.transform.position + jet.transform.forward * distance;
        enemy.transform.forward = -jet.transform.forward;
    }

    static void PutBeside(Component enemy, JetControls jet)
    {
        // Places the enemy 450 units along world +x from the jet, facing world −x toward it,
        // whatever the jet's heading.
        enemy.transform.position = jet.transform.position + Vector3.right * 450;
        enemy.transform.forward = Vector3.left;
    }

    [Fact]
    public void WispsFlyToThePlayerLockOnAndFireALaserThatHitsTheJet()
    {
        JetControls jet = FlightTests.Play("Level");
        WhispShooting wisp = Host.Find<WhispShooting>().Single();
        Vector3 start = wisp.transform.position;
        // The level holds exactly one wisp, and it starts within 4 units of a spawn point.
        Assert.Contains(Host.Find<SpawnPoint>(), p => Vector3.Distance(p.transform.position, start) < 4);
        float angle = wisp.GetComponent<PlayerTracking>().GetAngleToPlayer();
        Run(1);
        // In its first second the wisp covers 27 to 31 units and turns toward the player: its
        // angle falls by more than 50 degrees, or to below 5.
        Assert.InRange(Vector3.Distance(start, wisp.transform.position), 27, 31);
        Assert.True(wisp.GetComponent<PlayerTracking>().GetAngleToPlayer() < Mathf.Max(5, angle - 50));

        Host.Input("Brake", 1);
        Run(2);
        PutAhead(wisp, jet, 150);
        Run(0.05f);
        LineRenderer pointer = wisp.GetComponent<LineRenderer>();
        // With the jet hovering 150 ahead, the wisp's LineRenderer works as an aiming pointer that
        // ends on the jet, and no laser exists yet.
        Assert.True(pointer.enabled);
        Assert.True(Vector3.Distance(jet.transform.position, pointer.GetPosition(1)) < 1);
        Assert.Empty(Host.Find<LaserBeamUpdater>());

        float shield = jet.ShieldHealth;
        Run(2.1f);
        // After 2.1 s of charge the pointer is off and exactly one laser is out. The laser starts
        // 5 units ahead of the wisp and ends at the laser's own position.
        Assert.False(pointer.enabled);
        LaserBeamUpdater laser = Host.Find<LaserBeamUpdater>().Single();
        LineRenderer line = laser.GetComponent<LineRenderer>();
        Assert.True(Vector3.Distance(wisp.transform.position + wisp.transform.forward * 5, line.GetPosition(0)) < 0.1f);
        Assert.Equal(laser.transform.position, line.GetPosition(1));
        // Within 1.2 s more the laser object is switched off and the shield has lost more than 8.
        Run(1.2f);
        Assert.False(laser.gameObject.activeSelf);
        Assert.True(jet.ShieldHealth < shield - 8);
    }

    [Fact]
    public void LosingSightDuringTheChargeCancelsTheShot()
    {
        JetControls jet = Hovering();
        jet.transform.position = new Vector3(300, 100, -100);
        WhispShooting wisp = Host.Find<WhispShooting>().Single();
        wisp.transform.position = new Vector3(300, 100, -250);
        wisp.transform.forward = Vector3.forward;
        Run(0.5f);
        Assert.True(wisp.GetComponent<LineRenderer>().enabled);
        // Moving the wisp to z 100 puts the jet behind it. Within one 0.05 s step the pointer goes
        // off, and no laser follows in the next two seconds.
        wisp.transform.position = new Vector3(300, 100, 100);
        Run(0.05f);
        Assert.False(wisp.GetComponent<LineRenderer>().enabled);
        Run(2);
        Assert.Empty(Host.Find<LaserBeamUpdater>());
    }

    [Fact]
    public void WispsSteerAwayFromObstaclesAhead()
    {
        JetControls jet = Hovering();
        jet.transform.position = new Vector3(320, 100, 150);
        WhispShooting wisp = Host.Find<WhispShooting>().Single();
        wisp.transform.position = new Vector3(300, 100, -75);
        wisp.transform.forward = Vector3.forward;
        // Heading for the player would turn it about 6 degrees; the obstacle ahead turns it further.
        Run(1.2f);
        // A forward.x above 0.25 is a turn of more than about 14.5 degrees toward +x.
        Assert.True(wisp.transform.forward.x > 0.25f);
    }

    [Fact]
    public void TurretsFireBurstsFromTheirPoolThenCoolDown()
    {
        JetControls jet = Hovering();
        TurretScript turret = Host.Find<TurretScript>().Single();
        PutBeside(turret, jet);
        // Shots counts the EnemyProjectiles that Host.Find returns. A burst puts 6 to 9 out within
        // 1.1 s, no more appear during the next 1.8 s, and more are out by 3.5 s.
        int Shots() => Host.Find<EnemyProjectile>().Count;
        Run(1.1f);
        int burst = Shots();
        Assert.InRange(burst, 6, 9);
        Run(1.8f);
        Assert.Equal(burst, Shots());
        Run(0.6f);
        Assert.True(Shots() > burst);

        // Losing the lock mid-burst starts the cooldown at once.
        for (int i = 0; i < 400 && !(Get<bool>(turret, "isLockedOn") && !Get<bool>(turret, "burstOnCoolDown")); i++)
            Host.Frame(1 / 60f);
        Assert.True(Get<bool>(turret, "isLockedOn") && !Get<bool>(turret, "burstOnCoolDown"));
        // Moving the jet 1000 units toward world −x takes it out of the lock, and one frame is
        // enough for the lock to drop and the cooldown to start.
        jet.transform.position += Vector3.left * 1000;
        Host.Frame(1 / 60f);
        Assert.False(Get<bool>(turret, "isLockedOn"));
        Assert.True(Get<bool>(turret, "burstOnCoolDown"));
    }

    [Fact]
    public void TheTestTurretLaunchesMissilesThatChaseThePlayerAndExplodeOnContact()
    {
        JetControls jet = Hovering();
        TestTurret launcher = Host.Find<TestTurret>().Single();
        Run(3.1f);
        EnemyMissile missile = Host.Find<EnemyMissile>().Single();
        // By 3.1 s one missile is out, still within 60 of the launcher. In the next second it
        // closes on the jet by more than 40.
        Assert.True(Vector3.Distance(launcher.transform.position, missile.transform.position) < 60);
        float distance = Vector3.Distance(missile.transform.position, jet.transform.position);
        Run(1);
        Assert.True(Vector3.Distance(missile.transform.position, jet.transform.position) < distance - 40);
        // It goes out at the jet, not at the end of its lifetime or on the ground.
        for (int i = 0; i < 360 && missile.gameObject.activeSelf; i++)
        {
            // The distance is taken before each frame, so after the loop it holds the last
            // distance while the missile was still active. Under 10 means it went out beside the
            // jet. The loop runs at most 360 frames, about 6 s.
            distance = Vector3.Distance(missile.transform.position, jet.transform.position);
            Host.Frame(1 / 60f);
        }
        Assert.False(missile.gameObject.activeSelf);
        Assert.True(distance < 10);
    }

    /// <summary>A vehicle that seeks a point, as a game's vehicle would use the steering.</summary>
    class Seeker : Vehicle
    {
        public Vector3 goal;

        protected override void Update()
        {
            ApplyForce(SteeringBehaviors.Seek(this, goal) * 100);
            base.Update();
        }
    }

    [Fact]
    public void SteeringSeeksAndWandersAndVehiclesTurnAtMostTheirTurnSpeed()
    {
        Seeker seeker = null, turned = null;
        Build(() =>
        {
            turned = new GameObject("Turned").AddComponent<Seeker>();
            Host.Set(turned, "maxTurnSpeed", 120f);
            Host.Set(turned, "maxAccel", 20f);
            Host.Set(turned, "maxSpeed", 10f);
            turned.transform.eulerAngles = new Vector3(0, 350, 0);
            // The turned vehicle faces 350° and its goal lies at 10°, so reaching it takes a 20°
            // turn across 0/360.
            turned.goal = Quaternion.Euler(0, 10, 0) * Vector3.forward * 100;
            seeker = new GameObject("Seeker").AddComponent<Seeker>();
            Host.Set(seeker, "maxTurnSpeed", 120f);
            Host.Set(seeker, "maxAccel", 20f);
            Host.Set(seeker, "maxSpeed", 10f);
            seeker.goal = new Vector3(100, 0, 0);
        });
        // From the origin, Seek toward (100, 0, 0) gives (10, 0, 0): the goal's direction at a
        // length equal to maxSpeed.
        Assert.Equal(new Vector3(10, 0, 0), SteeringBehaviors.Seek(seeker, seeker.goal));

        // In 0.1 s at 120°/s a vehicle can turn at most 12°. The seeker, turning from 0° toward
        // 90°, reads 11 to 13. The turned vehicle goes from −10° to between 1 and 3 instead of
        // turning the long way.
        Run(0.1f);
        Assert.InRange(seeker.transform.eulerAngles.y, 11, 13);
        Assert.InRange(Mathf.DeltaAngle(0, turned.transform.eulerAngles.y), 1, 3);
        Run(2);
        // Two seconds later the seeker faces its goal at 90° and has moved along +x, and Position
        // mirrors the transform.
        Assert.Equal(90, seeker.transform.eulerAngles.y, 1);
        Assert.True(seeker.transform.position.x > 5);
        Assert.Equal(seeker.Position, seeker.transform.position);

        float angle = 0;
        // After the call the angle lies within ±0.5 of its start, and the result equals Seek
        // toward a point on a circle of radius 5 centred 10 units ahead along Direction, at the
        // vehicle's own height.
        Vector3 wander = SteeringBehaviors.Wander(seeker, ref angle, 10, 5, 0.5f);
        Assert.InRange(angle, -0.5f, 0.5f);
        Vector3 center = seeker.Position + seeker.Direction * 10;
        Vector3 expected = SteeringBehaviors.Seek(seeker, new Vector3(center.x + Mathf.Cos(angle) * 5, seeker.Position.y, center.z + Mathf.Sin(angle) * 5));
        Assert.Equal(expected, wander);
    }
}
