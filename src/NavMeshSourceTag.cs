/*
 * Keeps static lists of the meshes and terrains on enabled tagged objects and turns them into
 * NavMeshBuildSource entries for a navmesh build. Enabling adds the object's MeshFilter or
 * Terrain, disabling removes it, and Collect rebuilds the given list from whatever is registered
 * at that moment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Runs its OnEnable before scripts of default order, so objects are registered before those
/// scripts read the lists.
/// </summary>
[DefaultExecutionOrder(-200)]
public class NavMeshSourceTag : MonoBehaviour
{
    public static List<MeshFilter> m_Meshes = new List<MeshFilter>();
    public static List<Terrain> m_Terrains = new List<Terrain>();

    void OnEnable()
    {
        var meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            m_Meshes.Add(meshFilter);
        }

        var terrain = GetComponent<Terrain>();
        if (terrain != null)
        {
            m_Terrains.Add(terrain);
        }
    }

    void OnDisable()
    {
        var meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            m_Meshes.Remove(meshFilter);
        }

        var terrain = GetComponent<Terrain>();
        if (terrain != null)
        {
            m_Terrains.Remove(terrain);
        }
    }

    public static void Collect(ref List<NavMeshBuildSource> sources)
    {
        // The caller's list is cleared first so it holds only the current sources; entries
        // destroyed since registering compare equal to null and are skipped.
        sources.Clear();

        for (int i = 0; i < m_Meshes.Count; ++i)
        {
            var mf = m_Meshes[i];
            if (mf == null) continue;

            var m = mf.sharedMesh;
            if (m == null) continue;

            var s = new NavMeshBuildSource();
            s.shape = NavMeshBuildSourceShape.Mesh;
            s.sourceObject = m;
            s.transform = mf.transform.localToWorldMatrix;
            s.area = 0;
            sources.Add(s);
        }

        for (int i = 0; i < m_Terrains.Count; ++i)
        {
            var t = m_Terrains[i];
            if (t == null) continue;

            var s = new NavMeshBuildSource();
            s.shape = NavMeshBuildSourceShape.Terrain;
            s.sourceObject = t.terrainData;
            // Terrain system only supports translation so we pass translation only to back-end
            s.transform = Matrix4x4.TRS(t.transform.position, Quaternion.identity, Vector3.one);
            s.area = 0;
            sources.Add(s);
        }
    }
}
