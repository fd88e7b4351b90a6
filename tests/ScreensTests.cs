// The start, the menus, settings and the popups, as a player reaches them.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using L = Constants.eLocStrings;

/// <summary>
/// Each test reaches its screen as a player does, through Player.Tap and Player.Key, and reads the
/// result from the live components and from the saved profile after a restart.
/// </summary>
public class ScreensTests
{
    /// <summary>
    /// The text for the language currently loaded, so expectations follow a language switch.
    /// </summary>
    static string T(L id) { return Localization.Instance.getText(id); }
    /// <summary>
    /// The settings slider handlers take the slider itself and read its value.
    /// </summary>
    static Slider S(float v) { Slider s = new GameObject("S").AddComponent<Slider>(); s.value = v; return s; }

    /// <summary>
    /// fresh false keeps the profile from before, so saved settings show.
    /// </summary>
    static SettingsGUI Settings(bool fresh = true)
    {
        Player.Start(fresh);
        Player.Tap<MainMenuGUI>(m => m.onSettings());
        return Player.Find<SettingsGUI>();
    }

    [Fact]
    public void Start_ShowsLocalizedMainMenuAndCreatesProfile()
    {
        Player.Start();
        MainMenuGUI menu = Player.Find<MainMenuGUI>();
        // The four main menu labels in order, in the picked language.
        Assert.Equal(new[] { T(L.PLAY), T(L.SETTINGS), T(L.SNAKES), T(L.GAME_MODE) }, menu.texts.Select(t => t.text));
        // The coin count, 0 for a new profile, followed by @.
        Assert.Equal("0@", menu.coinLbl.text);
        Assert.Null(GUI2D.Instance.fadeGUI);
        // The profile is saved as soon as the game starts.
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("PlayerData", "")));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FirstStart_PicksLanguageThenAsksConsentInEU()
    {
        CultureInfo was = CultureInfo.CurrentCulture;
        // The culture is changed for the thread running the test and put back in finally; clearing
        // cached data each way makes lookups see the change.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a device in the EU
        CultureInfo.CurrentCulture.ClearCachedData();
        try
        {
            // A fresh start without picking: no language set yet, and English shown under the
            // language screen.
            Player.Start(true, false);
            Assert.False(User.Instance.isLangSet);
            Assert.Equal("PLAY", Player.Find<MainMenuGUI>().texts[0].text);
            // Picking German changes the menu at once; in the EU the consent popup follows.
            Player.Tap<LocalizationGUI>(l => l.onSelectLang((int)Constants.eSupportedLangs.German));
            Assert.Equal("SPIELEN", Player.Find<MainMenuGUI>().texts[0].text);
            Player.Tap<UserConsentPopup>(c => c.onDecline());
            Assert.Null(Player.Find<UserConsentPopup>());
            // After declining, neither screen shows on restart, and the answer is stored as 2.
            Player.Start(false);
            Assert.Null(Player.Find<LocalizationGUI>());
            Assert.Null(Player.Find<UserConsentPopup>());
            Assert.Equal((true, 2), (User.Instance.isLangSet, User.Instance.UserWantToSeeAD));
            Assert.Empty(Host.Errors);
        }
        finally
        {
            CultureInfo.CurrentCulture = was;
            CultureInfo.CurrentCulture.ClearCachedData();
        }
    }

    [Fact]
    public void Settings_ChangesAreSavedOnLeavingAndShownAfterRestart()
    {
        SettingsGUI s = Settings();
        // Version label: V, the app version, then the version code in brackets.
        Assert.Equal("V" + Application.version + " (" + Constants.VERSION_CODE + ")", s.versionCOde.text);
        // Two control methods, so the list wraps: next, next, prev gives DPAD, STANDARD, DPAD.
        s.onControlNext(); Assert.Equal("DPAD", s.controlLbl.text);
        s.onControlNext(); Assert.Equal("STANDARD", s.controlLbl.text);
        s.onControlPrev(); Assert.Equal("DPAD", s.controlLbl.text);
        // Four quality levels, starting from HIGH at level 2, so the fifth press wraps back to
        // ULTRA.
        foreach (string want in new[] { "ULTRA", "LOW", "MED", "HIGH", "ULTRA" }) { s.onGraphicsChanged(); Assert.Equal(want, s.qualityLbl.text); }
        s.onSoundSliderValChanged(S(0.2f));
        s.onMusicSliderValChanged(S(0.8f));
        s.onBatterySaveMode();
        Assert.Equal("ON", s.batterySaveMode.text);
        // The stored control method is still 0 while the label shows DPAD: changes are stored on
        // leaving.
        Assert.Equal(0, User.Instance.ControlMethod);
        // Escape leaves settings as onBack does.
        Player.Key(KeyCode.Escape);
        Assert.NotNull(Player.Find<MainMenuGUI>());
        Assert.Null(Player.Find<SettingsGUI>());
        // Battery saving on caps the frame rate at 30.
        Assert.Equal(30, Application.targetFrameRate);

        s = Settings(false);
        Assert.Equal(new[] { "DPAD", "ULTRA", "ON" }, new[] { s.controlLbl.text, s.qualityLbl.text, s.batterySaveMode.text });
        Assert.Equal(new[] { 0.2f, 0.8f }, s.sliders.Select(x => x.value));
        // Turned off again and saved by onBack, as the restart shows.
        s.onBatterySaveMode();
        Player.Tap<SettingsGUI>(x => x.onBack());
        Assert.NotNull(Player.Find<MainMenuGUI>());
        Player.Start(false);
        Assert.False(User.Instance.BatterySaveMode);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Language_SelectionChangesTheTexts()
    {
        SettingsGUI s = Settings();
        string english = s.texts[0].text;
        Player.Tap<SettingsGUI>(x => x.onShowLangSelection());
        // Index 2 is German, whose name is LANG_NAME[1]; the language screen closes back to
        // settings in the new texts.
        Player.Tap<LocalizationGUI>(x => x.onSelectLang(2));
        s = Player.Find<SettingsGUI>();
        Assert.Null(Player.Find<LocalizationGUI>());
        Assert.Equal(Constants.LANG_NAME[1], s.langlbl.text);
        Assert.NotEqual(english, s.texts[0].text);
        Player.Start(false);
        // T reads the loaded language, so after the restart PLAY is the German text.
        Assert.Equal(T(L.PLAY), Player.Find<MainMenuGUI>().texts[0].text);
        Assert.Equal(Constants.LANG_NAME[1], Settings(false).langlbl.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Credits_CloseOrEscapeReopensSettings()
    {
        Settings();
        // Credits replace settings; Escape and the close button both bring settings back, not the
        // main menu.
        Player.Tap<SettingsGUI>(x => x.onCredits());
        Assert.Null(Player.Find<SettingsGUI>());
        Player.Key(KeyCode.Escape);
        Assert.Null(Player.Find<CreditsPopup>());
        Player.Tap<SettingsGUI>(x => x.onCredits());
        Player.Tap<CreditsPopup>(x => x.onClosePopup());
        Assert.NotNull(Player.Find<SettingsGUI>());
        Assert.Null(Player.Find<CreditsPopup>());
        Assert.Null(Player.Find<MainMenuGUI>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Restore_OfflineWarnsOnlineShowsResult()
    {
        Settings();
        // The popup's text tells offline from online: no internet, or the restore failed.
        Application.internetReachability = NetworkReachability.NotReachable;
        Player.Tap<SettingsGUI>(x => x.onRestorePurchase());
        Assert.Equal(T(L.NOINTERNET), GUI2D.Instance.ConfirmPopUp.DescLbl.text);
        Player.Tap<ConfirmPopUp>(x => x.OnOk());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Player.Tap<SettingsGUI>(x => x.onRestorePurchase());
        Assert.Equal(T(L.RESTORE_PURCHASE_FAILED), GUI2D.Instance.ConfirmPopUp.DescLbl.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Consent_OnlyInEU_YesOpensConsentWhoseAnswerIsStored()
    {
        foreach (Constants.eLocality region in new[] { Constants.eLocality.NOT_EU, Constants.eLocality.EU })
        {
            // Not EU first on a new profile, then EU on the same one; the status is saved so the
            // settings opened after the restart read it.
            Player.Start(region == Constants.eLocality.NOT_EU);
            User.Instance.UserEURegionStatus = (int)region;
            User.Instance.saveData();
            Assert.Equal(region == Constants.eLocality.EU, Settings(false).personalizedAds.gameObject.activeSelf);
        }
        // Changing consent asks first; OK leads to the consent popup, and accepting stores 1 where
        // declining stored 2.
        Player.Tap<SettingsGUI>(x => x.onChangeUserConsent());
        Player.Tap<ConfirmPopUp>(x => x.OnOk());
        Assert.Null(GUI2D.Instance.ConfirmPopUp);
        Player.Tap<UserConsentPopup>(x => x.onAccept());
        Assert.Null(Player.Find<UserConsentPopup>());
        Player.Start(false);
        Assert.Equal(1, User.Instance.UserWantToSeeAD);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ConfirmPopup_ButtonsRunTheirDelegateAndClose()
    {
        Player.Start();
        string ran = "";
        // Opens a confirm popup with all three delegates logging to ran, presses, and requires it
        // closed.
        Action<Action<ConfirmPopUp>> open = press =>
        {
            GUI2D.Instance.CreateConfirmPopup(false);
            ConfirmPopUp p = GUI2D.Instance.ConfirmPopUp;
            p.acceptDelegate += () => ran += "ok ";
            p.declineDelegate += () => ran += "no ";
            p.cancelDelegate += () => ran += "cancel ";
            Host.Run(0.1f);
            press(p);
            Host.Run(0.1f);
            Assert.Null(Player.Find<ConfirmPopUp>());
        };
        open(p => p.OnOk());
        open(p => p.OnNo());
        open(p => p.OnCancel());
        // Escape runs the cancel delegate and a tap on the background the decline delegate, as the
        // log order shows.
        open(p => Host.ReleaseKey(KeyCode.Escape));
        open(p => p.bgr.onClose());
        Assert.Equal("ok no cancel cancel no ", ran);
        // Each close also removes the dimmed background.
        Assert.Null(Player.Find<PopupBgrGUI>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InfoPopup_WithoutSkipIgnoresTapOutsideButEscapeCloses()
    {
        Player.Start();
        GUI2D.Instance.CreateInfoPopup("T", "D", false);
        Host.Run(0.1f);
        // Without skip a background tap leaves the popup open, with only button 2 shown; Escape
        // still closes it.
        Player.Tap<PopupBgrGUI>(b => b.onClose());
        Assert.NotNull(GUI2D.Instance.ConfirmPopUp);
        Assert.True(GUI2D.Instance.ConfirmPopUp.buttons[2].gameObject.activeSelf);
        Assert.False(GUI2D.Instance.ConfirmPopUp.buttons[0].gameObject.activeSelf);
        Player.Key(KeyCode.Escape);
        Assert.Null(GUI2D.Instance.ConfirmPopUp);
        // Called with no popup left, and must log no error.
        GUI2D.Instance.destroyConfirmPopup();
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MoreGames_OnlinePaysOnceAndOpensUrl_OfflineWarns()
    {
        Settings();
        Player.Tap<SettingsGUI>(x => x.onShowMoreGames());
        Application.internetReachability = NetworkReachability.NotReachable;
        // Offline, checking pays nothing and shows the no internet warning.
        Player.Tap<MoreGamesPopup>(x => x.onCheck());
        Assert.Equal(T(L.NOINTERNET), GUI2D.Instance.ConfirmPopUp.DescLbl.text);
        Assert.Equal(0, User.Instance.Coin);
        Image under = Player.Find<MoreGamesPopup>().bgr.GetComponent<Image>();
        // While the warning is up the more games popup's background is clear; closing the warning
        // restores it.
        Assert.Equal(0, under.color.a);
        Player.Tap<ConfirmPopUp>(x => x.OnOk());
        Assert.Equal(1, under.color.a);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        TextWriter old = Console.Out;
        StringWriter outp = new StringWriter();
        // Opening a link is written to the console here, so the output is captured to count the
        // URL.
        Console.SetOut(outp);
        try
        {
            Player.Tap<MoreGamesPopup>(x => x.onCheck());
            Player.Tap<MoreGamesPopup>(x => x.onCheck());
        }
        finally { Console.SetOut(old); }
        // Two checks open the URL twice but pay the reward once, the label turns to check out, and
        // the coins stay after a restart.
        Assert.Equal(GameBalance.MORE_GAMES[0].reward, User.Instance.Coin);
        Assert.Equal(2, outp.ToString().Split(GameBalance.MORE_GAMES[0].URL).Length - 1);
        Assert.Equal(T(L.MOREGAMES_CHECKOUT), Player.Find<MoreGamesPopup>().checkOutLbl.text);
        Player.Start(false);
        Assert.Equal(GameBalance.MORE_GAMES[0].reward, User.Instance.Coin);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Rating_RateDismissNeverSetTheState()
    {
        Player.Start();
        // Each answer and the state it stores: rate 1, dismiss 2, never 999, and Escape 2 as
        // dismiss.
        foreach ((Action<RatingPopup> press, int state) in new (Action<RatingPopup>, int)[]
            { (p => p.onRate(), 1), (p => p.onDismiss(), 2), (p => p.onNever(), 999), (p => Host.ReleaseKey(KeyCode.Escape), 2) })
        {
            GUI2D.Instance.CreateRatingPopup();
            Host.Run(0.1f);
            // A background tap does not close the rating popup; the press after it still finds it
            // open.
            Player.Tap<PopupBgrGUI>(b => b.onClose());
            Player.Tap(press);
            Assert.Null(Player.Find<RatingPopup>());
            Assert.Equal(state, User.Instance.RatingState);
        }
        Player.Start(false);
        // The last answer, Escape's 2, is what a restart reads back.
        Assert.Equal(2, User.Instance.RatingState);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FreeGift_CollectPaysPlainGiftAndRestartsTimer()
    {
        Player.Start();
        MainMenuGUI menu = Player.Find<MainMenuGUI>();
        // Before the timer runs out the gift button opens nothing and is hidden.
        menu.onFreeGift();
        Host.Run(0.1f);
        Assert.False(menu.freeGiftBtn.gameObject.activeSelf);
        Assert.Null(Player.Find<FreeGiftPopup>());
        // setBonusTaken makes the gift ready and shows the button.
        User.Instance.setBonusTaken();
        Host.Run(0.1f);
        Assert.True(menu.freeGiftBtn.gameObject.activeSelf);
        long before = User.Instance.BonusTimer;
        Player.Tap<MainMenuGUI>(m => m.onFreeGift());
        Player.Tap<FreeGiftPopup>(p => p.onGet());
        Assert.Null(Player.Find<FreeGiftPopup>());
        // Collecting pays FREE_GIFT_REWARDS[1], clears the ready state and restarts the timer,
        // hiding the button again.
        Assert.Equal(GameBalance.FREE_GIFT_REWARDS[1], User.Instance.Coin);
        Assert.False(User.Instance.IsBonusTaken);
        Assert.True(User.Instance.BonusTimer > before);
        Assert.False(menu.freeGiftBtn.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FreeGift_OfflineHasNoVideoAndEscapeCollects()
    {
        Player.Start();
        User.Instance.setBonusTaken();
        Application.internetReachability = NetworkReachability.NotReachable;
        Player.Tap<MainMenuGUI>(m => m.onFreeGift());
        FreeGiftPopup p = Player.Find<FreeGiftPopup>();
        // Offline there is no video: versions[0] and the double button are hidden and versions[1]
        // shown.
        Assert.Equal(new[] { false, true, false }, new[] { p.versions[0].gameObject.activeSelf, p.versions[1].gameObject.activeSelf, p.doubleBtn.gameObject.activeSelf });
        // The amount sits inside a color tag, followed by @.
        Assert.Contains(GameBalance.FREE_GIFT_REWARDS[1] + "</color>@", p.desc.text);
        // A background tap neither closes nor pays; Escape collects the plain gift.
        Player.Tap<PopupBgrGUI>(b => b.onClose());
        Assert.Equal(0, User.Instance.Coin);
        Player.Key(KeyCode.Escape);
        Assert.Null(Player.Find<FreeGiftPopup>());
        Assert.Equal(GameBalance.FREE_GIFT_REWARDS[1], User.Instance.Coin);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Fade_LoadingScreenFadesToBlackThenGoesAway()
    {
        Player.Start();
        // With true and 0.5, within a second image 1 is black and image 0 hidden; FadeOut then
        // removes the screen.
        GUI2D.Instance.CreateFadeGUI(true, 0.5f);
        FadeGUI f = GUI2D.Instance.fadeGUI;
        Host.Run(1);
        Assert.Equal(Color.black, f.fadeImg[1].color);
        Assert.False(f.fadeImg[0].gameObject.activeSelf);
        GUI2D.Instance.FadeOut(0.5f);
        Host.Run(1);
        Assert.Null(GUI2D.Instance.fadeGUI);
        Assert.Null(Player.Find<FadeGUI>());
        Assert.Empty(Host.Errors);
    }
}
