/*
 * Holds a panel name string; its Start method does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
public class PushClickRemoveAdsPanel : MonoBehaviour
{
    public string panel;
    void Start()
    {
    }
}
