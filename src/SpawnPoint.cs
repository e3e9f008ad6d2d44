using UnityEngine;

/// <summary>
/// manages spawning points for enemies
/// </summary>
public class SpawnPoint : MonoBehaviour
{
	/// <summary>
	/// False when the spawn point cooldowned and cannot be used
	/// </summary>
	public bool CanSpawn => canSpawn;
	private bool canSpawn = true;

	[SerializeField]
	private Color gizmoColor = Color.yellow;
	private float timer;

	
	private void Awake()
	{
		// Registers in Awake so the point is listed before any spawner's Start or Update reads the
		// list.
		GameInfo.Instance.AddEnemySpawnPoint(gameObject);
	}

	private void Update()
	{
		if (!canSpawn)
		{
			timer -= Time.deltaTime;
			// Becomes usable again once the countdown drops below zero. A cooldown of 0 therefore
			// clears on the next frame.
			canSpawn = timer < 0;
		}
	}

	//removes when disabled
	private void OnDisable()
	{
		GameInfo.SpawnPointDisabled();
	}

	/// <summary>
	/// sets the cooldown that stops enemies from spawning extremely close to the player
	/// </summary>
	/// <param name="time">the time in seconds to wait from 0</param>
	public void SetCoolDown(float time)
	{
		timer = time;
		canSpawn = false;
	}

	[SerializeField]
	private float gizmoRadius = 1f;

	//spawn debug
	private void OnDrawGizmos()
	{
		Gizmos.color = gizmoColor;
		Gizmos.DrawSphere(transform.position, gizmoRadius);
	}
}
