/*
 * Sprites drawn with words on them (the combo hints "Perfect", "Nice", ...), one set a language,
 * read from Resources/LocalizationSprite/<language>/<name>. A language without its own drawing of a
 * sprite shows the English one. Each sprite is loaded once.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationSprite
{
    private Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

    public Sprite GetSpriteByName(SystemLanguage language, string spriteName)
    {
        string path = "LocalizationSprite/" + language + "/" + spriteName;
        Sprite sprite;
        if (!cache.TryGetValue(path, out sprite))
        {
            sprite = Resources.Load<Sprite>(path);
            if (sprite == null && language != SystemLanguage.English)
            {
                sprite = GetSpriteByName(SystemLanguage.English, spriteName);
            }
            cache[path] = sprite;
        }
        return sprite;
    }
}
