/*
 * Plays one of its clips chosen at random, at a random pitch between the two limits. The integer
 * form of Random.Range excludes its maximum, so every clip index can be drawn.
 */
using UnityEngine;

using Random = UnityEngine.Random;

[RequireComponent(typeof(AudioSource))]
public class MultiSound : MonoBehaviour
{
    [SerializeField]
    private float pitchRandomizeMin = 1;

    [SerializeField]
    private float pitchRandomizeMax = 1;

    [SerializeField]
    private AudioClip[] clips;

    private AudioSource source;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public void Play()
    {
        source.clip = clips[Random.Range(0, clips.Length)];
        source.pitch = Random.Range(pitchRandomizeMin, pitchRandomizeMax);
        source.Play();
    }
}
