/*
 * Base for the ad wrappers: init stores the debug flag and marks the wrapper enabled, Log prints
 * only in debug mode, and subclasses report the outcome of each video through onFinishedVideoAd.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class AdInterface
{
    protected bool isEnabled = false;
    public bool IsEnabled{get{return isEnabled;}}
    
    protected bool debugModeEnabled = false;
    
    /// <summary>
    /// Listeners receive true when a video was watched to the end and false when it was skipped,
    /// dismissed or failed.
    /// </summary>
    public delegate void onFinishedVideoAdDel(bool completed);
    public onFinishedVideoAdDel onFinishedVideoAd;


    protected virtual void Log(string msg)
    {
        if(debugModeEnabled)
            Debug.Log( "AdMobAd - " + msg);
    }

    public virtual void init(bool debugMode) 
    {
        debugModeEnabled = debugMode;
        Log("init...");
        // Set last, so IsEnabled turns true only after init has run.
        isEnabled = true;
    }

    public virtual void deInit(){}
    public virtual void setNonPersonalizedAd(bool isEnabled = false) {}
    public virtual void onPause(bool pauseStatus) {}
}
