// Stand-in for Unity's engine (UnityEngine.dll): cameras (a plain orthographic projection), and the
// rendering, animation and sound components, which keep their state and draw or sound nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Starts as orthographic here, and the screen mapping below always uses the orthographic
        /// size whatever this flag says; in Unity a new camera is perspective and, when this is
        /// false, projects by field of view.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        /// <summary>The enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Runtime.s_Cameras)
                {
                    if (!c.m_Destroyed && c.isActiveAndEnabled && c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float PixelsPerUnit
        {
            get { return Screen.height / 2f / orthographicSize; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + local.x * PixelsPerUnit, Screen.height / 2f + local.y * PixelsPerUnit, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public sealed class Light : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_Materials = new Material[0];

        public Material material
        {
            // Hands back the shared first material itself, whereas Unity's getter gives the
            // renderer its own copy of that material.
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] materials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        /// <summary>Joins the parts' vertices, each moved by its transform; a part with no mesh is reported, as Unity does, and left out.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> all = new List<Vector3>();
            for (int i = 0; i < combine.Length; i++)
            {
                if (combine[i].mesh == null)
                {
                    Debug.LogError("Combine mesh instance " + i + " is null.");
                    continue;
                }
                foreach (Vector3 v in combine[i].mesh.vertices)
                {
                    all.Add(combine[i].transform.MultiplyPoint(v));
                }
            }
            vertices = all.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public sealed class TerrainData : Object { }

    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData;
    }

    public sealed class Animator : Behaviour
    {
        internal readonly List<string> m_Triggers = new List<string>();

        public void SetTrigger(string name)
        {
            // Only records the name; no animation state machine reads it, unlike Unity, where the
            // trigger drives transitions.
            m_Triggers.Add(name);
        }
    }

    public sealed class Animation : Behaviour { }

    public sealed class ParticleSystem : Component { }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float spatialBlend;
        bool m_Playing;
        double m_StartTime;

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.s_Time;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        /// <summary>Playing from Play until Stop, or until the clip's length has passed unless it loops.</summary>
        public bool isPlaying
        {
            get
            {
                return m_Playing && clip != null && (loop || Time.s_Time - m_StartTime < clip.length);
            }
        }
    }
}
