/*
 * Asset that picks a font for each language and applies the first matching matchList entry through
 * able. For Thai, the listed font is replaced by SimpleLocalization's channel 3, entry 0 font.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Localization/OverrideFont")]
public class LocalizationOverrideFont : LocalizationOverrideConfig {

	[System.Serializable]
	public class FontMatch {
		public SystemLanguage language;
		public Font font;
	}

	[SerializeField]
	FontMatch[] matchList;

	public override void OnLanguageChange(SystemLanguage language,ILocalizationTextOverrideAble able) {
		foreach (var value in matchList) {
			if (language == value.language) {
				if (language == SystemLanguage.Thai) {
					able.SetFont (SimpleLocalization.Instance.fontChannelList [3].fontInfoList [0].font);
				} else {
					able.SetFont (value.font);
				}

				return;
			}
		}
		// Reached only when no entry matches; the font stays unchanged and the language is logged.
		Debug.Log ("没找到字体:" + language);
	}
}
