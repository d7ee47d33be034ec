/*
 * Builds per-vertex colors for the attached mesh from the alpha array a and, optionally, the red
 * array color_r, starting each vertex from white. Computer4StageLine fills both arrays from the
 * mesh's four-vertex quads and the path held in lr, so it has to run before Start reads them.
 * SetByColor and getColors move the alpha values in and out as Color arrays.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class DIYObjMeshColors : MonoBehaviour
{
    public float[] a;

    public bool a_override = true;

    public bool r_override = false;
    public float[] color_r;

    public DIYLineRecord lr;

    /// <summary>
    /// The same Color c is reused, so a channel whose override flag is off keeps white's value of 1
    /// for every vertex. With r_override on, color_r must be at least as long as a.
    /// </summary>
    void Start()
    {
        Color c = Color.white;
        Color[] r = new Color[a.Length];
        for (int i = 0; i != a.Length; ++i)
        {
            c.a = a_override ? a[i] : c.a;
            c.r = r_override ? color_r[i] : c.r;
            r[i] = c;
        }
        GetComponent<MeshFilter>().mesh.colors = new Color[r.Length];
        GetComponent<MeshFilter>().mesh.colors = r;
    }

    public void SetByColor(Color[] colors)
    {
        a = new float[colors.Length];
        for (int i = 0; i != a.Length; ++i)
        {
            a[i] = colors[i].a;
        }
    }

    public Color[] getColors()
    {
        Color c = Color.white;
        Color[] r = new Color[a.Length];
        for (int i = 0; i != a.Length; ++i)
        {
            c.a = a[i];
            r[i] = c;
        }
        return r;
    }

    [ContextMenu("CreatePoint4Debug")]
    public void CreatePoint4Debug()
    {
        // These are the mesh's local vertex coordinates assigned as world positions, so the
        // markers line up with the mesh only when its transform is identity.
        Vector3[] verts = GetComponent<MeshFilter>().sharedMesh.vertices;

        for (int i = 0; i != verts.Length; ++i)
        {
            GameObject go = new GameObject("P_" + i);
            go.transform.position = verts[i];
        }
    }

    public void Computer4StageLine(int startFadeOut)
    {
        Vector3[] verts = GetComponent<MeshFilter>().sharedMesh.vertices;
        a = new float[verts.Length];
        color_r = new float[verts.Length];
        float len = 0;
        a_override = true;
        r_override = true;
        for (int i = 0; i != lr.snakePosition4Mesh.Count - 1; ++i)
        {
            len += Vector3.Distance(lr.snakePosition4Mesh[i], lr.snakePosition4Mesh[i + 1]);
        }
        float singalLen = 0.18229166f;
        // Each quad before startFadeOut adds a fixed gap of twice singalLen plus its own edge
        // length from vertex 0 to vertex 1. Dividing by the path length len gives fadeOutStart,
        // the normalized progress at which red starts to drop.
        float signalStageLen = startFadeOut * singalLen * 2;
        for (int i = 0; i != startFadeOut; ++i)
        {
            signalStageLen += Vector3.Distance(verts[i * 4], verts[i * 4 + 1]);
        }
        float fadeOutStart = signalStageLen / len;

        for (int i = 0; i != verts.Length / 4; ++i)
        {
            signalStageLen = i * singalLen * 2;
            for (int j = 0; j != i; ++j)
            {
                signalStageLen += Vector3.Distance(verts[j * 4], verts[j * 4 + 1]);
            }
            // Vertices 0 and 2 of quad i take the progress up to the quad's start, and vertices 1
            // and 3 the progress including its own edge, so a rises along the strip.
            a[i * 4 + 0] = signalStageLen / len;
            a[i * 4 + 2] = signalStageLen / len;
            signalStageLen = i * singalLen * 2;
            for (int j = 0; j <= i; ++j)
            {
                signalStageLen += Vector3.Distance(verts[j * 4], verts[j * 4 + 1]);
            }
            a[i * 4 + 1] = signalStageLen / len;
            a[i * 4 + 3] = signalStageLen / len;

            if (i >= startFadeOut)
            {
                // Red falls linearly from 1 at fadeOutStart to 0 at progress 1. For example,
                // fadeOutStart 0.6 and a 0.8 give 1 - 0.2 / 0.4 = 0.5.
                color_r[i * 4 + 0] = 1 - (a[i * 4 + 0] - fadeOutStart) / (1 - fadeOutStart);
                color_r[i * 4 + 2] = 1 - (a[i * 4 + 2] - fadeOutStart) / (1 - fadeOutStart);
                color_r[i * 4 + 1] = 1 - (a[i * 4 + 1] - fadeOutStart) / (1 - fadeOutStart);
                color_r[i * 4 + 3] = 1 - (a[i * 4 + 3] - fadeOutStart) / (1 - fadeOutStart);
            }
            else
            {
                color_r[i * 4 + 0] = 1;
                color_r[i * 4 + 2] = 1;
                color_r[i * 4 + 1] = 1;
                color_r[i * 4 + 3] = 1;
            }
        }
    }
}
