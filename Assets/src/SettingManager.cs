/*
 * Runs the settings screen: Start hides a fixed set of rows, sets the viewport size and paints the
 * sound, music, vibration and choose-mode switches from Facade state and player data. Each click
 * handler flips one setting and repaints its on/off sprites, while the language row swaps the
 * Chooses panel for a Language sub-panel that Facade's close-setting action reverses. A
 * new-version hint is raised at start when Facade already knows of an update and again on each
 * NewVersion event. Other handlers open pop-up windows, a social page, the music adjustment panel
 * and upgrade checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SettingManager : MonoBehaviour
{
    /// <summary>
    /// Rows are addressed by index in Start and Update, so inspector order matters and the list
    /// needs at least 13 entries.
    /// </summary>
    public List<GameObject> buttons = new List<GameObject>();
    public GameObject SoundControl;
    public GameObject BGMControl;
    public GameObject chooses;
    public GameObject LanguagesPanel;
    public Text NowLanguage;
    public RectTransform viewport;

    public Image SoundEffect1;
    public Image SoundEffect2;
    public Image BGM1;
    public Image BGM2;
    public ScrollRect ScrollRect;
    /// <summary>
    /// Viewport size captured in Start before it is overwritten; Update shrinks the view from it
    /// once pop-up ads are removed.
    /// </summary>
    Vector2 size;
    public GameObject musicadj;

    public Image VibrateSwitchSprite;
    public Image chooseModeSwitchImage;

    public UnityEvent showVersionHint;

    void Start()
    {
        // Covers an update found before this screen opened; the NewVersion event below covers
        // later ones.
        if (Facade.Instance.newVersionFind)
        {
            showVersionHint.Invoke();
        }
        EventHandler.RegisterEvent<NewVersionData>("NewVersion", _ =>
        {
            showVersionHint.Invoke();
        });

        // Read before the size is set to 1080 by 2030 below, so it keeps the scene's own value.
        size = viewport.sizeDelta;
        chooses = GameObject.Find("Chooses");
        // Adds a handler each time Start runs; it hides the language sub-panel and shows the
        // Chooses panel again.
        Facade.Instance.onCloseSettingAction += ()=> {
            transform.Find("Bg/Language").gameObject.SetActive(false);
            chooses.gameObject.SetActive(true);
        };
        buttons[buttons.Count - 1].gameObject.SetActive(false);
        buttons[8].gameObject.SetActive(false);
        buttons[0].gameObject.SetActive(false);
        buttons[1].gameObject.SetActive(false);
        buttons[2].gameObject.SetActive(false);
        buttons[6].gameObject.SetActive(false);
        buttons[10].gameObject.SetActive(false);
        buttons[11].gameObject.SetActive(false);
        buttons[12].gameObject.SetActive(false);
        viewport.sizeDelta = new Vector2(1080, 2030);
        bool b;
        // Sound and music use the same sprite pair: icon_ON with icon_set_se when on, icon_off
        // with icon_set_se02@2x when off.
        b = Facade.Instance.SoundEffect;
        if (b == true)
        {
            SoundEffect2.sprite = Facade.Instance.GetSprite("icon_set_se");
            SoundEffect1.sprite = Facade.Instance.GetSprite("icon_ON");
        }
        else
        {
            SoundEffect2.sprite = Facade.Instance.GetSprite("icon_set_se02@2x");
            SoundEffect1.sprite = Facade.Instance.GetSprite("icon_off");
        }

        b = Facade.Instance.BGM;
        if (b == true)
        {
            BGM1.sprite = Facade.Instance.GetSprite("icon_ON");
            BGM2.sprite = Facade.Instance.GetSprite("icon_set_se");
        }
        else
        {
            BGM1.sprite = Facade.Instance.GetSprite("icon_off");
            BGM2.sprite = Facade.Instance.GetSprite("icon_set_se02@2x");
        }

        // The key is set to the language name alongside the text, so the label's localization key
        // and its shown text agree.
        NowLanguage.GetComponent<LocalizationText>().key = SimpleLocalization.Instance.Language.ToString();
        NowLanguage.text = SimpleLocalization.Instance.GetTextFixArabic(SimpleLocalization.Instance.Language.ToString());

        UpdateVibrateUI();
        UpdateChooseModeUI();
    }

    void Update()
    {
        if (Facade.Instance.RemovePopAds)
        {
            buttons[2].gameObject.SetActive(false);
            // Runs every frame while ads are removed, hiding row 2 and setting the viewport to
            // width 0 and 180 below the captured height, e.g. 2000 gives 1820.
            viewport.sizeDelta = new Vector2(0, size.y - 180);
        }
    }

    /// <summary>
    /// Opens the pop-up at child i+1 of the first child and copies the clicked control's
    /// first-child text into the pop-up's nested text; ControlAboutUs passes 9, so child 10 opens.
    /// </summary>
    public void ShowPoPWindow(int i)
    {
        transform.GetChild(0).GetChild(i + 1).gameObject.SetActive(true);
        transform.GetChild(0).GetChild(i + 1).gameObject
            .transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text
         = EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Text>().text;
    }

    /// <summary>
    /// Flips BGM first, then paints from the new value and keeps BGMMute as its opposite.
    /// </summary>
    public void ControlBGM()
    {
        Facade.Instance.BGM = !Facade.Instance.BGM;
        if (Facade.Instance.BGM)
        {
            BGMControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se");
            BGMControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_ON");
            Facade.Instance.BGMMute = false;
        }
        else
        {
            BGMControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se02@2x");
            BGMControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_off");
            Facade.Instance.BGMMute = true;
        }
    }

    public void ShowMusicAdjustmentPanel()
    {
        musicadj.SetActive(true);
    }

    public void ControlSoundEffect()
    {
        // Paints from the old value and flips afterwards, so an off state gets the on sprites just
        // before SoundEffect turns true.
        if (Facade.Instance.SoundEffect == false)
        {
            SoundControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se");
            SoundControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_ON");
        }
        else
        {
            SoundControl.transform.GetChild(2).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_set_se02@2x");
            SoundControl.transform.GetChild(1).GetComponent<Image>().sprite = Facade.Instance.GetSprite("icon_off");
        }
        Facade.Instance.SoundEffect = !Facade.Instance.SoundEffect;
    }


    public void ControlLanguage()
    {

        // Reverse of the close-setting action registered in Start.
        transform.Find("Bg/Language").gameObject.SetActive(true);
        chooses.SetActive(false);
    }

    public void ClickToFB()
    {
        // With the app's package installed the page opens through its URL scheme, otherwise
        // through a web link.
        if (AppExists("com.facebook.katana"))
        {
            print("Click Facebook 1");
            Application.OpenURL("fb://page/000000000000000/");
        }
        else
        {
            print("Click Facebook 2");
            Application.OpenURL("https://www.facebook.com/example-page-000000000000000/");
        }

    }

    public void OnClickVibrate()
    {
        // Stored as an int: any nonzero value becomes 0 and 0 becomes 1; only turning it on
        // triggers the vibration call.
        Facade.Instance.playerData.Vibrate = Facade.Instance.playerData.Vibrate != 0 ? 0 : 1;
        if (Facade.Instance.playerData.Vibrate == 1)
        {
            Vibration.Vibrate(15);
        }
        UpdateVibrateUI();
    }

    public void OnClickChooseMode()
    {
        // Same 0/1 toggle as vibration, without the vibration call.
        Facade.Instance.playerData.ChooseMode = Facade.Instance.playerData.ChooseMode != 0 ? 0 : 1;
        UpdateChooseModeUI();
    }

    void UpdateVibrateUI()
    {
        VibrateSwitchSprite.sprite = Facade.Instance.playerData.Vibrate == 0 ? Facade.Instance.GetSprite("icon_off") : Facade.Instance.GetSprite("icon_ON");
    }

    void UpdateChooseModeUI()
    {
        chooseModeSwitchImage.sprite = Facade.Instance.playerData.ChooseMode == 0 ? Facade.Instance.GetSprite("icon_off") : Facade.Instance.GetSprite("icon_ON");
    }

    /// <summary>
    /// Asks the current Unity activity's Android package manager for installed packages and scans
    /// them, returning true on the first exact packageName match.
    /// </summary>
    bool AppExists(string pageName)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject apps = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
        int count = apps.Call<int>("size");

        for (int i = 0; i < count; i++)
        {
            AndroidJavaObject app = apps.Call<AndroidJavaObject>("get", i);
            string appname = app.Get<string>("packageName");
            if (appname.CompareTo(pageName) == 0)
            {
                return true;
            }
        }
        return false;
    }

    public void ClickToGP()
    {

    }

    public void ControlAboutUs()
    {
        ShowPoPWindow(9);
    }

    public void CheckUpGrade()
    {
        Facade.Instance.CheckUpgradeAndDown();
    }

    public void ShowUpdateHintPanel()
    {
        if (Facade.Instance.newVersionFind)
        {
            Facade.Instance.ShowUpdateHintPane("setting");
        }
    }
}
