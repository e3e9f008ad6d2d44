/*
 * Tests the game's basic building blocks in scenes built by hand with Build instead of loaded: the
 * enemy spawner with spawn points and a pooler, the pooler's growth rules, the GameInfo singleton,
 * the Utilities helpers, and MeshGenerator and MeshCombiner output. Private settings are written
 * with Host.Set under their field names and read back with Get, so the tests depend on those
 * names. Host.Reset is called before the singleton's later cases so that no instance is carried
 * over.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs that need only the stand-in's core: spawning, pooling, singletons, helpers, meshes.</summary>
public class CoreTests : TestBase
{
    /// <summary>
    /// The value of the last Host.Set is returned as the pooler itself, so Host.Set must hand back
    /// the component it was given.
    /// </summary>
    static Pooler MakePooler(string name, GameObject prefab, int size, bool canExpand = true, int expandAmount = 1)
    {
        Pooler pooler = new GameObject(name).AddComponent<Pooler>();
        Host.Set(pooler, "prefab", prefab);
        Host.Set(pooler, "initialPoolSize", size);
        Host.Set(pooler, "canExpand", canExpand);
        return Host.Set(pooler, "expandAmount", expandAmount);
    }

    /// <summary>
    /// Spawn points lie on the z axis, so z is their distance from the Player object at the origin.
    /// </summary>
    static GameObject Point(float z)
    {
        GameObject point = new GameObject("Spawn " + z);
        point.transform.position = new Vector3(0, 0, z);
        point.AddComponent<SpawnPoint>();
        return point;
    }

    [Fact]
    public void SpawnerKeepsItsMinimumAndSpawnsAtViablePointsAfterItsDelay()
    {
        GameObject near = null, viable = null, far = null;
        Pooler pooler = null;
        Build(() =>
        {
            // With the player at the origin, the points at 50, 500 and 2000 give one too near, one
            // within range and one too far.
            new GameObject("Player").AddComponent<PositionUpdater>();
            near = Point(50);
            viable = Point(500);
            far = Point(2000);
            pooler = MakePooler("Wisps", Prefab("Wisp"), 3);
            EnemySpawner spawner = new GameObject("Spawner").AddComponent<EnemySpawner>();
            Host.Set(spawner, "enemyPooler", pooler);
            Host.Set(spawner, "type", EnemyType.wisp);
            Host.Set(spawner, "spawnTime", 1f);
            Host.Set(spawner, "minEnemiesActive", 1);
            Host.Set(spawner, "spawnDelay", 2f);
        });

        // Within 0.1 s the minimum of one wisp is met, at the one viable point. That point's
        // CanSpawn goes false while it cools down; the near point was never used, so its flag
        // stays true.
        Run(0.1f);
        List<GameObject> active = Get<List<GameObject>>(pooler, "pool").Where(o => o.activeSelf).ToList();
        Assert.Single(active);
        Assert.Equal(viable.transform.position, active[0].transform.position);
        Assert.Equal(1, GameInfo.Instance.GetEnemiesActive(EnemyType.wisp));
        Assert.False(viable.GetComponent<SpawnPoint>().CanSpawn);
        Assert.True(near.GetComponent<SpawnPoint>().CanSpawn);

        // Past the delay and the interval, the only viable point is still cooling down.
        Run(3.2f);
        Assert.Equal(1, GameInfo.Instance.GetEnemiesActive(EnemyType.wisp));
        // By 3.7 s the viable point has cooled and a second wisp is counted. The far point was
        // never chosen, so it is still free.
        Run(0.4f);
        Assert.Equal(2, GameInfo.Instance.GetEnemiesActive(EnemyType.wisp));
        Assert.True(far.GetComponent<SpawnPoint>().CanSpawn);
    }

    [Fact]
    public void PoolerReusesInactiveObjectsAndExpandsOnlyWhenAllowed()
    {
        Pooler growing = null, fixedSize = null;
        Build(() =>
        {
            GameObject prefab = Prefab("Shot");
            growing = MakePooler("Growing", prefab, 2, true, 3);
            fixedSize = MakePooler("Fixed", prefab, 1, false);
        });

        GameObject first = growing.Get(), second = growing.Get();
        Assert.NotSame(first, second);
        Assert.True(first.activeSelf && second.activeSelf);
        // The first two gets take both initial objects. The third finds none inactive, so the pool
        // grows by expandAmount 3 to 5 and returns the last new object, pool[4], which leaves two
        // new objects inactive.
        GameObject third = growing.Get();
        List<GameObject> pool = Get<List<GameObject>>(growing, "pool");
        Assert.Equal(5, pool.Count);
        Assert.Same(pool[4], third);
        Assert.Equal(2, pool.Count(o => !o.activeSelf));

        // An object that is deactivated is handed out again before the pool grows any further.
        second.SetActive(false);
        Assert.Same(second, growing.Get());

        // With canExpand false and a size of 1, the second Get returns null instead of growing the
        // pool.
        Assert.NotNull(fixedSize.Get());
        Assert.Null(fixedSize.Get());
    }

    [Fact]
    public void SingletonKeepsTheFirstInstanceAndMakesOneWhenThereIsNone()
    {
        GameInfo first = null;
        GameObject second = null;
        Build(() =>
        {
            first = new GameObject("Info").AddComponent<GameInfo>();
            second = new GameObject("Info copy");
            second.AddComponent<GameInfo>();
        });
        // Of two GameInfo components made in one build, the first stays Instance. The second one's
        // whole GameObject is destroyed, which the overloaded == reports as null.
        Assert.Same(first, GameInfo.Instance);
        Assert.True(second == null);
        Assert.True(first != null);

        // With no GameInfo in the scene, reading Instance creates one named GAMEINFO, and later
        // reads return that same object.
        Host.Reset();
        GameInfo made = GameInfo.Instance;
        Assert.Equal("GAMEINFO", made.name);
        Assert.Same(made, GameInfo.Instance);

        // Read before the scene's own instance has woken, that instance is kept.
        Host.Reset();
        Build(() =>
        {
            first = new GameObject("Info").AddComponent<GameInfo>();
            Assert.Same(first, GameInfo.Instance);
        });
        Assert.True(first != null);
        Assert.Same(first, GameInfo.Instance);
    }

    [Fact]
    public void UtilitiesScaleTruncateAndMap()
    {
        Assert.Equal(new Vector3(2, -3, 0), Utilities.Scale6(new Vector3(1, -1, 0), 2, 5, 7, 3, 4, 4));
        // TruncateToStr cuts instead of rounding (3.789 gives 3.78) and adds no trailing zeros
        // (1.5 with three places stays 1.5, and 3 stays 3).
        Assert.Equal("3.78", Utilities.TruncateToStr(3.789f, 2));
        Assert.Equal("1.5", Utilities.TruncateToStr(1.5f, 3));
        Assert.Equal("3", Utilities.TruncateToStr(3f, 1));
        int[] source = { 1, 2, 3 };
        // Map returns a new array and leaves the source unchanged.
        Assert.Equal(new[] { 2, 4, 6 }, source.Map(i => i * 2));
        Assert.Equal(new[] { 1, 2, 3 }, source);
    }

    /// <summary>Each edge is used once in each direction, so the surface is closed and consistently wound.</summary>
    static void AssertClosed(Mesh mesh)
    {
        int[] t = mesh.triangles;
        Dictionary<(int, int), int> edges = new Dictionary<(int, int), int>();
        // Each directed edge is counted in its triangle's vertex order. A count above 1 means two
        // faces wound the same way share an edge, and a missing reverse edge means an open border.
        // Faces must share vertex indices, so a mesh that splits vertices per face fails even if
        // it is closed in space.
        for (int i = 0; i < t.Length; i += 3)
        {
            for (int k = 0; k < 3; k++)
            {
                (int, int) edge = (t[i + k], t[i + (k + 1) % 3]);
                edges[edge] = edges.TryGetValue(edge, out int n) ? n + 1 : 1;
            }
        }
        Assert.All(edges, e => Assert.Equal(1, e.Value));
        Assert.All(edges.Keys, e => Assert.True(edges.ContainsKey((e.Item2, e.Item1))));
    }

    [Fact]
    public void MeshGeneratorBuildsClosedShapes()
    {
        // Eighteen vertices and four triangles per segment fit two rings of 8, a centre on each
        // end, and per segment two side triangles plus one on each cap. Index 9 is expected to be
        // the centre of the end at z = 2.
        Mesh cylinder = MeshGenerator.Cylinder(1, 2, 8);
        Assert.Equal(18, cylinder.vertices.Length);
        Assert.Equal(8 * 4 * 3, cylinder.triangles.Length);
        Assert.Equal(new Vector3(0, 0, 2), cylinder.vertices[9]);
        AssertClosed(cylinder);

        // Eight vertices fit a ring of 6, a base centre and the tip, and the tip is expected at
        // index 7 at z = 3.
        Mesh cone = MeshGenerator.Cone(1, 3, 6);
        Assert.Equal(8, cone.vertices.Length);
        Assert.Equal(new Vector3(0, 0, 3), cone.vertices[7]);
        AssertClosed(cone);

        Mesh cube = MeshGenerator.Cube();
        Assert.Equal(8, cube.vertices.Length);
        Assert.Equal(36, cube.triangles.Length);
        // The cube is centred on the origin with a side of 1, so each corner lies √3/2 ≈ 0.866
        // from the centre.
        Assert.All(cube.vertices, v => Assert.Equal(0.5f * Mathf.Sqrt(3), v.magnitude, 4));
        AssertClosed(cube);
        // The faces are wound so that the normals point outward.
        for (int i = 0; i < 8; i++)
            Assert.True(Vector3.Dot(cube.normals[i], cube.vertices[i]) > 0);
    }

    [Fact]
    public void MeshCombinerMergesChildMeshesInWorldSpace()
    {
        GameObject parent = null, child = null;
        Build(() =>
        {
            parent = new GameObject("Combined");
            parent.transform.position = new Vector3(10, 0, 0);
            parent.transform.rotation = Quaternion.Euler(0, 90, 0);
            parent.AddComponent<MeshCombiner>();
            child = new GameObject("Part");
            child.transform.SetParent(parent.transform);
            // With the parent at (10, 0, 0) turned 90° about y, the local point (0, 3, 5) is world
            // (15, 3, 0), which puts one cube corner at (15.5, 3.5, 0.5).
            child.transform.localPosition = new Vector3(0, 3, 5);
            child.AddComponent<MeshFilter>().mesh = MeshGenerator.Cube();
        });
        // After one step the parent holds the child's cube merged in world space. The parent has
        // moved to the origin, so its vertices still land where the child was; the child is
        // switched off while the parent stays active.
        Run(0.05f);

        Mesh combined = parent.GetComponent<MeshFilter>().mesh;
        Assert.Equal(8, combined.vertices.Length);
        Assert.Equal(36, combined.triangles.Length);
        Assert.Contains(combined.vertices, v => Vector3.Distance(parent.transform.TransformPoint(v), new Vector3(15.5f, 3.5f, 0.5f)) < 0.001f);
        Assert.Equal(Vector3.zero, parent.transform.position);
        Assert.True(parent.activeSelf);
        Assert.False(child.activeSelf);
    }
}
