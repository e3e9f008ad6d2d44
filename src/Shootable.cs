/*
 * Base for objects that take hits; HealthNormalized divides, so 3 of 5 gives 0.6.
 */
using UnityEngine;
using UnityEngine.VFX;

public abstract class Shootable : MonoBehaviour
{
    public abstract float Health { get; }
    public abstract float MaxHealth { get; }
    public float HealthNormalized { get => Health / MaxHealth;}

    public abstract void OnShot(Vector3 point, int damage = 1);
}
