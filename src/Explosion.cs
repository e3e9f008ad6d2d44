using UnityEngine;
using UnityEngine.VFX;

/// <summary>
/// Manages a reusable explosion with visuals and audio
/// </summary>
public class Explosion : MonoBehaviour
{
    MultiSound sound;
    VisualEffect effect;
    float defaultIntensity;

    void Start()
    {
        sound = GetComponent<MultiSound>();
        effect = GetComponent<VisualEffect>();

    }

    /// <summary>
    /// creates an explosion at a position with visuals and sound
    /// </summary>
    /// <param name="position">where the explosion exists</param>
    public void Play(Vector3 position)
    {
        transform.position = position;
        if (sound != null)
        {
            sound.Play();
        }
        // The effect is fetched in Start, so calling Play before Start has run would find it still
        // unset.
        effect.Play();
    }
}
