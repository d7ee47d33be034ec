/*
 * Applies the localized string for key, after passing it through onLanguageChangeAction if one is
 * set.
 */
using System;
using UnityEngine;
using ArabicSupport;
using UnityEngine.UI;

public class LocalizationOverrideExpandText : LocalizationOverrideExpand {
	public string key;
	public Func<string, string> onLanguageChangeAction;
	public override void OnLanguageChange(SystemLanguage language, ILocalizationTextOverrideAble able) {
		// The delegate receives the already-localized text, which lets
		// LocalizationOverrideExpandTextAdd append a suffix.
		var text = onLanguageChangeAction == null ? SimpleLocalization.Instance.GetText(key) : onLanguageChangeAction(SimpleLocalization.Instance.GetText(key));
		if (language == SystemLanguage.Arabic) {
			text = ArabicFixer.Fix (text);
		} else if (language == SystemLanguage.Thai) {
			// For Thai, a Text on this object gets the font at channel 3, entry 0 of
			// SimpleLocalization's list.
			if (GetComponent<Text> () != null) {
				GetComponent<Text> ().font = SimpleLocalization.Instance.fontChannelList [3].fontInfoList [0].font;
			}
		}
		able.SetText (text);
	}
}
