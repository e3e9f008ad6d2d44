/*
 * A Shootable with integer health. It plays a hit effect and sound at the hit point, briefly grows
 * by a tenth and eases back. When health runs out, it lowers GameInfo's active count for its enemy
 * type, plays a shared explosion and deactivates.
 */
using UnityEngine;
using UnityEngine.VFX;

public class TestShootable : Shootable
{
    [SerializeField]
    private VisualEffect hitEffect;

    [SerializeField]
    private AudioClip hitSound;

    [SerializeField]
    private EnemyType type;

    [SerializeField]
    private int maxHealth = 5;

    private float scale;
    private Explosion explosion;
    private AudioSource audioSource;
    private int health;

    public override float Health { get => health; }
    public override float MaxHealth { get => maxHealth; }

    void Start()
    {
        explosion = FindObjectOfType<Explosion>();
        audioSource = GetComponent<AudioSource>();
        // Only the x scale is read, and all three axes are later set from it.
        scale = transform.localScale.x;
        health = maxHealth;
    }

    void OnEnable()
    {
        // Refilling here lets a deactivated object come back at full health when reactivated; on
        // first activation this runs before Start, which fills it too.
        health = maxHealth;
    }

    public override void OnShot(Vector3 point, int damage = 1)
    {
        if (hitEffect != null)
        {
            hitEffect.transform.position = point;
            hitEffect.Play();
        }
        else
        {
            Debug.LogWarning(gameObject.name + " does not have a hit effect");
        }
        if(hitSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(hitSound);
        }
        else
        {
            Debug.LogWarning(gameObject.name + " does not have a hit sound");
        }
        transform.localScale = new Vector3(scale * 1.1f, scale * 1.1f, scale * 1.1f);

        health -= damage;
        if(health <= 0)
        {
            GameInfo.Instance.DecrementEnemiesActive(type);
            
            if(explosion != null)
            {
                explosion.Play(transform.position);
            }
            else
            {
                Debug.LogWarning(name + " does not have an explosion");
            }
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // The factor of deltaTime times 10 closes about a sixth of the gap each frame at 60 fps.
        transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(scale, scale, scale), Time.deltaTime * 10);
    }
}
