using UnityEngine;
/// <summary>
/// a class that holds variables for a simple vehicle
/// </summary>
public class Vehicle : MonoBehaviour
{
    #region Inspector
    [SerializeField]
    protected float maxTurnSpeed,
                    maxAccel,
                    maxSpeed;
    #endregion
    #region Variables
    protected Vector3 position, velocity, acceleration, direction;

    #endregion

    #region Getters and Setters
    public float MaxSpeed => maxSpeed;

    public Vector3 Position => position;

    public Vector3 Velocity => velocity;

    public Vector3 Acceleration => acceleration;

    public Vector3 Direction => direction;
    #endregion

    /// <summary>
    /// add a force to the vehicle
    /// </summary>
    /// <param name="force">the direction with magnitude to add to the vehicle</param>
    protected void ApplyForce(Vector3 force)
    {
        acceleration += force * Time.deltaTime;
        // Acceleration builds up over frames and is capped at maxAccel instead of being reset each
        // frame.
        acceleration = Vector3.ClampMagnitude(acceleration, maxAccel);
    }

    private Quaternion targetRotation;

    protected virtual void Start()
    {
        position = transform.position;
        velocity = Vector3.zero;
        acceleration = Vector3.zero;
        direction = transform.forward;
    }


    protected virtual void Update()
    {
        velocity += acceleration * Time.deltaTime;
        velocity = Vector3.ClampMagnitude(velocity, maxSpeed);

        // A zero velocity normalizes to zero, so the current facing is kept instead.
        direction = velocity.normalized;

        if (direction.magnitude == 0)
        {
            direction = transform.forward;
        }
        targetRotation = Quaternion.LookRotation(direction, Vector3.up);



        // This is a difference in yaw only, the shortest signed angle in degrees, so 350 to 10
        // reads as 20.
        float turnAmount = Mathf.DeltaAngle(transform.rotation.eulerAngles.y, targetRotation.eulerAngles.y); 
        if (turnAmount > maxTurnSpeed * Time.deltaTime)
        {
            // maxTurnSpeed is in degrees per second, so the turn rate does not depend on frame rate.
            turnAmount = maxTurnSpeed * Time.deltaTime;
        }
        else if (turnAmount < -maxTurnSpeed * Time.deltaTime)
        {
            turnAmount = -maxTurnSpeed * Time.deltaTime;
        }
        Debug.Log(turnAmount);
        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + turnAmount, transform.eulerAngles.z);

        // Moves the cached position and then writes it back. Moving the transform from elsewhere
        // is overwritten by this line.
        position += velocity * Time.deltaTime;
        transform.position = position;
    }
}
