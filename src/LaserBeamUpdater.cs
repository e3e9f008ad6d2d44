using UnityEngine;

/// <summary>
/// updates the end point of a 2 point laser
/// </summary>
public class LaserBeamUpdater : MonoBehaviour
{
    private LineRenderer line;
	private void Update()
    {
        UpdateLine();
    }

    //updates the moving point of a line
    private void UpdateLine()
	{
        line.SetPosition(1, transform.position);
	}

    public void Init()
	{
        if (line == null)
		{
            line = GetComponent<LineRenderer>();
			// The laser is set up as a two-point line: point 0 stays at the spawn point and point
			// 1 follows this object.
			line.positionCount = 2;
		}

        line.SetPosition(0, transform.position);
        UpdateLine();
        // The projectile's velocity is refreshed after placement because the caller sets position
        // and facing just before Init.
        GetComponent<EnemyProjectile>().UpdateVelocity();
    }
}
