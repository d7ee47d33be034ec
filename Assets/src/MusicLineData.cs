/*
 * Asset holding a list of points created from the asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "MusicLineData")]
public class MusicLineData : ScriptableObject
{
    public List<Vector3> points;
}
