/*
 * Drives the Chartboost SDK at its default location. init subscribes the handlers, creates the SDK
 * and turns on auto-caching, and didInitialize then requests one interstitial and one rewarded
 * video. Each cache and show request runs as a coroutine on THPManager.Instance and is dropped
 * when that instance is null. After an ad is displayed, its handler asks for the next one to be
 * cached. Completion or dismissal of a rewarded video is reported through onFinishedVideoAd, and
 * remHandlers undoes AddHandlers.
 */
using System.Collections;
using ChartboostSDK;

public class ChartBoostAd_Mobile : ChartBoostAd
{
    CBInPlay inPlayAd;
    bool autocache = true;

    bool hasInterstitial = false;
    bool hasMoreApps = false;
    bool hasRewardedVideo = false;
    bool hasInPlay = false;

    bool ageGate = false;
    bool activeAgeGate = false;

    int BANNER_HEIGHT = 110;
    int REQUIRED_HEIGHT = 650;
    int ELEMENT_WIDTH = 190;

    /// <summary>
    /// Returned from the shouldDisplay callbacks, which the SDK consults before presenting; false
    /// here would stop that ad type from appearing.
    /// </summary>
    bool showInterstitial = true;
    bool showMoreApps = false;
    bool showRewardedVideo = true;
    
    /// <summary>
    /// Attaches to the SDK's static events; calling this twice would attach each handler twice, so
    /// each call needs a matching remHandlers.
    /// </summary>
    protected void AddHandlers()
        {
            Chartboost.didInitialize += didInitialize;
            Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
            Chartboost.didDismissInterstitial += didDismissInterstitial;
            Chartboost.didCloseInterstitial += didCloseInterstitial;
            Chartboost.didClickInterstitial += didClickInterstitial;
            Chartboost.didCacheInterstitial += didCacheInterstitial;
            Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
            Chartboost.didDisplayInterstitial += didDisplayInterstitial;

            //	notifications for ending rewarded video presentation
            Chartboost.didFailToRecordClick += didFailToRecordClick;
            Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
            Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
            Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
            Chartboost.didClickRewardedVideo += didClickRewardedVideo;
            Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
            Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
            Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
            Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        
        Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
            Chartboost.willDisplayVideo += willDisplayVideo;
        }
    
    public override void init(bool debugMode)
    {
        base.init(debugMode);

            // Handlers are attached before Chartboost.Create, so the initialization callback is
            // already subscribed when the SDK reports readiness.
            AddHandlers();

            Chartboost.Create();
            Chartboost.setAutoCacheAds(true);
    }


    /// <summary>
    /// Reads availability of all four ad types into the has* fields in one pass.
    /// </summary>
    void CheckAds()
        {
            hasInterstitial = Chartboost.hasInterstitial(CBLocation.Default);
            hasMoreApps = Chartboost.hasMoreApps(CBLocation.Default);
            hasRewardedVideo = Chartboost.hasRewardedVideo(CBLocation.Default);
            hasInPlay = Chartboost.hasInPlay(CBLocation.Default);
        }


    /// <summary>
    /// true asks the SDK to restrict data collection, and false lifts the restriction.
    /// </summary>
    public override void setNonPersonalizedAd(bool isEnabled = false)
    {
        Chartboost.restrictDataCollection(isEnabled);
    }

    /// <summary>
    /// Queries the SDK on each call instead of relying on the hasInterstitial field.
    /// </summary>
    public override bool hasFullScreenAd()
    {
        return Chartboost.hasInterstitial(CBLocation.Default);
    }
    
    /// <summary>
    /// StartCoroutine runs the body up to the first yield at once, so the cache request is sent
    /// during the call, and the coroutine ends on a later frame.
    /// </summary>
    IEnumerator _cacheFullScreenAd()
    {
        Chartboost.cacheInterstitial( CBLocation.Default );
        yield return 0;
    }

    public override void cacheRewardedVideoAd()
    {
        // Returns early when a rewarded video is already cached, so the repeated calls from
        // didInitialize and didDisplayRewardedVideo send no duplicate request.
        if(Chartboost.hasRewardedVideo(CBLocation.Default))
            return;
        
        // Without a THPManager there is nothing to host the coroutine, so the request is skipped
        // without any notice.
        if (THPManager.Instance != null)
            THPManager.Instance.StartCoroutine(_cacheRewardedVideoAd());
    }
    
    IEnumerator _cacheRewardedVideoAd()
    {
        Chartboost.cacheRewardedVideo( CBLocation.Default );
        yield return 0;
    }


    public override void cacheFullScreenAd()
    {
        // Same guard as the rewarded cache: nothing is requested while an interstitial is already
        // available.
        if(hasFullScreenAd())
            return;
        
        if (THPManager.Instance != null)
            THPManager.Instance.StartCoroutine(_cacheFullScreenAd());
    }

    IEnumerator _showFullScreenAd()
    {
        Chartboost.showInterstitial( CBLocation.Default );
        yield return 0;
    }


    /// <summary>
    /// Shows without checking availability; hasFullScreenAd is the check callers have for that.
    /// </summary>
    public override void showFullScreenAd()
    {
        if (THPManager.Instance != null)
            THPManager.Instance.StartCoroutine(_showFullScreenAd());
    }

    public override bool canShowRewardedAd()
    {
        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }


    IEnumerator _showRewardedVideoAd()
    {
        Chartboost.showRewardedVideo( CBLocation.Default );
        yield return 0;
    }


    /// <summary>
    /// As with interstitials, there is no readiness check here; canShowRewardedAd provides it.
    /// </summary>
    public override void showRewardedVideoAd()
    {
        if (THPManager.Instance != null)
            THPManager.Instance.StartCoroutine(_showRewardedVideoAd());
    }





    /// <summary>
    /// Detaches each handler that AddHandlers attached, in the same order; removing a handler that
    /// is not attached has no effect on a C# event.
    /// </summary>
    protected void remHandlers(){
        Chartboost.didInitialize -= didInitialize;
        
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.didCacheInterstitial -= didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;

        //	notifications for ending rewarded video presentation
        Chartboost.didFailToRecordClick -= didFailToRecordClick;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        
        Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;
        Chartboost.willDisplayVideo -= willDisplayVideo;
        
    }

    /// <summary>
    /// Once the SDK is ready, fills both caches; each cache method returns early if its ad is
    /// already available.
    /// </summary>
    void didInitialize(bool status)
        {
            UnityEngine.Debug.Log(string.Format("CHARTBOOST/didInitialize: {0}", status));
            cacheFullScreenAd();
            cacheRewardedVideoAd();
        }




        void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
        {
        }

        void didDismissInterstitial(CBLocation location)
        {
        }

        void didCloseInterstitial(CBLocation location)
        {
        }

        void didClickInterstitial(CBLocation location)
        {
        }

        void didCacheInterstitial(CBLocation location)
        {
        }

        /// <summary>
        /// Answers the SDK's pre-display query with the showInterstitial setting.
        /// </summary>
        bool shouldDisplayInterstitial(CBLocation location)
        {
            return showInterstitial;
        }

        /// <summary>
        /// Requests the next interstitial as soon as one is shown, so a later show has an ad ready.
        /// </summary>
        void didDisplayInterstitial(CBLocation location)
        {
            cacheFullScreenAd();
        }

        void didFailToLoadMoreApps(CBLocation location, CBImpressionError error)
        {
        }

        void didDismissMoreApps(CBLocation location)
        {
        }

        void didCloseMoreApps(CBLocation location)
        {
        }

        void didClickMoreApps(CBLocation location)
        {
        }

        void didCacheMoreApps(CBLocation location)
        {
        }

        bool shouldDisplayMoreApps(CBLocation location)
        {
            return showMoreApps;
        }

        void didDisplayMoreApps(CBLocation location)
        {
        }

        void didFailToRecordClick(CBLocation location, CBClickError error)
        {
        }

        void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
        {
        }

        /// <summary>
        /// A dismissed rewarded video is reported to the listener as not completed.
        /// </summary>
        void didDismissRewardedVideo(CBLocation location)
        {
            onFinishedVideoAd(false);
        }

        void didCloseRewardedVideo(CBLocation location)
        {
        }

        void didClickRewardedVideo(CBLocation location)
        {
        }

        void didCacheRewardedVideo(CBLocation location)
        {
        }

        bool shouldDisplayRewardedVideo(CBLocation location)
        {
            return showRewardedVideo;
        }

        /// <summary>
        /// The reward amount is ignored; only completion is passed on, as true.
        /// </summary>
        void didCompleteRewardedVideo(CBLocation location, int reward)
        {
            onFinishedVideoAd(true);
        }

        /// <summary>
        /// Requests the next rewarded video as soon as one is shown.
        /// </summary>
        void didDisplayRewardedVideo(CBLocation location)
        {
            cacheRewardedVideoAd();
        }

        void didCacheInPlay(CBLocation location)
        {
        }

        void didFailToLoadInPlay(CBLocation location, CBImpressionError error)
        {
        }

        void didPauseClickForConfirmation()
        {
        }

        void willDisplayVideo(CBLocation location)
        {
        }


}
