using UnityEngine;

/// <summary>
/// A pooled enemy shot. UpdateVelocity sends it along its facing; it returns itself to its pool by
/// going inactive on a trigger hit or when its lifetime runs out.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class EnemyProjectile : MonoBehaviour
{
    [SerializeField]
    private float speed = 100;

    [SerializeField]
    private float damage = 5;

    [SerializeField]
    private float lifetime = 5;

    private float timer;

    public float Damage { get => damage; }

    private void OnEnable()
    {
        timer = lifetime;
    }

    public void UpdateVelocity()
    {
        GetComponent<Rigidbody>().velocity = transform.forward * speed;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        gameObject.SetActive(false);
    }
}
