/*
 * Places a revive checkpoint marker in the world and flips its label to the side given by dir.
 * ShowDot and HideDot then switch between the label-visible, normal-sprite state and the
 * label-hidden, active-sprite state.
 */
using UnityEngine;

public class RevivePointTips : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer dot;
    [SerializeField]
    private Transform checkPointText;

    [SerializeField] private Sprite normalSprite;
    [SerializeField] private Sprite activeSprite;

    private bool existDot;

    public void Init(bool existDot, int dir, Vector3 position, bool anchor)
    {
        this.existDot = existDot;
        dot.enabled = existDot;
        Vector3 pos = checkPointText.localPosition;
        // Sets x to its absolute value times dir. For x = -0.5 and dir = 1, this gives -0.5 * (-1
        // * 1) = 0.5.
        pos.x *= (pos.x > 0 ? 1 : -1) * dir;
        if (!existDot) {
            // Without a dot, the label is centred vertically on the marker.
            pos.y = 0;
        }

        checkPointText.localPosition = pos;
        transform.position = position;
        
        if (anchor) {
            // Anchors the text toward the marker, so it grows away from the dot on either side.
            checkPointText.GetComponent<TextMesh>().anchor = dir == -1 ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft;   
        }
    }

    public void ShowDot()
    {
        checkPointText.gameObject.SetActive(true);
        dot.sprite = normalSprite;
    }

    public void HideDot()
    {
        checkPointText.gameObject.SetActive(false);
        dot.sprite = activeSprite;
    }
}
