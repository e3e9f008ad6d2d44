using UnityEngine;

/// <summary>
/// A class wrapper with various static steering methods for vehicle movement classes
/// </summary>
public static class SteeringBehaviors
{
	/// <summary>
	/// A steering vector goal for the vehicle to travel to a target
	/// </summary>
	/// <param name="v">The vehicle stats to use</param>
	/// <param name="targetPosition">the position of the object to follow</param>
	/// <returns>a vector to be used as an acceleration</returns>
	public static Vector3 Seek(in Vehicle v, Vector3 targetPosition)
	{
		Vector3 desiredVelocity = targetPosition - v.Position;
		desiredVelocity.Normalize();
		// Desired velocity is full speed straight at the target. If the target is the vehicle's
		// own position, Normalize leaves a zero vector.
		desiredVelocity *= v.MaxSpeed;

		Debug.DrawRay(v.Position, desiredVelocity - v.Velocity, Color.green);
		// Returning the difference steers the current velocity toward the desired one, instead of
		// replacing it.
		return desiredVelocity - v.Velocity;
	}
	/// <summary>
	/// A steering vector goal for the vehicle to travel to a target
	/// </summary>
	/// <param name="v">The vehicle stats to use</param>
	/// <param name="target">the target to track</param>
	/// <returns>a vector to be used as an acceleration</returns>
	public static Vector3 Seek(in Vehicle v, GameObject target)
	{
		return Seek(v, target.transform.position);
	}

	/// <summary>
	/// moves in a semi random direcrtion
	/// </summary>
	/// <param name="angle">the angle the vehicle is facing</param>
	/// <param name="sphereDist">the moving target distance in front of itself</param>
	/// <param name="sphereRadius">the distance around that target to pick a target</param>
	/// <param name="rate">the rate at which the angle is changed</param>
	/// <returns>a vector to be used as an acceleration</returns>
	public static Vector3 Wander(in Vehicle v, ref float angle, float sphereDist, float sphereRadius, float rate)
	{
		// The angle drifts by up to plus or minus rate each call, and the ref carries the drift
		// across frames.
		angle += Random.Range(-rate, rate);
		Vector3 sphereCenter = v.Position + v.Direction * sphereDist;
		// The target lies on a horizontal circle around a point ahead of the vehicle, kept at the
		// vehicle's own height, so wandering never changes altitude.
		Vector3 sphereTarget = new Vector3(sphereCenter.x + Mathf.Cos(angle) * sphereRadius, v.Position.y, sphereCenter.z + Mathf.Sin(angle) * sphereRadius);

		Debug.DrawLine(sphereTarget, sphereTarget + Vector3.up * 100.0f, Color.yellow);
		return Seek(v, sphereTarget);
	}
}
