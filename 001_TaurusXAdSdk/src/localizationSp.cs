using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class localizationSp : MonoBehaviour {
    public RectTransform rectTransform;
}
