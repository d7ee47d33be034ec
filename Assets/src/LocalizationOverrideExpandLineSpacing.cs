/*
 * Sets line spacing for the new language from the first matching overrideList entry. Otherwise it
 * uses defaultLineSpacing, which is 1 unless changed in the Inspector.
 */
using UnityEngine;

public class LocalizationOverrideExpandLineSpacing : LocalizationOverrideExpand {

	[System.Serializable]
	public struct Pairs {
		public SystemLanguage language;
		public float lineSpacing;
	}
	public float defaultLineSpacing = 1;
	public Pairs[] overrideList;
	public override void OnLanguageChange(SystemLanguage language,ILocalizationTextOverrideAble able) {
		// A null list falls through to the default.
		if (overrideList != null) {
			foreach (var pair in overrideList) {
				if (language == pair.language) {
					able.SetLineSpacing (pair.lineSpacing);
					return;
				}
			}
		}
		able.SetLineSpacing (defaultLineSpacing);
	}
}
