// The profile (User) as the game keeps it, and the data it rests on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts through Player.Start, which resets the statics and loads from this process's
/// own prefs file, and ends by requiring an empty Host.Errors.
/// </summary>
public class ProfileTests
{
    /// <summary>
    /// Read anew on every use, so after a restart it reaches the new profile rather than the one
    /// from before.
    /// </summary>
    static User U => User.Instance;
    static UnityEngine.UI.Slider Slider(float v) { var s = new GameObject("s").AddComponent<UnityEngine.UI.Slider>(); s.value = v; return s; }

    [Fact]
    public void NewProfileGetsDefaultsAndIsSavedAtOnce()
    {
        Player.Start();
        Assert.True(PlayerPrefs.HasKey("PlayerData"));
        Assert.Equal(new[] { 1 }, U.Snakes);
        Assert.Equal((0, 1, 2, 0.5f, 0.5f), (U.Coin, U.LastSelectedSnake, U.GraphicsQuality, U.SoundVolume, U.MusicVolume));
        // A new profile starts with 5 high scores, 13 tutorial flags and 5 stats.
        Assert.Equal((5, 13, 5), (U.Data.hiScores.Count, U.Data.tutorialsCompleted.Count, U.Data.stats.Count));
        // The timer is stamped when the profile is made; getting the same ticks back after a
        // restart shows it was saved then, not stamped again on load.
        long made = U.BonusTimer;
        Player.Start(false);
        Assert.Equal(made, U.BonusTimer);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SavedProfileLoadsBackAfterRestart()
    {
        Player.Start();
        U.addCoin(250);
        U.addSnake(3);
        Player.Tap<MainMenuGUI>(m => m.onSettings());
        // One step of each: control method 0 to 1, quality 2 to 3, battery saving off to on, and
        // then onBack leaves settings.
        Player.Tap<SettingsGUI>(s => { s.onControlNext(); s.onGraphicsChanged(); s.onBatterySaveMode(); s.onSoundSliderValChanged(Slider(0.2f)); s.onBack(); });
        Player.Start(false);
        Assert.Equal((250, 1, 3, true, 0.2f), (U.Coin, U.ControlMethod, U.GraphicsQuality, U.BatterySaveMode, U.SoundVolume));
        Assert.Equal(new[] { 1, 3 }, U.Snakes);
        Player.Tap<MainMenuGUI>(m => m.onSettings());
        // The stored values show as labels: control method 1 as DPAD, quality 3 as ULTRA, battery
        // saving on as ON.
        Assert.Equal(("DPAD", "ULTRA", "ON"), (Player.Find<SettingsGUI>().controlLbl.text, Player.Find<SettingsGUI>().qualityLbl.text, Player.Find<SettingsGUI>().batterySaveMode.text));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BadPrimaryFallsBackToBackupAndBothBadGiveDefaults()
    {
        Player.Start();
        U.addCoin(70);
        U.saveData();
        // The backup key gets a copy of the primary as just saved, so it holds the profile with 70
        // coins.
        PlayerPrefs.SetString("PlayerDataB", PlayerPrefs.GetString("PlayerData"));
        PlayerPrefs.SetString("PlayerData", "bad");
        Player.Start(false);
        Assert.Equal(70, U.Coin);
        PlayerPrefs.SetString("PlayerData", "bad");
        // With neither key readable the load starts over with no coins and one snake, and the main
        // menu still opens.
        PlayerPrefs.SetString("PlayerDataB", "QUJD");
        Player.Start(false);
        Assert.Equal((0, 1), (U.Coin, U.Snakes.Count));
        Assert.NotNull(Player.Find<MainMenuGUI>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RunKeepsHiScoreStatsTutorialAndFormats()
    {
        Player.Start();
        Player.Tap<MainMenuGUI>(m => m.onPlay(), 3);
        // The label groups thousands with dots, so it starts with 1.234. and the run's own few
        // points follow.
        Gamelogic.GM().addScore(1234000, false);
        Host.Run(0.1f);
        Assert.StartsWith("1.234.", GUI2D.Hud.scoreLbl.text);
        Player.Tap<Hud>(h => h.onSteer(0), 10);
        Results r = Player.Find<Results>();
        int best = U.getHiScore(0);
        Assert.True(best > 1234000 && r.hiScoreBadge.gameObject.activeSelf);
        Assert.Equal(Util.scoreFormatByPoint(best), r.statsLbls[3].text);
        Assert.Equal((1, 100), (U.getStat(4), U.Coin));
        Player.Tap<TutorialPopup>(t => t.onOk());
        Assert.True(U.isTutorialCompleted(1));
        // Backdated by 150 s, 2:30 of a 5 minute wait remains; the label may already have ticked
        // to 2:29.
        U.BonusTimer = DateTime.Now.AddSeconds(-150).Ticks;
        Host.Run(0.1f);
        Assert.Matches("IN 02:(29|30)$", r.giftLbl.text);
        // Six minutes back is past the wait, so the reward is ready.
        U.BonusTimer = DateTime.Now.AddMinutes(-6).Ticks;
        Host.Run(0.1f);
        Assert.Equal("GET YOUR REWARD!", r.giftLbl.text);
        Player.Start(false);
        Assert.Equal((best, 1, true, true), (U.getHiScore(0), U.getStat(4), U.isTutorialCompleted(1), U.IsBonusTaken));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LabelsResolveInBothLanguages()
    {
        Player.Start();
        Assert.Equal("PLAY", Player.Find<MainMenuGUI>().texts[0].text);
        Player.Tap<MainMenuGUI>(m => m.onSettings());
        Player.Tap<SettingsGUI>(s => s.onShowLangSelection());
        // Index 2 gives the German texts, at once on the open screen and again after a restart.
        Player.Tap<LocalizationGUI>(l => l.onSelectLang(2));
        Assert.Equal("SPRACHE", Player.Find<SettingsGUI>().texts[1].text);
        Player.Start(false);
        Assert.Equal("SPIELEN", Player.Find<MainMenuGUI>().texts[0].text);
        Assert.Empty(Host.Errors);
        foreach (Constants.eSupportedLangs l in Enum.GetValues<Constants.eSupportedLangs>())
        {
            Localization.Instance.init(l);
            Assert.All(Enum.GetValues<Constants.eLocStrings>(), id => Assert.False(string.IsNullOrEmpty(Localization.Instance.getText(id)), l + " " + id));
        }
    }

    [Fact]
    public void UserRulesForScoresTutorialsStatsAndCoins()
    {
        Player.Start();
        // Only a higher score is set: 150 over 0 is, 150 again is not, and the sent list follows
        // the stored value.
        Assert.True(U.setHiScore(4, 150));
        Assert.False(U.setHiScore(4, 150));
        Assert.Equal((150, 150), (U.getHiScore(4), U.Data.hiScoresSent[4]));
        // Index 5 is accepted past the 5 entries a new profile has, while index 6 reads back as 0.
        Assert.True(U.setHiScore(5, 9));
        Assert.Equal(0, U.getHiScore(6));
        Assert.False(U.needGameModeJiggle(eGameModes.Crazy));
        Assert.True(U.completeTutorial(12));
        Assert.False(U.completeTutorial(12));
        // With 13 flags only 0 to 12 are valid: 13 and -1 complete nothing and read as not
        // completed.
        Assert.False(U.completeTutorial(13) || U.isTutorialCompleted(13) || U.isTutorialCompleted(-1));
        Assert.True(U.needGameModeJiggle(eGameModes.Crazy));
        U.addStat(0, 50);
        // Stat 9 lies outside the 5 stats, so the add is dropped and it reads 0.
        U.addStat(9, 5);
        Assert.Equal((50, 0), (U.getStat(0), U.getStat(9)));
        // At 50 fruits there is no line to show; at 51 there is.
        Assert.Null(U.getStatAsString(0));
        U.addStat(0, 1);
        Assert.Equal("YOU HAVE EATEN 51 FRUITS SO FAR!", U.getStatAsString(0));
        U.addCoin(30);
        // Spending more than the 30 coins held fails and keeps them; spending exactly 30 succeeds.
        Assert.False(U.addCoin(-50));
        Assert.True(U.addCoin(-30));
        Assert.Equal(0, U.Coin);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OldProfileAsksForSoccerTutorialIsRestampedAndGrowsItsShortLists()
    {
        Player.Start();
        // Made older: version 20, with only the first 5 tutorial flags and 3 high scores.
        U.Data.version = 20;
        U.Data.tutorialsCompleted.RemoveRange(5, 8); // from before the newer tutorials and modes
        U.Data.hiScores.RemoveRange(3, 2);
        U.Data.hiScoresSent.RemoveRange(3, 2);
        string key = "RC4_KEY_PLACEHOLDER";
        // Saved the way the game reads it back: JSON, zipped, then RC4 with the key above, under
        // the primary key.
        PlayerPrefs.SetString("PlayerData", RC4.Encrypt(key, Zipper.ZipString(JsonUtility.ToJson(U.Data))));
        Player.Start(false);
        Assert.True(U.NeedToShowSoccerModeTutorial);
        // SOCCER is flag 12, so the load grew the 5 flags back to 13; the added ones, such as 5,
        // stay false.
        Assert.True(U.completeTutorial((int)Constants.eTutorials.SOCCER));
        Assert.Equal((true, false), (U.isTutorialCompleted(12), U.isTutorialCompleted(5)));
        Assert.True(U.setHiScore(4, 10));
        // The high score lists grew too: index 3 reads 0 and index 4 takes 10 in both lists.
        Assert.Equal((0, 10, 10), (U.getHiScore(3), U.getHiScore(4), U.Data.hiScoresSent[4]));
        Player.Start(false);
        // The next load sees version 23 and stops asking for the soccer tutorial.
        Assert.Equal((23, false), (U.Data.version, U.NeedToShowSoccerModeTutorial));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EURegionIsCheckedOnceAndStored()
    {
        Player.Start();
        Player.Tap<MainMenuGUI>(m => m.onSettings());
        int found = U.UserEURegionStatus, other = found == 1 ? 2 : 1;
        Assert.NotEqual(0, found);
        // Status 1 shows the personalized ads button and 2 hides it; the restart below keeps the
        // found status instead of checking again.
        Assert.Equal(found == 1, Player.Find<SettingsGUI>().personalizedAds.gameObject.activeSelf);
        Player.Start(false);
        Assert.Equal(found, U.UserEURegionStatus);
        U.UserEURegionStatus = other;
        Player.Tap<MainMenuGUI>(m => m.onSettings());
        Assert.Equal(other == 1, Player.Find<SettingsGUI>().personalizedAds.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
