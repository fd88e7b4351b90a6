/*
 * Hands out one lazily created Vungle wrapper. It is a plain VungleAd when Constants reports
 * Vungle disabled, and then every query returns false and every action does nothing. Otherwise it
 * is VungleAd_Mobile.
 */
using UnityEngine;

public class VungleAd : AdInterface
{
    private static VungleAd _inst = null;
    public static VungleAd Instance
    {
        get
        {
            if (_inst == null) 
            {
                if (!Constants.isAdEnabled(Constants.eAds.Vungle))
                {
                    _inst = new VungleAd();
                }
                else
                {
                    _inst = new VungleAd_Mobile();
                }
            }
            return _inst;
        }
    }
    
    public virtual bool canShowVideoAd()
    {
        return false;
    }
    
    public virtual bool canShowRewardedAd()
    {
        return false;
    }

    public virtual void showVideoAd()
    {
        
    }

    public virtual void showRewardedAd()
    {
        
    }
    
    /// <summary>
    /// Asks for a rewarded video to be loaded; the base does nothing.
    /// </summary>
    public virtual void requestRewardedVideoAd()
    {
        
    }
}
