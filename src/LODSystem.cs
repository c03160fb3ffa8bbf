/*
 * Sets the MeshFilter's shared mesh to the lodMeshes entry at the requested level, fetching the
 * MeshFilter on first use.
 */
using UnityEngine;

public class LODSystem : MonoBehaviour
{
    public Mesh[] lodMeshes;

    MeshFilter meshFilter;

    void GetMeshFilter()
    {
        meshFilter = gameObject.GetComponent<MeshFilter>();
    }

    public void SetLODLevel(int newLodLevel)
    {
        if (meshFilter == null)
        {
            GetMeshFilter();
        }

        if (meshFilter != null)
        {
            meshFilter.sharedMesh = lodMeshes[newLodLevel];
        }
    }
}
