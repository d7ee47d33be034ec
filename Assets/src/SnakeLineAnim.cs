/*
 * Caches the parent's SnakeStageController and this renderer's shared material on Start.
 */
using UnityEngine;

public class SnakeLineAnim : MonoBehaviour {

    SnakeStageController s;
    Material m;

    void Start()
    {
        s = transform.parent.GetComponent<SnakeStageController>();
        m = GetComponent<MeshRenderer>().sharedMaterial;
    }
}
