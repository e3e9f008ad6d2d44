using System.Collections.Generic;
using UnityEngine;

public static class MeshGenerator
{
    /// <summary>
    /// The cube has side 1 and is centred on the origin; its eight corners are shared, so the
    /// normals are smoothed as in Cylinder and Cone.
    /// </summary>
    public static Mesh Cube()
    {
        Mesh m = new Mesh();
        List<Vector3> verts = new List<Vector3>();
        // Vertices 0 to 3 are the front face (z = -0.5) and 4 to 7 the back face, each starting
        // at the bottom left and going counter-clockwise as seen from the front.
        for (int i = 0; i < 8; ++i)
        {
            int corner = i % 4;
            verts.Add(new Vector3(corner == 1 || corner == 2 ? 0.5f : -0.5f, corner >= 2 ? 0.5f : -0.5f, i < 4 ? -0.5f : 0.5f));
        }
        m.vertices = verts.ToArray();
        // Two triangles a face, wound clockwise as seen from outside: front, back, top, bottom,
        // right, left.
        m.triangles = new int[]
        {
            3, 2, 1, 3, 1, 0,
            6, 7, 4, 6, 4, 5,
            3, 7, 6, 3, 6, 2,
            0, 1, 5, 0, 5, 4,
            1, 2, 6, 1, 6, 5,
            0, 4, 7, 0, 7, 3
        };
        m.RecalculateNormals();
        return m;
    }
    /// <summary>
    /// The cylinder runs along +Z from 0 to length; subdivisions must be at least 3 to give a
    /// closed shape.
    /// </summary>
    public static Mesh Cylinder(float radius, float length, int subdivisions)
    {
        Mesh m = new Mesh();
        List<Vector3> verts = new List<Vector3>();
        float currentAngle = 0;
        float angleStep = 2 * Mathf.PI / subdivisions;
        // Vertex 0 is the front cap centre, and 1 to subdivisions form the front ring.
        verts.Add(new Vector3(0, 0, 0));
        for (int i = 0; i < subdivisions; ++i)
        {
            verts.Add(new Vector3(Mathf.Sin(currentAngle) * radius, Mathf.Cos(currentAngle) * radius, 0));
            currentAngle += angleStep;
        }
        currentAngle = 0;
        // Vertex subdivisions+1 is the back cap centre, and the back ring starts at
        // subdivisions+2; e.g. with 8 subdivisions, 18 vertices in total.
        verts.Add(new Vector3(0, 0, length));
        for (int i = 0; i < subdivisions; ++i)
        {
            verts.Add(new Vector3(Mathf.Sin(currentAngle) * radius, Mathf.Cos(currentAngle) * radius, length));
            currentAngle += angleStep;
        }
        m.vertices = verts.ToArray();
        List<int> indices = new List<int>();
        //forwards cap
        for (int i = 0; i < subdivisions; ++i)
        {
            indices.Add(i + 1);
            // The modulo wraps the last segment back to the first ring vertex.
            indices.Add(1 + (i + 1) % subdivisions);
            indices.Add(0);
        }
        //sides
        for(int i = 0; i < subdivisions; ++i)
        {
            indices.Add(i + 1);
            // Each side quad is two triangles joining ring vertex i on the front with the matching
            // one on the back.
            indices.Add(subdivisions + 2 + i);
            indices.Add(1 + (i + 1) % subdivisions);
            indices.Add(subdivisions + 2 + i);
            indices.Add(subdivisions + 2 + (i + 1) % subdivisions);
            indices.Add(1 + (i + 1) % subdivisions);
        }
        //back cap
        for (int i = 0; i < subdivisions; ++i)
        {
            // The order is reversed from the front cap so the back cap faces the opposite way.
            indices.Add(subdivisions + 2 + (i + 1) % subdivisions);
            indices.Add(subdivisions + 2 + i);
            indices.Add(subdivisions + 1);
        }
        m.triangles = indices.ToArray();
        // Cap and side triangles share vertices, so the normals are averaged across the edges and
        // shading is smoothed.
        m.RecalculateNormals();
        return m;
    }
    /// <summary>
    /// The cone has the same base layout as Cylinder, with the tip at index subdivisions+1.
    /// </summary>
    public static Mesh Cone(float radius, float length, int subdivisions)
    {
        Mesh m = new Mesh();
        List<Vector3> verts = new List<Vector3>();
        float currentAngle = 0;
        float angleStep = 2 * Mathf.PI / subdivisions;
        verts.Add(new Vector3(0, 0, 0));
        for (int i = 0; i < subdivisions; ++i)
        {
            verts.Add(new Vector3(Mathf.Sin(currentAngle) * radius, Mathf.Cos(currentAngle) * radius, 0));
            currentAngle += angleStep;
        }
        verts.Add(new Vector3(0, 0, length));
        m.vertices = verts.ToArray();
        List<int> indices = new List<int>();

        for (int i = 0; i < subdivisions; ++i)
        {
            indices.Add(i + 1);
            indices.Add(1 + (i + 1) % subdivisions);
            indices.Add(0);
        }
        //sides
        for (int i = 0; i < subdivisions; ++i)
        {
            indices.Add(i + 1);
            // Every side triangle meets at the tip.
            indices.Add(subdivisions + 1);
            indices.Add(1 + (i + 1) % subdivisions);
        }

        m.triangles = indices.ToArray();
        m.RecalculateNormals();
        return m;
    }
}
