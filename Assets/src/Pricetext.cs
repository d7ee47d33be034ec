/*
 * Text holder built on the localization base with empty hooks, plus a helper that measures a
 * string's width in the text's font.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pricetext : LocalizationComponent
{

    public Text text;

    protected override void Initialize()
    {
    }

    protected override void OnLanguageChange(SystemLanguage language)
    {
    }
    /// <summary>
    /// Characters are requested into the font texture first so GetCharacterInfo can find them; the
    /// result is the sum of each glyph's advance in pixels at the text's font size.
    /// </summary>
    private float CalculateLengthOfText(string message,Text tex)
    {
        int totalLength = 0;
        Font font = tex.font;
        font.RequestCharactersInTexture(message, tex.fontSize, tex.fontStyle);
        CharacterInfo characterInfo = new CharacterInfo();

        char[] arr = message.ToCharArray();
        
        foreach (char c in arr)
        {
            
            font.GetCharacterInfo(c, out characterInfo, tex.fontSize);
            totalLength += characterInfo.advance;
        }

        return totalLength;
    }

    void Update()
    {
    }
}
