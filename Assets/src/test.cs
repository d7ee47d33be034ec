/*
 * Empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;


public class test : MonoBehaviour
{

}
