/*
 * Fills the end-of-round results screen. setResults writes the stats and grants first-time
 * tutorial coins. It also starts hint animations, may show an interstitial ad and hides the gift
 * button when no rewarded video can play. Each frame Update counts down the free-gift timer,
 * refreshes the gambling badge when the coin total changes and maps Escape to onExit. A gift tap
 * starts a rewarded video only when the bonus is ready and no ad guard is running;
 * onVideoAdFinished then pays the first free-gift amount and saves.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using GalnoDex;

public class Results : WindowGUI
{
    public RectTransform hiScoreBadge;
    public RectTransform topInfoPanelPos;
    /// <summary>
    /// Indexed one-to-one by scoreVals, so it needs at least as many labels as there are score
    /// values.
    /// </summary>
    public Text[] statsLbls;
    public RectTransform gamblingParent;
    public RectTransform giftBgr;
    public Text gamblingLbl;
    public Button snakeSelBtn;
    public Text giftLbl;
    public RectTransform giftHighLight;
    private sTimeInfo giftTimer;
    /// <summary>
    /// Seconds left in which onGiftReward ignores taps; it is set to one second when an
    /// interstitial is requested.
    /// </summary>
    private float adWaitTimer;
    /// <summary>
    /// Coin total at the last badge refresh; Update refreshes the badge only when the current total
    /// differs.
    /// </summary>
    private int lastCoin = -1;

    public void setResults(ResultsData rData, bool needToShowAd)
    {
        for (int i = 0; i < rData.scoreVals.Length; ++i)
        {
            // Only index 3 gets point-grouped formatting; every other value is plain text.
            this.statsLbls[i].text = (i == 3) ? Util.scoreFormatByPoint(rData.scoreVals[i]) : (rData.scoreVals[i] + string.Empty);
        }

        eGameModes gamemode = Gamelogic.GM().ID;
        switch (gamemode)
        {
            case eGameModes.Soccer:
                // In soccer mode index 4 is overwritten after the loop with the goals caption.
                this.statsLbls[4].text = Localization.Instance.getText(Constants.eLocStrings.RESULTS_GOALS);
                break;
        }

        if (!rData.wasHiScore)
        {
            hiScoreBadge.gameObject.SetActive(false);
        }

        if (!User.Instance.isTutorialCompleted((int)Constants.eTutorialTypes.CONGRATULATION))
        {
            // With 0 coins this grant gives Coin / 100 = 1, so the badge updated below shows "1"
            // if any snake is still uncollected.
            User.Instance.addCoin(100);
            User.Instance.saveData();
            GUI2D.Instance.CreateTutorialPopup((int)Constants.eTutorialTypes.CONGRATULATION, 0.0f);

            Animator anim = gamblingParent.GetComponentInChildren<Animator>();
            if (anim != null)
            {
                anim.enabled = true;
            }
        }
        else
        {
            if (User.Instance.isInterativeTutorialCompleted())
            {
                // The interstitial notice appears only after the interactive tutorial, and only
                // once the NOAD_N stat has reached 4.
                if (!User.Instance.isTutorialCompleted((int)Constants.eTutorialTypes.INTERSITIAL_NOTICIE) && User.Instance.getStat((int)Constants.eStats.NOAD_N) >= 4)
                {
                    GUI2D.Instance.CreateTutorialPopup((int)Constants.eTutorialTypes.INTERSITIAL_NOTICIE, 0.0f);
                }
            }
            if (!User.Instance.isTutorialCompleted((int)Constants.eTutorialTypes.SNAKE_GAMBLING))
            {
                Animator anim = gamblingParent.GetComponentInChildren<Animator>();
                if (anim != null)
                {
                    anim.enabled = true;
                }
            }
        }

        // Runs after the possible 100-coin grant, so the badge already counts it.
        updateSnakeGamblingBadge();

        if (needToShowAd)
        {
            // Set before ShowAd, so gift taps in the next second are dropped.
            adWaitTimer = 1.0f;
            AdManager.Instance.ShowAd(true);
		}
        
        // free gift
        if (User.Instance.IsBonusTaken)
        {
            giftHighLight.gameObject.SetActive(true);
        }

        // Video ad
        if (!Util.isActivateNetworkConnection() || !AdManager.Instance.canShowRewardedVideoAd())
        {
            // With giftBgr hidden, Update also stops running the gift timer, because that block
            // needs giftBgr active in the hierarchy.
            giftBgr.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (adWaitTimer > 0.0f)
        {
            adWaitTimer -= Time.deltaTime;
        }

        // free gift
        if (giftBgr.gameObject.activeInHierarchy)
        {
            // Recomputed every frame from the stored BonusTimer, so the countdown text stays
            // current.
            giftTimer = Util.getRemainigTime(User.Instance.BonusTimer, eTimeOffSet.Minute, 5);

            if (User.Instance.IsBonusTaken)
            {
                giftLbl.text = Localization.Instance.getText(Constants.eLocStrings.GET_YOUR_REWARD);
            }
            else
            {
                if (giftTimer.timeIsElapsed() == true)
                {
                    // The elapsed case sets and saves the bonus once; on later frames IsBonusTaken
                    // is true, and only the first branch runs.
                    User.Instance.setBonusTaken();
                    User.Instance.saveData();

                    giftLbl.text = Localization.Instance.getText(Constants.eLocStrings.GET_YOUR_REWARD);
                    giftHighLight.gameObject.SetActive(true);
                }
                else
                {
                    giftLbl.text = string.Format(Localization.Instance.getText(Constants.eLocStrings.RESULTS_NEXTFREEGIFT), giftTimer.TimeInStrInMsc());
                }
            }
        }

        // gambling
        if (lastCoin != User.Instance.Coin)
        {
            updateSnakeGamblingBadge();
            lastCoin = User.Instance.Coin;
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            onExit();
        }
    }

    private void updateSnakeGamblingBadge()
    {
        // With 12 snakes, 5 owned and 250 coins: leftSnakeNmb is 7 and gamblingNmb is 2 by integer
        // division, so the badge reads "2" and the snake-select button hides. With 99 coins
        // gamblingNmb is 0 and the badge hides.
        int leftSnakeNmb = (GameBalance.getSnakes().Length - User.Instance.Snakes.Count);
        int gamblingNmb = User.Instance.Coin / 100;
        if (leftSnakeNmb > 0 && gamblingNmb > 0)
        {
            gamblingLbl.text = gamblingNmb + string.Empty;
            snakeSelBtn.gameObject.SetActive(false);
            gamblingParent.gameObject.SetActive(true);
        }
        else
        {
            gamblingParent.gameObject.SetActive(false);
        }
    }

    public void onExit()
    {
        GUI2D.playTapSound();
        // Passes -1, where onExitToSnakeSelection and onGambling pass a main-menu screen id.
        Gamelogic.GM().exitToMenu(-1);
        GUI2D.Instance.CloseResults();
    }

    public void onRestart()
    {
        GUI2D.playTapSound();
        Gamelogic.GM().restart(true, -1);
        GUI2D.Instance.CloseResults();
    }

    public void onExitToSnakeSelection()
    {
        GUI2D.playTapSound();
        Gamelogic.GM().exitToMenu((int)Constants.eMainMenuScreens.OPEN_SNAKE_SELECTION);
        GUI2D.Instance.CloseResults();
    }

    public void onGambling()
    {
        GUI2D.playTapSound();
        Gamelogic.GM().exitToMenu((int)Constants.eMainMenuScreens.OPEN_SNAKE_GAMBLING);
        GUI2D.Instance.CloseResults();
    }

    public void onGiftReward()
    {
        if(adWaitTimer>0.0f)
        {
            return;
        }
        // The key reads 0 when it is missing and is set to 1 just before a video starts, so taps
        // are refused while it holds another value.
        int rwType = PlayerPrefs.GetInt("BLSRwrdType");
        // Both conditions must hold: the bonus is ready, and no video reward type is pending.
        if (!User.Instance.IsBonusTaken || rwType != 0)
        {
            return;
        }

        GUI2D.playTapSound();
        if (AdManager.Instance.canShowRewardedVideoAd())
        {
            AdManager.Instance.resetVideoAdReward();
            PlayerPrefs.SetInt("BLSRwrdType", 1);
            AdManager.Instance.showRewardedVideoAd();
        }
        else
        {
            GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.WARNING), Localization.Instance.getText(Constants.eLocStrings.VIDEOAD_IS_NOT_AVAILABLE), true);
        }
    }

    public void onVideoAdFinished()
    {
        // Unsubscribes first, so one subscription pays at most once.
        GUI2D.Instance.EditorVideoAdPopup.onRewVideoAdFinished -= onVideoAdFinished;

        // Coins and the next bonus state are written by one save, so they are stored together.
        User.Instance.addCoin(GameBalance.FREE_GIFT_REWARDS[0]);
        User.Instance.setNextBonus();
        User.Instance.saveData();

        GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.REWARD), Localization.Instance.getText(Constants.eLocStrings.THANK_YOU_SUPPORT) + " " + Localization.Instance.getText(Constants.eLocStrings.FREE_GIFT_DESC) + " " + Constants.COLORCODES[0] + GameBalance.FREE_GIFT_REWARDS[0] + "</color>@", true);
    }
}
