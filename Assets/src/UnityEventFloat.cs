/*
 * Serializable float-argument UnityEvent, so Unity can show and save it.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventFloat : UnityEvent<float>
{

}
