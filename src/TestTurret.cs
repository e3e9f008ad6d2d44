/*
 * Creates a new projectile at the fire point each time the timer passes fireInterval. Resetting to
 * zero drops the overshoot, so shots come slightly slower than the interval.
 */
using UnityEngine;

public class TestTurret : MonoBehaviour
{
    [SerializeField]
    private GameObject projectile;
    [SerializeField]
    private float fireInterval;

    [SerializeField]
    private Transform firePosition;

    private float timer;


    void Update()
    {
        timer += Time.deltaTime;
        if(timer > fireInterval)
        {
            timer = 0f;
            Instantiate(projectile, firePosition.position, firePosition.rotation);
        }
    }
}
