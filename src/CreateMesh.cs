/*
 * Merges the mesh of every child MeshFilter into one new mesh on this object's own MeshFilter when
 * Start runs.
 */
using UnityEngine;

public class CreateMesh : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (transform.childCount < 1)
        {
            return;
        }
        MeshFilter[] meshFilters = transform.GetComponentsInChildren<MeshFilter>();
        if (!transform.GetComponent<MeshFilter>())
        {
            transform.gameObject.AddComponent<MeshFilter>();
        }
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];

        for (int i = 0; i < meshFilters.Length; i++)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            // Maps each part from its own space to world space and then into this object's local
            // space, so the merged vertices keep their world placement under this transform.
            combine[i].transform = transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
        }
        Mesh mesh = new Mesh();
        mesh.name = "tCombineMesh";
        mesh.CombineMeshes(combine);
        transform.GetComponent<MeshFilter>().sharedMesh = mesh;
    }
}
