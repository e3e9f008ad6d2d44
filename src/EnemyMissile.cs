using UnityEngine;

/// <summary>
/// shoots forward and then follows player
/// </summary>
public class EnemyMissile : PlayerTracking
{
    [SerializeField]
    private LayerMask hits;

    /// <summary>
    /// the time in which this missile object will automatically destroy
    /// </summary>
    [SerializeField]
    private float destroyAfter;

    /// <summary>
    /// the time left before the missile is disabled
    /// </summary>
    private float timer;


    protected override void Start()
    {
        base.Start();
        // Runs in Start only, so a pooled missile that is reused keeps its spent timer unless
        // something else resets it.
        timer = destroyAfter;
    }

    protected override void Update()
    {
        base.Update();

        //timed destruction
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void Explode()
    {
        gameObject.SetActive(false);
    }

    #region Collision
    private void FixedUpdate()
    {
        //new raycast collision detection
        RaycastHit hit = new RaycastHit();
        // The ray length is the distance covered in one physics step, so a hit is caught before a
        // fast missile tunnels through thin colliders.
        if (Physics.Raycast(transform.position, transform.forward, out hit, currentSpeed * Time.fixedDeltaTime, hits, QueryTriggerInteraction.Ignore))
        //predictive collisions
        {
            // Moves the missile to the hit point so the collision callback fires at the surface.
            transform.position = hit.point;
        }
    }

    /// <summary>
    /// multiple back up collision detections
    /// </summary>
    /// <param name="collision"></param>
    void OnCollisionEnter(Collision collision)
    {
        // Tests whether the other object's layer bit is set in the mask.
        if ((hits.value & (1 << collision.gameObject.layer)) > 0)
        {
            Explode();
        }
    }
    #endregion
}
