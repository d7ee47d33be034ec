/*
 * Holds a public RectTransform reference that can be assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class localizationSp : MonoBehaviour {
    public RectTransform rectTransform;
}
