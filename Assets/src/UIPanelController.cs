/*
 * Holds a single method that writes 233 to the Unity console.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class UIPanelController : MonoBehaviour
{

	public void DebugLog2(){
        Debug.Log(233);
    }
}
