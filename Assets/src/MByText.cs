/*
 * Measures how wide a string renders in a UI Text's font. It loads the glyphs at the Text's size
 * and style, then adds up each character's advance, so advances of 10 and 12 give 22.
 */
using UnityEngine;
using UnityEngine.UI;

public class MByText : MonoBehaviour {

    public LocalizationText LocalizationText;
    void Start () {
        
    }

    float CalculateLengthOfText(string message, Text tex)
    {
        int totalLength = 0;

        Font myFont =tex.font;
        myFont.RequestCharactersInTexture(message,tex.fontSize,tex.fontStyle);
        CharacterInfo characterInfo = new CharacterInfo();

        char[] arr = message.ToCharArray();

        foreach (char c in arr)
        {
            myFont.GetCharacterInfo(c, out characterInfo, tex.fontSize);
            totalLength += characterInfo.advance;
        }

        return totalLength;
    }
}
