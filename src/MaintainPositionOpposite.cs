/*
 * Keeps this object on the far side of a pivot from another transform, at a set distance, in the
 * editor as well as in play. It moves only on the ticked axes.
 */
using UnityEngine;

[ExecuteAlways]
public class MaintainPositionOpposite : MonoBehaviour
{
    [SerializeField]
    private Transform oppositePosition;

    [SerializeField]
    private Transform pivot;

    [SerializeField]
    private float distance;

    [SerializeField]
    private bool x;

    [SerializeField]
    private bool y;
    
    [SerializeField]
    private bool z;

    private void Start()
    {
        
    }

    private void Update()
    {
        if (oppositePosition == null || pivot == null || (!x && !y && !z)) return;
        
        // With the pivot at the origin, the other transform at z = -5 and a distance of 3, the
        // goal is z = 3.
        Vector3 goalPosition = pivot.position + (pivot.position - oppositePosition.position).normalized * distance;
        if (!x) goalPosition.x = transform.position.x;
        if (!y) goalPosition.y = transform.position.y;
        if (!z) goalPosition.z = transform.position.z;
        transform.position = goalPosition;
    }
}
