using UnityEngine;

/// <summary>
/// gives a turretted enemy the ability to shoot projectiles
/// determines player to have a line of sight for enemy to shoot
/// </summary>
public class TurretScript : MonoBehaviour
{

	#region Inpsector

	/// <summary>
	/// the LayerMask to collide with that will block line of sight,
	/// im not sure if it needs the ignore raycast layer
	/// </summary>
	[SerializeField]
	private LayerMask blocksLineOfSight;

	/// <summary>
	/// the time between shots
	/// </summary>
	[SerializeField]
	private float shotTimer = 0.125f;

	/// <summary>
	/// the name of the projectile pooler
	/// </summary>
	[SerializeField]
	private string projectilePoolerName;

	/// <summary>
	/// the time in which the enemy shoots during a locked on shot burst
	/// </summary>
	[SerializeField]
	private float burstDuration = 1f;

	/// <summary>
	/// the time at which the enemy can start another locked on burst
	/// </summary>
	[SerializeField]
	private float burstCooldown = 2f;

	/// <summary>
	/// the distance in which the enemy will start shooting the player
	/// </summary>
	[SerializeField]
	private float range = 1000;

	/// <summary>
	/// the extra distance that spawns the projectiles in from the enemy
	/// </summary>
	[SerializeField]
	protected float projectileExtraDistance = 5;

	/// <summary>
	/// the angle around the forward direction in which the enemy can lock on and shoot the player
	/// </summary>
	[SerializeField]
	private float viewAngleDegrees = 45;

	#endregion

	#region private variables
	//the projectile pooler
	protected Pooler projectilePooler;

	//the Player detector for enemies
	protected PlayerTracking tracker;

	//wether the enemy can shoot the player
	protected bool isLockedOn = false;

	//the manual timer for shots
	private float timer = 0;

	/// <summary>
	/// indicates if the enemy is cooling down from a burst
	/// </summary>
	protected bool burstOnCoolDown = false;
	/// <summary>
	/// a timer for lockon burst shootings
	/// </summary>
	private float burstTimer;

	#endregion
	/// <summary>
	/// Initialize references
	/// </summary>
	protected virtual void Start()
	{
		projectilePooler = GameObject.Find(projectilePoolerName).GetComponent<Pooler>();
		tracker = GetComponent<PlayerTracking>();
	}

	/// <summary>
	/// Shoots the player
	/// </summary>
	protected virtual void Update()
	{
		Vector3 toPlayer = GetToPlayer();
		// A ray toward the player that hits the blocking mask before reaching the player means
		// there is no line of sight.
		var lineOfSightBlocked = Physics.Raycast(transform.position, toPlayer, toPlayer.magnitude, blocksLineOfSight, QueryTriggerInteraction.Ignore);

		//bursting shots, an "in" and "out" method to stop continuous shooting at the player if he is within range

		//burst cooldown
		if (burstOnCoolDown)
		{
			// While cooling down, burstTimer measures cooldown time. After a cooldown it is reset
			// so the next burst can reuse it for its duration.
			burstTimer += Time.deltaTime;
			if (burstTimer > burstCooldown)
			{
				burstOnCoolDown = false;
				burstTimer = 0;
			}
		}
		//check shoot or check if lock on still valid
		if (isLockedOn && !burstOnCoolDown)
		{
			//determine if the player is still in bounds
			if (!TestLockOn(lineOfSightBlocked, toPlayer.magnitude))
			{
				//set up variables
				timer = 0;
				// Losing the lock also starts a full cooldown, so the turret cannot re-lock on the
				// next frame.
				isLockedOn = false;
				
				//set up cooldown
				burstOnCoolDown = true;
				burstTimer = 0;
			}

			//shoot the player
			if (timer > shotTimer && !burstOnCoolDown)
			{
				timer = 0;

				GameObject projectile = projectilePooler.Get();

				// Aims at the player, but spawns offset along the turret's own forward so the shot
				// does not start inside the body.
				projectile.transform.forward = toPlayer.normalized;
				//extra distnace to offset possible spawns inside the body of the enemy
				projectile.transform.position = transform.position + transform.forward * projectileExtraDistance;
				projectile.GetComponent<EnemyProjectile>().UpdateVelocity();
			}
			else if (!burstOnCoolDown)
			{
				timer += Time.deltaTime;
			}

			//check if burst should end
			burstTimer += Time.deltaTime;
			// The same burstTimer also limits how long locked-on firing lasts before a forced
			// cooldown.
			if (burstTimer > burstDuration)
			{
				burstOnCoolDown = true;
				burstTimer = 0;
			}
		}
		//if checks fail, then remain idle
		else
		{
			// Locking on only happens while idle and off cooldown. Shooting starts on a later
			// frame.
			isLockedOn = TestLockOn(lineOfSightBlocked, toPlayer.magnitude);
		}
	}

	//draws a debug line of where the bullets will spawn
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * projectileExtraDistance);
	}

	//returns true if a lock on has been made, false if still remaining idle
	#region Shortcuts
	private bool TestLockOn(bool losBlocked, float dist)
	{
		// The angle comes from the PlayerTracking component fetched in Start, so that component
		// must be on the same object.
		return !losBlocked && dist < range && tracker.GetAngleToPlayer() < viewAngleDegrees;
	}
	/// <summary>
	/// Referenced many times, new vectors are expensive
	/// </summary>
	/// <returns>a new vector3 that points from the turret to the player</returns>
	protected Vector3 GetToPlayer()
	{
		return GameInfo.Instance.v3PlayerPos - transform.position;
	}
	#endregion
}
