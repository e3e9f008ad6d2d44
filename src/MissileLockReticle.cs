/*
 * Keeps a HUD reticle over a chosen world transform each frame, using the base reticle's
 * projection from world to canvas space.
 */
using UnityEngine;

public sealed class MissileLockReticle : Reticle
{
    private Transform target;
    
    public Transform Target { get => target; }
    
    public void SetTarget(Transform t)
    {
        target = t;
        // SetTarget can run before Unity calls Start, so Start is called here to set up the camera
        // and canvas before Update projects the target.
        if (cam == null)
            Start();
        
        Update();
    }
    
    private void Update()
    {
        if (target != null)
        {
            rectTransform.localPosition = GetCanvasPosition(target.position);
        }
    }
}
