/// <summary>
/// Shared enumerations used across the game: enemy kinds, drop kinds, throttle levels, gun lock
/// statuses, fade and trail types and gizmo display modes, plus a struct holding a target's world
/// point, distance and angle.
/// </summary>
public enum EnemyType
{
    none,
    wisp,
    jet,
    turret,
    bossPoint
}

enum DropType
{
    Health,
    Meter,
    Always
}

public enum ThrottleLevel
{
    Min,
    Medium,
    Max
}

public enum GunLockStatus
{
    /// <summary>
    /// The statuses have explicit numbers, which should not change.
    /// </summary>
    NoTarget = 0,
    Locking = 1,
    LockedOn = 2,
    MissileTargeting = 3
}

public enum FadeType
{
    Both,
    None,
    In,
    Out
}

public struct TargetInfo
{
    public UnityEngine.Vector3 point;
    public float distance;
    public float angle;
}

public enum TrailType
{
    Cube,
    Sphere,
    Line
}

public enum GizmoDisplayMode
{
    DontDisplay,
    WhenSelected,
    Always
}
