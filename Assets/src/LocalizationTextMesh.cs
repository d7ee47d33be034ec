/*
 * Localizes a 3D TextMesh. On each language change, every override config and expand entry may
 * adjust it through the setters, then the key's text is written and the font and size are settled.
 * SetFont changes both the TextMesh font and the renderer's material, because a TextMesh draws
 * through its font's material.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     Represent a localization component for LocalizationTextMesh.
/// </summary>
public class LocalizationTextMesh : LocalizationComponent ,ILocalizationTextOverrideAble {
    // Localization text overriden list.
    public List<LocalizationOverrideConfig> overrideList = new List<LocalizationOverrideConfig>();
    // Text mesh component.
    private TextMesh textMeshComponent;
    private MeshRenderer mr;
    // key.
    [TextArea]
    public string key;
    
    public bool keyEnabled = true;

    [SerializeField]
    private LocalizationOverrideExpand[] expandList;
    protected override void Initialize()
    {
        textMeshComponent = GetComponent<TextMesh>();
        mr = GetComponent<MeshRenderer>();
    }
    
    // Update the mesh text.
    protected override void OnLanguageChange(SystemLanguage language)
    {
        foreach (var overrideItem in overrideList){
            overrideItem.OnLanguageChange(language, this);
        }
        if (expandList != null) {

            foreach (var overrideItem in expandList) {
                overrideItem.OnLanguageChange(language, this);
            }
        }

        //keyEnabled为false时不设置文本
        if (keyEnabled) {
            // The overrides ran first, so any text they set is replaced here unless keyEnabled is
            // false.
            textMeshComponent.text = SimpleLocalization.Instance.GetTextFixArabic(key);
        }

        //泰语一直用特殊字体
        if (language == SystemLanguage.Thai) {
            // Thai uses the first font of font channel 3. Every other language uses the first font
            // of channel 1.
            SetFont(SimpleLocalization.Instance.fontChannelList[3].fontInfoList[0].font);
        } else {

            SetFont(SimpleLocalization.Instance.fontChannelList[1].fontInfoList[0].font);
        }

        // Key "2" is forced to size 24. Any other key keeps its current size, including one an
        // override set through SetSize.
        if (key == "2")
        {
            textMeshComponent.fontSize = 24;
        }
        else
        {
            textMeshComponent.fontSize = GetFontSize();
        }
    }




    public void SetFont(Font font)
    {

        textMeshComponent.font = font;
        mr.sharedMaterial = font.material;
    }

    public void SetSize(int size)
    {
        textMeshComponent.fontSize = size;
    }

    public void SetText(string text)
    {
        textMeshComponent.text = text;
    }
    public int GetFontSize() {
        return textMeshComponent.fontSize;
    }

    public void SetLineSpacing(float f) {
        textMeshComponent.lineSpacing=f;
    }
}
