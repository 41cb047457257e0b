using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// You can mark things as "NavMeshSourceTag" if you want them to be included in the navmesh bavking proccess, no matter what they are.
/// </summary>
[DefaultExecutionOrder(-200)]
public class NavMeshSourceTag : MonoBehaviour
{ 
    /// <summary>
    /// Save the mesh filters and terrains in reference to this script
    /// </summary>
    public static List<MeshFilter> m_Meshes = new List<MeshFilter>();
    /// <summary>
    /// These lists are shared by every tagged object. OnEnable adds to them and OnDisable removes
    /// from them, so Collect only sees objects that are enabled when it runs. The -200 order fills
    /// them before scripts on the default order.
    /// </summary>
    public static List<Terrain> m_Terrains = new List<Terrain>();

    /// <summary>
    /// Triggers at the start of the scene or when set active, adds this script to the mesh filters and terrains
    /// </summary>
    void OnEnable()
    {
        var m = GetComponent<MeshFilter>();
        if (m != null)
            m_Meshes.Add(m);

        var t = GetComponent<Terrain>();
        if (t != null)
            m_Terrains.Add(t);
    }

    /// <summary>
    /// Triggers at the start of the scene or when set deactivated, removes this script to the mesh filters and terrains
    /// </summary>
    void OnDisable()
    {
        var m = GetComponent<MeshFilter>();
        if (m != null)
            m_Meshes.Remove(m);

        var t = GetComponent<Terrain>();
        if (t != null)
            m_Terrains.Remove(t);
    }

    /// <summary>
    /// Mark all the objects in the navMesh as area ground (walkable) and add to the collection
    /// </summary>
    /// <param name="sources">reference to the collection of the navMesh</param>
    public static void Collect(ref List<NavMeshBuildSource> sources)
    {
        // Cleared first, so each call replaces what the caller passed in with the current tagged
        // set.
        sources.Clear();

        for (var i = 0; i < m_Meshes.Count; ++i)
        {
            var mf = m_Meshes[i];
            // Destroyed components compare equal to null in Unity, so they are skipped instead of
            // added.
            if (mf == null) continue;

            var m = mf.sharedMesh;
            if (m == null) continue;

            var s = new NavMeshBuildSource();
            s.shape = NavMeshBuildSourceShape.Mesh;
            s.sourceObject = m;
            s.transform = mf.transform.localToWorldMatrix;
            // Area 0 is Unity's built-in Walkable area.
            s.area = 0;
            sources.Add(s);
        }

        for (var i = 0; i < m_Terrains.Count; ++i)
        {
            var t = m_Terrains[i];
            if (t == null) continue;

            var s = new NavMeshBuildSource();
            s.shape = NavMeshBuildSourceShape.Terrain;
            s.sourceObject = t.terrainData;
            // Only the terrain position is used. Rotation and scale stay as identity.
            s.transform = Matrix4x4.TRS(t.transform.position, Quaternion.identity, Vector3.one);
            s.area = 0;
            sources.Add(s);
        }
    }
}
