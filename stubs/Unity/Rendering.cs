// Stand-in for the Unity engine: meshes, materials, sprites and render settings are kept as data;
// nothing is drawn.
using Unity.Collections;

namespace UnityEngine
{
    public enum MeshTopology
    {
        Triangles, Quads, Lines, LineStrip, Points
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public void SetVertices(NativeArray<Vector3> inVertices)
        {
            vertices = inVertices.Buffer;
        }

        public void SetNormals(NativeArray<Vector3> inNormals)
        {
            normals = inNormals.Buffer;
        }

        public void SetUVs(int channel, NativeArray<Vector2> uvs)
        {
            // The channel is ignored and every call replaces uv; Unity writes channel 0 to uv, 1
            // to uv2 and so on.
            uv = uvs.Buffer;
        }

        public void SetIndices(NativeArray<int> indices, MeshTopology topology, int submesh)
        {
            // Topology and submesh are ignored, so lines or points land in triangles; Unity keeps
            // each submesh's indices with their topology.
            triangles = indices.Buffer;
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        Mesh instance;

        public Mesh mesh
        {
            get { return instance ?? (instance = new Mesh()); }
            set { instance = value; }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
    }

    public class Sprite : Object
    {
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static float ambientIntensity = 1;
        public static bool fog;
        public static Color ambientSkyColor = new Color(0.2f, 0.2f, 0.2f);
    }

    /// <summary>
    /// Keeps the parameters it is given; there is no animation.
    /// </summary>
    public class Animator : Behaviour
    {
        System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
    }
}
