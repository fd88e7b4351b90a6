/*
 * Edits settings on a staged copy. Start copies control method, quality, volumes and the
 * battery-save flag into the last* fields, and the controls change only those copies.
 * updateSettings writes back each value that differs, applies its side effects and saves once if
 * anything changed. It runs when leaving through onBack or onCredits. The screen also opens
 * language, more-games, purchase-restore and ad-consent flows through popups.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
using GalnoDex;

public class SettingsGUI : WindowGUI
{
    public Text controlLbl;
    public Image controlImg;
    public Text qualityLbl;
    public Slider[] sliders;
    public Text versionCOde;
    public Text batterySaveMode;
    public Image langFlag;
    public Text langlbl;
    public Button personalizedAds;
    private bool lastBatterySaveMode;
    /// <summary>
    /// The -1 values are placeholders until Start loads the user's real settings.
    /// </summary>
    private int lastControl = -1;
    private int lastQuality = -1;
    private float lastSoundVol = -1.0f;
    private float lastMusicVol = -1.0f;
    /// <summary>
    /// Indexed directly by lastControl, so it needs one entry for every value from STANDARD up to
    /// DPAD.
    /// </summary>
    private static readonly string[] controlTexts = { "STANDARD", "DPAD" };
    /// <summary>
    /// Indexed directly by lastQuality, so it needs one entry for every value from LOW up to ULTRA.
    /// </summary>
    private static readonly string[] qualityTexts = { "LOW", "MED", "HIGH", "ULTRA" };

    private void Start()
    {
        // Removed again in updateSettings.
        IAPManager.Instance.onRestorePurchaseOK += onRestorePurchaseOK;

        lastControl = User.Instance.ControlMethod;
        lastQuality = User.Instance.GraphicsQuality;
        lastMusicVol = User.Instance.MusicVolume;
        lastSoundVol = User.Instance.SoundVolume;
        lastBatterySaveMode = User.Instance.BatterySaveMode;
        updateBatterySaveMode();

        updateControlMethod();
        updateQuality();
        updateMusicVol();
        updateSoundVal();

        // A SupportedLang of 3 reads flags[2] and LANG_NAME[2].
        int langIndex = (int)User.Instance.SupportedLang - 1;
        langFlag.sprite = GUI2D.Instance.flags[langIndex];
        langlbl.text = Constants.LANG_NAME[langIndex];

        // The personalized-ads button shows only when Util.isFromEURegion returns true.
        personalizedAds.gameObject.SetActive(Util.isFromEURegion());

        versionCOde.text = "V" + Application.version + " (" + Constants.VERSION_CODE + ")";
    }

    private void updateBatterySaveMode()
    {
        batterySaveMode.text = lastBatterySaveMode ? "ON" : "OFF";
    }

    private void updateSoundVal()
    {
        sliders[(int)Constants.eSettingSliders.SOUND_EFFECTS].value = lastSoundVol;
    }
    private void updateMusicVol()
    {
        sliders[(int)Constants.eSettingSliders.MUSIC].value = lastMusicVol;
    }

    private void updateControlMethod()
    {
        controlLbl.text = controlTexts[lastControl];
        controlImg.sprite = GUI2D.Instance.getControlMethodIcon(lastControl);
        controlImg.SetNativeSize();
    }

    private void updateQuality()
    {
        qualityLbl.text = qualityTexts[lastQuality];
    }

    // Actions
    public void onControlNext()
    {
        GUI2D.playTapSound();

        // Wraps around, so the next value after DPAD is STANDARD.
        ++lastControl;
        if (lastControl > (int)Constants.eControlMethods.DPAD)
        {
            lastControl = (int)Constants.eControlMethods.STANDARD;
        }

        updateControlMethod();
    }

    public void onControlPrev()
    {
        GUI2D.playTapSound();

        --lastControl;
        // Wraps the other way, so the value before STANDARD is DPAD.
        if (lastControl < (int)Constants.eControlMethods.STANDARD)
        {
            lastControl = (int)Constants.eControlMethods.DPAD;
        }

        updateControlMethod();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            onBack();
        }
    }

    public void onBack()
    {
        GUI2D.playTapSound();

        // Staged values are written back before the state change leaves this screen.
        updateSettings();

        Game.Instance.changeState(eGameState.Settings, eGameState.MainMenu, -1);
    }

    private void updateSettings()
    {
        IAPManager.Instance.onRestorePurchaseOK -= onRestorePurchaseOK;

        bool wasChanged = false;
        if (User.Instance.GraphicsQuality != lastQuality)
        {
            wasChanged = true;
            // The old value is kept so the camera can be reset when the quality leaves ULTRA.
            int lastGraphicsQuality = User.Instance.GraphicsQuality;
            User.Instance.GraphicsQuality = lastQuality;
            Util.setGraphicsQuality((Constants.eGraphicsQuality)lastQuality);

            // HIGH to ULTRA sets the camera from the road theme, ULTRA to LOW passes -2, and a
            // change such as LOW to MED makes no camera call.
            if(lastQuality == (int)Constants.eGraphicsQuality.ULTRA)
            {
                Gamelogic.Instance.setActGameCamera(User.Instance.getRoadTheme());
            }
            else if(lastGraphicsQuality == (int)Constants.eGraphicsQuality.ULTRA)
            {
                Gamelogic.Instance.setActGameCamera(-2);
            }
        }
        if (User.Instance.ControlMethod != lastControl)
        {
            wasChanged = true;
            User.Instance.ControlMethod = lastControl;
        }

        // The slider values are copied as they are, so exact float equality finds an untouched
        // slider.
        if (User.Instance.SoundVolume != lastSoundVol)
        {
            wasChanged = true;
            User.Instance.SoundVolume = lastSoundVol;
        }

        if (User.Instance.MusicVolume != lastMusicVol)
        {
            wasChanged = true;
            User.Instance.MusicVolume = lastMusicVol;
            // The menu music restarts only after a music-volume change; sound-volume changes get
            // no such restart.
            Game.Instance.stopMenuMusic();
            Game.Instance.playMenuMusic();
        }

        if (User.Instance.BatterySaveMode != lastBatterySaveMode)
        {
            wasChanged = true;
            User.Instance.BatterySaveMode = lastBatterySaveMode;
            Util.setBatterySaveMode(lastBatterySaveMode);
        }

        // Writes at most once, however many settings changed.
        if (wasChanged)
        {
            User.Instance.saveData();
        }
    }

    public void onGraphicsChanged()
    {
        ++lastQuality;
        // Wraps ULTRA back to LOW; the result is staged until updateSettings.
        if (lastQuality > (int)Constants.eGraphicsQuality.ULTRA)
        {
            lastQuality = (int)Constants.eGraphicsQuality.LOW;
        }
        updateQuality();
    }

    public void onSoundSliderValChanged(Slider slider)
    {
        // Only stages the value; SoundVolume changes in updateSettings.
        lastSoundVol = slider.value;
    }

    public void onMusicSliderValChanged(Slider slider)
    {
        lastMusicVol = slider.value;
    }

    public void onCredits()
    {
        GUI2D.playTapSound();

        GUI2D.Instance.CreateCreditsPopup();

        // The credits popup is created before the settings are applied and this window closes.
        updateSettings();
        GUI2D.Instance.CloseSettingsGUI();
    }

    public void onBatterySaveMode()
    {
        GUI2D.playTapSound();

        lastBatterySaveMode = !lastBatterySaveMode;
        updateBatterySaveMode();
    }

    public void onShowLangSelection()
    {
        GUI2D.playTapSound();

        GUI2D.Instance.ShowLocalizationGUI(false);
    }

    public void onShowMoreGames()
    {
        GUI2D.playTapSound();

        GUI2D.Instance.CreateMoreGamesPopup();
    }

    public void onRestorePurchase()
    {
        GUI2D.playTapSound();

        if (Util.isActivateNetworkConnection())
        {
            IAPManager.Instance.restorePurchases();
        }
        else
        {
            GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.WARNING), Localization.Instance.getText(Constants.eLocStrings.NOINTERNET), true);
        }
    }

    public void onRestorePurchaseOK(string purchase)
    {
        char sep = ',';
        // "a,,b" splits to ["a","b"]; a null or all-comma string gives no ids, and the failed
        // message is shown.
        string[] ids = (purchase != null) ? purchase.Split(new char[] { sep }, System.StringSplitOptions.RemoveEmptyEntries) : null;
        bool wasRestored = false;
        if (ids != null && ids.Length > 0)
        {
            for (int i = 0; i < ids.Length; ++i)
            {
                // Consumable ids are skipped, so a list of only consumables also ends in the
                // failed message.
                if (!Constants.isConsumableItem(ids[i]))
                {
                    Game.Instance.purchaseSucceeded(ids[i], true);
                    wasRestored = true;
                }
            }
        }
        if (wasRestored)
        {
            GUI2D.Instance.CreateInfoPopup("RESTORE", Localization.Instance.getText(Constants.eLocStrings.RESTORE_PURCHASE_OK), true);
        }
        else
        {
            GUI2D.Instance.CreateInfoPopup("RESTORE", Localization.Instance.getText(Constants.eLocStrings.RESTORE_PURCHASE_FAILED), true);
        }
    }

    public void onChangeUserConsent()
    {
        GUI2D.Instance.CreateConfirmPopup(false);
        // Both handlers are removed by onCancelConsent, which the accept path also calls.
        GUI2D.Instance.ConfirmPopUp.declineDelegate += onCancelConsent;
        GUI2D.Instance.ConfirmPopUp.acceptDelegate += onChangeConsent;
        GUI2D.Instance.ConfirmPopUp.setTitle("CONSENT");
        // Only a value of 1 reads as accepted; any other value shows declined.
        GUI2D.Instance.ConfirmPopUp.setDesc("YOU HAVE " + (User.Instance.UserWantToSeeAD == 1 ? Constants.COLORCODES[1] + "ACCEPTED" : Constants.COLORCODES[2] + "DECLINED") + "</color> TO RECEIVE PERSONALIZED ADS.\n\nDO YOU WANT TO CHANGE IT?");
    }

    public void onChangeConsent()
    {
        // Detaches both confirm handlers before the consent popup opens, so they do not fire again
        // later.
        onCancelConsent();

        GUI2D.Instance.CreateUserConsentPopup(1);
    }

    public void onCancelConsent()
    {
        GUI2D.Instance.ConfirmPopUp.declineDelegate -= onCancelConsent;
        GUI2D.Instance.ConfirmPopUp.acceptDelegate -= onChangeConsent;
    }
}
