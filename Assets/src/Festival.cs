/*
 * Marks the festival decoration object that the Facade holds in its festival field; no code reads
 * it.
 */
using UnityEngine;

public class Festival : MonoBehaviour
{
}
