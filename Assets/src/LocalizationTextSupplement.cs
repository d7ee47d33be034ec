/*
 * On every language change, refreshes NativeShareScript's share text through GetText, not the
 * Arabic-fixing lookup.
 */
using UnityEngine;
using UnityEngine.UI;

//更新分享内容
public class LocalizationTextSupplement : LocalizationComponent {

    public NativeShareScript NativeShareScript;
    protected override void Initialize()
    {
    }
    
    // Update the share text.
    protected override void OnLanguageChange(SystemLanguage language)
    {
        NativeShareScript.shareText = SimpleLocalization.Instance.GetText("Amazing Game!! Let's play together!!");
    }
}
