// Stands in for the ad SDKs: Unity Ads (ready once initialized while the network is reachable;
// a shown ad finishes at once), Chartboost and Vungle (they compile and never have an ad).
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool isSupported { get { return true; } }

        internal static void Reset() { isInitialized = false; }

        /// <summary>
        /// Initialization finishes at once here, where the real SDK initializes asynchronously.
        /// </summary>
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        public static bool IsReady(string placementId)
        {
            return isInitialized && Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void Show(string placementId) { Show(placementId, null); }

        public static void Show(string placementId, ShowOptions options)
        {
            bool ready = IsReady(placementId);
            if (ready) Debug.Log("Advertisement: " + placementId + " shown");
            // The callback runs inside Show, with Finished whenever an ad is ready and never
            // Skipped; the real SDK reports only after the ad closes.
            options?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}

#pragma warning disable CS0067 // no ad ever comes, so the events are never raised
namespace ChartboostSDK
{
    public enum CBImpressionError { Internal, NoAdFound }
    public enum CBClickError { Internal }
    public class CBInPlay { }

    public sealed class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public static class Chartboost
    {
        public static event Action<bool> didInitialize;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissInterstitial, didCloseInterstitial, didClickInterstitial,
            didCacheInterstitial, didDisplayInterstitial, didDismissRewardedVideo, didCloseRewardedVideo,
            didClickRewardedVideo, didCacheRewardedVideo, didDisplayRewardedVideo, willDisplayVideo;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial, shouldDisplayRewardedVideo;
        public static event Action<CBLocation, CBClickError> didFailToRecordClick;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action didPauseClickForConfirmation;

        public static void Create() { }
        public static void setAutoCacheAds(bool autoCacheAds) { }
        public static void restrictDataCollection(bool shouldRestrict) { }
        /// <summary>
        /// No ad is ever cached here and the show calls do nothing, so none of the events above is
        /// ever raised, unlike the real SDK.
        /// </summary>
        public static bool hasInterstitial(CBLocation location) { return false; }
        public static bool hasMoreApps(CBLocation location) { return false; }
        public static bool hasRewardedVideo(CBLocation location) { return false; }
        public static bool hasInPlay(CBLocation location) { return false; }
        public static void cacheInterstitial(CBLocation location) { }
        public static void cacheRewardedVideo(CBLocation location) { }
        public static void showInterstitial(CBLocation location) { }
        public static void showRewardedVideo(CBLocation location) { }
    }
}

public class AdFinishedEventArgs : EventArgs
{
    public bool WasCallToActionClicked { get; set; }
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    public enum Consent { Undefined, Accepted, Denied }

    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string> onLogEvent;
    public static event Action onInitializeEvent;

    public static void init(string appId, string[] placements) { }
    public static void onPause() { }
    public static void onResume() { }
    public static void loadAd(string placementId) { }
    public static void playAd(string placementId) { }
    /// <summary>
    /// No ad is ever available and playAd shows nothing, so onAdFinishedEvent never comes, unlike
    /// the real SDK.
    /// </summary>
    public static bool isAdvertAvailable(string placementId) { return false; }
    public static void updateConsentStatus(Consent consent) { }
}
