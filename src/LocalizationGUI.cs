/*
 * The language picker: one label per Constants.LANG_NAME entry. Picking a language stores it,
 * restarts Localization with it and, opened from settings, reopens the settings screen so its
 * texts follow.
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
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            close();
        }
    }
}
