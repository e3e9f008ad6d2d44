using UnityEngine;

/// <summary>
/// matches this transform's facing to another transform
/// </summary>
public class RotationMatcher : MonoBehaviour
{
    /// <summary>
    /// the transform to match
    /// </summary>
    [SerializeField]
    private Transform transformToMatch;

    /// <summary>
    /// switches on or off which forward components to match
    /// </summary>
    [SerializeField]
    private bool matchX = true, matchY = true, matchZ = true;

    void Update()
    {
        Vector3 newAngles = new Vector3();

        if (matchX)
        {
            newAngles.x = transformToMatch.forward.x;
        }
        if (matchY)
        {
            newAngles.y = transformToMatch.forward.y;
        }
        if (matchZ)
        {
            newAngles.z = transformToMatch.forward.z;
        }

        // Builds the facing from the other transform's forward with the unmatched axes zeroed. If
        // all matched axes are zero, normalized gives a zero vector.
        transform.forward = newAngles.normalized;
    }
}
