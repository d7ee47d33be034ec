/*
 * Runs an information sub-panel that hides the panel it covers while open and shows it again on
 * close. Start stores and hides the parent's first child, and hooks a Close button found by path
 * when this panel has children. A panel named Language also collects its language rows, and the
 * toggle handler sets each row's icon to the select or normal sprite by comparing its label with
 * the current localization language and checking which row was clicked. Two methods open fixed
 * external pages in the browser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InformationManager : MonoBehaviour
{
    List<GameObject> buttons = new List<GameObject>();
    List<GameObject> toggles = new List<GameObject>();
    string Tips;

    public Transform parents;
    Transform AllChooses;
    public Text NowLanguage;

    void Start()
    {
        // The first sibling under the shared parent is the panel this one covers; it is stored
        // before being hidden so CloseThis and close can reactivate it.
        parents = transform.parent.GetChild(0);
        transform.parent.GetChild(0).gameObject.SetActive(false);

        if (transform.childCount > 0)
        {
            GameObject.Find("Close/Close").GetComponent<Button>().onClick.AddListener(CloseThis);
        }

        if (gameObject.name == "Language")
        {
            LanguagesManagers();
        }
    }

    void LanguagesManagers()
    {
        AllChooses = transform.Find("View");
        // Stops one short of childCount, so the last child under View is never treated as a
        // language row.
        for (int i = 0; i < AllChooses.childCount-1; i++)
        {
            toggles.Add(AllChooses.GetChild(i).gameObject);
        }
    }

    public void ToPolicy()
    {
        Application.OpenURL("https://static-host.example/Privacy/PrivacyPolicy.html");
    }

    public void ToTerm()
    {
        Application.OpenURL("https://docs.rhythmgame.example/terms.html");
    }

    void ChanggeLanguages(bool arg0)
    {
        SystemLanguage Nowlanguage = SimpleLocalization.Instance.Language;
        for (int i = 0; i < toggles.Count; i++)
        {
            if (toggles[i].transform.Find("Text").GetComponent<Text>().text == Nowlanguage.ToString())
            {
                toggles[i].transform.Find("Button/Button").GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_select");
            }
            if (EventSystem.current.currentSelectedGameObject.transform.parent.name == toggles[i].name)
            {
                EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_select");
            }
            else
            {
                toggles[i].transform.Find("Button/Button").GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_normal");
            }
        }
    }

    public void CloseThis()
    {
        parents.gameObject.SetActive(true);
        this.gameObject.SetActive(false);
    }

    void close()
    {
        if (EventSystem.current.currentSelectedGameObject.name == "Button")
        {
            NowLanguage.text = EventSystem.current.currentSelectedGameObject.transform.parent.Find("Text").GetComponent<Text>().text;
            parents.gameObject.SetActive(true);
            this.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        
    }
}
