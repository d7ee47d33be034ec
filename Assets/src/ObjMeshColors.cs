/*
 * Writes white vertex colours to the mesh, taking per-entry alpha from a and red from color_r when
 * overridden; non-overridden channels carry over between entries.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ObjMeshColors : MonoBehaviour
{
	public float[] a;
	public bool a_override = true;

	public bool r_override;
	public float[] color_r;

	void Start()
	{
		Color color = Color.white;

		var arr = new Color[a.Length];
		for (int i = 0; i != a.Length; i++)
		{
			color.a = a_override ? a[i] : color.a;
			color.r = r_override ? color_r[i] : color.r;
			arr[i] = color;
		}

		GetComponent<MeshFilter>().mesh.colors = arr;
	}

}
