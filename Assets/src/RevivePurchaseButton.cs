/*
 * Wires this object's Button click to Facade.Instance.ShowBuyRevivePanel when the scene starts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RevivePurchaseButton : MonoBehaviour
{
    private void Start()
    {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(Facade.Instance.ShowBuyRevivePanel);
    }
}
