/*
 * Offers butterfly coins. onGet pays the stored reward. onDouble instead starts a rewarded video,
 * and the video's finish handler pays the fixed BUTTERFLY_REWARDS[1] amount. Each path saves the
 * user, calls showResults and closes the popup. The ad path calls showResults with false when the
 * video starts, then again with true once it finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButterflyRewardPopup : Popup
{
    public Text desc;
    public Text rewardLbl;
    public Button doubleBtn;
    private int reward;

    public ButterflyRewardPopup()
    {
    }

    public void setReward(int r)
    {
        reward = r;
    }

    public void setDoubleBtn(bool vis)
    {
        doubleBtn.gameObject.SetActive(vis);
        // When the button is hidden, the reward label keeps whatever text it showed before.
        if (vis)
        {
            rewardLbl.text = string.Format(Localization.Instance.getText(Constants.eLocStrings.BUTTERFLY_REWARD_WATCHAD), GameBalance.BUTTERFLY_REWARDS[1]);
        }
    }

    public void setDesc(string descStr)
    {
        desc.text = descStr;
    }

    public void onGet()
    {
        GUI2D.playTapSound();
        // Pays whatever setReward stored; without that call the reward field is 0 and no coins are
        // added.
        User.Instance.addCoin(reward);
        User.Instance.saveData();
        Gamelogic.GM().showResults(true, 0.5f);
        GUI2D.Instance.CloseButterflyRewardPopup();
    }

    public void onDouble()
    {
        GUI2D.playTapSound();
        if (GalnoDex.AdManager.Instance.canShowRewardedVideoAd())
        {
            GalnoDex.AdManager.Instance.resetVideoAdReward();
            // Writes 2 under this key, while the free-gift popup writes 1, so the two ad paths
            // leave distinct values.
            PlayerPrefs.SetInt("BLSRwrdType", 2);
            GalnoDex.AdManager.Instance.showRewardedVideoAd();
            Gamelogic.GM().showResults(false, 0.5f);
            // The popup closes only when an ad is shown; if no ad is available, it stays open
            // under the warning.
            GUI2D.Instance.CloseButterflyRewardPopup();
        }
        else
        {
            GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.WARNING), "UNFORTUNATELY VIDEOAD IS NOT AVAILABLE AT THIS MOMENT. YOU SHOULD CHECK OUT YOUR INTERNET CONNECTION!", true);
        }
    }

    public void onVideoAdFinished()
    {
        GUI2D.Instance.EditorVideoAdPopup.onRewVideoAdFinished -= onVideoAdFinished;
        // Pays the table value rather than the stored reward, so this amount does not depend on
        // setReward.
        User.Instance.addCoin(GameBalance.BUTTERFLY_REWARDS[1]);
        User.Instance.saveData();
        Gamelogic.GM().showResults(true, 0.5f);
        GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.REWARD),
            Localization.Instance.getText(Constants.eLocStrings.THANK_YOU_SUPPORT) + " " +
            Localization.Instance.getText(Constants.eLocStrings.FREE_GIFT_DESC) + " " +
            Constants.COLORCODES[0] + GameBalance.BUTTERFLY_REWARDS[1] + "</color>@", true);
        GUI2D.Instance.CloseButterflyRewardPopup();
    }

    public override void onClosePopup()
    {
    }
}
