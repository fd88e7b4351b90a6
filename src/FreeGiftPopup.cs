/*
 * Offers a free coin gift. onGet pays the stored reward. onDouble instead launches a rewarded
 * video, and the video's completion handler pays twice that reward and shows a thank-you message.
 * Both paying paths advance the user's next-bonus state and save before closing. setReward must be
 * called first, because reward starts at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeGiftPopup : Popup
{
    public RectTransform[] versions;
    public Text desc;
    public Text title;
    public Button doubleBtn;
    private int reward;

    public FreeGiftPopup()
    {
    }

    public void setReward(int r)
    {
        reward = r;
    }

    public void init(bool offlineMode = false)
    {
        // Offline mode swaps to the second layout; otherwise the layout stays as the prefab has
        // it.
        if (offlineMode)
        {
            versions[0].gameObject.SetActive(false);
            versions[1].gameObject.SetActive(true);
        }
    }

    public void setDoubleBtn(bool vis)
    {
        doubleBtn.gameObject.SetActive(vis);
    }

    public void setDesc(string descStr)
    {
        desc.text = descStr;
    }

    private void Update()
    {
        // Escape collects the base reward, the same as tapping the get button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            onGet();
        }
    }

    public void onGet()
    {
        GUI2D.playTapSound();
        User.Instance.addCoin(reward);
        User.Instance.setNextBonus();
        User.Instance.saveData();
        GUI2D.Instance.CloseFreeGiftPopup();
    }

    public void onDouble()
    {
        GUI2D.playTapSound();
        if (GalnoDex.AdManager.Instance.canShowRewardedVideoAd())
        {
            GalnoDex.AdManager.Instance.resetVideoAdReward();
            // Writes 1 under this key, while the butterfly popup writes 2, so the two ad paths
            // leave distinct values.
            PlayerPrefs.SetInt("BLSRwrdType", 1);
            GalnoDex.AdManager.Instance.showRewardedVideoAd();
            // The popup closes only when an ad is shown; otherwise the warning appears over the
            // still-open popup.
            GUI2D.Instance.CloseFreeGiftPopup();
        }
        else
        {
            GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.WARNING), "UNFORTUNATELY VIDEOAD IS NOT AVAILABLE AT THIS MOMENT. YOU SHOULD CHECK OUT YOUR INTERNET CONNECTION!", true);
        }
    }

    public void onVideoAdFinished()
    {
        // Unsubscribing first keeps a later finish of that popup from calling this handler again.
        GUI2D.Instance.EditorVideoAdPopup.onRewVideoAdFinished -= onVideoAdFinished;
        // For example, a reward of 50 pays 100 coins, and the message shows the same 100.
        User.Instance.addCoin(reward * 2);
        User.Instance.setNextBonus();
        User.Instance.saveData();
        GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.REWARD),
            Localization.Instance.getText(Constants.eLocStrings.THANK_YOU_SUPPORT) + " " +
            Localization.Instance.getText(Constants.eLocStrings.FREE_GIFT_DESC) + " " +
            Constants.COLORCODES[0] + reward * 2 + "</color>@", true);
        GUI2D.Instance.CloseFreeGiftPopup();
    }

    public override void onClosePopup()
    {
    }
}
