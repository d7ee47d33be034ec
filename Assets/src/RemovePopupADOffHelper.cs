/*
 * Doubles a price shown as text and resets a panel's position after a purchase. GetX2Price reads
 * the price in `now`, doubles its number in place and writes the result to `old`, keeping any
 * currency text around it. If the number cannot be parsed, it writes a fixed default instead.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class RemovePopupADOffHelper : MonoBehaviour
{
    public RectTransform resetPosition;

    public Text now;
    public Text  old;
    
    [ContextMenu("Test")]
    public void GetX2Price()
    {
        StringBuilder ns = new StringBuilder();
        string comp = now.text;
        int firstIndex = -1;
        int index = 0;
        // When the text has no dot, a comma is read as the decimal separator, so "1,99" is parsed
        // as 1.99.
        if (!comp.Contains(".")) {
            comp   = comp.Replace(',', '.');
        }
        // Keeps the digits and dots in order, and records where the first kept character sits. For
        // "$1.99", ns becomes "1.99" and firstIndex becomes 1.
        foreach (char c in comp) {
            if (System.Convert.ToInt32(c) >= 48 &&
                System.Convert.ToInt32(c) <= 57 ||
                c == '.') {
                ns.Append(c);
                if (firstIndex == -1) {   
                    firstIndex = index;
                }
            }
            index++;
        }

        float a;
        string result = "$3.99";
        if (float.TryParse(ns.ToString(), out a)) {
            // The number is cut out and its doubled value is put back at the same spot. "$1.99"
            // leaves "$", and inserting 3.98 at index 1 gives "$3.98".
            comp   = comp.Replace(ns.ToString(), "");
            result = comp.Insert(firstIndex, (a * 2f).ToString());
            Debug.Log("Finish " + result);
        }
        else {
            Debug.Log("Error " + ns.ToString());
        }

        old.text = result;
    }

    public void ResetPositionOnBuySuccess()
    {
        resetPosition.localPosition = Vector3.zero;
    }
}
