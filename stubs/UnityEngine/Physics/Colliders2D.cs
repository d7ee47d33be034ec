// Engine stand-in: the 2D colliders (Collider2D, EdgeCollider2D for beat points and snake walls,
// BoxCollider2D for the jump stage's walls). No simulation: they are shapes in world space that the
// Physics2D queries test against, placed by their transform (position, lossyScale, rotation).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] private Vector2 m_Offset = Vector2.zero;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        /// <summary>World bounds of the shape; empty when the collider is disabled or its object inactive.</summary>
        public Bounds bounds
        {
            get
            {
                List<Vector2[]> pieces = isActiveAndEnabled ? WorldPieces() : new List<Vector2[]>();
                if (pieces.Count == 0) return new Bounds(Vector3.zero, Vector3.zero);
                float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
                foreach (Vector2[] piece in pieces)
                    foreach (Vector2 p in piece)
                    {
                        minX = System.Math.Min(minX, p.x); maxX = System.Math.Max(maxX, p.x);
                        minY = System.Math.Min(minY, p.y); maxY = System.Math.Max(maxY, p.y);
                    }
                return new Bounds(new Vector3((minX + maxX) / 2, (minY + maxY) / 2, transform.position.z), new Vector3(maxX - minX, maxY - minY, 0));
            }
        }

        /// <summary>The shape as convex pieces in world space: segments (2 points) or quads (4 points).</summary>
        internal virtual List<Vector2[]> WorldPieces() { return new List<Vector2[]>(); }

        internal Vector2 World(float x, float y) { return transform.TransformPoint(new Vector3(m_Offset.x + x, m_Offset.y + y, 0)); }
    }

    /// <summary>An open polyline through its points.</summary>
    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
        public int pointCount { get { return m_Points.Length; } }

        internal override List<Vector2[]> WorldPieces()
        {
            List<Vector2[]> list = new List<Vector2[]>();
            for (int i = 0; i + 1 < m_Points.Length; i++)
                list.Add(new[] { World(m_Points[i].x, m_Points[i].y), World(m_Points[i + 1].x, m_Points[i + 1].y) });
            return list;
        }
    }

    /// <summary>A rectangle of the given size round the offset, turned and scaled with the transform.</summary>
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override List<Vector2[]> WorldPieces()
        {
            float hx = m_Size.x / 2, hy = m_Size.y / 2;
            return new List<Vector2[]> { new[] { World(-hx, -hy), World(hx, -hy), World(hx, hy), World(-hx, hy) } };
        }
    }
}
