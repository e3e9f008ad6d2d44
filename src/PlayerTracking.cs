/*
 * Flies this object toward the player position kept in GameInfo, turning at most turningSpeed
 * degrees per second and moving forward at the current speed. It steers away from obstacles found
 * by a forward sphere cast. Brake and UnBrake stop and restore the forward motion.
 */
using UnityEngine;

public class PlayerTracking : MonoBehaviour
{
    [SerializeField]
    protected float speed = 10;

    [SerializeField]
    private float turningSpeed = 20;

    [SerializeField]
    [Tooltip("set to negative to for objects that don't move")]
    private float avoidanceRadius = 10;

    [SerializeField]
    private float avoidanceScaling = 1.25f;

    protected float currentSpeed;
    private float currentTurningSpeed;
    private float angleBetweenPlayerAndForward = -1f;

    [SerializeField]
    private LayerMask avoidanceMask;

    // Start is called before the first frame update
    protected virtual void Start()
    {
        // Subclasses that override Start need to call this, or both speeds stay at zero.
        currentSpeed = speed;
        currentTurningSpeed = turningSpeed;

    }

    // Update is called once per frame
    protected virtual void Update()
    {
        var dirToPlayer = (GameInfo.Instance.v3PlayerPos - transform.position).normalized;
        // Measured before the avoidance push is added, so GetAngleToPlayer reports the angle to
        // the player itself.
        angleBetweenPlayerAndForward = Vector3.Angle(transform.forward, dirToPlayer);
        if (avoidanceRadius > 0)
        {
            RaycastHit hit = new RaycastHit();
            // The cast reaches speed plus radius ahead. At zero speed after Brake, avoidance is
            // skipped.
            if (Physics.SphereCast(transform.position, avoidanceRadius, transform.forward, out hit, currentSpeed + avoidanceRadius, avoidanceMask, QueryTriggerInteraction.Ignore) && currentSpeed != 0)
            {
                // The push grows as the hit gets closer. With a radius of 10, scaling 1.25 and a
                // hit 5 units away, it is 2.5 along the surface normal, against a unit-length
                // direction to the player.
                var force = avoidanceScaling * avoidanceRadius * hit.normal / (hit.point - transform.position).magnitude;
                Debug.DrawLine(transform.position, transform.position + force);
                dirToPlayer += force;
            }
        }
        Debug.DrawLine(transform.position, transform.position + dirToPlayer);
        // The turn limit converts degrees per second into radians for this frame.
        transform.forward = Vector3.RotateTowards(transform.forward, dirToPlayer, currentTurningSpeed * Time.deltaTime * Mathf.Deg2Rad, 0).normalized;
        transform.position += transform.forward * currentSpeed * Time.deltaTime;
    }

    public void Brake()
    {
        currentSpeed = 0;
    }
    public void UnBrake()
    {
        currentSpeed = speed;
    }

    public float GetAngleToPlayer()
    {
        return angleBetweenPlayerAndForward;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, avoidanceRadius);
    }
}
