/*
 * Once at start, tints the Text on this object with Facade's BGColor; later changes are not
 * followed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextColor : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        gameObject.GetComponent<Text>().color = Facade.Instance.BGColor();
    }
}
