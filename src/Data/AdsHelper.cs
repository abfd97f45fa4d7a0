/*
 * Wraps Google Mobile Ads banner, interstitial and rewarded-video ads behind one lazily created
 * instance. Init must run first: it stores the test-mode flag, subscribes to the SDK's shared
 * rewarded-video object and preloads an interstitial and a rewarded video. Every load builds its
 * request through createAdRequest, so test mode applies to all later loads as well. An
 * interstitial is reloaded after it closes, or when a show is attempted before it has loaded. The
 * rewarded flow spans several handlers: ShowRewardBasedVideoAd queues the caller's callback, the
 * opening handler clears the completion flag, the rewarded handler sets it, and the closed handler
 * reloads, reports the result and drops the callback.
 */
using System;
using GoogleMobileAds.Api;
using ELROREL.Core;

namespace Assets.Game.Scripts.Data
{
    public class AdsHelper
    {
        #region 单例
        /// <summary>
        /// Created on first read of Instance; the private constructor below stops any other
        /// construction.
        /// </summary>
        private static AdsHelper _Instance;
        private AdsHelper() { }
        public static AdsHelper Instance
        {
            get
            {
                if (_Instance == null) { _Instance = new AdsHelper(); }
                return _Instance;
            }
        }
        #endregion

        /// <summary>
        /// Set by Init and read by createAdRequest on every load, including reloads long after
        /// Init.
        /// </summary>
        private bool _enableTestMode;

        /// <summary>
        /// Null until RequestBannerView runs, and null again after DestroyBannerView.
        /// </summary>
        private BannerView _bannerView;
        private InterstitialAd _interstitialAd;
        /// <summary>
        /// Assigned in Init from the SDK's shared instance and reused for every load;
        /// ShowRewardBasedVideoAd and ShowInterstitialAd dereference these without a null check, so
        /// Init must come first.
        /// </summary>
        private RewardBasedVideoAd _rewardBasedVideoAd;

        /// <summary>
        /// Cleared when a video opens and set when the reward event fires; the closed handler reads
        /// it to pick the callback result.
        /// </summary>
        private bool _isVideoComplete;
        /// <summary>
        /// Callbacks are combined with +=, invoked once when the video closes, then set to null.
        /// </summary>
        private Action<bool, string> _rewardedCallback;

        /// <summary>
        /// Each call adds another subscription of every handler to the shared rewarded-video
        /// object, so a second call would make each handler run twice per event; run it once.
        /// </summary>
        public void Init(bool enableTestMode)
        {
            _enableTestMode = enableTestMode;

            _rewardBasedVideoAd = RewardBasedVideoAd.Instance;

            _rewardBasedVideoAd.OnAdLoaded += handleRewardBasedVideoAdLoaded;
            _rewardBasedVideoAd.OnAdFailedToLoad += handleRewardBasedVideoAdFailedToLoad;
            _rewardBasedVideoAd.OnAdOpening += handleRewardBasedVideoAdOpening;
            _rewardBasedVideoAd.OnAdStarted += handleRewardBasedVideoAdStarted;
            _rewardBasedVideoAd.OnAdClosed += handleRewardBasedVideoAdClosed;
            _rewardBasedVideoAd.OnAdRewarded += handleRewardBasedVideoAdRewarded;
            _rewardBasedVideoAd.OnAdLeavingApplication += handleRewardBasedVideoAdLeavingApplication;

            // Preloading here lets the first Show call succeed once the load has finished.
            requestInterstitialAd();
            requestRewardBasedVideoAd();
        }

        /// <summary>
        /// Test mode adds the simulator and a fixed device id as test devices; otherwise the
        /// request carries no extra settings.
        /// </summary>
        private AdRequest createAdRequest()
        {
            if (_enableTestMode)
            {
                return new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
            }
            else
            {
                return new AdRequest.Builder().Build();
            }
        }

        /// <summary>
        /// Creates a standard banner at the top of the screen and starts loading it; it does not
        /// remove an earlier banner, which is why RequestBannerView destroys one first.
        /// </summary>
        private void requestBannerView()
        {
            string id = "YOUR_BANNER_AD_UNIT_ID";

            _bannerView = new BannerView(id, AdSize.Banner, AdPosition.Top);

            // Called when an ad request has successfully loaded.
            _bannerView.OnAdLoaded += handleBannerViewAdLoaded;
            // Called when an ad request failed to load.
            _bannerView.OnAdFailedToLoad += handleBannerViewAdFailedToLoad;
            // Called when an ad is clicked.
            _bannerView.OnAdOpening += handleBannerViewAdOpening;
            // Called when the user returned from the app after an ad click.
            _bannerView.OnAdClosed += handleBannerViewAdClosed;
            // Called when the ad click caused the user to leave the application.
            _bannerView.OnAdLeavingApplication += handleBannerViewAdLeavingApplication;

            _bannerView.LoadAd(createAdRequest());
        }

        /// <summary>
        /// Replaces any previous interstitial, destroying it first, so a load still in progress is
        /// dropped and the new object gets its own handler subscriptions.
        /// </summary>
        private void requestInterstitialAd()
        {
            string id = "YOUR_INTERSTITIAL_AD_UNIT_ID";

            if (_interstitialAd != null)
            {
                _interstitialAd.Destroy();
            }
            _interstitialAd = new InterstitialAd(id);

            // Called when an ad request has successfully loaded.
            _interstitialAd.OnAdLoaded += handleInterstitialAdLoaded;
            // Called when an ad request failed to load.
            _interstitialAd.OnAdFailedToLoad += handleInterstitialAdFailedToLoad;
            // Called when an ad is shown.
            _interstitialAd.OnAdOpening += handleInterstitialAdOpening;
            // Called when the ad is closed.
            _interstitialAd.OnAdClosed += handleInterstitialAdClosed;
            // Called when the ad click caused the user to leave the application.
            _interstitialAd.OnAdLeavingApplication += handleInterstitialAdLeavingApplication;

            _interstitialAd.LoadAd(createAdRequest());
        }

        /// <summary>
        /// Loads into the same shared object each time; the ad unit id is passed with every load
        /// rather than at construction.
        /// </summary>
        private void requestRewardBasedVideoAd()
        {
            string id = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

            _rewardBasedVideoAd.LoadAd(createAdRequest(), id);
        }

        /// <summary>
        /// Destroying before creating keeps at most one banner alive at a time.
        /// </summary>
        public void RequestBannerView()
        {
            if (_bannerView != null)
            {
                _bannerView.Destroy();
                _bannerView = null;
            }

            requestBannerView();
        }

        /// <summary>
        /// Does nothing when no banner exists.
        /// </summary>
        public void DestroyBannerView()
        {
            if (_bannerView != null)
            {
                _bannerView.Destroy();
                _bannerView = null;
            }
        }

        /// <summary>
        /// When no ad is ready nothing is shown; a fresh load starts instead, so a later call can
        /// succeed.
        /// </summary>
        public void ShowInterstitialAd()
        {
            if (_interstitialAd.IsLoaded())
            {
                _interstitialAd.Show();
            }
            else
            {
                requestInterstitialAd();
            }
        }

        /// <summary>
        /// When a video is ready, the callback waits until the closed handler reports; when none is
        /// ready, the callback is invoked at once with false and a reload starts. A null callback
        /// is allowed on both paths.
        /// </summary>
        public void ShowRewardBasedVideoAd(Action<bool,string> callback)
        {
            if (_rewardBasedVideoAd.IsLoaded())
            {
                // Two calls before the video closes leave both callbacks attached, and both
                // receive the same result.
                _rewardedCallback += callback;
                _rewardBasedVideoAd.Show();
            }
            else
            {
                if (null != callback)
                {
                    callback(false, "Video load failed");
                }

                Debuger.Log("[AdsHelper]: Video load failed");
                requestRewardBasedVideoAd();
            }
            
        }

        #region 初始化回调
        private void handleBannerViewAdLoaded(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: BannerView AdLoaded");
        }

        private void handleBannerViewAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debuger.Log("[AdsHelper]: BannerView AdFailedToLoad : " + args.Message);
        }

        private void handleBannerViewAdOpening(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: BannerView AdOpening");
        }

        private void handleBannerViewAdClosed(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: BannerView AdClosed");
        }

        private void handleBannerViewAdLeavingApplication(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: BannerView AdLeavingApplication");
        }

        private void handleInterstitialAdLoaded(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: Interstitial AdLoaded");
        }

        private void handleInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debuger.Log("[AdsHelper]: Interstitial AdFailedToLoad : " + args.Message);
        }

        private void handleInterstitialAdOpening(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: Interstitial AdOpening");
        }

        /// <summary>
        /// Reloading on close means the next ShowInterstitialAd normally finds a loaded ad.
        /// </summary>
        private void handleInterstitialAdClosed(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: Interstitial AdClosed");

            requestInterstitialAd();
        }

        private void handleInterstitialAdLeavingApplication(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: Interstitial AdLeavingApplication");
        }

        private void handleRewardBasedVideoAdLoaded(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: RewardBasedVideo AdLoaded");
        }

        private void handleRewardBasedVideoAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debuger.Log("[AdsHelper]: RewardBasedVideo AdFailedToLoad : " + args.Message);
        }

        /// <summary>
        /// Resetting here keeps a reward from an earlier view from counting for this one.
        /// </summary>
        private void handleRewardBasedVideoAdOpening(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: RewardBasedVideo AdOpening");
            _isVideoComplete = false;
        }

        private void handleRewardBasedVideoAdStarted(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: RewardBasedVideo AdStarted");
        }

        /// <summary>
        /// Reloads first, then reports. Example: the user closes the video before the reward event
        /// fires, so _isVideoComplete is still false and the callback gets (false, "Not Complete
        /// Video").
        /// </summary>
        private void handleRewardBasedVideoAdClosed(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: RewardBasedVideo AdClosed");

            requestRewardBasedVideoAd();

            if (null != _rewardedCallback)
            {
                if(_isVideoComplete)
                {
                    _rewardedCallback(true, "Video Complete");
                }
                else
                {
                    _rewardedCallback(false, "Not Complete Video");
                }

                // Cleared so the next show starts with no attached callbacks.
                _rewardedCallback = null;
            }
        }

        /// <summary>
        /// The reward amount and type in args are ignored; only the completion flag is set.
        /// </summary>
        private void handleRewardBasedVideoAdRewarded(object sender, Reward args)
        {
            Debuger.Log("[AdsHelper]: RewardBasedVideo AdRewarded");
            _isVideoComplete = true;
        }

        private void handleRewardBasedVideoAdLeavingApplication(object sender, EventArgs args)
        {
            Debuger.Log("[AdsHelper]: RewardBasedVideo AdLeavingApplication");
        } 
        #endregion
    }
}
