/*
 * In Awake, installs a delegate that appends addValue to the referenced text's localized string.
 */
using ArabicSupport;
using UnityEngine;

public class LocalizationOverrideExpandTextAdd : MonoBehaviour {

	public LocalizationOverrideExpandText text;
	public string addValue;
	void Awake () {
		text.onLanguageChangeAction = (a) => {
			return a + addValue;
		};
	}
}
