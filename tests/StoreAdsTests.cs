// Snake gambling, the store, rewarded videos and interstitials, as a player reaches them.
using System.Linq;
using System.Reflection;
using GalnoDex;
using UnityEngine;
using Xunit;

public class StoreAdsTests
{
    /// <summary>
    /// Shorthand for the User singleton, whose coins, snakes and flags every test reads and changes
    /// directly.
    /// </summary>
    static User U { get { return User.Instance; } }
    /// <summary>
    /// Reads the pending rewarded-video type from PlayerPrefs; the tests expect it back at 0 once a
    /// video has paid out or been skipped.
    /// </summary>
    static int Reward { get { return PlayerPrefs.GetInt("BLSRwrdType"); } }

    /// <summary>
    /// Opens the gambling screen with a fresh player holding the given coins, going main menu, then
    /// snake selection, then gambling, so the screens read the saved balance.
    /// </summary>
    static SnakeGamblingGUI Gamble(int coins)
    {
        Player.Start();
        U.addCoin(coins);
        U.saveData();
        Player.Tap<MainMenuGUI>(m => m.onSnakeSelection());
        Player.Tap<SnakeSelectionGUI>(s => s.onGambling());
        return Player.Find<SnakeGamblingGUI>();
    }

    /// <summary>
    /// Makes one gambling try and reports whether it was a win, judged only by the owned-snake list
    /// growing.
    /// </summary>
    static bool Try()
    {
        int n = U.Snakes.Count;
        Player.Tap<SnakeGamblingGUI>(g => g.onGambling(), 7);
        return U.Snakes.Count > n;
    }

    /// <summary>
    /// Steers the same way over and over; the tests use two of these calls to end a run and reach
    /// the butterfly reward.
    /// </summary>
    static void Die()
    {
        Player.Tap<Hud>(h => h.onSteer(1));
        Player.Tap<Hud>(h => h.onSteer(1), 8);
    }

    // Moves one of AdManager's timers (real time) back by s seconds.
    static void Ago(string timer, int s)
    {
        // Sets a private AdManager timestamp to now minus s seconds, so the cooldown checks in
        // ShowAd see that much time gone by. GetField returns null on a wrong name, and SetValue
        // then throws.
        typeof(AdManager).GetField(timer, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AdManager.Instance, Util.GetNow().AddSeconds(-s));
    }

    [Fact]
    public void GamblingCostsCoinsGivesNewSnakesThenBackOrPlay()
    {
        SnakeGamblingGUI g = Gamble(1000);
        Assert.Equal("10", g.collectableSnakeLbl.text);
        // With 1000 coins the first try must win; the balance drop from 1000 to 900 shows each try
        // costs 100.
        Assert.True(Try());
        // Index 1 is the first won snake, after the one the player starts with at index 0.
        int won = U.Snakes[1];
        Assert.Equal(900, U.Coin);
        Assert.Equal(won, U.LastSelectedSnake);
        Assert.True(g.newSnakeBadge.gameObject.activeSelf);
        // The first win opens a tutorial popup, which must be closed before further taps reach the
        // gambling screen.
        Player.Tap<TutorialPopup>(t => t.onOk());
        // Spends the rest in 100-coin tries (900 coins gives 9 more). A win resets misses, and the
        // check after each try fails the test on three misses in a row.
        for (int misses = 0; U.Coin >= 100; Assert.True(misses < 3))
            misses = Try() ? 0 : misses + 1;
        // Below 100 coins the try area is hidden.
        Assert.False(g.gamblingAnchor.gameObject.activeSelf);
        // The first back brings up the rating popup instead of leaving. After it is dismissed, a
        // second back reaches the selection screen.
        Player.Tap<SnakeGamblingGUI>(x => x.onBack());
        Player.Tap<RatingPopup>(r => r.onDismiss());
        Player.Tap<SnakeGamblingGUI>(x => x.onBack());
        SnakeSelectionGUI sel = Player.Find<SnakeSelectionGUI>();
        Assert.True(sel.newBadge.gameObject.activeSelf);
        Player.Tap<SnakeSelectionGUI>(s => s.onGambling());
        Player.Tap<SnakeGamblingGUI>(x => x.onPlay(), 3);
        Assert.True(Gamelogic.GM().isIngame());
        Assert.Empty(Host.Errors);
        // Restarting with false must reload the same selection and the same list of owned snakes,
        // including the first win.
        int selected = U.LastSelectedSnake, count = U.Snakes.Count;
        Player.Start(false);
        Assert.Equal(selected, U.LastSelectedSnake);
        Assert.Equal(count, U.Snakes.Count);
        Assert.Contains(won, U.Snakes);
    }

    [Fact]
    public void GamblingRulesRatingSeenAndAllOwned()
    {
        // the first snake comes before the menu tutorial is done: no rating
        Gamble(400);
        // This first win comes before the menu tutorial is finished, so no rating popup should
        // follow.
        Assert.True(Try());
        Player.Tap<TutorialPopup>(t => t.onOk());
        Player.Tap<SnakeGamblingGUI>(x => x.onBack());
        Assert.NotNull(Player.Find<SnakeSelectionGUI>());
        // rated already: not asked again (one of the next three tries is new)
        Player.Tap<SnakeSelectionGUI>(s => s.onGambling());
        U.RatingState = 1;
        // The non-short-circuit | makes all three tries run, spending the remaining 300 coins, and
        // passes if any of them won.
        Assert.True(Try() | Try() | Try());
        Player.Tap<SnakeGamblingGUI>(x => x.onBack());
        Assert.Null(Player.Find<RatingPopup>());
        // leaving the selection marks the won snakes seen
        Player.Tap<SnakeSelectionGUI>(s => s.onBack());
        Player.Tap<MainMenuGUI>(m => m.onSnakeSelection());
        Assert.False(Player.Find<SnakeSelectionGUI>().newBadge.gameObject.activeSelf);
        // every snake owned: no try offered, and a try gives nothing new
        U.addCoin(500);
        // Grants every snake in the balance table, leaving nothing to win.
        foreach (SnakeInfo s in GameBalance.getSnakes()) U.addSnake((int)s.sType);
        Player.Tap<SnakeSelectionGUI>(s => s.onGambling());
        SnakeGamblingGUI g = Player.Find<SnakeGamblingGUI>();
        Assert.False(g.gamblingAnchor.gameObject.activeSelf);
        Assert.False(Try());
        Assert.False(g.newSnakeBadge.gameObject.activeSelf);
        Assert.Equal(400, U.Coin);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StoreBuyIsUnpaidPaidAnswerGrantsRestoreFindsNothing()
    {
        Player.Start();
        Player.Tap<MainMenuGUI>(m => m.onSnakeSelection());
        // Moves back to a snake that is for sale, with a buy button showing.
        Player.Tap<SnakeSelectionGUI>(s => s.onPrev());
        int taipan = Constants.PURCHASES[1].item;
        Assert.True(Player.Find<SnakeSelectionGUI>().buyBtn.gameObject.activeSelf);
        Player.Tap<SnakeSelectionGUI>(s => s.onBuy());
        SnakePurchaseGUI p = Player.Find<SnakePurchaseGUI>();
        Assert.Equal(Constants.PURCHASES[1].desc, p.description.text);
        bool cancelled = false;
        p.cancelDelegate += () => cancelled = true;
        // Without any store answer, buying calls the cancel delegate, closes the popup, leaves no
        // fade overlay and grants nothing.
        Player.Tap<SnakePurchaseGUI>(x => x.OnBuy());
        Assert.True(cancelled);
        Assert.Null(Player.Find<SnakePurchaseGUI>());
        Assert.Null(GUI2D.Instance.fadeGUI);
        Assert.False(U.hasSnake(taipan));
        Player.Tap<SnakeSelectionGUI>(s => s.onBuy());
        Player.Tap<SnakePurchaseGUI>(x => x.OnCancel());
        Assert.Null(Player.Find<SnakePurchaseGUI>());
        Player.Tap<SnakeSelectionGUI>(s => s.onBuy());
        // Simulates the store reporting success for this purchase ID. Host.Run(1) lets the result
        // be handled before the checks.
        IAPManager.Instance.onPurchaseSucceeded(Constants.PURCHASES[1].purchaseID);
        Host.Run(1);
        Assert.Null(Player.Find<SnakePurchaseGUI>());
        Assert.True(U.hasSnake(taipan));
        Assert.Equal(taipan, U.LastSelectedSnake);
        Assert.True(Player.Find<SnakeSelectionGUI>().selectedBadge.gameObject.activeSelf);
        Player.Tap<SnakeSelectionGUI>(s => s.onBack());
        Player.Tap<MainMenuGUI>(m => m.onSettings());
        // Restoring here shows the failed-restore text in a confirm popup.
        Player.Tap<SettingsGUI>(s => s.onRestorePurchase());
        Assert.Equal(Localization.Instance.getText(Constants.eLocStrings.RESTORE_PURCHASE_FAILED), Player.Find<ConfirmPopUp>().DescLbl.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RewardedVideosPayByRewardTypeWithThanks()
    {
        Player.Start();
        // Marks the free gift as due, which is what makes the popup offer its double button.
        U.setBonusTaken();
        U.saveData();
        Player.Tap<MainMenuGUI>(m => m.onFreeGift());
        Assert.True(Player.Find<FreeGiftPopup>().doubleBtn.gameObject.activeSelf);
        Player.Tap<FreeGiftPopup>(f => f.onDouble());
        // The player starts at 0 coins, so the balance equals the first free-gift reward.
        Assert.Equal(GameBalance.FREE_GIFT_REWARDS[0], U.Coin);
        Assert.False(U.IsBonusTaken);
        Assert.Null(Player.Find<FreeGiftPopup>());
        Assert.Contains(Localization.Instance.getText(Constants.eLocStrings.THANK_YOU_SUPPORT), Player.Find<ConfirmPopUp>().DescLbl.text);
        Assert.Equal(0, Reward);
        Player.Tap<ConfirmPopUp>(c => c.OnOk());
        // the butterfly reward at the end of a run (the first Results pays 100 more)
        Player.Tap<MainMenuGUI>(m => m.onPlay(), 3);
        Gamelogic.GM().butterFlyTaken();
        Die();
        Die();
        Player.Tap<ButterflyRewardPopup>(b => b.onDouble());
        Assert.Equal(200 + GameBalance.BUTTERFLY_REWARDS[1], U.Coin);
        Assert.Equal(0, Reward);
        // the Results gift button, once the gift is due
        Player.Tap<TutorialPopup>(t => t.onOk());
        U.setBonusTaken();
        Player.Tap<Results>(r => r.onGiftReward());
        // The gift button adds 100, from 200 to 300 on top of the butterfly reward.
        Assert.Equal(300 + GameBalance.BUTTERFLY_REWARDS[1], U.Coin);
        Assert.Equal(0, Reward);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NoVideoOrSkippedVideoPaysNothing()
    {
        Player.Start();
        U.setBonusTaken();
        Player.Tap<MainMenuGUI>(m => m.onFreeGift());
        // Without internet, doubling shows a warning and keeps the gift popup open.
        Application.internetReachability = NetworkReachability.NotReachable;
        Player.Tap<FreeGiftPopup>(f => f.onDouble());
        Assert.Equal(Localization.Instance.getText(Constants.eLocStrings.WARNING), Player.Find<ConfirmPopUp>().TitleLbl.text);
        Assert.NotNull(Player.Find<FreeGiftPopup>());
        Assert.Equal(0, U.Coin);
        Assert.Equal(0, Reward);
        // a video that was skipped pays nothing and clears the reward type
        PlayerPrefs.SetInt("BLSRwrdType", 1);
        AdManager.Instance.onFinishedVideoAd(false);
        Assert.Equal(0, Reward);
        Assert.Equal(0, U.Coin);
        Assert.True(U.IsBonusTaken);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InterstitialsSkipPremiumAndRecentAdsOfflineMoreGames()
    {
        Player.Start();
        U.IngameAdSession = 5;
        // At 118 seconds no interstitial is shown, since the session count stays 5. At 121 seconds
        // one is, but not for a premium user. So the cooldown falls between those two values.
        Ago("fullScreenAdTimer", 118);
        AdManager.Instance.ShowAd();
        Host.Run(1);
        Assert.Equal(5, U.IngameAdSession);
        Ago("fullScreenAdTimer", 121);
        U.PremiumUser = true;
        AdManager.Instance.ShowAd();
        Host.Run(1);
        Assert.Equal(5, U.IngameAdSession);
        U.PremiumUser = false;
        AdManager.Instance.ShowAd();
        Host.Run(1);
        // A shown interstitial resets the session count to 0 and restarts the timer, so the next
        // call right after it shows nothing.
        Assert.Equal(0, U.IngameAdSession);
        U.IngameAdSession = 5;
        AdManager.Instance.ShowAd();
        Host.Run(1);
        Assert.Equal(5, U.IngameAdSession);
        // offline: the more-games popup, at most every 300 s, until the game is checked out
        Application.internetReachability = NetworkReachability.NotReachable;
        Ago("moreGamesTimer", 298);
        AdManager.Instance.ShowAd();
        Assert.Null(Player.Find<MoreGamesPopup>());
        // Two calls past 300 seconds still give exactly one popup.
        Ago("moreGamesTimer", 301);
        AdManager.Instance.ShowAd();
        AdManager.Instance.ShowAd();
        Host.Run(1);
        Assert.Single(Host.Objects, o => o.GetComponent<MoreGamesPopup>() != null);
        Player.Find<MoreGamesPopup>().close();
        // After the promoted game is checked out, the popup stops even when the cooldown has run
        // out.
        U.gameCheckedOut(Constants.eGalnoDexGames.HTRP);
        Ago("moreGamesTimer", 301);
        AdManager.Instance.ShowAd();
        Host.Run(1);
        Assert.Null(Player.Find<MoreGamesPopup>());
        Assert.Empty(Host.Errors);
    }
}
