/*
 * A localized text whose font, size, text and line spacing the override configs and expands may
 * set when the language changes (LocalizationTextV2, LocalizationTextMesh).
 */
using UnityEngine;

public interface ILocalizationTextOverrideAble
{
    void SetFont(Font font);

    void SetSize(int size);

    void SetText(string text);

    void SetLineSpacing(float f);
}
