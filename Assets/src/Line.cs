/*
 * Sets up a debug line with an index, a tint and a fixed scale.
 */
using UnityEngine;

public class Line : MonoBehaviour {
    public int                          index { get; private set; }

    public void                         Init( Color color, float opacity, int index ) {
        this.index                      = index;
        MeshRenderer m_render             = GetComponent< MeshRenderer >();
        // opacity is a percentage: 50 gives a colour halfway between black and color.
        color                           = Color.Lerp( Color.black, color, opacity * 0.01f );
        // Setting the tint through material changes only this renderer's material instance.
        m_render.material.SetColor( "_TintColor", color );
        transform.localScale            = new Vector3( .5f, 10f, .5f );
    }
}
