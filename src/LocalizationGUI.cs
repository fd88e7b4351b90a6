/*
 * The language picker: one label per Constants.LANG_NAME entry. Picking a language stores it,
 * restarts Localization with it and reopens the screen beneath so its texts follow: settings, or
 * on a first start the main menu, where a player in the EU who has not answered yet is then asked
 * about personalized ads.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationGUI : Popup
{
    public Text[] langLbls;
    [HideInInspector]
    public bool fromStart;

    public override void create()
    {
        for (int i = 0; i < langLbls.Length; i++)
        {
            langLbls[i].text = Constants.LANG_NAME[i];
        }
    }

    // lang: a Constants.eSupportedLangs value (English = 1).
    public void onSelectLang(int lang)
    {
        GUI2D.playTapSound();

        User.Instance.SupportedLang = (Constants.eSupportedLangs)lang;
        User.Instance.isLangSet = true;
        User.Instance.saveData();
        Localization.Instance.init(User.Instance.SupportedLang);

        close();

        if (!fromStart)
        {
            GUI2D.Instance.ReloadSettingsGUI();
        }
        else
        {
            GUI2D.Instance.ShowMainMenuGUI();
            if (Util.isFromEURegion() && User.Instance.UserWantToSeeAD == 0)
            {
                GUI2D.Instance.CreateUserConsentPopup(0);
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            close();
        }
    }
}
