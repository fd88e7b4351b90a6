/*
 * Chooses which ad network to show and grants the reward after a video ad finishes. Creating
 * Instance subscribes onFinishedVideoAd to the finish events of all four network wrappers. init
 * then starts the networks listed in Constants.ADS, applies the stored ad consent and starts both
 * timers. ShowAd checks premium status, connectivity and a 120-second gap, then runs a coroutine
 * on GUI2D that makes every fourth attempt a video and otherwise prefers Facebook, then
 * Chartboost, then video. The reward type travels through the "BLSRwrdType" PlayerPrefs key, which
 * is read when a video ends and then reset to None.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalnoDex;

namespace GalnoDex
{
    public class AdManager
    {
        /// <summary>
        /// Counts _showAd runs. Every fourth run tries a video ad first.
        /// </summary>
        private int fullScreenAdCounter = 0;
        /// <summary>
        /// Time of the last full-screen ad; ShowAd needs 120 seconds since this value. A completed
        /// video moves it one minute later, which delays the next interstitial by a minute.
        /// </summary>
        private DateTime fullScreenAdTimer;
        /// <summary>
        /// Limits the more-games popup to once every 300 seconds.
        /// </summary>
        private DateTime moreGamesTimer;

        private bool debugMode;

        public AdManager()
        {

        }

        private static AdManager _instance = null;

        public static AdManager Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new AdManager();

                    // Subscriptions are made only here, when the singleton is created. After
                    // deInit removes them, later calls to Instance do not restore them.
                    VungleAd.Instance.onFinishedVideoAd += _instance.onFinishedVideoAd;
                    ChartBoostAd.Instance.onFinishedVideoAd += _instance.onFinishedVideoAd;
                    FacebookAd.Instance.onFinishedVideoAd += _instance.onFinishedVideoAd;
                    UnityAd.Instance.onFinishedVideoAd += _instance.onFinishedVideoAd;
                }

                return _instance;
            }
        }

        private void log(string msg)
        {
            if(debugMode)
            {
                Debug.Log("AdManager - " + msg);
            }
        }

        /// <summary>
        /// Only the networks listed in Constants.ADS are initialized. A stored UserWantToSeeAD of 2
        /// turns on non-personalized ads.
        /// </summary>
        public void init(bool debug)
        {
            debugMode = debug;

            for(int i = 0; i < Constants.ADS.Length; i++)
            {
                switch(Constants.ADS[i])
                {
                    case Constants.eAds.Vungle:
                    {
                        VungleAd.Instance.init(debugMode);
                    }break;

                    case Constants.eAds.ChartBoost:
                    {
                        ChartBoostAd.Instance.init(debugMode);
                    }break;

                    case Constants.eAds.Facebook:
                    {
                        FacebookAd.Instance.init(debugMode);
                    }break;

                    case Constants.eAds.UnityAds:
                    {
                        UnityAd.Instance.init(debugMode);
                    }break;
                }
            }

            setNonPersonalizeAds(User.Instance.UserWantToSeeAD == 2);
            resetFullScreenAdTimer();
            resetMoreGamesTimer();
        }

        public void deInit()
        {
            // Handlers are detached before the networks shut down, so no finish event can reach
            // the reward code during shutdown.
            VungleAd.Instance.onFinishedVideoAd -= _instance.onFinishedVideoAd;
            ChartBoostAd.Instance.onFinishedVideoAd -= _instance.onFinishedVideoAd;
            FacebookAd.Instance.onFinishedVideoAd -= _instance.onFinishedVideoAd;
            UnityAd.Instance.onFinishedVideoAd -= _instance.onFinishedVideoAd;

            VungleAd.Instance.deInit();
            ChartBoostAd.Instance.deInit();
            FacebookAd.Instance.deInit();
        }

        /// <summary>
        /// Only completed views grant anything. The key is reset to None in every case, so a later
        /// finish event grants nothing unless a new type is stored first. For example,
        /// FreeCoinDoubled adds FREE_GIFT_REWARDS[0], restarts the bonus timer, saves and shows a
        /// popup.
        /// </summary>
        public void onFinishedVideoAd(bool completed)
        {
            int rwrdType = PlayerPrefs.GetInt("BLSRwrdType");

            if (completed)
            {
                switch((Constants.eVideoRewards) rwrdType)
                {
                    case Constants.eVideoRewards.FreeCoinDoubled:
                    {
                        User.Instance.addCoin(GameBalance.FREE_GIFT_REWARDS[0]);                        
                        User.Instance.setNextBonus();
                        User.Instance.saveData();

                        GUI2D.Instance.CreateInfoPopup(
                        Localization.Instance.getText(Constants.eLocStrings.REWARD),
                        Localization.Instance.getText(Constants.eLocStrings.THANK_YOU_SUPPORT) + " " + Localization.Instance.getText(Constants.eLocStrings.FREE_GIFT_DESC) + " " + Constants.COLORCODES[0] + GameBalance.FREE_GIFT_REWARDS[0] + "</color>@", true);

                    }
                    break;

                    case Constants.eVideoRewards.ButterFlyRewardDoubled:
                    {
                        User.Instance.addCoin(GameBalance.BUTTERFLY_REWARDS[1]);
                        User.Instance.saveData();

                        GUI2D.Instance.CreateInfoPopup(
                        Localization.Instance.getText(Constants.eLocStrings.REWARD),
                        Localization.Instance.getText(Constants.eLocStrings.THANK_YOU_SUPPORT) + " " + Localization.Instance.getText(Constants.eLocStrings.FREE_GIFT_DESC) + " " + Constants.COLORCODES[0] + GameBalance.BUTTERFLY_REWARDS[1] + "</color>@", true);

                    }
                    break;

                }

                // Applies only to completed views, pushing the 120-second interstitial gap a
                // minute further.
                fullScreenAdTimer = fullScreenAdTimer.AddMinutes(1d);
            }

            resetVideoAdReward();
        }

        public void resetVideoAdReward()
        {
            PlayerPrefs.SetInt("BLSRwrdType", (int)Constants.eVideoRewards.None);
        }

        public void resetFullScreenAdTimer()
        {
            fullScreenAdTimer = Util.GetNow();
        }

        public void resetMoreGamesTimer()
        {
            moreGamesTimer = Util.GetNow();
        }


        /// <summary>
        /// The timer, the session and the counter are updated before a network is chosen, so an
        /// attempt counts even if nothing shows. For example, the counter goes from 3 to 4, 4 % 4
        /// is 0, so a video is tried if one is ready; otherwise it falls back to interstitials.
        /// </summary>
        private System.Collections.IEnumerator _showAd()
        {
            resetFullScreenAdTimer();
            User.Instance.IngameAdSession = 0f;
            fullScreenAdCounter++;

            bool timeToShowVideoAd = (fullScreenAdCounter % 4 ==0);
            if(timeToShowVideoAd && canShowVideoAd())
            {
                showVideoAd();
            }
            else
            {
                bool canShowChartboost = ChartBoostAd.Instance.hasFullScreenAd();
                bool canShowFacebookAd = FacebookAd.Instance.hasFullScreenAd();
                
                if(canShowFacebookAd)
                {
                    FacebookAd.Instance.showFullScreenAd();
                }
                else if(canShowChartboost)
                {
                    ChartBoostAd.Instance.showFullScreenAd();
                }
                else
                {
                    // No interstitial is ready: a video is tried, and after 0.25 seconds both
                    // networks are asked to cache new ads.
                    showVideoAd();
                    yield return new WaitForSeconds(0.25f);
                    
                    ChartBoostAd.Instance.cacheFullScreenAd();
                    FacebookAd.Instance.cacheFullScreenAd();
                }
            }

            yield return 0;
        }

        /// <summary>
        /// Checks run in order: premium users see nothing. Offline, or with no ad ready, the
        /// more-games popup shows at most every 300 seconds and then returns; inside that window
        /// the code continues to the 120-second check. For example, with the last ad 90 seconds
        /// ago, it returns without showing anything.
        /// </summary>
        public void ShowAd(bool ingame = true)
        {
            DateTime now = Util.GetNow();
            TimeSpan ts = now - fullScreenAdTimer;

            if(User.Instance.PremiumUser)
            {
                return;
            }

            if (!Util.isActivateNetworkConnection() || (!canShowFullScreenAd() && !canShowVideoAd()))
            {
                if ((now - moreGamesTimer).TotalSeconds >= 300d)
                {
                    resetMoreGamesTimer();
                    if (!User.Instance.isGameCheckedOut(Constants.eGalnoDexGames.HTRP))
                    {
                        GUI2D.Instance.CreateMoreGamesPopup();
                    }

                    return;
                }
            }

            if (ts.TotalSeconds < 120d)
            {
                return;
            }

            // The coroutines need a MonoBehaviour host; without GUI2D, nothing is shown.
            if(GUI2D.Instance != null)
            {
                GUI2D.Instance.StartCoroutine(_showAd());
            }
        }

        public bool canShowFullScreenAd()
        {
            return (ChartBoostAd.Instance.hasFullScreenAd() || FacebookAd.Instance.hasFullScreenAd());
        }

        /// <summary>
        /// Needs both IsEnabled and a ready video, whereas _showVideoAd checks only readiness.
        /// </summary>
        public bool canShowVideoAd()
        {
            return (VungleAd.Instance.IsEnabled && VungleAd.Instance.canShowVideoAd()) || (UnityAd.Instance.IsEnabled && UnityAd.Instance.canShowVideoAd());
        }

        private System.Collections.IEnumerator _showVideoAd()
        {
            bool canShowVungle = VungleAd.Instance.canShowVideoAd();
            bool canShowUnityAd = UnityAd.Instance.canShowVideoAd();

            if (canShowVungle)
            {
                VungleAd.Instance.showVideoAd();
            }
            else if(canShowUnityAd)
            {
                UnityAd.Instance.showVideoAd();
            }

            yield return 0;
        }


        public void showVideoAd()
        {
            if(GUI2D.Instance != null)
            {
                GUI2D.Instance.StartCoroutine(_showVideoAd());
            }
        }

        public bool canShowRewardedVideoAd()
        {
            return (VungleAd.Instance.IsEnabled && VungleAd.Instance.canShowRewardedAd()) || (ChartBoostAd.Instance.IsEnabled && ChartBoostAd.Instance.canShowRewardedAd()) || (FacebookAd.Instance.IsEnabled && FacebookAd.Instance.canShowRewardedAd()) || (UnityAd.Instance.IsEnabled && UnityAd.Instance.canShowRewardedAd());
        }

        /// <summary>
        /// Readiness is captured before showing, so recaching targets only networks that had
        /// nothing ready beforehand. Facebook recaches only when it is enabled in Constants.
        /// </summary>
        private System.Collections.IEnumerator _showRewardedVideoAd()
        {
            bool canShowVungle = VungleAd.Instance.canShowRewardedAd();
            bool canShowChartboost = ChartBoostAd.Instance.canShowRewardedAd();
            bool canShowFacebookAd = FacebookAd.Instance.canShowRewardedAd();
            bool canShowUnityAd = UnityAd.Instance.canShowRewardedAd();

            

            if (canShowVungle)
            {
                VungleAd.Instance.showRewardedAd();
            }
            else if (canShowFacebookAd)
            {
                FacebookAd.Instance.showRewardedVideoAd();
            }
            else if (canShowChartboost)
            {
                ChartBoostAd.Instance.showRewardedVideoAd();
            }
            else if(canShowUnityAd)
            {
                UnityAd.Instance.showRewardedAd();
            }
            
            yield return new WaitForSeconds(0.25f);
            
            if (!canShowVungle)
            {
                VungleAd.Instance.requestRewardedVideoAd();
                yield return new WaitForSeconds(0.1f);
            }

            if (!canShowChartboost)
            {
                ChartBoostAd.Instance.cacheRewardedVideoAd();
                yield return new WaitForSeconds(0.1f);
            }

            if (Constants.isAdEnabled(Constants.eAds.Facebook) && !canShowFacebookAd)
            {
                FacebookAd.Instance.cacheRewardedVideoAd();
            }

            yield return 0;
        }

        public void showRewardedVideoAd()
        {
            if (GUI2D.Instance != null)
            {
                GUI2D.Instance.StartCoroutine(_showRewardedVideoAd());
            }
        }

        /// <summary>
        /// Only Chartboost receives this consent setting.
        /// </summary>
        public void setNonPersonalizeAds(bool isEnabled)
        {
            ChartBoostAd.Instance.setNonPersonalizedAd(isEnabled);
        }

        /// <summary>
        /// Only Vungle receives pause state.
        /// </summary>
        public void onPause(bool pauseStatus)
        {
            VungleAd.Instance.onPause(pauseStatus);
        }
    }
}
