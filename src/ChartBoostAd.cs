/*
 * Lazily creates one Chartboost wrapper and hands it out on every later call. When Constants
 * reports Chartboost disabled, the wrapper is a ChartBoost_PC, which keeps the defaults below: it
 * reports no ads and does nothing on cache or show. Otherwise the SDK-backed mobile subclass is
 * created, so callers use either one the same way.
 */
using UnityEngine;

public class ChartBoostAd : AdInterface
{
    protected override void Log(string msg)
    {
        if (debugModeEnabled)
            Debug.Log("ChartboostAd - " + msg);
    }
    
    private static ChartBoostAd _inst = null;
    public static ChartBoostAd Instance
    {
        get
        {
            // The choice is made on first access only; later changes to the enabled setting keep
            // the cached instance.
            if (_inst == null)
            {
                if (!Constants.isAdEnabled(Constants.eAds.ChartBoost))
                {
                    _inst = new ChartBoost_PC();
                }
                else
                {
                    _inst = new ChartBoostAd_Mobile();
                }
            }

            return _inst;
        }
    }


    
    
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
