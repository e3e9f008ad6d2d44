using System;
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombiner : MonoBehaviour
{
    [SerializeField]
    private bool use32BitIndices = false;
    // Start is called before the first frame update
    void Start()
    {
        // GetComponentsInChildren includes this object's own filter, so its mesh is combined too.
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[filters.Length];
        for (int i = 0; i < filters.Length; ++i)
        {
            combine[i].mesh = filters[i].sharedMesh;
            combine[i].transform = filters[i].transform.localToWorldMatrix;
            // This also deactivates this object, so it is activated again below.
            filters[i].gameObject.SetActive(false);
        }
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        // UInt16 indices limit the combined mesh to 65535 vertices; set use32BitIndices for larger
        // results.
        transform.GetComponent<MeshFilter>().mesh.indexFormat = use32BitIndices ? IndexFormat.UInt32 : IndexFormat.UInt16;
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        transform.gameObject.SetActive(true);
        // Combined vertices are already in world space, so the object is moved to the origin and
        // its rotation and scale reset to avoid applying them twice.
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }
}
