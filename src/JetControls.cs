/*
 * Simulates and controls the player's jet. Input callbacks registered in Awake write steering,
 * throttle, boost, brake and fire flags. Update turns those flags into gun locking, gun fire,
 * thruster effects, HUD text and rudder motion, and FixedUpdate turns the same state into thrust,
 * drag, lift and steering torque on the Rigidbody. Shield health and a 0–1 energy meter are shared
 * by damage, pickups, regeneration, boosting and missiles. Missile targeting takes two presses:
 * the first opens it, cone raycasts fill a fixed slot array each frame, and the second launches a
 * pooled missile per filled slot and charges the meter.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.VFX;

/// <summary>
/// Needs a Rigidbody and an AudioSource on the same object, fetched in Start, plus an Explosion and
/// a FollowCam somewhere in the scene.
/// </summary>
public class JetControls : MonoBehaviour {
    [Foldout("Thrust/Lift", true)]

    [SerializeField] float maxThrust;
    /// <summary>
    /// Replaces the throttle-scaled thrust entirely while Boosting rather than adding to it.
    /// </summary>
    [SerializeField] float boosterThrust;
    /// <summary>
    /// Meter drained per second of boosting on the meter's 0–1 scale. At 0.25 a full meter lasts
    /// four seconds, because regeneration is paused while boosting.
    /// </summary>
    [SerializeField] float boosterMeterCost;
    [Space]
    [SerializeField] float thrustTrailWidth;
    [SerializeField] float thrustTrailLength;
    [SerializeField] float boostTrailWidth;
    [SerializeField] float boostTrailLength;

    [Space]
    [SerializeField] float maxSpeed;
    [SerializeField] float liftPower;
    [SerializeField] float yawLiftPower;
    /// <summary>
    /// Thrust factor reached at 90 degrees of sideslip; worked through in ApplyForces.
    /// </summary>
    [SerializeField] float yawThrustMultiplier;
    /// <summary>
    /// Lift coefficient keyed by angle of attack in degrees, shared by pitch and yaw lift.
    /// </summary>
    [SerializeField] AnimationCurve liftAOA; 
    [Foldout("Drag", true)]
    [SerializeField] float drag;
    [SerializeField] float inducedDrag;
    /// <summary>
    /// Keyed by forward local speed, not by angle.
    /// </summary>
    [SerializeField] AnimationCurve inducedDragCurve;
    /// <summary>
    /// Quadratic drag used only while braking, in place of normal drag, thrust and lift.
    /// </summary>
    [SerializeField] float hoverDrag;
    [Foldout("Steering", true)]
    [SerializeField] AnimationCurve steeringCurve;
    /// <summary>
    /// Target angular speeds in degrees per second at full stick: x pitch, y yaw, z roll.
    /// </summary>
    [SerializeField] Vector3 turnSpeed;
    [SerializeField] Vector3 turnAcceleration;
    /// <summary>
    /// Used while braking against Rigidbody angular velocity, which Unity keeps in radians per
    /// second.
    /// </summary>
    [SerializeField] float hoverTurnSpeed;
    [SerializeField] float hoverTurnAcceleration;

    [Foldout("Combat", true)]
    [SerializeField] float maxShieldHealth;
    [SerializeField] float shieldRegenSpeed;
    /// <summary>
    /// Shield added per shield cell pickup, clamped to maxShieldHealth.
    /// </summary>
    [SerializeField] float sheildCellRegenAmount;

    [Space]
    [SerializeField] float energyRegenSpeed;
    [SerializeField] float energyCellRegenAmount;

    [Space]
    [SerializeField] float maxRaycastDist;
    [SerializeField] LayerMask raycastMask;

    [Space]
    [SerializeField] float gunFireInterval;
    /// <summary>
    /// Seconds of continuous fire before overheating. coolOffSpeed divides recovery time, so 3
    /// seconds of heat with speed 2 cools in 1.5 seconds.
    /// </summary>
    [SerializeField] float overheatTime;
    [SerializeField] float coolOffSpeed;
    [SerializeField] float overheatPenaltyTime;
    /// <summary>
    /// Seconds of tracking needed to reach LockedOn. The two angles that follow are in degrees
    /// between the nose and the target.
    /// </summary>
    [SerializeField] float lockOnTime;
    [SerializeField] float lockOnAngle;
    [SerializeField] float stayLockedAngle;

    [Space]
    [SerializeField] Pooler missilePooler;
    [SerializeField] float missileFireSpeed;
    [SerializeField] float missileAcceleration;
    /// <summary>
    /// Meter fraction per missile. Start also sizes the target slot array from it, so 0.25 gives
    /// four slots.
    /// </summary>
    [SerializeField] float missileMeterCost;
    /// <summary>
    /// Ring count of the missile targeting cone, with the centre ray counted as level 0.
    /// </summary>
    [SerializeField] int missileRaycastLevels;
    [SerializeField] int missileRaycastsPerLevel;
    /// <summary>
    /// Tilt in degrees that the outer rings approach; see the cone traces below.
    /// </summary>
    [SerializeField] float missileRaycastAngle;

    [Foldout("Sounds", true)]
    //Sounds
    [SerializeField] AudioClip shootSound;
    [SerializeField] AudioClip gunLockSound;
    [SerializeField] AudioClip gunOverheatSound;
    [SerializeField] AudioClip missileTargetEngageSound;
    [SerializeField] AudioClip missileTargetLockSound;
    [SerializeField] AudioClip missileTargetDisengageSound;
    [SerializeField] AudioClip missileFireSound;
    [SerializeField] AudioClip boostSound;
    [SerializeField] AudioClip brakeSound;
    [SerializeField] MultiSound hitSoundSource;
    /// <summary>
    /// Looping sources whose volume is driven each frame instead of being started and stopped.
    /// </summary>
    [SerializeField] AudioSource gunLockingSoundSource;
    [SerializeField] AudioSource gunOverheatSoundSource;
    [SerializeField] AudioSource engineSoundSource;
    [SerializeField] AudioSource boostSoundSource;
    [SerializeField] AudioSource brakeSoundSource;

    [Foldout("Other", true)]
    [SerializeField] float startSpeed;
    /// <summary>
    /// Its integer value times 0.5 becomes the starting throttle.
    /// </summary>
    [SerializeField] ThrottleLevel startThrottle;
    [SerializeField][Range(0f, 1f)] float startMeter;
    [Space]
    [SerializeField] float collisionDamageThreshold;
    [SerializeField] float highCollisionDamageThreshold;

    public float ShieldHealth { get; private set; }
    /// <summary>
    /// For example, a shield of 25 out of 100 reads 0.25.
    /// </summary>
    public float ShieldHealthNormalized => ShieldHealth / maxShieldHealth;
    public Vector3 Velocity => velocity;
    public float Throttle => throttle;

    /// <summary>
    /// Signed angle in degrees between the nose and its projection on the horizontal plane. It is
    /// positive with the nose up and negative with the nose down, so a nose raised 30 degrees reads
    /// 30.
    /// </summary>
    public float PitchAngle {
        get {
            Vector3 localForward = transform.forward;
            Vector3 localForwardProj = Vector3.ProjectOnPlane(transform.forward, Vector3.up);
            return (localForward.y < localForwardProj.y ? -1 : 1) * Vector3.Angle(localForward, localForwardProj);
        }
    }
    /// <summary>
    /// Same approach for the right wing: negative when the right wing points above the horizon,
    /// positive when it points below.
    /// </summary>
    public float RollAngle {
        get {
            Vector3 localRight = transform.right;
            Vector3 localRightProj = Vector3.ProjectOnPlane(transform.right, Vector3.up);
            return (localRight.y > localRightProj.y ? -1 : 1) * Vector3.Angle(localRight, localRightProj);
        }
    }
    public float AngleOfAttack => angleOfAttack;
    /// <summary>
    /// Braking overrides boosting, and an empty meter blocks boosting even while the button is
    /// held.
    /// </summary>
    public bool Boosting {
        get {
            return boostingInput && !brakingInput && MeterLevel > 0;
        }
    }
    public float BoostCost => boosterMeterCost;
    public float MissileCost => missileMeterCost;
    public float PotentialMissilesUsed { get; private set; }
    public bool Braking => brakingInput;
    public bool Dead => dead;
    public bool MissileTargeting { get; private set; }
    /// <summary>
    /// Derived on every read rather than stored. Missile mode wins, then the lock timer decides:
    /// with lockOnTime 1, a timer of 0.4 reads Locking and 1.0 reads LockedOn.
    /// </summary>
    public GunLockStatus MainGunStatus {
        get {
            if (MissileTargeting)
                return GunLockStatus.MissileTargeting;
            else if (lockOnTimer >= lockOnTime) {
                return GunLockStatus.LockedOn;
            }
            else if (lockOnTimer > 0) {
                return GunLockStatus.Locking;
            }
            else {
                return GunLockStatus.NoTarget;
            }
        }
    }
    public float LockOnProgress => lockOnTimer / lockOnTime;
    public float OverheatProgress => overheatTimer / overheatTime;
    /// <summary>
    /// Energy on a 0–1 scale, shared by boosting and missiles.
    /// </summary>
    public float MeterLevel { get; private set; }
    public bool MainGunsOverheated => overheatPenaltyTimer > 0;
    public TargetInfo TargetInfo => targetInfo;
    /// <summary>
    /// Zero when no target is held.
    /// </summary>
    public float TargetHealthNormalized => target != null ? target.HealthNormalized : 0;
    /// <summary>
    /// World point hit by the nose ray, or the point maxRaycastDist ahead on a miss; refreshed by
    /// UpdateGunLock.
    /// </summary>
    public Vector3 AimPoint { get; private set; }

    #region Graphical
    //Visuals
    [SerializeField] GameObject graphics;
    [SerializeField] VisualEffect[] thrusterTrails;
    [SerializeField] VisualEffect boosterEffect;
    [SerializeField] VisualEffect boosterPop;
    [SerializeField] VisualEffect[] machineGunMuzzleFlashes;
    [SerializeField] VisualEffect[] overheatSmokeTrails;
    [SerializeField] GameObject[] bulletTrails;
    [SerializeField] Material bulletTrailMaterial;
    [SerializeField] HUD hud;
    [Space]
    [SerializeField] Transform[] pitchRudders;
    [SerializeField] Transform[] yawRudders;
    [SerializeField] Transform[] rollRudders;
    [SerializeField] Transform[] engineFlaps;
    /// <summary>
    /// Read only while braking.
    /// </summary>
    [SerializeField] StabilizerStates[] stabilizers;
    [SerializeField] VisualEffect[] stabilizerEffects;

    /// <summary>
    /// Draws in the editor the same ray cone that missile targeting casts, so range, level count,
    /// rays per level and tilt can be tuned by eye.
    /// </summary>
    void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        for (int i = 0; i < missileRaycastLevels; i++) {
            if (i == 0)
                Gizmos.DrawLine(transform.position, transform.position + transform.forward * maxRaycastDist);
            else {
                float angl = 0;
                // Step around the nose between rays of one ring; with 6 rays per level it is 60
                // degrees.
                float angleIncrement = 360 / missileRaycastsPerLevel;
                for (int j = 0; j < missileRaycastsPerLevel; j++) {
                    // Tilts the forward vector about the right axis by the share i/levels of
                    // missileRaycastAngle, then spins it about the nose. With 3 levels and 30
                    // degrees, the rings sit at 10 and 20 degrees.
                    Gizmos.DrawLine(transform.position,
                        Quaternion.AngleAxis(angl, transform.forward) *
                        Quaternion.AngleAxis(Mathf.Lerp(0, missileRaycastAngle, (float)i / missileRaycastLevels), transform.right) *
                        transform.forward * maxRaycastDist + transform.position);

                    angl += angleIncrement;

                }
            }
        }
    }
    #endregion

    Rigidbody rb;
    AudioSource audioSource;
    Vector3 velocity;
    /// <summary>
    /// Velocity in the jet's own axes, with z forward, refreshed by CalculateState in each physics
    /// step.
    /// </summary>
    Vector3 localVelocity;
    Vector3 localAngularVelocity;
    float angleOfAttack; //Angle of attack is the angle between where the nose of the jet is pointed and where the rocket is going
    /// <summary>
    /// Sideways counterpart in radians, taken from local x against z. Like angleOfAttack, it is in
    /// radians, and it feeds yaw lift and the thrust multiplier.
    /// </summary>
    float angleOfAttackYaw;

    bool boostingInput;
    bool brakingInput;
    float throttle;
    /// <summary>
    /// Stick input per axis: x pitch, y yaw, z roll. It is written by the input callbacks, or by
    /// Update from mouse motion while braking with keyboard and mouse.
    /// </summary>
    Vector3 steering;

    TargetInfo targetInfo;
    /// <summary>
    /// Heat in seconds of fire. It rises while shooting and falls after firing stops.
    /// </summary>
    float overheatTimer;
    /// <summary>
    /// Counts down a forced cool-off; while it is positive the guns cannot fire.
    /// </summary>
    float overheatPenaltyTimer;
    float gunFireTimer;
    /// <summary>
    /// Seconds the current target has been tracked. Zero means no lock, and its value against
    /// lockOnTime decides MainGunStatus.
    /// </summary>
    float lockOnTimer;
    Shootable target;
    bool shooting;

    /// <summary>
    /// Fixed-size slots for missile targets, where null marks a free slot.
    /// </summary>
    Shootable[] missileTargets;
    Explosion explosion;
    FollowCam cam;
    bool dead;
    /// <summary>
    /// Last frame's Boosting and Braking, stored at the end of Update so UpdateThrusters plays
    /// sounds only on the frame a mode begins.
    /// </summary>
    bool prevBoosting;
    bool prevBraking;
    /// <summary>
    /// Set to half a second after a hard collision. TakeDamage ignores damage while it is positive.
    /// </summary>
    float invulTimer;

    bool infiniteMeter;
    /// <summary>
    /// Turning it on refills the meter. While on, boosting and missile launches skip their meter
    /// cost, but the targeting checks still compare against MeterLevel.
    /// </summary>
    public void SetInfiniteMeter(bool val) {
        infiniteMeter = val;
        if (infiniteMeter) {
            MeterLevel = 1;
        }
    }

    bool invulnerable;
    /// <summary>
    /// Turning it on refills the shield, and TakeDamage then returns before subtracting anything.
    /// </summary>
    public void SetInvulnerable(bool val) {
        invulnerable = val;
        if (invulnerable) {
            ShieldHealth = maxShieldHealth;
        }
    }

    /// <summary>
    /// Camera shake, HUD flash and hit sound run before the invulnerability checks, so blocked hits
    /// still give feedback.
    /// </summary>
    public void TakeDamage(float damage) {
        cam.Shake(0.5f, 8);
        hud.DamageEffect();
        hitSoundSource.Play();

        if (invulTimer > 0)
            return;

        if (invulnerable)
            return;

        ShieldHealth -= damage;
        // Die runs before the clamp, so any hit that reaches zero kills. The clamp then keeps the
        // shown value from going negative.
        if (ShieldHealth <= 0) {
            Die();
        }

        if (ShieldHealth < 0) {
            ShieldHealth = 0;
        }

    }

    void OnCollisionEnter(Collision collision) {
        // With maxShieldHealth 100, a hit between the two thresholds costs 10 and a hit above the
        // higher one costs about 33.3.
        if (velocity.magnitude < collisionDamageThreshold)
            return;

        if (velocity.magnitude < highCollisionDamageThreshold)
            TakeDamage(maxShieldHealth / 10);
        else
            TakeDamage(maxShieldHealth / 3);

        // Bounces velocity off the first contact's normal, scaled by 30, then grants half a second
        // without damage so follow-up contacts in the same crash don't stack.
        velocity = Vector3.Reflect(velocity, collision.contacts[0].normal) * 30;
        invulTimer = 0.5f;
    }

    void OnTriggerEnter(Collider other) {
        // Pickups are disabled rather than destroyed, and their gain is clamped, so grabbing one
        // at full shield or meter gives nothing.
        if (other.tag == "Shield Cell") {
            other.gameObject.SetActive(false);
            ShieldHealth += sheildCellRegenAmount;
            ShieldHealth = Mathf.Clamp(ShieldHealth, 0, maxShieldHealth);
        } else if (other.tag == "Energy Cell") {
            other.gameObject.SetActive(false);
            MeterLevel += energyCellRegenAmount;
            MeterLevel = Mathf.Clamp01(MeterLevel);
        } else {
            // Any other trigger matters only if it carries an EnemyProjectile, whose Damage goes
            // through TakeDamage.
            if (other.GetComponent<EnemyProjectile>() is EnemyProjectile projectile) {
                TakeDamage(projectile.Damage);
            }
        }
    }

    void UpdateTargetInfo() //Assumes game is not in missile targeting state
    {
        // Keeps the held target only while it is active and is the first thing a masked ray toward
        // it hits. It then records the hit point, the distance and the angle off the nose; any
        // failure clears the lock and falls back to the nose ray.
        void ThereIsTarget() {
            if (!target.gameObject.activeInHierarchy) {
                target = null;
                ThereIsNoTarget();
                return;
            }
            if (Physics.Raycast(transform.position, target.transform.position - transform.position, out RaycastHit hit, maxRaycastDist, raycastMask)) {
                Shootable shootable = hit.collider.GetComponent<Shootable>();
                if (shootable != null && shootable == target) {
                    targetInfo.point = hit.point;
                    targetInfo.distance = hit.distance;
                    targetInfo.angle = Vector3.Angle(transform.forward, target.transform.position - transform.position);
                    return;
                }
            }

            lockOnTimer = 0;
            target = null;
            ThereIsNoTarget();

        }

        // Uses the nose ray with angle 0. On a miss, distance becomes -1 as a no-hit marker and
        // point keeps its old value.
        void ThereIsNoTarget() {
            if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, maxRaycastDist, raycastMask)) {
                targetInfo.point = hit.point;
                targetInfo.distance = hit.distance;
                targetInfo.angle = 0;
            } else {
                targetInfo.distance = -1;
            }
        }


        // Missile mode uses the nose ray even while a gun target is held.
        if (target == null || MissileTargeting) {
            ThereIsNoTarget();
        } else {
            ThereIsTarget();
        }
    }

    /// <summary>
    /// Refreshes target info and AimPoint, then advances the gun lock state machine by one step.
    /// When the status changed, it re-runs itself at most twice more (count 0, 1, 2), so a
    /// transition can be followed within the same frame. Each pass casts again and can add another
    /// deltaTime: on the acquiring frame, the NoTarget case sets the timer to one frame and the
    /// Locking pass can add a second.
    /// </summary>
    void UpdateGunLock(int count = 0) {
        UpdateTargetInfo();

        bool rayHit = Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, maxRaycastDist, raycastMask);
        if (rayHit) {
            AimPoint = hit.point;
        } else {
            AimPoint = transform.position + transform.forward * maxRaycastDist;
        }

        // Captured before the switch so a transition can be detected afterwards.
        GunLockStatus prevLockStatus = MainGunStatus;
        switch (MainGunStatus) {
            case GunLockStatus.NoTarget:
                // Only a Shootable under the nose starts a lock. The timer starts at one frame so
                // the status reads Locking at once.
                if (rayHit && hit.collider.GetComponent<Shootable>() is Shootable shootable) {
                    lockOnTimer = 0;
                    target = shootable;
                    lockOnTimer += Time.deltaTime;
                } else {
                    lockOnTimer = 0;
                    target = null;
                }
                break;

            case GunLockStatus.Locking:
                // Tracking continues while the target is within lockOnAngle degrees of the nose,
                // or while the nose ray hits it directly.
                if (targetInfo.angle <= lockOnAngle || (rayHit && hit.collider.GetComponent<Shootable>() is Shootable shootable1 && shootable1 == target)) {
                    lockOnTimer += Time.deltaTime;
                } else {
                    lockOnTimer = 0;
                    target = null;
                }
                break;

            case GunLockStatus.LockedOn:
                // The empty branch keeps the lock. The lock drops when the target is more than
                // stayLockedAngle off the nose and not under the nose ray, or when it is missing
                // or inactive.
                if ((!(targetInfo.angle > stayLockedAngle) || (rayHit && hit.collider.GetComponent<Shootable>() is Shootable shootable2 && shootable2 == target)) && target != null && target.gameObject.activeInHierarchy) {
                } else {
                    lockOnTimer = 0;
                    target = null;
                }
                break;

            case GunLockStatus.MissileTargeting:
                // Refuses another lock when it would overspend the meter. With cost 0.25, meter
                // 0.6 and two locks, (2+1) × 0.25 = 0.75 > 0.6, so the warning shows.
                if ((PotentialMissilesUsed + 1) * missileMeterCost > MeterLevel) {
                    hud.DisplayWarning("MTS ERROR:\nMISSILE LOCKING MAXED OUT!");
                    break;
                }
                RaycastHit missileHit = new RaycastHit();
                // Casts the whole cone every frame. MissileTargetCheck skips targets already held,
                // so repeated hits on one target don't stack.
                for (int i = 0; i < missileRaycastLevels; i++) {
                    if (i == 0) {
                        MissileTargetCheck(transform.position, transform.forward, ref missileHit, maxRaycastDist);
                    } else {
                        float angl = 0;
                        float angleIncrement = 360 / missileRaycastsPerLevel;
                        for (int j = 0; j < missileRaycastsPerLevel; j++) {
                            MissileTargetCheck(transform.position,
                                Quaternion.AngleAxis(angl, transform.forward) *
                                Quaternion.AngleAxis(Mathf.Lerp(0, missileRaycastAngle, (float)i / missileRaycastLevels), transform.right) *
                                transform.forward,
                                ref missileHit, maxRaycastDist);
                            angl += angleIncrement;

                        }
                    }
                }

                break;
        }

        // The lock sound plays only on the transition into LockedOn.
        if (prevLockStatus != MainGunStatus && MainGunStatus == GunLockStatus.LockedOn) {
            audioSource.PlayOneShot(gunLockSound);
        }
        if (prevLockStatus != MainGunStatus && count < 2) {
            UpdateGunLock(count + 1);
        }

        // The locking hum is audible only while Locking.
        gunLockingSoundSource.volume = MainGunStatus == GunLockStatus.Locking ? 1 : 0;
    }

    /// <summary>
    /// Takes one of three exclusive branches each frame: firing, penalty cool-off, or passive
    /// cooling. It relies on UpdateGunLock having run first, for MainGunStatus and target.
    /// </summary>
    void UpdateGunFire() {
        if (shooting && overheatPenaltyTimer <= 0) {
            gunOverheatSoundSource.volume = 0;

            //Make gun muzzles point toward target
            if (MainGunStatus == GunLockStatus.LockedOn) {
                foreach (var muzzle in machineGunMuzzleFlashes) {
                    // When locked, the muzzles point at the target so the flashes line up with the
                    // shot.
                    muzzle.transform.forward = target.transform.position - muzzle.transform.position;
                }
            } else {
                foreach (var muzzle in machineGunMuzzleFlashes) {
                    muzzle.transform.forward = transform.forward;
                }
            }



            gunFireTimer += Time.deltaTime;
            overheatTimer += Time.deltaTime;
            if (overheatTimer > overheatTime) { // If overheat, turn off guns for a period of time
                overheatPenaltyTimer = overheatPenaltyTime;
                audioSource.PlayOneShot(gunOverheatSound);
                // Clearing shooting stops fire until OnShoot sets it again.
                shooting = false;
                gunOverheatSoundSource.volume = 1;
                foreach (var trail in overheatSmokeTrails) {
                    trail.SetFloat("Rate", 20);
                }
            }

            // The timer resets to 0 instead of subtracting the interval. At most one shot fires
            // per frame, and the effective rate rounds to whole frames.
            if (gunFireTimer > gunFireInterval) {
                gunFireTimer = 0;

                //Graphics & audio
                foreach (var muzzle in machineGunMuzzleFlashes) {
                    muzzle.Play();
                }
                foreach (var trail in bulletTrails) {
                    trail.SetActive(true);
                }
                bulletTrailMaterial.SetFloat("_Distortion", 0.5f);


                audioSource.PlayOneShot(shootSound);

                // Locked shots cast toward the target's position and call OnShot on the held
                // target with damage 1. Unlocked shots hit only a Shootable under the nose.
                if (MainGunStatus == GunLockStatus.LockedOn && target != null) {
                    Physics.Raycast(transform.position, target.transform.position - transform.position,
                        out RaycastHit hit, maxRaycastDist, raycastMask);
                    target.OnShot(hit.point, 1);
                } else {
                    if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit,
                        maxRaycastDist, raycastMask)) {
                        Shootable shootable = hit.collider.GetComponent<Shootable>();
                        if (shootable != null) {
                            shootable.OnShot(hit.point, 1);
                        }
                    }
                }
            }
        } else if (overheatPenaltyTimer > 0) { // What happens when overheated
            shooting = false;
            // The penalty counts down while the hiss continues, fading from volume 1 to 0.5 as it
            // runs out.
            overheatPenaltyTimer -= Time.deltaTime;
            gunOverheatSoundSource.volume = Mathf.Lerp(0.5f, 1f, overheatPenaltyTimer / overheatPenaltyTime);
        } else {
            if (overheatTimer > 0) {
                gunOverheatSoundSource.volume = 0;
                // Passive cooling: heat drops coolOffSpeed times faster than it built up, floored
                // at zero.
                overheatTimer -= Time.deltaTime * coolOffSpeed;
                overheatTimer = overheatTimer < 0 ? 0 : overheatTimer;
            }

        }

        // Smoke stops as soon as no penalty is running.
        if (overheatPenaltyTimer <= 0) {
            foreach (var trail in overheatSmokeTrails) {
                trail.SetFloat("Rate", 0);
            }
        }



        //Graphics
        bulletTrailMaterial.SetFloat("_Distortion", Mathf.Lerp(bulletTrailMaterial.GetFloat("_Distortion"), 0, Time.deltaTime * 30f));
        // Distortion decays toward zero by deltaTime × 30 per frame. At 60 fps, from 0.5 it goes
        // 0.25, 0.125, 0.0625, 0.031, so the trails hide on the fourth frame after a shot.
        if (bulletTrailMaterial.GetFloat("_Distortion") < 0.05f) {
            foreach (var trail in bulletTrails) {
                trail.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Handles the per-frame presentation of the engine plus the boost meter drain: edge-triggered
    /// sounds through the prev flags, HUD mode text, gravity while not braking, trail and flap
    /// targets, engine, brake and boost audio, and stabilizer poses while braking.
    /// </summary>
    void UpdateThrusters() {
        if (Boosting && !prevBoosting) {
            audioSource.PlayOneShot(boostSound);
            boosterPop.Play();
        }

        if (Braking && !prevBraking) {
            audioSource.PlayOneShot(brakeSound);
        }

        hud.SetModeText(Braking ? "HOVER" : (Boosting ? "BOOST" : "NORMAL"));

        // Keeps throttle within 0–1 for every later use in this frame and in physics.
        throttle = Mathf.Clamp01(throttle);
        if (!Braking)
            rb.useGravity = throttle < 0.1f; // Jet falls out of sky if not enough thrust is applied

        //Graphics
        if (throttle <= 0 && !Boosting || Braking) {
            foreach (var trail in thrusterTrails) {
                trail.SetFloat("Rate", 0);
            }
        } else {
            foreach (var trail in thrusterTrails) {
                trail.SetFloat("Rate", 100);
            }
        }

        // Trail size and lifetime ease toward their targets each frame instead of snapping. Boost
        // targets are fixed; normal targets scale with throttle.
        if (Boosting) {
            foreach (var trail in thrusterTrails) {
                trail.SetFloat("Size", Mathf.Lerp(trail.GetFloat("Size"), boostTrailWidth, Time.deltaTime * 6));
                trail.SetFloat("Max Lifetime", Mathf.Lerp(trail.GetFloat("Max Lifetime"), boostTrailLength, Time.deltaTime * 6));
            }
            boosterEffect.SetFloat("Rate", 100);
        } else {
            foreach (var trail in thrusterTrails) {
                trail.SetFloat("Size", Mathf.Lerp(trail.GetFloat("Size"), Mathf.Lerp(0, thrustTrailWidth, throttle), Time.deltaTime * 10));
                trail.SetFloat("Max Lifetime", Mathf.Lerp(trail.GetFloat("Max Lifetime"), Mathf.Lerp(0, thrustTrailLength, throttle), Time.deltaTime * 10));
            }
            boosterEffect.SetFloat("Rate", 0);
        }


        //Engine flaps
        float flapAngle = (1 - throttle) * -45;
        if (Boosting) {
            flapAngle = 10;
        }
        else if (Braking) {
            flapAngle = -45;
        }

        foreach(var flap in engineFlaps) {
            // Only the x angle is eased. LerpAngle handles the 0/360 wrap in the values
            // localEulerAngles returns.
            flap.localEulerAngles = new Vector3(Mathf.LerpAngle(flap.localEulerAngles.x, flapAngle, Time.deltaTime * 3), flap.localEulerAngles.y, flap.localEulerAngles.z);
        }

        //Audio
        if (Braking) {
            engineSoundSource.volume = Mathf.Lerp(engineSoundSource.volume, 0, Time.deltaTime * 1.5f);
            brakeSoundSource.volume = Mathf.Lerp(brakeSoundSource.volume, 1, Time.deltaTime * 6);
        } else {
            // Engine volume tracks throttle with a 1.1 factor, and pitch eases between 0.5 at idle
            // and 1.1 at full throttle.
            engineSoundSource.volume = Mathf.Lerp(engineSoundSource.volume, throttle * 1.1f, Time.deltaTime * 3);
            brakeSoundSource.volume = Mathf.Lerp(brakeSoundSource.volume, 0, Time.deltaTime * 3);
        }

        engineSoundSource.pitch = Mathf.Lerp(engineSoundSource.pitch, Mathf.Lerp(0.5f, 1.1f, throttle), Time.deltaTime * 1.5f);


        if (Braking) {
            foreach (var stabilizer in stabilizerEffects) {
                stabilizer.SetFloat("Rate", 1);
            }

            //Update stabilizer orientation based on incoming torque
            foreach (var s in stabilizers) {
                Vector3 newAngle = Vector3.zero;
                int numAdded = 0;

                if(steering.x > 0) {
                    newAngle += s.pitchUpAngle;
                    numAdded++;
                } else if(steering.x < 0) {
                    newAngle += s.pitchDownAngle;
                    numAdded++;
                }

                if(steering.y > 0) {
                    newAngle += s.yawRightAngle;
                    numAdded++;
                } else if (steering.y < 0) {
                    newAngle += s.yawLeftAngle;
                    numAdded++;
                }

                if(steering.z < 0) {
                    newAngle += s.rollRightAngle;
                    numAdded++;
                } else if (steering.z > 0) {
                    newAngle += s.rollLeftAngle;
                    numAdded++;
                }

                if(numAdded == 0) {
                    newAngle = s.defaultAngle;
                } else {
                    newAngle /= numAdded;
                }

                s.stabilizer.localRotation = Quaternion.Slerp(s.stabilizer.localRotation, Quaternion.Euler(newAngle), Time.deltaTime * 10);
            }

        } else {

            foreach (var stabilizer in stabilizerEffects) {
                stabilizer.SetFloat("Rate", 0);
            }
        }


        //Boost sound & graphics
        if (Boosting) {
            boostSoundSource.volume = Mathf.Lerp(boostSoundSource.volume, 1, Time.deltaTime * 3f);


            // The drain happens here in Update. When the meter empties, boost input is cleared, so
            // boost must be requested again, even in toggle mode.
            if (!infiniteMeter) {
                MeterLevel -= Time.deltaTime * boosterMeterCost;
                if (MeterLevel <= 0) {
                    boostingInput = false;
                }
            }
        } else {
            boostSoundSource.volume = Mathf.Lerp(boostSoundSource.volume, 0, Time.deltaTime * 3f);
        }
    }

    /// <summary>
    /// Runs before Start, so input callbacks are wired to the InputManager singleton first.
    /// Assigning rather than adding replaces any earlier handlers. A saved control scheme wins,
    /// otherwise Keyboard is used; then mouse controls and the Gameplay action map are set.
    /// </summary>
    private void Awake() {
        InputManager.Instance.onPitch = OnPitch;
        InputManager.Instance.onYaw = OnYaw;
        InputManager.Instance.onRoll = OnRoll;
        InputManager.Instance.onThrottleUp = OnThrottleUp;
        InputManager.Instance.onThrottleDown = OnThrottleDown;
        InputManager.Instance.onBoost = OnBoost;
        InputManager.Instance.onBrake = OnBrake;
        InputManager.Instance.onShoot = OnShoot;
        InputManager.Instance.onFireMissiles = OnFireMissiles;
        InputManager.Instance.onPause = OnPause;
        InputManager.Instance.onBack = OnBack;

        InputManager.Instance.onMouseDelta = OnMouseDelta;


        if (PlayerPrefs.HasKey("controlScheme"))
            InputManager.Instance.SetScheme(PlayerPrefs.GetString("controlScheme"));
        else
            InputManager.Instance.SetScheme("Keyboard");

        InputManager.Instance.SetupMouseControls(Camera.main);
        InputManager.Instance.SetActionMap("Gameplay");
    }

    // Start is called before the first frame update
    void Start()
    {
        // Caches the components and scene objects the rest of the class uses.
        audioSource = GetComponent<AudioSource>();
        rb = GetComponent<Rigidbody>();
        explosion = FindObjectOfType<Explosion>();
        cam = FindObjectOfType<FollowCam>();

        // startThrottle's integer value times 0.5, so values 0, 1 and 2 give zero, half and full
        // throttle.
        throttle = (int)startThrottle * 0.5f;
        rb.velocity = startSpeed * transform.forward;
        MeterLevel = startMeter;
        ShieldHealth = maxShieldHealth;

        // One slot per missile a full meter can pay for, rounded: cost 0.25 gives 4 slots and cost
        // 0.3 gives 3. The HUD gets the same number of reticles.
        missileTargets = new Shootable[Mathf.RoundToInt(1.0f / missileMeterCost)];
        hud.CreateMissileReticles(missileTargets.Length);

        foreach (var p in thrusterTrails) {
            p.SetFloat("Rate", 0);
        }
        foreach (var t in overheatSmokeTrails) {
            t.SetFloat("Rate", 0);
        }

        // Engine audio is set directly here so it starts at the right level instead of easing in.
        engineSoundSource.volume = throttle * 1.1f;
        engineSoundSource.pitch = Mathf.Lerp(0.5f, 1.1f, throttle);

        hud.SetModeText("NORMAL");
    }
    float respawnTimer = 3; // Restart the level time
    // Update is called once per frame
    void Update()
    {
        #region Input Processing
        //Process braking input, we avoid using the new system for it due to the mouse controls differing
        if(InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse" && Braking) {
            // While braking with keyboard and mouse, pitch and yaw come from screen mouse motion
            // each frame, scaled by BrakingMouseSensitivity and with the invert settings applied.
            Vector2 mouseDelta = InputManager.Instance.ScreenMouseDelta;
            Debug.Log(mouseDelta);
            mouseDelta *= InputManager.Instance.BrakingMouseSensitivity;

            steering.x = mouseDelta.y * (InputManager.Instance.InvertY ? -1 : 1);
            steering.y = mouseDelta.x * (InputManager.Instance.InvertX ? -1 : 1);
        }
        #endregion
        
        // Respawn
        if (dead)
        {
            // Death short-circuits all other updates, and the active scene reloads once the
            // 3-second countdown ends.
            respawnTimer -= Time.deltaTime;
            if(respawnTimer <= 0)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
            return;
        }

        //Shield regeneration
        if (ShieldHealth < maxShieldHealth) {
            // Regeneration can overshoot for one frame; the else branch clamps it back on the next
            // frame.
            ShieldHealth += Time.deltaTime * shieldRegenSpeed;
        } else if (ShieldHealth > maxShieldHealth) {
            ShieldHealth = maxShieldHealth;
        }

        //Energy regeneration
        if (MeterLevel < 1 && !Boosting) {
            // Energy regenerates only while not boosting.
            MeterLevel += Time.deltaTime * energyRegenSpeed;
        } else if (MeterLevel > 1) {
            MeterLevel = 1;
        }

        invulTimer -= Time.deltaTime;

        // Order matters: the lock status must be current before firing uses it, and the prev flags
        // are stored last so next frame's edge checks compare against this frame.
        UpdateGunLock();
        UpdateGunFire();
        UpdateThrusters();
        UpdateSingleton();

        UpdateRuddersAndStabilizers();

        prevBoosting = Boosting;
        prevBraking = Braking;
    }

    /// <summary>
    /// Cosmetic only. While braking, all rudders ease to zero; otherwise each axis eases toward
    /// steering × 30 degrees, with roll inverted, so steering.x 0.5 targets 15 degrees.
    /// </summary>
    void UpdateRuddersAndStabilizers() {
        if (Braking) {
            foreach (var rudder in pitchRudders) {
                rudder.localEulerAngles = new Vector3(Mathf.LerpAngle(rudder.localEulerAngles.x, 0, Time.deltaTime * 3), rudder.localEulerAngles.y, rudder.localEulerAngles.z);
            }
            foreach (var rudder in yawRudders) {
                rudder.localEulerAngles = new Vector3(rudder.localEulerAngles.x, Mathf.LerpAngle(rudder.localEulerAngles.y, 0, Time.deltaTime * 3), rudder.localEulerAngles.z);
            }
            foreach (var rudder in rollRudders) {
                rudder.localEulerAngles = new Vector3(rudder.localEulerAngles.x, rudder.localEulerAngles.y, Mathf.LerpAngle(rudder.localEulerAngles.z, 0, Time.deltaTime * 3));
            }
        } else {
            foreach (var rudder in pitchRudders) {
                rudder.localEulerAngles = new Vector3(Mathf.LerpAngle(rudder.localEulerAngles.x, steering.x * 30, Time.deltaTime * 3), rudder.localEulerAngles.y, rudder.localEulerAngles.z);
            }
            foreach (var rudder in yawRudders) {
                rudder.localEulerAngles = new Vector3(rudder.localEulerAngles.x, Mathf.LerpAngle(rudder.localEulerAngles.y, steering.y * 30, Time.deltaTime * 3), rudder.localEulerAngles.z);
            }
            foreach (var rudder in rollRudders) {
                rudder.localEulerAngles = new Vector3(rudder.localEulerAngles.x, rudder.localEulerAngles.y, Mathf.LerpAngle(rudder.localEulerAngles.z, -steering.z  * 30, Time.deltaTime * 3));
            }
        }
    }

    void OnPitch(string inputName, InputValue val) {
        // Ignore keyboard & mouse pitch when braking and keyboard & mouse is control scheme
        if(Braking && InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse")
            return;

        // Inversion applies only in keyboard and mouse mode; gamepad values pass through
        // unchanged.
        steering.x = val.Get<float>() * (InputManager.Instance.InvertY && InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse" ? -1 : 1);
    }
    void OnYaw(string inputName, InputValue val) {
        // Ignore keyboard & mouse yaw when braking and keyboard & mouse is control scheme
        if(Braking && InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse")
            return;

        steering.y = val.Get<float>() * (InputManager.Instance.InvertX && InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse" ? -1 : 1);
    }
    void OnRoll(string inputName, InputValue val) {
        steering.z = val.Get<float>();
    }
    void OnMouseDelta(string inputName, InputValue val) {
    }
    /// <summary>
    /// Throttle moves in half steps, so from 0, 0.5 or 1 it stays on one of those three values.
    /// </summary>
    void OnThrottleUp(string inputName, InputValue val) {
        throttle += 0.5f;
        if (throttle > 1f) {
            throttle = 1;
        }
    }
    void OnThrottleDown(string inputName, InputValue val) {
        throttle -= 0.5f;
        if (throttle < 0f) {
            throttle = 0;
        }
    }
    /// <summary>
    /// Toggle mode flips on press and ignores release; hold mode follows the button.
    /// </summary>
    void OnBoost(string inputName, InputValue val) {
        if (InputManager.Instance.ToggleBoost) {
            if (val.Get<float>() > 0) {
                boostingInput = !boostingInput;
            }
        } else {
            boostingInput = val.Get<float>() > 0;
        }
    }
    /// <summary>
    /// Toggle mode flips on press, locks the cursor while braking, and clears keyboard-and-mouse
    /// steering so flight input doesn't carry into hover. Hold mode does the same only when the
    /// state actually changes, picking the cursor mode from the old value. It then turns gravity
    /// off while braking, and back on when throttle is low and not boosting.
    /// </summary>
    void OnBrake(string inputName, InputValue val) {
        if (InputManager.Instance.ToggleBrake) {
            if (val.Get<float>() > 0) {
                brakingInput = !brakingInput;
            }

            //Adjust cursor lock state and reset steering input
            if (brakingInput) {
                Cursor.lockState = CursorLockMode.Locked;   
            }
            else {
                Cursor.lockState = CursorLockMode.None;
            }

            if(InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse") {
                steering = Vector3.zero;
            }
        } else {
            if ((val.Get<float>() > 0) != brakingInput) {
                if (InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse") {
                    steering = Vector3.zero;
                }

                //Adjust cursor lock state
                if (!brakingInput) {
                    Cursor.lockState = CursorLockMode.Locked;
                }
                else {
                    Cursor.lockState = CursorLockMode.None;
                }
            }


            brakingInput = val.Get<float>() > 0;
            if (Braking) {
                rb.useGravity = false;
            } else {
                if (throttle < .1f && !Boosting) {
                    rb.useGravity = true;
                }
            }
        }


    }
    void OnShoot(string inputName, InputValue val) {
        shooting = val.Get<float>() > 0;
    }
    /// <summary>
    /// The first press enters targeting if at least one missile is affordable. The second press
    /// launches a pooled missile at each filled slot, aimed at its target and starting at
    /// missileFireSpeed plus the current forward speed, then charges the meter and clears the HUD.
    /// </summary>
    void OnFireMissiles(string inputName, InputValue val) {
        if (!MissileTargeting) {
            if (MeterLevel < missileMeterCost) {
                hud.DisplayWarning("MTS ERROR: \nENERGY DEPLETED!");
            } else {
                MissileTargeting = true;
                audioSource.PlayOneShot(missileTargetEngageSound);
            }
        } else {
            for (int i = 0; i < missileTargets.Length; i++) {
                if (missileTargets[i] != null) {
                    Missile newMissile = missilePooler.Get().GetComponent<Missile>();
                    newMissile.transform.position = transform.position;
                    newMissile.transform.rotation = Quaternion.LookRotation(missileTargets[i].transform.position - transform.position, transform.up);
                    newMissile.Fire(missileFireSpeed + localVelocity.z, missileAcceleration);
                    missileTargets[i] = null;
                }
            }
            MissileTargeting = false;
            audioSource.PlayOneShot(missileTargetDisengageSound);
            audioSource.PlayOneShot(missileFireSound);
            if (!infiniteMeter) {
                // For example, cost 0.25 with three locks takes 0.75 off the meter, floored at
                // zero.
                MeterLevel -= missileMeterCost * PotentialMissilesUsed;
            }
            if (MeterLevel < 0) {
                MeterLevel = 0;
            }
            PotentialMissilesUsed = 0;
            hud.ClearMissileTargets();
        }
    }

    /// <summary>
    /// Opens the options scene additively and freezes time with timeScale 0.
    /// </summary>
    void OnPause(string inputName, InputValue val) {
        FindObjectOfType<SceneLoader>().AdditiveLoadScene("Options Scene");
        Time.timeScale = 0;
    }

    void OnBack(string inputName, InputValue val) {
        // Acts as a toggle keyed on timeScale. Above 0.5 counts as running, so it opens the menu;
        // otherwise it closes the menu and resumes.
        if (Time.timeScale > 0.5f) {
            FindObjectOfType<SceneLoader>().AdditiveLoadScene("Options Scene");
            Time.timeScale = 0;
        }
        else {
            FindObjectOfType<SettingsMenu>().ExitMenu();
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Mirrors the meter and the normalized shield into GameInfo each frame.
    /// </summary>
    void UpdateSingleton() {
        GameInfo.Instance.currentMeter = MeterLevel;
        GameInfo.Instance.currentHealth = ShieldHealthNormalized;
    }

    /// <summary>
    /// State is read from the Rigidbody before forces are added, and speed is clamped afterwards,
    /// so maxSpeed holds after every physics step.
    /// </summary>
    void FixedUpdate()
    {
        CalculateState();
        ApplyForces();

        rb.velocity = Vector3.ClampMagnitude(rb.velocity, maxSpeed); //Cap speed for flight
    }

    void CalculateState() {
        // The inverse rotation moves world vectors into the jet's local axes.
        Quaternion invRot = Quaternion.Inverse(rb.rotation);
        velocity = rb.velocity;
        localVelocity = invRot * velocity; //Transform velocity into a local space
        localAngularVelocity = invRot * rb.angularVelocity;

        //Calculate angle of attack, derived from trigonometry
        angleOfAttack = Mathf.Atan2(-localVelocity.y, localVelocity.z);
        // Both angles are in radians. Local velocity (0, -1, 1) gives an angleOfAttack of +π/4,
        // meaning the nose is above the flight path, and (1, 0, 1) gives a yaw angle of +π/4.
        angleOfAttackYaw = Mathf.Atan2(localVelocity.x, localVelocity.z);
    }

    /// <summary>
    /// While braking, only hover drag and direct angular velocity control apply, and the method
    /// returns early. Otherwise it adds thrust, quadratic drag, pitch lift and yaw lift, then a
    /// steering torque, all in local space.
    /// </summary>
    void ApplyForces() {
        if (Braking) {
            // Quadratic drag opposite local motion: speed 10 with hoverDrag 0.5 gives a force of
            // 50.
            Vector3 dragForce = localVelocity.sqrMagnitude * hoverDrag * -localVelocity.normalized;
            rb.AddRelativeForce(dragForce);

            if (steering.sqrMagnitude > 0.0001f) {
                // The target is built in local axes and rotated to world space, because
                // angularVelocity is in world space. Keyboard and mouse uses the sensitivity as
                // the pitch and yaw rate; roll always uses hoverTurnSpeed.
                Vector3 targetAngularVelocity = rb.rotation
                    * new Vector3(steering.x * (InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse" ? InputManager.Instance.BrakingMouseSensitivity : hoverTurnSpeed),
                                    steering.y * (InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse" ? InputManager.Instance.BrakingMouseSensitivity : hoverTurnSpeed),
                                    steering.z * hoverTurnSpeed);
                Vector3 currentAngularVel = rb.angularVelocity;
                // Adds a fixed step each physics tick while slower than the target, then caps
                // total spin at hoverTurnSpeed.
                if (currentAngularVel.magnitude < targetAngularVelocity.magnitude) {
                    rb.angularVelocity += targetAngularVelocity.normalized * hoverTurnAcceleration;
                }

                rb.angularVelocity = Vector3.ClampMagnitude(rb.angularVelocity, hoverTurnSpeed);
            }
            else {
                // Without input, spin decays by 10% per step, to about 35% after ten steps.
                rb.angularVelocity *= 0.9f;
            }
            return;
        }


        // Boost replaces throttle thrust. The multiplier grows linearly with sideslip: at π/4 with
        // yawThrustMultiplier 3 it is 1 + 0.5 × 2 = 2.
        float powerLevel = Boosting ? boosterThrust : maxThrust * throttle;
        rb.AddRelativeForce(powerLevel * (1 + Mathf.Abs(angleOfAttackYaw) / (Mathf.PI / 2) * (yawThrustMultiplier - 1)) * Vector3.forward); // Thrust to move forward

        //Drag
        Vector3 dragForce2 = localVelocity.sqrMagnitude * drag * -localVelocity.normalized;
        // Drag grows with the square of speed, so doubling speed quadruples it.
        rb.AddRelativeForce(dragForce2);

        //Lift
        Vector3 liftForce = CalculateLift(angleOfAttack, Vector3.right, liftPower, liftAOA, inducedDragCurve);
        // Pitch lift uses the right axis, so it acts in the up/down plane. Yaw lift uses the up
        // axis and acts sideways. Both share liftAOA and inducedDragCurve.
        rb.AddRelativeForce(liftForce);

        //Yaw Lift
        Vector3 liftForceYaw = CalculateLift(angleOfAttackYaw, Vector3.up, yawLiftPower, liftAOA, inducedDragCurve);
        rb.AddRelativeForce(liftForceYaw);

        //Steering
        float relativeForwardVelocity = Mathf.Max(0, localVelocity.z);
        float steeringMultiplier = steeringCurve.Evaluate(relativeForwardVelocity); // Higher speed == smoother turning
        // Full stick on an axis targets turnSpeed × multiplier degrees per second.
        Vector3 targetAngularVelocityDegrees = Vector3.Scale(steering, turnSpeed * steeringMultiplier);
        Vector3 localAngularVelocityDegrees = localAngularVelocity * Mathf.Rad2Deg;
        float dt = Time.fixedDeltaTime;

        //Steering logic for velocity magnification, makes turning smooth
        Vector3 correction = new Vector3(CalculateSteering(dt, localAngularVelocityDegrees.x, targetAngularVelocityDegrees.x, turnAcceleration.x * steeringMultiplier), CalculateSteering(dt, localAngularVelocityDegrees.y, targetAngularVelocityDegrees.y, turnAcceleration.y * steeringMultiplier), CalculateSteering(dt, localAngularVelocityDegrees.z, targetAngularVelocityDegrees.z, turnAcceleration.z * steeringMultiplier));
        // Applied as a direct change of angular velocity, converted from degrees back to radians.
        rb.AddRelativeTorque(correction * Mathf.Deg2Rad, ForceMode.VelocityChange);
    }

    /// <summary>
    /// Returns the change toward the target, capped at acceleration × dt. Target 90, current 0,
    /// acceleration 200 and dt 0.02 give 4 degrees per second this step; a smaller error is closed
    /// completely.
    /// </summary>
    float CalculateSteering(float dt, float curr, float target, float acceleration) {
        float error = target - curr;
        float accel = acceleration * dt;

        return Mathf.Clamp(error, -accel, accel);
    }

    //Lift force uses attack angle to create force perpendicular to flight direction. Derived from wing lift.
    Vector3 CalculateLift(float angleOfAttack, Vector3 rightAxis, float liftPower, AnimationCurve aoaCurve, AnimationCurve inducedDragCurve) {
        Vector3 liftVelocity = Vector3.ProjectOnPlane(localVelocity, rightAxis); //Calculate liftVelocity, velocity without force along the right axis
        // Lift is the squared speed in the lift plane, times the curve value at the angle in
        // degrees, times liftPower.
        float sqrVelocity = liftVelocity.sqrMagnitude;
        float v = aoaCurve.Evaluate(angleOfAttack * Mathf.Rad2Deg); //Gives rocket a turning boost and simulates flaps causing lift
        float liftForceMagnitude = sqrVelocity * v * liftPower;
        // Crossing the flow direction with the axis gives a perpendicular vector. For straight
        // forward flight it points up with the right axis and left with the up axis, and the sign
        // of the curve value sets the final direction.
        Vector3 liftForce = Vector3.Cross(liftVelocity.normalized, rightAxis) * liftForceMagnitude;

        // Induced drag uses the square of the lift coefficient, so it is never negative, and it
        // opposes motion in the lift plane. It is further scaled by inducedDrag and by
        // inducedDragCurve at forward speed.
        float inducedDragCoefficient = v * v;
        Vector3 inducedDragForce = -liftVelocity.normalized * sqrVelocity * inducedDragCoefficient * inducedDrag * inducedDragCurve.Evaluate(Mathf.Max(0, localVelocity.z));
        return liftForce + inducedDragForce;
    }

    /// <summary>
    /// Guarded so that repeated lethal hits run it once. Disabling every child collider and making
    /// the body kinematic stops further collisions, triggers and physics, and dead then limits
    /// Update to the respawn countdown.
    /// </summary>
    void Die() {
        if(dead)
            return;

        graphics.SetActive(false);
        engineSoundSource.volume = 0;
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;

        foreach (var col in GetComponentsInChildren<Collider>()) {
            col.enabled = false;
        }


        explosion.Play(transform.position);
        hud.DisplayWarning("COMMS ERROR: CONNECTION LOST");
        dead = true;
    }

    void MissileTargetCheck(Vector3 position, Vector3 direction, ref RaycastHit raycastHit, float maxDist) { // Helper function for UpdateGunLock
        if (Physics.Raycast(position, direction, out raycastHit, maxDist)) { // Raycast to next target
            Shootable shootable = raycastHit.collider.GetComponent<Shootable>();
            if (shootable != null) { // If target is Shootable
                // One pass over the slots does three things: frees slots whose target went
                // inactive, notes whether this Shootable is already held, and finds the first free
                // slot.
                bool targetFound = false;
                int firstEmptyTargetPos = -1;
                for (int i = 0; i < missileTargets.Length; i++) { // Go through missileTargets list for completion
                    if (missileTargets[i] != null && !missileTargets[i].gameObject.activeInHierarchy) { // If target has died in the attempt of missile lock-on
                        missileTargets[i] = null;
                        if (firstEmptyTargetPos == -1) {
                            firstEmptyTargetPos = i;
                        }
                    } else if (missileTargets[i] == shootable) { // If raycast has hit the same object
                        targetFound = true;
                    } else if (missileTargets[i] == null && firstEmptyTargetPos == -1) {
                        firstEmptyTargetPos = i;
                    }
                }

                // When every slot is full and none was freed, the hit is ignored. Otherwise the
                // target is stored, shown on the HUD and counted toward the meter charge.
                if (!targetFound && firstEmptyTargetPos != -1) { // Target hasn't been hit by other raycasts
                    audioSource.PlayOneShot(missileTargetLockSound);
                    missileTargets[firstEmptyTargetPos] = shootable;
                    hud.AddMissileTarget(shootable);
                    PotentialMissilesUsed++;
                }
            }
        }
    }

    /// <summary>
    /// Target Euler poses for one stabilizer, chosen in UpdateThrusters by the sign of each
    /// steering axis while braking and averaged when several axes are active.
    /// </summary>
    [System.Serializable]
    struct StabilizerStates {
        public Transform stabilizer;
        public Vector3 defaultAngle;
        public Vector3 pitchUpAngle;
        public Vector3 pitchDownAngle;
        public Vector3 yawLeftAngle;
        public Vector3 yawRightAngle;
        public Vector3 rollLeftAngle;
        public Vector3 rollRightAngle;
    }
}
