/*
 * Serializable record pairing a GameObject with l, r and flag values.
 */
using UnityEngine;

[System.Serializable]
public class JumpBeatPoint
{
    public GameObject go;
    public float l;
    public float r;
    public bool flag;
}
