/*
 * Keeps a language toggle in step with the current localization language. Start selects the toggle
 * whose language matches. ChangeLanguage asks for a switch when a toggle turns on, and swaps the
 * icon sprite on every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageChangeButton : MonoBehaviour
{
    public SystemLanguage language;
    Image image;
    // Start is called before the first frame update
    void Start()
    {
        Toggle t = GetComponent<Toggle>();
        image = GetComponentInChildren<Image>();
        if (SimpleLocalization.Instance.Language == language)
        {
            t.isOn = true;
            this.image.sprite = Facade.Instance.GetSprite("icon_select");
        }
        else
        {
            t.isOn = false;
        }
        // Subscribing after the initial isOn assignment keeps that assignment from calling
        // ChangeLanguage.
        t.onValueChanged.AddListener(ChangeLanguage);
    }

    public void ChangeLanguage(bool b)
    {
        if(b && SimpleLocalization.Instance.Language != language)
        {
            Facade.Instance.ChangeLanguage(language, gameObject);
        }
        this.image.sprite = Facade.Instance.GetSprite(b ? "icon_select" : "icon_normal");
    }
}
