/*
 * Drives the Vungle SDK for two placements and tracks whether each can play in a dictionary. init
 * passes the placement IDs to the SDK and subscribes the event handlers. When the SDK reports it
 * is initialized, consent is applied and the rewarded placement is loaded. Play and load requests
 * run as coroutines on GUI2D.Instance and are skipped when it is null. When a rewarded ad
 * finishes, its completed-view flag goes to onFinishedVideoAd and another load is requested.
 */
using System.Collections;

using System.Collections.Generic;
using System;

using UnityEngine;

public class VungleAd_Mobile : VungleAd
{
    /// <summary>
    /// Maps each placement ID to the last playable state reported by adPlayableEvent; both entries
    /// start as false.
    /// </summary>
    private Dictionary<string, bool> placements;

    public VungleAd_Mobile()
    {
        placements = new Dictionary<string, bool>()
        {
            {"REWARDE11463", false},
            {"DEFAULT19311", false}
        };
    }
    
    public override void init(bool debugMode)
    {
        base.init(debugMode);
        
        // The keys are copied into an array because Vungle.init takes the placement IDs as a
        // string array.
        string[] myPlacements = new string[placements.Keys.Count];
        placements.Keys.CopyTo(myPlacements, 0);
		Vungle.init("YOUR_VUNGLE_APP_ID", myPlacements);
        initializeEventHandlers();
    }
	
	void initializeEventHandlers() {		
		Vungle.onAdFinishedEvent += (placementID, args) => {
			Log("Ad finished - placementID " + placementID + ", was call to action clicked:" + args.WasCallToActionClicked + ", is completed view:" + args.IsCompletedView);
            
            // Only the rewarded placement produces a result; other finished placements are just
            // logged.
            switch(placementID)
            {
                case "REWARDE11463":
                    onFinishedVideoAd(args.IsCompletedView);
                    requestRewardedVideoAd();
                    break;
            }

        };
		
		Vungle.adPlayableEvent += (placementID, adPlayable) =>
		{
			Log("Ad's playable state has been changed! placementID "+placementID+". Now: "+ adPlayable);
            // The indexer also adds any placement ID that is not yet a key.
            placements[placementID] = adPlayable;
		};
		  
		Vungle.onLogEvent += (string log) => { Log(log); };
		Vungle.onInitializeEvent += () => {
			Log("SDK initialized");
			// A UserWantToSeeAD value of 2 denies consent, which means non-personalized ads; any
			// other value accepts it.
			setNonPersonalizedAd(User.Instance.UserWantToSeeAD == 2);
			Vungle.loadAd("REWARDE11463");

		};
	}

    /// <summary>
    /// Forwards the app's pause and resume to the SDK.
    /// </summary>
    public override void onPause(bool pauseStatus)
    {
        if (pauseStatus) 
        {
            Vungle.onPause();
        } 
        else 
        {
            Vungle.onResume();
        }
    }
    
    protected override void Log(string msg)
    {
        if(debugModeEnabled)
            Debug.Log( "VUNGLE - " + msg);
    }

    public override void showVideoAd()
    {
        Log("showVideoAd@1");
        
        if (GUI2D.Instance != null)
            GUI2D.Instance.StartCoroutine(_showVideoAd());
    }
    
    IEnumerator _showVideoAd()
    {
        Vungle.playAd("DEFAULT19311");
        yield return 0;
    }
    
    public override void requestRewardedVideoAd()
    {
        Log("requestRewardedVideoAd@1");
        
        if (GUI2D.Instance != null)
            GUI2D.Instance.StartCoroutine(_requestRewardedVideoAd());
    }
    
    IEnumerator _requestRewardedVideoAd()
    {
        Vungle.loadAd("REWARDE11463");
        yield return 0;
    }
    
    public override void showRewardedAd()
    {
        Log("showRewardedAd@1");
        
        if (GUI2D.Instance != null)
            GUI2D.Instance.StartCoroutine(_showRewardedVideoAd());
    }
    
    IEnumerator _showRewardedVideoAd()
    {
        Vungle.playAd("REWARDE11463");
        yield return 0;
    }

    public override bool canShowVideoAd()
    {
        // Depends only on the event-tracked flag, so it stays false until the SDK reports this
        // placement playable.
        return placements["DEFAULT19311"];
    }

    public override bool canShowRewardedAd()
    {
        // The tracked flag or a direct SDK availability query is enough to report the rewarded ad
        // as ready.
        return placements["REWARDE11463"] || Vungle.isAdvertAvailable("REWARDE11463");
    }
    
    
    public override void setNonPersonalizedAd(bool isEnabled = false)
    {
        // true maps to consent Denied, and false maps to Accepted.
        Vungle.updateConsentStatus( isEnabled ? Vungle.Consent.Denied : Vungle.Consent.Accepted );
    }
}
