/*
 * Sets the text size for the new language: the first overrideList entry with that language wins,
 * and defaultSize applies otherwise.
 */
using UnityEngine;

public class LocalizationOverrideExpandFontSize : LocalizationOverrideExpand {

	[System.Serializable]
	public struct Pairs {
		public SystemLanguage language;
		public int size;
	}

	public static float thaiScale = 0.7f;

	public int defaultSize;
	public Pairs[] overrideList;
	public override void OnLanguageChange(SystemLanguage language, ILocalizationTextOverrideAble able)
	{
		// A null list acts like a list with no match.
		if (overrideList != null)
		{
			foreach (var pair in overrideList)
			{
				if (language == pair.language)
				{
					able.SetSize(pair.size);
					return;
				}
			}
		}
		able.SetSize(defaultSize);
	}
}
