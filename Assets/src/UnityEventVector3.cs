/*
 * Serializable Vector3-argument UnityEvent, so Unity can show and save it.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventVector3 : UnityEvent<Vector3>
{

}
