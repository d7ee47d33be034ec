/*
 * Turns a polyline of points into strip meshes, and can write any mesh out as Wavefront OBJ text.
 * Generate places one left/right vertex pair per point, rotating a sideways offset at each corner
 * and mitering the edges by line–plane intersection. It then fills UVs by distance travelled, a
 * fade alpha per vertex and two triangles per segment. GenerateLine instead builds a separate quad
 * for each pair of points, with u taken from height. MeshToString only reads the mesh it is given.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using UnityEngine;

public class DIYSnakePathMeshWindow : MonoBehaviour
{
    public string path;

    public float halfWidth;

    public int helpBoxIndex;

    public float fadeOutLen;
    public float fadeIn = 0;

    public GameObject target;

    public Material matLine;
    public Material matRoad;

    public DIYLineRecord lineRecord;

    public DIYSnakePathMeshWindow instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// points needs at least two entries, since the first sideways offset comes from points[1] -
    /// points[0]. The mesh gets two vertices per point and six triangle indices per segment.
    /// </summary>
    public Mesh Generate(DIYLineRecord lineRecord, List<Vector3> points, float halfWidth, int fadeIndex, float fadeLen, bool finalController)
    {
        Mesh mesh = new Mesh();

        int verticesCount = points.Count * 2;
        int triangleCount = 6 * (points.Count - 1);

        float planeLength = 0;
        for (int i = 1; i < points.Count; ++i)
        {
            planeLength += Vector3.Distance(points[i], points[i - 1]);
        }
        int[] triangles = new int[triangleCount];
        Vector3[] vertices = new Vector3[verticesCount];
        Vector2[] uvs = new Vector2[verticesCount];
        Color[] colors = new Color[verticesCount];

        //计算Color表，求出经过的随便距离

        int colorIndex = 0;


        print("fadeIndex:" + fadeIndex);

        for (int i = 0; i != points.Count; ++i)
        {
            // Points up to fadeIndex are opaque, except that point 0 is transparent when
            // lineRecord.startController is false. After fadeIndex, alpha is the path length left
            // to the last point divided by fadeLen, reaching 0 at the end. For example, 2 units
            // left with fadeLen 4 gives 0.5, and more than fadeLen left gives alpha above 1.
            if (i <= fadeIndex)
            {
                if (lineRecord.startController || i > 0)
                {
                    colors[colorIndex++] = new Color(1, 1, 1, 1);
                    colors[colorIndex++] = new Color(1, 1, 1, 1);
                }
                else
                {
                    colors[colorIndex++] = new Color(1, 1, 1, 0);
                    colors[colorIndex++] = new Color(1, 1, 1, 0);
                }
            }
            else
            {
                float len = 0;
                for (int j = i; j + 1 != points.Count; ++j)
                {
                    len += Vector3.Distance(points[j + 1], points[j]);
                }
                colors[colorIndex++] = new Color(1, 1, 1, len / fadeLen);
                colors[colorIndex++] = new Color(1, 1, 1, len / fadeLen);
            }
        }


        Vector3[] lr = new Vector3[2];
        // FromToRotation(up, right) is a quarter turn about Z, so it turns the first segment's
        // direction into its sideways normal in the XY plane. Vertex 0 sits on the +halfWidth side
        // (u = 0) and vertex 1 on the other (u = 1).
        Vector3 moveUP = (Quaternion.FromToRotation(Vector3.up, Vector3.right) * (points[1] - points[0])).normalized;
        Debug.DrawLine(points[0], points[0] + moveUP.normalized * -halfWidth, Color.red);
        Debug.DrawLine(points[0], points[0] + moveUP.normalized * halfWidth, Color.blue);
        lr[0] = points[0] + moveUP * halfWidth;
        lr[1] = points[0] + moveUP * -halfWidth;
        vertices[0] = lr[0];
        vertices[1] = lr[1];
        uvs[0] = Vector2.zero;
        uvs[1] = new Vector2(1, 0);
        int verticesIndex = 2;

        float lengthCounter = 0;
        for (int i = 0; i != points.Count - 1; ++i)
        {
            // For the final controller the last segment is not mitered: its pair is placed
            // straight up from the previous pair, by the segment's length.
            if (finalController && i + 1 == points.Count - 1)
            {
                lengthCounter += Vector3.Distance(points[i + 1], points[i]);
                vertices[verticesIndex] = lr[0] + Vector3.up * Vector3.Distance(points[i + 1], points[i]);
                vertices[verticesIndex + 1] = lr[1] + Vector3.up * Vector3.Distance(points[i + 1], points[i]);
                uvs[verticesIndex] = new Vector2(0, lengthCounter / planeLength);
                uvs[verticesIndex + 1] = new Vector2(1, lengthCounter / planeLength);
                verticesIndex += 2;
            }
            else
            {
                Vector3 preDir = (points[i + 1] - points[i]).normalized;
                lengthCounter += Vector3.Distance(points[i + 1], points[i]);
                Vector3 nextDir;
                // The last segment has no following one, so nextDir repeats preDir and the end is
                // treated as a straight run.
                if (i + 2 < points.Count)
                {
                    nextDir = (points[i + 2] - points[i + 1]).normalized;
                }
                else
                {
                    nextDir = (points[i + 1] - points[i]).normalized;
                }
                // moveUP turns by the same rotation the path makes at this corner, which keeps it
                // perpendicular to the outgoing segment.
                moveUP = Quaternion.FromToRotation(preDir, nextDir) * moveUP;
                // fallWay is perpendicular to nextDir, so the plane through the new offset point
                // contains the outgoing edge line, and intersecting the incoming edge with it
                // gives the mitered corner. On a straight run the normal becomes -preDir, a plane
                // across the path, so the vertex lands beside points[i + 1].
                int plus = Vector3.Dot(Vector3.Cross(preDir, nextDir), Vector3.forward) > 0 ? 1 : -1;
                Vector3 fallWay = (Vector3.Cross(Vector3.forward, nextDir)).normalized * plus;
                if (preDir == nextDir)
                {
                    fallWay = -preDir;
                }
                Vector3 lastLr0 = lr[0];
                Vector3 lastLr1 = lr[1];

                lr[0] = GetIntersectWithLineAndPlane(lr[0], preDir, fallWay, points[i + 1] + moveUP.normalized * halfWidth);
                lr[1] = GetIntersectWithLineAndPlane(lr[1], preDir, fallWay, points[i + 1] + moveUP.normalized * -halfWidth);

                Debug.Log(lr[0]);
                Debug.Log(lr[1]);

                vertices[verticesIndex] = lr[0];
                vertices[verticesIndex + 1] = lr[1];
                // v is the share of total length travelled so far; after 3 of 12 units, both
                // vertices get v = 0.25.
                uvs[verticesIndex] = new Vector2(0, lengthCounter / planeLength);
                uvs[verticesIndex + 1] = new Vector2(1, lengthCounter / planeLength);
                verticesIndex += 2;
            }
        }


        int triangleIndex = 0;

        for (int i = 0; i != points.Count - 1; ++i)
        {
            // Segment i joins vertex pairs i and i+1 with the triangles (2i, 2i+1, 2i+2) and
            // (2i+1, 2i+3, 2i+2).
            triangles[triangleIndex++] = i * 2;
            triangles[triangleIndex++] = i * 2 + 1;
            triangles[triangleIndex++] = (i + 1) * 2;
            triangles[triangleIndex++] = i * 2 + 1;
            triangles[triangleIndex++] = (i + 1) * 2 + 1;
            triangles[triangleIndex++] = (i + 1) * 2;
        }

        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.colors = colors;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.RecalculateTangents();

        return mesh;
    }

    public Mesh GenerateLine(List<Vector3> points, float halfWidth, bool finalController)
    {
        // h is the rise from the first to the last point and normalizes u, so u follows each
        // vertex's height along the line.
        float h = points[points.Count - 1].y - points[0].y;
        Mesh mesh = new Mesh();

        int verticesCount = points.Count * 2;
        int triangleCount = points.Count / 2 * 2 * 3;

        Vector3[] vertices = new Vector3[verticesCount];
        int[] triangles = new int[triangleCount];
        Vector2[] uvs = new Vector2[verticesCount];

        int verticesIndex = 0;

        // Points are taken in pairs, and each pair becomes its own quad of four vertices offset
        // sideways by halfWidth. With an odd count the last point is not used.
        for (int i = 0; i + 1 < points.Count; i += 2)
        {
            Vector3 dir = points[i + 1] - points[i];
            dir.Normalize();
            vertices[verticesIndex++] = points[i] + (Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir) * halfWidth;
            uvs[verticesIndex - 1] = new Vector2((vertices[verticesIndex - 1].y - points[0].y) / h, 0);
            vertices[verticesIndex++] = points[i] + (Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir) * -halfWidth;
            uvs[verticesIndex - 1] = new Vector2((vertices[verticesIndex - 1].y - points[0].y) / h, 1);
            vertices[verticesIndex++] = points[i + 1] + (Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir) * halfWidth;
            uvs[verticesIndex - 1] = new Vector2((vertices[verticesIndex - 1].y - points[0].y) / h, 0);
            vertices[verticesIndex++] = points[i + 1] + (Quaternion.FromToRotation(Vector3.up, Vector3.left) * dir) * -halfWidth;
            uvs[verticesIndex - 1] = new Vector2((vertices[verticesIndex - 1].y - points[0].y) / h, 1);
        }
        // Lifts the near edge of the last quad so that it sits straight above the previous quad's
        // far edge, at the distance measured between them before the move.
        if (finalController)
        {
            Debug.Log(finalController);
            float len = Vector3.Distance(vertices[vertices.Length - 3], vertices[vertices.Length - 3 - 2]);
            vertices[vertices.Length - 3] = vertices[vertices.Length - 3 - 2] + Vector3.up * len;
            vertices[vertices.Length - 4] = vertices[vertices.Length - 4 - 2] + Vector3.up * len;
        }
        Debug.Log(vertices.Length);
        int triangleIndex = 0;
        for (int i = 0; i != points.Count / 2; ++i)
        {
            // Quad i owns vertices 4i to 4i+3, near edge first and then far edge.
            triangles[triangleIndex++] = i * 2 * 2;
            triangles[triangleIndex++] = i * 2 * 2 + 2;
            triangles[triangleIndex++] = i * 2 * 2 + 1;

            triangles[triangleIndex++] = i * 2 * 2 + 3;
            triangles[triangleIndex++] = i * 2 * 2 + 1;
            triangles[triangleIndex++] = i * 2 * 2 + 2;
        }

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.RecalculateTangents();

        return mesh;
    }

    static Vector3 GetIntersectWithLineAndPlane(Vector3 point, Vector3 direct, Vector3 planeNormal, Vector3 planePoint)
    {
        // d is the distance along the unit direction from point to the plane. For example, point
        // at the origin, direction (1,0,0), normal (1,0,0) and plane point (3,5,0) give d = 3 and
        // the result (3,0,0).
        float d = Vector3.Dot(planePoint - point, planeNormal) / Vector3.Dot(direct.normalized, planeNormal);
        return d * direct.normalized + point;
    }



    /* MeshToString - Generate .obj file from my custom mesh class */
    public string MeshToString(Mesh mesh, string name)
    {
        // Negating x mirrors the mesh. Faces below list their last two corners swapped, so the
        // winding matches the mirrored geometry.
        Vector3 s = new Vector3(-1, 1, 1); //this is the scale the parent object, in this case -1,1,1.
        StringBuilder sb = new StringBuilder().Append("mtllib design.mtl").Append("\n").Append("g ").Append(name).Append("\n");
        foreach (Vector3 v in mesh.vertices)
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}\n", v.x * s.x, v.y * s.y, v.z * s.z));
        }
        sb.Append("\n");
        //overlap in uv
        {
            // Each vertex index used by submesh 1 is recorded once as a key.
            Dictionary<int, int> overlapUVs = new Dictionary<int, int>();
            if (mesh.subMeshCount > 1)
            {
                int[] overlapuvTriangles = mesh.GetTriangles(1);
                for (int i = 0; i < overlapuvTriangles.Length; i += 3)
                {
                    if (!overlapUVs.ContainsKey(overlapuvTriangles[i]))
                        overlapUVs.Add(overlapuvTriangles[i], 1);
                    if (!overlapUVs.ContainsKey(overlapuvTriangles[i + 1]))
                        overlapUVs.Add(overlapuvTriangles[i + 1], 1);
                    if (!overlapUVs.ContainsKey(overlapuvTriangles[i + 2]))
                        overlapUVs.Add(overlapuvTriangles[i + 2], 1);
                }
            }
            {
                // With scale one and offset zero, movedUV equals the stored UV, so both branches
                // write the same vt line.
                Vector2 overlap_scale = Vector3.one;
                Vector2 overlap_move = Vector2.zero;
                for (int i = 0; i != mesh.uv.Length; ++i)
                {
                    Vector2 movedUV = Vector2.Scale(mesh.uv[i], overlap_scale) + overlap_move;
                    if (overlapUVs.ContainsKey(i))
                    {
                        sb.Append(string.Format(CultureInfo.InvariantCulture, "vt {0} {1}\n", mesh.uv[i].x, mesh.uv[i].y));
                    }
                    else
                    {
                        sb.Append(string.Format(CultureInfo.InvariantCulture, "vt {0} {1}\n", movedUV.x, movedUV.y));
                    }
                }
                // Submesh 0 is tagged Material_design and submesh 1 Material_logo. Any further
                // submesh gets no usemtl line.
                for (int i = 0; i < mesh.subMeshCount; ++i)
                {
                    sb.Append("\n");
                    if (i == 0)
                    {
                        sb.Append("usemtl ").Append("Material_design").Append("\n");
                    }
                    if (i == 1)
                    {
                        sb.Append("usemtl ").Append("Material_logo").Append("\n");
                    }
                    int[] triangles = mesh.GetTriangles(i);
                    for (int ii = 0; ii < triangles.Length; ii += 3)
                    {
                        // OBJ indices are 1-based, and each UV index equals its vertex index
                        // because one vt was written per vertex.
                        sb.Append(string.Format("f {0}/{0} {1}/{1} {2}/{2}\n", triangles[ii] + 1, triangles[ii + 2] + 1, triangles[ii + 1] + 1));
                    }
                }
            }
        }
        return sb.ToString();
    }
}
