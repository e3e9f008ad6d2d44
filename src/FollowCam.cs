using UnityEngine;
/// <summary>
/// Manages a free floating jet follow cam
/// </summary>
public class FollowCam : MonoBehaviour
{
	[SerializeField] private float distance = 10f;
	[SerializeField] private JetControls target;
	[SerializeField] private Vector3 normalOffset;
	[SerializeField] private Vector3 boostingOffset;
	[SerializeField] private Vector3 brakingOffset;
	[SerializeField] private float trackingSpeed = 2f;
	[SerializeField] private float boostTrackingSpeed = 1.8f;
	[SerializeField] private float brakeTrackingSpeed = 4f;

	[Space]
	[SerializeField] private AnimationCurve fovCurve;

	[Space]
	[SerializeField] private AnimationCurve screenShakeCurve;

	Transform targetTransform;
	Camera cam;

	Vector3 lookAngle;
	Vector3 shakeVector;
	Vector3 shakeVector2;
	Vector3 shakeAngleAdd;

	private float shakeTimer;
	private float shakeTime;

	// Use this for initialization
	void Start()
	{
		targetTransform = target.transform;
		cam = GetComponent<Camera>();

		transform.rotation = targetTransform.rotation;
		// Snaps to the follow position at start, so the first frames do not lerp in from the
		// camera's scene position.
		transform.position = targetTransform.position + -targetTransform.forward * distance + transform.rotation * normalOffset;
	}

	public void Shake(float time, float amount)
	{
		shakeTime = time;
		shakeTimer = 0;
		// The main shake is 75 percent of the amount and the second one 25 percent, with the roll
		// axis scaled to a quarter. For example, an amount of 4 gives (3, 3, 0.75) and (1, 1,
		// 0.25), each with random signs.
		shakeVector = amount * 0.75f * new Vector3(1f, 1f, 0.25f);
		if (Random.Range(0, 2) > 0)
		{
			shakeVector.x = -shakeVector.x;
		}
		if (Random.Range(0, 2) > 0)
		{
			shakeVector.y = -shakeVector.y;
		}
		if (Random.Range(0, 2) > 0)
		{
			shakeVector.z = -shakeVector.z;
		}

		shakeVector2 = amount * 0.25f * new Vector3(1f, 1f, 0.25f);
		if (Random.Range(0, 2) > 0)
		{
			shakeVector2.x = -shakeVector2.x;
		}
		if (Random.Range(0, 2) > 0)
		{
			shakeVector2.y = -shakeVector2.y;
		}
		if (Random.Range(0, 2) > 0)
		{
			shakeVector2.z = -shakeVector2.z;
		}
	}

	void Update()
	{
		// Update removes the offset that LateUpdate added last frame, so the Slerp works on an
		// unshaken rotation and the shake never builds up.
		transform.eulerAngles -= shakeAngleAdd;

		if (shakeTimer < shakeTime)
		{
			shakeTimer += Time.deltaTime;

			// Two sine waves at different rates keep the motion from looking periodic, and the
			// curve shapes the strength over the shake's length.
			shakeAngleAdd = (shakeVector * Mathf.Sin(Time.time * 60f) + shakeVector2 * Mathf.Sin(Time.time * 25f)) * screenShakeCurve.Evaluate(shakeTimer / shakeTime);
		}
		else
		{
			shakeAngleAdd = Vector3.zero;
		}
	}

	// Update is called once per frame
	void LateUpdate()
	{
		float spd = trackingSpeed;
		if (target.Boosting)
		{
			spd = boostTrackingSpeed;
		}
		else if (target.Braking)
		{
			spd = brakeTrackingSpeed;
		}

		transform.rotation = Quaternion.Slerp(transform.rotation, targetTransform.rotation, Time.deltaTime * spd);
		transform.eulerAngles += shakeAngleAdd;

		Vector3 posOffset = normalOffset;
		if (target.Boosting)
		{
			posOffset = boostingOffset;
		}
		else if (target.Braking)
		{
			posOffset = brakingOffset;
		}

		// The offset is rotated by the camera's own rotation, so it follows the smoothed view
		// rather than the jet's exact facing.
		transform.position = Vector3.Lerp(transform.position, targetTransform.position + -targetTransform.forward * distance + transform.rotation * posOffset, Time.deltaTime * spd);

		// The field of view eases toward a value read from the curve by the target's speed, shifted
		// by the FOV setting's difference from its default of 90.
		cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fovCurve.Evaluate(target.Velocity.magnitude) + PlayerSettings.Instance.FOV - 90, Time.deltaTime*2);
	}
}
