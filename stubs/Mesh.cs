// A plain stand-in for the Unity engine's meshes, not the engine. Written from the game's callers and
// Unity's public documentation. The geometry is real; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16,
        UInt32
    }
}

namespace UnityEngine
{
    /// <summary>Arrays go in and come out as copies, as in Unity.</summary>
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        int[] m_Triangles = new int[0];

        public IndexFormat indexFormat { get; set; }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }

        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }

        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }

        /// <summary>
        /// Each vertex gets the normalized sum of its triangles' Cross(v1 - v0, v2 - v0), so larger
        /// triangles weigh more; Unity's front faces wind clockwise in its left-handed space.
        /// </summary>
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                sums[a] += n;
                sums[b] += n;
                sums[c] += n;
            }
            for (int i = 0; i < sums.Length; i++)
                sums[i] = sums[i].normalized;
            m_Normals = sums;
        }

        /// <summary>
        /// Merges the instances into this mesh: vertices through each instance's matrix, triangles
        /// offset by the vertices before them, normals turned and normalized (kept only when every
        /// mesh has them). Null meshes are skipped.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> verts = new List<Vector3>();
            List<Vector3> norms = new List<Vector3>();
            List<int> tris = new List<int>();
            bool allNormals = true;
            foreach (CombineInstance instance in combine)
            {
                if (instance.mesh == null)
                    continue;
                Mesh m = instance.mesh;
                int offset = verts.Count;
                foreach (Vector3 v in m.m_Vertices)
                    verts.Add(instance.transform.MultiplyPoint3x4(v));
                allNormals &= m.m_Normals.Length == m.m_Vertices.Length;
                foreach (Vector3 n in m.m_Normals)
                    norms.Add(instance.transform.MultiplyVector(n).normalized);
                foreach (int t in m.m_Triangles)
                    tris.Add(t + offset);
            }
            m_Vertices = verts.ToArray();
            m_Triangles = tris.ToArray();
            m_Normals = allNormals ? norms.ToArray() : new Vector3[0];
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    /// <summary>Here mesh and sharedMesh are the same mesh.</summary>
    public class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }
}
