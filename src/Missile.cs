/*
 * Launches along its forward axis at a given speed and keeps pushing forward with a frame-scaled
 * force. On touching a trigger, it deals 10 damage to any Shootable there and deactivates itself.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    private Rigidbody rb;
    private float acceleration;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }
    public void Fire(float initialSpeed, float acceleration)
    {
        rb.velocity = transform.forward * initialSpeed;
        this.acceleration = acceleration;
    }

    void Update()
    {
        rb.AddForce(transform.forward * acceleration * Time.deltaTime);
    }

    private void OnTriggerEnter(Collider other)
    {
        Shootable s = other.GetComponent<Shootable>();
        if (s != null)
        {
            s.OnShot(transform.position, 10);
        }
        this.gameObject.SetActive(false);
    }
}
