// Engine stand-in: UnityEngine renderers (Renderer, SpriteRenderer, MeshRenderer, LineRenderer), MeshFilter
// and TextMesh. They keep their state and draw nothing; Renderer.bounds is the world box of what the
// renderer would draw (a sprite's size, the filter's mesh, the line's points), through the transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_ReceiveShadows = true;
        [SerializeField] private Material m_Material;
        [SerializeField] private int m_SortingOrder;
        private bool materialInstanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; materialInstanced = false; } }

        /// <summary>This renderer's own material: the first read copies the shared one, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (m_Material != null && !materialInstanced)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    materialInstanced = true;
                }
                return m_Material;
            }
            set { m_Material = value; materialInstanced = true; }
        }

        public Bounds bounds
        {
            get
            {
                Bounds local;
                if (!LocalBounds(out local)) return local;
                Transform t = transform;
                Vector3 c = local.center, e = local.extents;
                Bounds world = new Bounds(t.TransformPoint(c - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    world.Encapsulate(t.TransformPoint(c + Vector3.Scale(e, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return world;
            }
        }

        /// <summary>The drawn box in local space (true), or already in world space (false).</summary>
        internal virtual bool LocalBounds(out Bounds b) { b = new Bounds(transform.position, Vector3.zero); return false; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private Sprite m_Sprite;

        private SpriteRenderer() { }

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        /// <summary>
        /// Here the box comes from size alone, centred on the transform's origin, whether or not a
        /// sprite is set. In Unity, a sprite drawn in the simple mode gets its bounds from the
        /// sprite's own rect and pivot.
        /// </summary>
        internal override bool LocalBounds(out Bounds b) { b = new Bounds(Vector3.zero, m_Size); return true; }
    }

    public sealed class MeshRenderer : Renderer
    {
        private MeshRenderer() { }

        internal override bool LocalBounds(out Bounds b)
        {
            MeshFilter f = GetComponent<MeshFilter>();
            if (f == null || f.sharedMesh == null) return base.LocalBounds(out b);
            b = f.sharedMesh.bounds;
            return true;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        private bool meshInstanced;

        private MeshFilter() { }

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; meshInstanced = false; } }

        /// <summary>This filter's own mesh: a new one if there is none, else the first read copies the shared one.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) { m_Mesh = new Mesh(); meshInstanced = true; }
                else if (!meshInstanced)
                {
                    m_Mesh = m_Mesh.Copy(m_Mesh.name + " Instance");
                    meshInstanced = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; meshInstanced = true; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.forward };
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private bool m_UseWorldSpace = true;

        private LineRenderer() { }

        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

        /// <summary>The number of points; growing adds points at the origin, shrinking drops the last ones.</summary>
        public int positionCount
        {
            get { return m_Positions.Count; }
            set
            {
                value = Mathf.Max(0, value);
                if (value < m_Positions.Count) m_Positions.RemoveRange(value, m_Positions.Count - value);
                while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
            }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        internal override bool LocalBounds(out Bounds b)
        {
            if (m_Positions.Count == 0) return base.LocalBounds(out b);
            b = new Bounds(m_Positions[0], Vector3.zero);
            foreach (Vector3 p in m_Positions) b.Encapsulate(p);
            float w = Mathf.Max(m_StartWidth, m_EndWidth);
            b.size += new Vector3(w, w, w);
            return !m_UseWorldSpace;
        }
    }

    /// <summary>
    /// Its MeshRenderer finds bounds only through a MeshFilter's mesh, and nothing here builds one
    /// from the text. So without a filter the renderer's bounds are an empty box at the transform's
    /// position, unlike Unity, where they cover the drawn text.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize;
        [SerializeField] private TextAnchor m_Anchor = TextAnchor.UpperLeft;
        [SerializeField] private float m_CharacterSize = 1f;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private Color m_Color = Color.white;

        private TextMesh() { }

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }
}
