/*
 * Holds game state as a singleton: the player position set every frame by the position-updating
 * components, per-type counts of active enemies, a list of enemy spawn points, two public floats
 * for meter and health that default to -1, and whether the towers have been cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameInfo : Singleton<GameInfo>
{

    private float playerX;
    private float playerY;
    private float playerZ;

    private Dictionary<EnemyType, int> enemiesActiveCount = new Dictionary<EnemyType, int>();

    private List<GameObject> enemySpawnPoints = new List<GameObject>();

    public float SpawnPointCooldown { get { return 3.5f; } }

    public Vector3 v3PlayerPos
    {
        get { return new Vector3(playerX, playerY, playerZ); }
    }

    public float currentMeter = -1f;
    public float currentHealth = -1f;

    public bool hasClearedTowers = false;

    protected override void Awake()
    {
        base.Awake();
        // Every EnemyType starts at zero here, so the increments, reads and decrements below can
        // index the dictionary without a missing-key error.
        foreach(EnemyType t in System.Enum.GetValues(typeof(EnemyType)))
        {
            enemiesActiveCount[t] = 0;
        }
    }

    public void setPlayerPos(Transform t)
    {
        playerX = t.position.x;
        playerY = t.position.y;
        playerZ = t.position.z;
    }
    
    public void makeEnemyActive(EnemyType type)
    {
        enemiesActiveCount[type] += 1;
    }

    public int GetEnemiesActive(EnemyType type)
    {
        return enemiesActiveCount[type];
    }

    public void DecrementEnemiesActive(EnemyType type)
    {
        enemiesActiveCount[type] -= 1;
    }

    public void AddEnemySpawnPoint(GameObject point)
    {
        enemySpawnPoints.Add(point);
    }

    public List<GameObject> GetEnemySpawnPoints()
    {
        return enemySpawnPoints;
    }

    public static void SpawnPointDisabled()
    {
        
        if(Instance.enemySpawnPoints.Count > 0)
        {
           // A new list replaces the old one, so a list obtained earlier from GetEnemySpawnPoints
           // keeps its old entries.
           Instance.enemySpawnPoints = new List<GameObject>();
        }
    }
}
