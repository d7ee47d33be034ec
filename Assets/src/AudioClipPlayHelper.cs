/*
 * Component holding a public clip name and a PlayOnce method.
 */
using UnityEngine;

public class AudioClipPlayHelper : MonoBehaviour
{
    public string clipName;
    public void PlayOnce()
    {
    }
}
