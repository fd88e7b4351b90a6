/*
 * Wraps Unity Ads in one lazily created instance. init starts the SDK with test mode off. The
 * plain and rewarded placements are shown only when Advertisement.IsReady reports them loaded, and
 * otherwise the call does nothing. Only the rewarded show registers a result callback. That
 * callback maps Finished to true and both Skipped and Failed to false on onFinishedVideoAd.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAd : AdInterface
{
    private static UnityAd _inst = null;
    public static UnityAd Instance
    {
        get
        {
            if (_inst == null) 
            {
                _inst = new UnityAd();            
            }
            return _inst;
        }
    }
    
    
    public override void init(bool debugMode)
    {
        base.init(debugMode);
        // The second argument is the test-mode flag, here off.
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
    }
    
    protected override void Log(string msg)
    {
            if (debugModeEnabled)
                Debug.Log("UnityAd - " + msg);
    }
    
    
    /// <summary>
    /// No result callback is attached, so the plain video never reaches onFinishedVideoAd.
    /// </summary>
    public void showVideoAd()
    {
        if (Advertisement.IsReady("video"))
        {
            Log("showVideoAd");
            Advertisement.Show("video");
        }
    }
    
    
    public void showRewardedAd()
    {
        Log("showRewardedAd@1");
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Log("showRewardedAd@2");
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
        }
    }

    public bool canShowVideoAd()
    {
        return Advertisement.IsReady("video");
    }

    /// <summary>
    /// Logs the SDK's initialized and supported state, useful when readiness stays false, and then
    /// returns rewarded readiness.
    /// </summary>
    public bool canShowRewardedAd()
    {
        Log("Unity ads initizalized: " + Advertisement.isInitialized);
        Log("Unity ads is supported: " + Advertisement.isSupported);
        return Advertisement.IsReady("rewardedVideo");
    }

    /// <summary>
    /// A result outside these three cases falls through without notifying the listener.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                onFinishedVideoAd(true);
                Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                onFinishedVideoAd(false);
                Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                onFinishedVideoAd(false);
                Log("The ad failed to be shown.");
                break;
        }
    }
}
