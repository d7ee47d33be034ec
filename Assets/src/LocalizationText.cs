/*
 * Localizes a UI Text when the language changes. It picks a font from SimpleLocalization's font
 * channels, based on which font the Text started with. It sets a font size from per-language
 * overrides, scaled by how much wider the translation is than its key, then applies many
 * hard-coded size and position fixes for specific keys and languages. It also resizes the
 * RectTransform and fills in the translated string. An optional FollowKey object is moved
 * horizontally beside the text by a per-key base offset times a multiplier. Awake caches the Text,
 * Initialize records the defaults that later calls fall back to, and UpdateText refreshes only the
 * string, waiting in a coroutine until the localization data is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizationText : LocalizationComponent
{
	/// <summary>
	/// Per-language replacement for the RectTransform's sizeDelta; OnLanguageChange uses the first
	/// entry whose language matches and otherwise restores the size captured in Initialize.
	/// </summary>
	[Serializable]
	public class RectSizeMatch
	{
		public SystemLanguage language;

		public Vector2 rectSize;
	}

	/// <summary>
	/// Per-language font size; when the translation measures wider than the key, OnLanguageChange
	/// divides this size by that width ratio.
	/// </summary>
	[Serializable]
	public class FontSizeMatch
	{
		public SystemLanguage language;

		public int fontSize;
	}

	private Text textComponent;

	/// <summary>
	/// Lookup key passed to SimpleLocalization; OnLanguageChange also measures the key itself as
	/// the reference width and compares it against many literal strings to choose hard-coded sizes.
	/// </summary>
	[TextArea]
	public string key;

	/// <summary>
	/// Pixel width of the key and of the translated text, as measured by CalculateLengthOfText at
	/// the Text's current font and size; both are rewritten on every language change.
	/// </summary>
	public float EnglishLength;

	public float CurrentLength;

	public int fontChannel;

	private Vector2 currenty;

	/// <summary>
	/// Optional object placed beside the text; its anchored x is set from a per-key offset times a
	/// width multiplier.
	/// </summary>
	public GameObject FollowKey;

	/// <summary>
	/// Optional transform applied to the translated string before display; when null the string is
	/// shown unchanged.
	/// </summary>
	public Func<string, string> func;

	public List<RectSizeMatch> overrideRectSize = new List<RectSizeMatch>();

	public List<FontSizeMatch> overrideFontSize = new List<FontSizeMatch>();

	private Vector2 defaultRectSize;

	private int defaultFontSize;

	/// <summary>
	/// True while a WaitLoad coroutine is pending, so repeated UpdateText calls before loading
	/// start only one coroutine.
	/// </summary>
	private bool waitUpdate;

	private RectTransform rectTransform;

	/// <summary>
	/// Optional element that OnLanguageChange shifts 20 units right of its first recorded position.
	/// </summary>
	public localizationSp localizationSp;

	private Font defaultFont;

	private float fontSize;

	/// <summary>
	/// defaultSpPosition is captured once, on the first language change, so the +20 offset is
	/// always applied from the original position and does not accumulate over repeated calls.
	/// </summary>
	private bool spPositionSaved;

	private Vector3 defaultSpPosition;

	private void Awake()
	{
		textComponent = GetComponent<Text>();
	}

	/// <summary>
	/// Returns the summed advance widths, in pixels, of each character of message rendered with
	/// tex's font and size. Glyphs are requested into the font texture first so GetCharacterInfo
	/// has data for them. Example: advances of 12, 9 and 9 give 30.
	/// </summary>
	private float CalculateLengthOfText(string message, Text tex)
	{
		int num = 0;
		Font font = tex.font;
		font.RequestCharactersInTexture(message, tex.fontSize, tex.fontStyle);
		CharacterInfo characterInfo = default(CharacterInfo);
		foreach (char c in message.ToCharArray())
		{
			font.GetCharacterInfo(c, out characterInfo, tex.fontSize);
			num += characterInfo.advance;
		}
		return num;
	}

	/// <summary>
	/// Captures the size, font and font size that later language changes fall back to; it reads
	/// textComponent, so Awake must have run first.
	/// </summary>
	protected override void Initialize()
	{
		rectTransform = GetComponent<RectTransform>();
		defaultRectSize = rectTransform.sizeDelta;
		defaultFont = textComponent.font;
		currenty = (textComponent.transform as RectTransform).anchoredPosition;
		defaultFontSize = textComponent.fontSize;
	}

	/// <summary>
	/// Looks up the translation for key and, when func is set, passes it through func.
	/// </summary>
	private string GetLocalizedText()
	{
		return (func == null) ? SimpleLocalization.Instance.GetText(key) : func(SimpleLocalization.Instance.GetText(key));
	}

	protected override void OnLanguageChange(SystemLanguage language)
	{
		// Both widths are measured with whatever font and size the Text has before this call
		// switches them, so the ratio reflects the previous settings. Example: a key 200 px wide
		// whose translation is 300 px gives num = 1.5.
		EnglishLength = CalculateLengthOfText(key, textComponent);
		CurrentLength = CalculateLengthOfText(SimpleLocalization.Instance.GetText(key), textComponent);
		float num = CurrentLength / EnglishLength;
		// The color is read here and written back after the font and size changes below.
		Color color = GetComponent<Text>().color;
		// The starting font decides the result. If it matched channel 2's font, English keeps
		// channel 2 and other languages render bold; otherwise English uses channel 0 and others
		// use normal style. Thai always uses channel 3, and every other language uses channel 1.
		if (language == SystemLanguage.English)
		{
			if (defaultFont == SimpleLocalization.Instance.fontChannelList[2].fontInfoList[0].font)
			{
				textComponent.font = SimpleLocalization.Instance.fontChannelList[2].fontInfoList[0].font;
			}
			else
			{
				textComponent.font = SimpleLocalization.Instance.fontChannelList[0].fontInfoList[0].font;
			}
		}
		else if (language == SystemLanguage.Thai)
		{
			if (defaultFont == SimpleLocalization.Instance.fontChannelList[2].fontInfoList[0].font)
			{
				FontStyle fontStyle = FontStyle.Bold;
				textComponent.fontStyle = fontStyle;
			}
			else
			{
				FontStyle fontStyle2 = FontStyle.Normal;
				textComponent.fontStyle = fontStyle2;
			}
			textComponent.font = SimpleLocalization.Instance.fontChannelList[3].fontInfoList[0].font;
		}
		else
		{
			if (defaultFont == SimpleLocalization.Instance.fontChannelList[2].fontInfoList[0].font)
			{
				FontStyle fontStyle3 = FontStyle.Bold;
				textComponent.fontStyle = fontStyle3;
			}
			else
			{
				FontStyle fontStyle4 = FontStyle.Normal;
				textComponent.fontStyle = fontStyle4;
			}
			textComponent.font = SimpleLocalization.Instance.fontChannelList[1].fontInfoList[0].font;
		}
		// The first override matching the language wins. When the translation is wider than the
		// key, the size is divided by the ratio and truncated: an override of 40 with num 1.5
		// gives 26, while with num 0.9 it stays 40. Without a matching entry, the size from
		// Initialize is used.
		int num2 = defaultFontSize;
		List<FontSizeMatch>.Enumerator enumerator = overrideFontSize.GetEnumerator();
		while (enumerator.MoveNext())
		{
			FontSizeMatch current = enumerator.Current;
			if (current.language == language)
			{
				if (num > 1f)
				{
					num2 = (int)((float)current.fontSize / num);
					break;
				}
				num2 = current.fontSize;
				break;
			}
		}
		textComponent.fontSize = num2;
		textComponent.color = color;
		// The per-key fixes below run in order, and later ones win; for example, "Free" in German
		// is set to 25 here and then to 32 further down.
		if (key == "Try")
		{
			if (language == SystemLanguage.German || language == SystemLanguage.Russian)
			{
				textComponent.fontSize = 25;
			}
			else
			{
				textComponent.fontSize = num2;
			}
		}
		if (key == "Free")
		{
			if (language == SystemLanguage.Vietnamese || language == SystemLanguage.Russian || language == SystemLanguage.German || language == SystemLanguage.Thai)
			{
				textComponent.fontSize = 25;
			}
			else
			{
				textComponent.fontSize = num2;
			}
		}
		if (key == "LEVEL UP" && (language == SystemLanguage.German || language == SystemLanguage.Portuguese || language == SystemLanguage.Spanish))
		{
			textComponent.fontSize = 66;
		}
		else if (key == "LEVEL UP")
		{
			if (language == SystemLanguage.Russian)
			{
				textComponent.fontSize = 58;
			}
			else
			{
				textComponent.fontSize = 75;
			}
		}
		if (key == "Equipped")
		{
			if (language == SystemLanguage.Vietnamese)
			{
				textComponent.fontSize = 35;
			}
			if (language == SystemLanguage.Thai)
			{
				textComponent.fontSize = 50;
			}
			if (language == SystemLanguage.Russian || language == SystemLanguage.Italian)
			{
				textComponent.fontSize = 40;
			}
		}
		if (key == "Equip")
		{
			if (language == SystemLanguage.Thai)
			{
				textComponent.fontSize = 50;
			}
			if (language == SystemLanguage.Russian || language == SystemLanguage.Italian)
			{
				textComponent.fontSize = 40;
			}
			if (language == SystemLanguage.Vietnamese)
			{
				textComponent.fontSize = 35;
			}
		}
		if (key == "Free" && language == SystemLanguage.German)
		{
			textComponent.fontSize = 32;
		}
		if (key == "NO POP-UP ADs" && language == SystemLanguage.Vietnamese)
		{
			textComponent.fontSize = 40;
		}
		if (key == "TRIPLE REWARDS!" && language == SystemLanguage.Vietnamese)
		{
			textComponent.fontSize = 40;
		}
		if (language == SystemLanguage.Spanish && (key == "Get Free" || key == "Remove Pop-up ADs"))
		{
			textComponent.fontSize = 48;
		}
		// Same first-match rule as the font size: a matching entry replaces sizeDelta, otherwise
		// the size captured in Initialize is restored.
		Vector2 vector3 = defaultRectSize;
		List<RectSizeMatch>.Enumerator enumerator2 = overrideRectSize.GetEnumerator();
		while (enumerator2.MoveNext())
		{
			RectSizeMatch current2 = enumerator2.Current;
			if (current2.language == language)
			{
				vector3 = current2.rectSize;
				break;
			}
		}
		rectTransform.sizeDelta = vector3;
		// Arabic strings go through ArabicFixer before display; every other language is shown as
		// returned.
		if (language == SystemLanguage.Arabic)
		{
			textComponent.text = ArabicSupport.ArabicFixer.Fix(GetLocalizedText());
		}
		else
		{
			textComponent.text = GetLocalizedText();
		}
		// num3 is the base x offset for FollowKey and num is reused as its multiplier; a key that
		// matches no case keeps num3 at 0, which puts FollowKey at x 0.
		if (FollowKey != null)
		{
			float num3 = 0f;
			switch (key)
			{
			case "addetail":
			{
				// The multiplier starts as translated width over 768, so 900 px gives about 1.17
				// and anything above 1.2 becomes 1.15; listed languages then replace it with fixed
				// values. Text 840 px or wider also lifts FollowKey by 22.5. This case positions
				// FollowKey itself, and the shared placement after the switch skips it.
				float y = 0f;
				num3 = -400f;
				num = CurrentLength / 768f;
				if (num > 1.2f)
				{
					num = 1.15f;
				}
				if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
				{
					num = 0.95f;
				}
				switch (language)
				{
				case SystemLanguage.Arabic:
					num = 0.85f;
					break;
				case SystemLanguage.French:
					num = 0.85f;
					break;
				case SystemLanguage.German:
					num = 0.9f;
					break;
				case SystemLanguage.Indonesian:
					num = 1f;
					break;
				case SystemLanguage.Italian:
					num = 0.9f;
					break;
				case SystemLanguage.Korean:
					num = 1f;
					break;
				case SystemLanguage.Portuguese:
					num = 0.7f;
					break;
				case SystemLanguage.Russian:
					num = 1.05f;
					break;
				case SystemLanguage.Spanish:
					num = 1.05f;
					break;
				case SystemLanguage.Thai:
					num = 0.85f;
					break;
				case SystemLanguage.Vietnamese:
					num = 1.05f;
					break;
				}
				if (CurrentLength >= 840f)
				{
					y = 22.5f;
				}
				(FollowKey.transform as RectTransform).anchoredPosition = new Vector2(num3 * num, y);
				break;
			}
			case "Try":
				// The width ratio is capped at 2, with Russian forced to 2.27. German and Russian
				// also move the text itself to x 126 instead of 136.
				num3 = -36.9f;
				if (num >= 2f)
				{
					num = 2f;
				}
				if (language == SystemLanguage.Russian)
				{
					num = 2.27f;
				}
				if (language == SystemLanguage.German || language == SystemLanguage.Russian)
				{
					(textComponent.transform as RectTransform).anchoredPosition = new Vector2(126f, 0f);
				}
				else
				{
					(textComponent.transform as RectTransform).anchoredPosition = new Vector2(136f, 0f);
				}
				break;
			case "Frees":
			{
				// The ratio is clamped to between 1 and 1.53, then replaced per language. Example:
				// a ratio of 0.8 becomes 1, so FollowKey lands at x -55.
				num3 = -55f;
				if (num >= 1.5f)
				{
					num = 1.53f;
				}
				if (num <= 1f)
				{
					num = 1f;
				}
				if (language == SystemLanguage.English)
				{
					textComponent.lineSpacing = 0.1f;
				}
				else
				{
					textComponent.lineSpacing = 1f;
				}
				Vector2 anchoredPosition2 = (textComponent.transform as RectTransform).anchoredPosition;
				if (language == SystemLanguage.Arabic)
				{
					(textComponent.transform as RectTransform).anchoredPosition = new Vector2(anchoredPosition2.x, 10f);
					num = 0.75f;
				}
				else
				{
					(textComponent.transform as RectTransform).anchoredPosition = new Vector2(anchoredPosition2.x, 0f);
				}
				if (language == SystemLanguage.German)
				{
					num = 1.61f;
					textComponent.fontSize = 45;
				}
				if (FollowKey.name == "Wel")
				{
					textComponent.fontSize = 51;
				}
				if (language == SystemLanguage.Thai)
				{
					textComponent.fontSize = 50;
				}
				if (language == SystemLanguage.Vietnamese)
				{
					textComponent.fontSize = 40;
				}
				if (language == SystemLanguage.English)
				{
					num = 1f;
				}
				if (language == SystemLanguage.Russian || language == SystemLanguage.French || language == SystemLanguage.Spanish || language == SystemLanguage.Indonesian)
				{
					num = 1.55f;
				}
				break;
			}
			case "Free":
			{
				// Only the upper cap applies here, so a ratio below 1 passes through unchanged.
				// For Thai, FollowKey is placed directly at (-30, 0) and the shared placement
				// below is skipped.
				num3 = -48f;
				if (num >= 1.5f)
				{
					num = 1.53f;
				}
				if (language == SystemLanguage.English)
				{
					textComponent.lineSpacing = 0.1f;
				}
				else
				{
					textComponent.lineSpacing = 1f;
				}
				Vector2 anchoredPosition3 = (textComponent.transform as RectTransform).anchoredPosition;
				if (language == SystemLanguage.Arabic)
				{
					(textComponent.transform as RectTransform).anchoredPosition = new Vector2(anchoredPosition3.x, 10f);
					num = 0.75f;
				}
				else
				{
					(textComponent.transform as RectTransform).anchoredPosition = new Vector2(anchoredPosition3.x, 0f);
				}
				if (language == SystemLanguage.German)
				{
					num = 1.61f;
				}
				if (FollowKey.name == "Wel")
				{
					textComponent.fontSize = 51;
				}
				if (language == SystemLanguage.Thai)
				{
					textComponent.fontSize = 50;
					(FollowKey.transform as RectTransform).anchoredPosition = new Vector2(-30f, 0f);
				}
				if (language == SystemLanguage.Vietnamese)
				{
					textComponent.fontSize = 40;
				}
				if (language == SystemLanguage.Russian)
				{
					textComponent.fontSize = 30;
					num = 1.7f;
				}
				if (language == SystemLanguage.Indonesian)
				{
					num = 1.53f;
				}
				break;
			}
			case "DOUBLE YOUR REWARDS!":
				// A fixed multiplier of 1.25 replaces the measured ratio and is then adjusted per
				// language; English here gives -106 × 1.2 = -127.2.
				num3 = -106f;
				textComponent.fontStyle = FontStyle.Bold;
				textComponent.fontSize = 42;
				num = 1.25f;
				if (language == SystemLanguage.German)
				{
					num = 1.48f;
					textComponent.fontSize = 38;
				}
				if (language == SystemLanguage.Italian)
				{
					num = 1.48f;
				}
				if (language == SystemLanguage.Spanish)
				{
					num = 1.51f;
					textComponent.fontSize = 38;
				}
				if (language == SystemLanguage.Russian)
				{
					num = 1.06f;
				}
				if (language == SystemLanguage.ChineseTraditional || language == SystemLanguage.ChineseSimplified)
				{
					num = 0.95f;
				}
				if (language == SystemLanguage.English)
				{
					textComponent.fontSize = 48;
					num = 1.2f;
					textComponent.lineSpacing = 1f;
				}
				break;
			case "Continue":
				// The multiplier is fixed at 1, so num3 alone sets the offset; languages not
				// listed keep num3 at 0.
				num = 1f;
				textComponent.fontStyle = FontStyle.Bold;
				textComponent.fontSize = 46;
				if (language == SystemLanguage.Portuguese || language == SystemLanguage.Vietnamese || language == SystemLanguage.English || language == SystemLanguage.German || language == SystemLanguage.Spanish)
				{
					num3 = -25f;
				}
				if (language == SystemLanguage.Thai)
				{
					textComponent.fontSize = 50;
					num3 = -55f;
				}
				if (language == SystemLanguage.Italian)
				{
					num3 = -35f;
				}
				if (language == SystemLanguage.Arabic || language == SystemLanguage.Korean || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional || language == SystemLanguage.Japanese)
				{
					num3 = -65f;
				}
				if (language == SystemLanguage.Russian)
				{
					num3 = 0f;
					textComponent.fontSize = 45;
				}
				break;
			case "Get":
			{
				num = 1f;
				textComponent.fontStyle = FontStyle.Bold;
				// Looks up a child named "Icon (1)" under the text's parent and moves it along
				// with FollowKey; a language not listed leaves num3 at 0 and the icon where it
				// was.
				RectTransform iconTransform = textComponent.transform.parent.Find("Icon (1)") as RectTransform;
				switch (language)
				{
				case SystemLanguage.Arabic:
					num3 = 23f;
					iconTransform.anchoredPosition = new Vector2(-164f, 0f);
					break;
				case SystemLanguage.English:
					num3 = -55f;
					iconTransform.anchoredPosition = new Vector2(-85f, 0f);
					break;
				case SystemLanguage.German:
					num3 = 3f;
					iconTransform.anchoredPosition = new Vector2(-146f, 0f);
					break;
				case SystemLanguage.Italian:
					num3 = 12f;
					iconTransform.anchoredPosition = new Vector2(-150f, 0f);
					break;
				case SystemLanguage.Japanese:
					num3 = -33f;
					iconTransform.anchoredPosition = new Vector2(-104f, 0f);
					break;
				case SystemLanguage.Korean:
					num3 = -40f;
					iconTransform.anchoredPosition = new Vector2(-106f, 0f);
					break;
				case SystemLanguage.Portuguese:
					num3 = -30f;
					iconTransform.anchoredPosition = new Vector2(-115f, 0f);
					break;
				case SystemLanguage.Russian:
					num3 = 23f;
					iconTransform.anchoredPosition = new Vector2(-164f, 0f);
					break;
				case SystemLanguage.Spanish:
					num3 = 3f;
					iconTransform.anchoredPosition = new Vector2(-146f, 0f);
					break;
				case SystemLanguage.Thai:
					num3 = -36f;
					iconTransform.anchoredPosition = new Vector2(-106f, 0f);
					break;
				case SystemLanguage.Vietnamese:
					num3 = -28f;
					iconTransform.anchoredPosition = new Vector2(-112f, 0f);
					break;
				case SystemLanguage.ChineseSimplified:
					num3 = -33f;
					iconTransform.anchoredPosition = new Vector2(-104f, 0f);
					break;
				case SystemLanguage.ChineseTraditional:
					num3 = -33f;
					iconTransform.anchoredPosition = new Vector2(-104f, 0f);
					break;
				}
				break;
			}
			case "Diamonds":
				// The ratio is used as measured, except that the listed languages use 0.55,
				// placing FollowKey at x 66.
				num3 = 120f;
				if (language == SystemLanguage.Arabic || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional || language == SystemLanguage.Thai)
				{
					num = 0.55f;
				}
				break;
			}
			// Shared placement: x = num3 × num, y = 0. Example: "Try" with a ratio of 1.5 gives
			// -36.9 × 1.5 = -55.35.
			if (key != "addetail" && !(key == "Free" && language == SystemLanguage.Thai))
			{
				(FollowKey.transform as RectTransform).anchoredPosition = new Vector2(num3 * num, 0f);
			}
			// "zgf" has no case above, so num still holds the width ratio from the top; this
			// overrides the zero placement and then raises the "TapBGSize" event.
			if (key == "zgf")
			{
				(FollowKey.transform as RectTransform).anchoredPosition = new Vector2(36f * num, 22f);
				EventHandler.ExecuteEvent("TapBGSize");
			}
		}
		// Runs for every key: English gets 0.1 and other languages get 1, and the keys listed next
		// get 1 in every language.
		if (language == SystemLanguage.English)
		{
			textComponent.lineSpacing = 0.1f;
		}
		else
		{
			textComponent.lineSpacing = 1f;
		}
		if (key == "This is a music game. Please use  headphones for best experience." || key == "Need {0}% more to get 100% achievemnet" || key == "Need { 0}% more to get New Best!" || key == "New High Score:{0}!! Can you Beat me like a Master of Rhythm?" || key == "The only chance to get double rewards in this song, tap to get now!" || key == "DOUBLE YOUR REWARDS!" || key == "Double click to quit" || key == "Request failed, please try later." || key == "TRIPLE REWARDS!")
		{
			textComponent.lineSpacing = 1f;
		}
		// Uses num2, the size before the per-key fixes, so an override of 40 becomes 32.
		if (language == SystemLanguage.French && key == "Loading")
		{
			textComponent.fontSize = (int)((float)num2 * 0.8f);
		}
		if (language == SystemLanguage.Indonesian && key == "Required")
		{
			textComponent.fontSize = 30;
		}
		if (this.localizationSp != null)
		{
			if (!spPositionSaved)
			{
				defaultSpPosition = this.localizationSp.rectTransform.anchoredPosition3D;
				spPositionSaved = true;
			}
			this.localizationSp.rectTransform.anchoredPosition3D = defaultSpPosition + new Vector3(20f, 0f, 0f);
		}
	}

	/// <summary>
	/// Refreshes only the string, leaving font, size and layout unchanged; before the localization
	/// data is loaded, it defers to WaitLoad.
	/// </summary>
	public void UpdateText()
	{
		if (SimpleLocalization.Instance.IsLoad)
		{
			textComponent.text = ((SimpleLocalization.Instance.Language == SystemLanguage.Arabic) ? ArabicSupport.ArabicFixer.Fix(GetLocalizedText()) : GetLocalizedText());
		}
		else if (!waitUpdate)
		{
			waitUpdate = true;
			StartCoroutine(WaitLoad());
		}
	}

	/// <summary>
	/// Polls once per frame until loading finishes, then sets the text the same way UpdateText does
	/// and clears waitUpdate so a later call can wait again.
	/// </summary>
	private IEnumerator WaitLoad()
	{
		while (!SimpleLocalization.Instance.IsLoad)
		{
			yield return null;
		}
		string text = GetLocalizedText();
		textComponent.text = ((SimpleLocalization.Instance.Language == SystemLanguage.Arabic) ? ArabicSupport.ArabicFixer.Fix(text) : text);
		waitUpdate = false;
	}
}
