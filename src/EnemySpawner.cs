using UnityEngine;

/// <summary>
/// spawns a random choice of enemies at time intervals with lots of conditions
/// </summary>

public class EnemySpawner : MonoBehaviour
{
	#region Inspector Settings
	[SerializeField]
	private Pooler enemyPooler;
    [SerializeField]
    private EnemyType type;

	[Space]
    /// <summary>
    /// the minimum distance the enemy must be from the player
    /// </summary>
    [SerializeField, Tooltip("The minimum distance from the player the enemy can spawn"), Min(0)]
    private float minSpawnDistance = 100;

    /// <summary>
    /// the maximum distance the enemy can be from the player
    /// </summary>
    [SerializeField, Tooltip("The maximum distance from the player the enemy can spawn, less than zero for no max"), Min(-1)]
    private float maxSpawnDistance = 1000;

	/// <summary>
	/// The amount of time to wait before spawning a new enemy
	/// </summary>
	[SpaceAttribute]
	[SerializeField, Tooltip("The amount of time to wait before spawning a new enemy")]
	private float spawnTime = 20f;

	/// <summary>
	/// The amount of enemies to keep active at once
	/// </summary>
	[Space]
	[SerializeField, Tooltip("The amount of enemies the manager will try to keep active at once, -1 for no min")]
	private int minEnemiesActive = -1;
	#endregion

	#region Private variables
	/// <summary>
	/// current elapsed time
	/// </summary>
	private float timer;
	#endregion

	[SerializeField, Tooltip("The amount of time to wait before spawning enemies of this type"), Min(0)]
	private float spawnDelay = 0;

	private bool delayPassed;
	void Start()
    {
		// A zero delay skips the waiting phase entirely.
		delayPassed = spawnDelay == 0;
	}

    void Update()
    {
        timer += Time.deltaTime;

        //keep enemies spawned in
        bool cont = true;
        // Tops up the active count of this type every frame, even during the initial delay. The
        // loop stops on the first failed spawn so it cannot spin forever when no point or pooled
        // object is free.
        while ((GameInfo.Instance.GetEnemiesActive(type) < minEnemiesActive) && !(minEnemiesActive == -1) && cont)
        {
            cont = spawnEnemy();
        }
        if (!delayPassed)
        {
            if (timer > spawnDelay)
            {
                delayPassed = true;
                // Resetting here starts the regular spawn interval from the end of the delay.
                timer = 0;
            }
            return;
        }
            
        if (timer > spawnTime)
        {
            // On failure the timer is not reset, so a spawn is tried again every frame until one
            // succeeds.
            if (spawnEnemy())
                timer = 0;
        }
    }

    /// <summary>
    /// the method that spawns in the enemy, handles space restrictions and 
    /// proper placement
    /// </summary>
    /// <returns>a bool indicating success of enemy spawning</returns>
    public bool spawnEnemy()
    {
        Vector3 jetPos = GameInfo.Instance.v3PlayerPos;

        //cache
        var viableSpawnPoints = new System.Collections.Generic.List<GameObject>();
        Vector3 vectorToPlayer;
        GameObject createdEnemyObj = null;

        foreach (GameObject spawnPoint in GameInfo.Instance.GetEnemySpawnPoints())
        {            
            vectorToPlayer = spawnPoint.transform.position - jetPos;
            // A point must be off cooldown and farther than the min distance, for example more
            // than 100 units from the player.
            if (spawnPoint.GetComponent<SpawnPoint>().CanSpawn && vectorToPlayer.magnitude > minSpawnDistance)
            {
                // A negative max distance removes the upper bound.
                if (vectorToPlayer.magnitude < maxSpawnDistance || maxSpawnDistance < 0f)
                {
                   viableSpawnPoints.Add(spawnPoint);
                }
            }
        }
        if (viableSpawnPoints.Count > 0)
        {
            //Create the enemy
            if (enemyPooler != null)
			{
				createdEnemyObj = enemyPooler.Get();
			}
            if (createdEnemyObj != null)
            {
                GameObject chosenSpawnPoint = viableSpawnPoints[Random.Range(0, viableSpawnPoints.Count)];
                createdEnemyObj.transform.position = chosenSpawnPoint.transform.position;
                GameInfo.Instance.makeEnemyActive(type);
                // The cooldown stops the same point being picked again at once, including within
                // the top-up loop above.
                chosenSpawnPoint.GetComponent<SpawnPoint>().SetCoolDown(GameInfo.Instance.SpawnPointCooldown);
            }
        }
		return createdEnemyObj != null;
    }
}
