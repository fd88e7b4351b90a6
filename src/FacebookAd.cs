/*
 * Lazily creates one FacebookAd and returns it on every later call. The enabled setting in
 * Constants is checked, but both branches build the same type. Each availability query returns
 * false and each cache or show call does nothing, so callers see Facebook as having no ad ready.
 */
using UnityEngine;


public class FacebookAd : AdInterface
{
    protected override void Log(string msg)
    {
            if (debugModeEnabled)
            {
                Debug.Log("FacebookAd - " + msg);
            }
    }
    
    private static FacebookAd _inst = null;
    public static FacebookAd Instance
    {
        get
        {
            if (_inst == null)
            {
                if (!Constants.isAdEnabled(Constants.eAds.Facebook))
                {
                    _inst = new FacebookAd();
                }
                else
                {
                    _inst = new FacebookAd();
                }

            }

            return _inst;
        }
    }


    
    
    /// <summary>
    /// Virtual so a subclass can supply a real check; this base always reports no interstitial.
    /// </summary>
    public virtual bool hasFullScreenAd()
    {
        return false;
    }
        
    public virtual void cacheFullScreenAd()
    {
        
    }
    
    public virtual void cacheRewardedVideoAd()
    {
        
    }
    
    public virtual void showFullScreenAd()
    {
        
    }

    public virtual bool canShowRewardedAd()
    {
        return false;
    }

    public virtual void showRewardedVideoAd()
    {
        
    }
}
