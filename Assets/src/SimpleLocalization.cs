/*
 * Loads localized strings from per-language XML files and serves text, fonts and sprites for the
 * current language through a lazily created singleton. Files are read from a version-specific
 * cache folder. A language missing there is first copied from StreamingAssets by a coroutine,
 * after which SetLanguage runs again and loads it. Parsed languages stay in memory, and listeners
 * are told when a change starts and when it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;
using System.IO;

public class SimpleLocalization : MonoBehaviour
{

	
	[Serializable]
	public class FontInfo
	{
		public Font font;
		public SystemLanguage Language;
	}

	[Serializable]
	public class FontChannel
	{
		public List<FontInfo> fontInfoList;
	}

	public List<FontChannel> fontChannelList;
	
	private LocalizationSprite localizationSprite = new LocalizationSprite();

	private SystemLanguage m_language = SystemLanguage.English;

	private bool m_isLoad = false;

	private Dictionary<SystemLanguage, Dictionary<string, string>> m_textDict;
	private string fullPath = "";

	public SystemLanguage k_defaultLanguage = SystemLanguage.English;

	public static SystemLanguage setupLanguage = SystemLanguage.English;

	private static SimpleLocalization m_instance = null;

	/// <summary>
	/// First access instantiates the SimpleLocalization prefab from Resources, keeps it across
	/// scene loads and runs Setup, which loads setupLanguage.
	/// </summary>
	public static SimpleLocalization Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance =
					Instantiate(Resources.Load<GameObject>("SimpleLocalization"))
						.GetComponent<SimpleLocalization>();
				DontDestroyOnLoad(m_instance.gameObject);
				m_instance.Setup();
			}

			return m_instance;
		}
	}

	public bool IsLoad => m_isLoad;

	public SystemLanguage Language => m_language;

	private event Action<SystemLanguage> m_languageListener;

	public void AddListener(Action<SystemLanguage> listener)
	{
		m_languageListener += listener;
	}

	/// <summary>
	/// Static so callers can unregister during teardown without creating the singleton when none
	/// exists.
	/// </summary>
	public static void RemoveListener(Action<SystemLanguage> listener)
	{
		if (m_instance != null)
		{
			m_instance.m_languageListener -= listener;
		}
	}

	public Font GetFont(int channel)
	{
		return GetFont(m_language, channel);
	}

	/// <summary>
	/// A language with no parsed text falls back to k_defaultLanguage. An out-of-range channel or
	/// no matching entry returns null.
	/// </summary>
	public Font GetFont(SystemLanguage language, int channel)
	{
		SystemLanguage finalLanguage = language;
		if (!m_textDict.ContainsKey(finalLanguage))
		{
			finalLanguage = k_defaultLanguage;
		}

		if (channel < fontChannelList.Count)
		{
			foreach (var fontInfo in fontChannelList[channel].fontInfoList)
			{
				if (fontInfo.Language == finalLanguage)
				{
					return fontInfo.font;
				}
			}
		}

		return null;
	}

	[ContextMenu("ResetLanguage")]
	public void ResetLanguage()
	{
		SetLanguage(k_defaultLanguage);
	}

	/// <summary>
	/// With no cached file, IsLoad stays false and the start event fires, while the finish event
	/// waits for LoadText to call back in. With a cached file, loading, both kinds of listener
	/// calls and setting IsLoad to true all happen in this call.
	/// </summary>
	public void SetLanguage(SystemLanguage language)
	{
		Debug.LogWarning("[Localization] change language to " + language);
		m_language = language;
		if (!File.Exists(fullPath + Language + ".xml"))
		{
			m_isLoad = false;
			if (onLanguageChangeStart != null)
			{
				onLanguageChangeStart(language);
			}

			StartCoroutine(LoadText(language));
		}
		else
		{
			LoadLanguage(language);
			if (m_languageListener != null)
			{
				m_languageListener(m_language);
			}

			if (onLanguageChangeFinish != null)
			{
				onLanguageChangeFinish(m_language);
			}

			m_isLoad = true;
			Debug.Log("[Localization] language change finished");
		}
	}

	/// <summary>
	/// Each language is parsed once and kept. The path uses Language, which SetLanguage has just
	/// set to the same value. Each child of the document's first node adds its name attribute as
	/// key and its inner text as value, so a repeated name throws.
	/// </summary>
	public void LoadLanguage(SystemLanguage language)
	{
		Dictionary<string, string> dict = null;
		if (!m_textDict.TryGetValue(language, out dict))
		{
			dict = new Dictionary<string, string>();
			XmlDocument doc = new XmlDocument();
			doc.Load(fullPath + Language + ".xml");
			m_textDict.Add(language, dict);
			XmlNode xmlRoot = doc.FirstChild;
			XmlNode xmlElement = xmlRoot.FirstChild;
			while (xmlElement != null)
			{
				string key = (xmlElement as XmlElement).GetAttribute("name");
				string value = xmlElement.InnerText;

				dict.Add(key, value);

				xmlElement = xmlElement.NextSibling;
			}

			Debug.Log("load language xml finish");
		}
	}

	private event Action<SystemLanguage> onLanguageChangeStart;
	private event Action<SystemLanguage> onLanguageChangeFinish;

	public void AddLanguageChangeStartListener(Action<SystemLanguage> action)
	{
		onLanguageChangeStart += action;
	}

	public void AddLanguageChangeFinishListerer(Action<SystemLanguage> action)
	{
		onLanguageChangeFinish += action;
	}

	public Sprite GetSpriteByName(string spriteName)
	{
		return localizationSprite.GetSpriteByName(Language, spriteName);
	}

	public string GetText(string key)
	{
		return GetText(key, m_language);
	}

	public string GetTextFixArabic(string key)
	{
		if (SystemLanguage.Arabic == Language)
		{
			return ArabicSupport.ArabicFixer.Fix(GetText(key, m_language));
		}

		return GetText(key, m_language);
	}

	public string GetText(string key, SystemLanguage language)
	{
		Dictionary<string, string> dict = null;

		// Falls back to the default language only when the requested one is not loaded at all. A
		// missing key in a loaded language returns "[ERROR]" without checking the default.
		if (m_textDict.TryGetValue(language, out dict) || m_textDict.TryGetValue(k_defaultLanguage, out dict))
		{
			string txt = "";
			if (dict.TryGetValue(key, out txt))
			{
				return txt;
			}
			else
			{
				Debug.Log("[Localization]now language:" + language + ", no key:" + key);
				return "[ERROR]";
			}
		}
		else
		{
			if (!m_textDict.TryGetValue(language, out dict))
			{
				Debug.Log("这个语言可能没被载入");
			}

			Debug.Log("[Localization]now language" + language + ", no key:" + key);
			return "[ERROR]";
		}
	}

	private void Setup()
	{
		if (Application.isEditor)
		{
			// The cache folder includes Application.version, so each app version keeps its own
			// copy of the XML files.
			fullPath = Application.dataPath + "/../LocalAssets/_assets/v" + Application.version + "/Localization/";
		}
		else
		{
			fullPath = Application.persistentDataPath + "/v" + Application.version + "/Localization/";
		}

		Debug.Log("[Localization] readPath" + fullPath);
		if (!Directory.Exists(fullPath))
		{
			Directory.CreateDirectory(fullPath);
		}

		m_textDict = new Dictionary<SystemLanguage, Dictionary<string, string>>();
		SetLanguage(setupLanguage);
	}

	private IEnumerator LoadText(SystemLanguage language)
	{
		string path = Application.streamingAssetsPath + "/Localization/" + language + ".xml";
		Debug.Log("start load path:" + path);
		var www = new WWW(path);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			// The downloaded text is written as UTF-8 into the cache so the second SetLanguage
			// call finds it. A failed download switches to the default language instead.
			File.WriteAllBytes((fullPath + language + ".xml"), System.Text.Encoding.UTF8.GetBytes(www.text));
			SetLanguage(language);
		}
		else
		{
			Debug.LogWarning("[Localization]load failed :" + www.error);
			SetLanguage(k_defaultLanguage);
		}
	}
}
