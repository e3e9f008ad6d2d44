/*
 * Plays wingtip dust where the sphere trigger overlaps terrain or another collider. Each physics
 * step it moves the particles to the ground under the wingtip and tilts them from the surface
 * normal toward the rear. A flag set in OnTriggerStay and cleared in FixedUpdate stops the
 * particles once no overlap is reported.
 */
using UnityEngine;

public class WingtipTrigger : MonoBehaviour
{
    [SerializeField] private ParticleSystem particles;
    private float radius;
    private bool inCollider;

    private void Start()
    {
        // The collider's local radius is used as the length of the raycasts, without the
        // transform's scale.
        radius = GetComponent<SphereCollider>().radius;
    }

    void FixedUpdate()
    {
        // OnTriggerStay runs in each physics step, after FixedUpdate, so this flag is true here
        // only if a trigger touched in the last step; otherwise the dust stops.
        if (!inCollider)
        {
            particles.Stop();
        }
        inCollider = false;
    }

    private void OnTriggerStay(Collider other)
    {
        inCollider = true;
        if (other is TerrainCollider)
        {
            // Terrain gives a height at the wingtip's x and z, which places the particles straight
            // below or above it.
            var h = other.GetComponent<Terrain>().SampleHeight(transform.position);
            var newPos = new Vector3(transform.position.x, h, transform.position.z);
            particles.transform.position = newPos;
            
            Physics.Raycast(transform.position, newPos - transform.position, out var hit, radius);
            // Blending 20% toward the wingtip's backward direction tilts the dust away from the
            // direction of travel.
            particles.transform.up = Vector3.Lerp(hit.normal, -transform.forward, 0.2f);
        }
        else if (!(other is MeshCollider mc) || mc.convex)
        {
            Vector3 p = other.ClosestPoint(transform.position);
            // Points above the wingtip in its local frame are ignored. This return skips Play, but
            // inCollider is already set, so already playing dust is not stopped this step.
            if (transform.InverseTransformPoint(p).y > 0f)
                return;
            // A ray toward the closest point supplies the surface normal; if it misses within the
            // radius, nothing is placed.
            if (!Physics.Raycast(transform.position, p - transform.position, out var hit, radius))
                return;
            particles.transform.position = hit.point;
            particles.transform.up = Vector3.Lerp(hit.normal, -transform.forward, 0.2f);
        }
        particles.Play();
    }
}
