using UnityEngine;

/// <summary>
/// A modified shooting mechanism that tracks a player then charges up then shoots once more
/// creates a lazer from its tip to the target and travels that path
/// </summary>

public class WhispShooting : MonoBehaviour
{
	#region enemy variables
	private PlayerTracking tracker;

	/// <summary>
	/// range at which this enemy will start locking on the player
	/// </summary>
	[SerializeField]
	private float range = 100;
	/// <summary>
	/// angle in front of the enemey in which the player will be locked when seen
	/// </summary>
	[SerializeField]
	private float viewAngle = 75;
	/// <summary>
	/// the time in which the enemy will twiddle its thumbs and charge up the lazer
	/// </summary>
	[SerializeField]
	private float chargeTime = 2f;

	[SerializeField]
	private float coolDownTime = 1.25f;

	/// <summary>
	/// an cache for the targetting line indicating player lock on
	/// </summary>
	private LineRenderer pointer;

	/// <summary>
	/// a layer mask to block line of sight on the player (shoot around corners and hills)
	/// excluding "ignore raycast" might cause problems
	/// </summary>
	[SerializeField]
	private LayerMask blocksLineOfSight;

	private WhispState state;
	private float timer;

	private Pooler lazerPool;
	#endregion



	void Start()
	{
		tracker = GetComponent<PlayerTracking>();
		pointer = GetComponent<LineRenderer>();
		lazerPool = GameObject.Find("Laser Projectile Pooler").GetComponent<Pooler>();
	}

	// Update is called once per frame
	void Update()
	{
		Vector3 directionToPlayer = GameInfo.Instance.v3PlayerPos - transform.position;
		bool lineOfSightBlocked = Physics.Raycast(transform.position, directionToPlayer, directionToPlayer.magnitude, blocksLineOfSight, QueryTriggerInteraction.Ignore);

		//tracking state
		if (state == WhispState.tracking)
		{
			//break on close range
			if (!lineOfSightBlocked && directionToPlayer.magnitude < range)
			{
				// Braking happens whenever the player is visible and in range, even outside the
				// view angle.
				tracker.Brake();
			}
			else
			{
				tracker.UnBrake();
			}

			//check if in shoot range
			if (Vector3.Angle(transform.forward, directionToPlayer) <= viewAngle && directionToPlayer.magnitude <= range && !lineOfSightBlocked)
			{
				pointer.SetPosition(0, transform.position);
				pointer.SetPosition(1, GameInfo.Instance.v3PlayerPos);
				pointer.enabled = true;

				state = WhispState.lockOn;
				timer = 0;

				// Returns right after locking on, so the charge timer starts counting on the next
				// frame.
				return;
			}
		}
		else if (state == WhispState.lockOn)
		{
			pointer.SetPosition(0, transform.position);
			pointer.SetPosition(1, GameInfo.Instance.v3PlayerPos);

			// Only line of sight is checked during the charge. Leaving range or the view angle
			// does not cancel the shot.
			if (lineOfSightBlocked)
			{
				timer = 0;
				pointer.enabled = false;

				state = WhispState.tracking;
				return;
			}
			//fire charge
			else if (timer > chargeTime)
			{
                if (lazerPool != null)
				{
                    GameObject laser = lazerPool.Get();
                    laser.transform.forward = directionToPlayer.normalized;
                    // Spawns 5 units ahead of the tip but aims straight at the player, so the
                    // laser path starts offset from this object.
                    laser.transform.position = transform.position + transform.forward * 5f;
                    laser.GetComponent<LaserBeamUpdater>().Init();
                }

                // The tracker stays braked through the cooldown and is released only when tracking
                // resumes.
                state = WhispState.cooldown;
				pointer.enabled = false;
				timer = 0;

                
			}
            else
			{
				timer += Time.deltaTime;
			}
		}
		//cooldown timer
		else if (state == WhispState.cooldown)
		{
			timer += Time.deltaTime;
			if (timer > coolDownTime)
			{
				state = WhispState.tracking;
				tracker.UnBrake();
				timer = 0;
			}
		}



		
	}
}
