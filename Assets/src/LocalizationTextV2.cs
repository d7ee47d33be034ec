/*
 * Keeps its per-language behavior in serialized override and expand entries: each language change
 * passes the language and this component to every entry, which adjusts the Text through the setter
 * methods here. The Text component is fetched lazily on first access.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizationTextV2 : LocalizationComponent, ILocalizationTextOverrideAble
{
	protected bool inited;

	[SerializeField]
	private LocalizationOverrideConfig[] overrideConfigList;

	[SerializeField]
	private LocalizationOverrideExpand[] expandList;

	private Text _textComponent;

	/// <summary>
	/// Fetches the Text on first access and caches it, with inited recording that the lookup has
	/// run.
	/// </summary>
	protected Text textComponent
	{
		get
		{
			if (!inited)
			{
				_textComponent = GetComponent<Text>();
				inited = true;
			}
			return _textComponent;
		}
	}

	public void SetFont(Font font)
	{
		if (textComponent.font != font)
		{
			textComponent.font = font;
		}
	}

	public void SetSize(int size)
	{
		textComponent.fontSize = size;
	}

	public void SetText(string text)
	{
		textComponent.text = text;
	}

	/// <summary>
	/// Reapplies the entries for the language SimpleLocalization currently reports.
	/// </summary>
	public void Refresh()
	{
		OnLanguageChange(SimpleLocalization.Instance.Language);
	}

	protected override void OnLanguageChange(SystemLanguage language)
	{
		LocalizationOverrideConfig[] array = overrideConfigList;
		foreach (LocalizationOverrideConfig overrideConfig in array)
		{
			overrideConfig.OnLanguageChange(language, this);
		}
		// Override configs run first, in array order; the expand list may be null, in which case
		// only the configs run.
		if (expandList != null)
		{
			LocalizationOverrideExpand[] array2 = expandList;
			foreach (LocalizationOverrideExpand localizationOverrideExpand in array2)
			{
				localizationOverrideExpand.OnLanguageChange(language, this);
			}
		}
	}

	/// <summary>
	/// Reading the property caches the Text component.
	/// </summary>
	protected override void Initialize()
	{
		Text text = textComponent;
	}

	public int GetFontSize()
	{
		return textComponent.fontSize;
	}

	public void SetLineSpacing(float f)
	{
		textComponent.lineSpacing = f;
	}
}
