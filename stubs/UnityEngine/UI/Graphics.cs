// Engine stand-in: UnityEngine.UI graphics (Graphic, MaskableGraphic, Text, Image, RawImage) and
// VertexHelper. They keep their inspector state and draw nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        protected Graphic() { useLegacyMeshGeneration = true; }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        protected bool useLegacyMeshGeneration { get; set; }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>Fills the vertices of the graphic's mesh (a quad of its rect), when the canvas rebuilds it.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            // The quad holds positions and indices only. Unlike Unity, it carries no colour or
            // UVs, and Text and Image do not override this, so they yield the plain rect quad
            // rather than glyph or sprite geometry.
            Rect r = rectTransform.rect;
            vh.Clear();
            vh.AddQuad(new Vector3(r.xMin, r.yMin), new Vector3(r.xMin, r.yMax), new Vector3(r.xMax, r.yMax), new Vector3(r.xMax, r.yMin));
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] protected string m_Text = "";

        protected Text() { useLegacyMeshGeneration = false; }

        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        protected Image() { useLegacyMeshGeneration = false; }

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        protected RawImage() { useLegacyMeshGeneration = false; }

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    /// <summary>The vertices and triangle indices a graphic builds its mesh from.</summary>
    public class VertexHelper
    {
        private readonly List<Vector3> positions = new List<Vector3>();
        private readonly List<int> indices = new List<int>();

        public void Clear() { positions.Clear(); indices.Clear(); }

        public void AddQuad(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
        {
            int start = positions.Count;
            positions.Add(a); positions.Add(b); positions.Add(c); positions.Add(d);
            indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }
    }
}
