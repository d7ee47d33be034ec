// Engine stand-in: UnityEngine.Mesh: vertices, triangles (one sub-mesh, as assigning `triangles` makes
// it), uv, colors and the bounding box of the vertices. Nothing is drawn or lit, so the normals and
// tangents are not computed.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a mesh's arrays as private copies: each array getter and setter clones, a null
    /// assignment stores an empty array, and assigning triangles checks every index against the
    /// current vertices, so the vertices must be set before the triangles.
    /// </summary>
    public sealed class Mesh : Object
    {
        [SerializeField] private Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] private int[] m_Triangles = new int[0];
        [SerializeField] private Vector2[] m_UV = new Vector2[0];
        [SerializeField] private Color[] m_Colors = new Color[0];
        [SerializeField] private int m_SubMeshCount;
        [SerializeField] private Bounds m_Bounds;

        public Mesh() { }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = Copy(value); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }
        public int subMeshCount { get { return m_SubMeshCount; } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        /// <summary>All the triangles' vertex indices; assigning makes them the one sub-mesh and recalculates the bounds.</summary>
        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                int[] t = Copy(value);
                foreach (int i in t)
                    if (i < 0 || i >= m_Vertices.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
                m_Triangles = t;
                m_SubMeshCount = 1;
                RecalculateBounds();
            }
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshCount) { Debug.LogError("Failed getting triangles. Submesh index is out of bounds."); return new int[0]; }
            return (int[])m_Triangles.Clone();
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            m_UV = new Vector2[0];
            m_Colors = new Color[0];
            m_SubMeshCount = 0;
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        public void RecalculateNormals() { }
        public void RecalculateTangents() { }

        internal Mesh Copy(string newName)
        {
            Mesh m = new Mesh { name = newName };
            m.m_Vertices = m_Vertices; m.m_Triangles = m_Triangles; m.m_UV = m_UV; m.m_Colors = m_Colors;
            m.m_SubMeshCount = m_SubMeshCount; m.m_Bounds = m_Bounds;
            return m;
        }

        private static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
    }
}
