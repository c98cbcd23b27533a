using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

using ChartboostSDK;
using Facebook.Unity;
using I2.Loc;
using PixelRun.LevelCreator;

namespace PixelRun
{
    [Prefab("PluginsManager")]
    public class PluginsManager : SingletonMonoBehaviour<PluginsManager>, IStoreListener
    {
        #region UI constants

        private static class UIConstants
        {
            public const string FacebookActivity = "com.apple.UIKit.activity.PostToFacebook";
            public const string TwitterActivity = "com.apple.UIKit.activity.PostToTwitter";
            public const string WeiboActivity = "com.apple.UIKit.activity.PostToWeibo";
            public const string MessageActivity = "com.apple.UIKit.activity.Message";
            public const string MailActivity = "com.apple.UIKit.activity.Mail";
            public const string PrintActivity = "com.apple.UIKit.activity.Print";
            public const string CopyActivity = "com.apple.UIKit.activity.CopyToPasteboard";
            public const string ContactActivity = "com.apple.UIKit.activity.AssignToContact";
            public const string CameraActivity = "com.apple.UIKit.activity.SaveToCameraRoll";
            public const string FlickrActivity = "com.apple.UIKit.activity.PsotToFlickr";
        }
        public const string ActionKey = "action";
        public const string ShopKey = "shop";

        #endregion


        #region Constants

        private const int _timerTick = 1;

        #endregion


        #region Public fields

        [SerializeField]
        private float _interstitialTimeout;

        [SerializeField]
        private string _remoteDataUrl;

        [HideInInspector]
        [SerializeField]
        private string _appAppleId;

        [HideInInspector]
        [SerializeField]
        private string _androidPackageId;

        [HideInInspector]
        [SerializeField]
        private string _heyzapPublisherId;

        [HideInInspector]
        [SerializeField]
        private string _appMetricaApiKey;

        [HideInInspector]
        [SerializeField]
        private string _oneSignalAppId;

        [HideInInspector]
        [SerializeField]
        private string _googleProjectNumber;

        [HideInInspector]
        [SerializeField]
        private string _adWordsTrackingId;

        [HideInInspector]
        [SerializeField]
        private string _adWordsTrackingValue;

        [HideInInspector]
        [SerializeField]
        private string _adWordsTrackingAndroidLabel;

        [HideInInspector]
        [SerializeField]
        private string _adWordsTrackingiOSLabel;

        [HideInInspector]
        [SerializeField]
        private string _appLink;

        [HideInInspector]
        [SerializeField]
        private string _appInvitePreviewLink;

        [SerializeField]
        private List<InAppDataWithId> _inAppItems;

        [SerializeField]
        private List<WheelItem> _wheelItems;

        private RemoteData _remoteData;

        private bool _isFirstLaunch;

        private int _passedLevelsToInterstitial;

        public Action OnEveryPlayUploaded;

        public Action OnInterstitialAdHide;

        public Action OnRewardedVideoCompleted;

        public Action OnRewardedVideoTimerExpired;

        public Action<Product> OnPurchaseInAppCompleted;

        public Action<Product, PurchaseFailureReason> OnPurchaseInAppFailed;

        public Action<bool> OnPurchasesRestored;

        public Action<bool> OnGamePause;
        #endregion


        #region Private fields

        private int _rewardedVideoCooldown;

        private Coroutine _rewardedVideoTimer;

        private bool _didShowedInterstitial;

        private IStoreController _storeController;

        private IAppleExtensions _appleExtensions;

        private CBLocation _interstitialLocation = CBLocation.Startup;

        private CBLocation _moreAppsLocation = CBLocation.HomeScreen;
        #endregion

        [SerializeField]
        private string _shareLink;

        [SerializeField]
        private PlatformDependentData _freeGameLink;

        [SerializeField]
        private string[] hashTags;

        protected PluginsManager() { }


        #region Properties

        public string AppAppleId
        {
            get { return _appAppleId; }
            set { _appAppleId = value; }
        }

        public string AndroidPackageId
        {
            get { return _androidPackageId; }
            set { _androidPackageId = value; }
        }

        public string HeyzapPublisherId
        {
            get { return _heyzapPublisherId; }
            set { _heyzapPublisherId = value; }
        }

        public string AppMetricaApiKey
        {
            get { return _appMetricaApiKey; }
            set { _appMetricaApiKey = value; }
        }

        public string OneSignalAppId
        {
            get { return _oneSignalAppId; }
            set { _oneSignalAppId = value; }
        }

        public string GoogleProjectNumber
        {
            get { return _googleProjectNumber; }
            set { _googleProjectNumber = value; }
        }

        public string AdWordsTrackingId
        {
            get { return _adWordsTrackingId; }
            set { _adWordsTrackingId = value; }
        }

        public string AdWordsTrackingValue
        {
            get { return _adWordsTrackingValue; }
            set { _adWordsTrackingValue = value; }
        }

        public string AdWordsTrackingAndroidLabel
        {
            get { return _adWordsTrackingAndroidLabel; }
            set { _adWordsTrackingAndroidLabel = value; }
        }

        public string AdWordsTrackingiOSLabel
        {
            get { return _adWordsTrackingiOSLabel; }
            set { _adWordsTrackingiOSLabel = value; }
        }

        public string AppLink
        {
            get { return _appLink; }
            set { _appLink = value; }
        }

        public string AppInvitePreviewLink
        {
            get { return _appInvitePreviewLink; }
            set { _appInvitePreviewLink = value; }
        }

        public List<InAppDataWithId> InAppItems
        {
            get { return _inAppItems; }
            set { _inAppItems = value; }
        }

        public RemoteData RemoteData
        {
            get { return _remoteData; }
            set { _remoteData = value; }
        }

        public bool IsFirstLaunch
        {
            get { return _isFirstLaunch; }
        }

        public int PassedLevelsToInterstitial
        {
            get { return _passedLevelsToInterstitial; }
            set { _passedLevelsToInterstitial = value; }
        }

        public bool ShouldShowCompleteInterstitial
        {
            get { return _passedLevelsToInterstitial >= _remoteData.InterstitialLevelFrequency; }
        }

        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Everyplay.ReadyForRecording -= OnReadyForRecording;
            Everyplay.UploadDidComplete -= OnUploadDidComplete;

            UniRate.Instance.OnUserAttemptToRate -= OnUserAttemptToRate;
            UniRate.Instance.OnUserDeclinedToRate -= OnUserDeclinedToRate;
            UniRate.Instance.OnUserWantReminderToRate -= OnUserWantReminderToRate;
        }
        
        public void Init()
        {
            _isFirstLaunch = GameSettings.IsFirstLaunch;
            
            if (_isFirstLaunch)
            {
                GameSettings.IsFirstLaunch = !_isFirstLaunch;
            }

            AdWordsConversionReporter.Init(_adWordsTrackingId, true, _adWordsTrackingAndroidLabel, _adWordsTrackingiOSLabel, _adWordsTrackingValue);

            GameServiceInit();
            HeyZapInit();
            ChartboostInit();
            RemoteDataInit();
            InAppPurchasesInit();
            RemoteDataUpdate();
            FB.Init(OnFacebookInitialized, OnHideUnity);
            EveryPlayInit();

            UnitySimpleNotifier.SimpleNotifier.RegisterForNotifications();
            OneSignalInit();
            UniRateInit();
        }

        void OnApplicationPause(bool pause)
        {
            AudioManager.Instance.PauseMusic(pause);
            
            if (pause)
            {
                if (_rewardedVideoCooldown > 0)
                {
                    GameSettings.RewardedVideoCooldown = _rewardedVideoCooldown;
                    GameSettings.LastTimestamp = ConvertToTimestamp(DateTime.Now).ToString();
                    GameSettings.Sync();

                    ScheduleLocalNotification(_rewardedVideoCooldown);
                }
            }
            else
            {
                if (FB.IsInitialized)
                {
                    FB.GetAppLink(GetAppLinkCallback);
                }

                if (GameSettings.RewardedVideoCooldown > 0)
                {
                    double lastTimestamp;

                    double.TryParse(GameSettings.LastTimestamp, out lastTimestamp);

                    double currentTimestamp = ConvertToTimestamp(DateTime.Now);

                    int diff = (int)(currentTimestamp - lastTimestamp);

                    int remainedCooldown = (GameSettings.RewardedVideoCooldown - diff) > 0 ? (GameSettings.RewardedVideoCooldown - diff) : 0;

                    if (_rewardedVideoTimer == null && remainedCooldown > 0)
                    {
                        RewardedVideoTimer(remainedCooldown);
                    }
                    else if (_rewardedVideoTimer != null)
                    {
                        _rewardedVideoCooldown = remainedCooldown;
                    }

                    GameSettings.RewardedVideoCooldown = 0;
                    GameSettings.LastTimestamp = "0";
                    GameSettings.Sync();

                    CancelAllNotificaions();
                }
            }

            if (OnGamePause != null)
            {
                OnGamePause(pause);
            }
        }

        public double ConvertToTimestamp(DateTime value)
        {
            return (value - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime()).TotalSeconds;
        }

        #region Private Methods

        private void RemoteDataInit()
        {
            if (ResourcesUtility.CheckIfDataFileExists("RemoteData", "dat"))
            {
                _remoteData = ResourcesUtility.LoadDataFromBson<RemoteData>("RemoteData", "dat");
            }
            else
            {
                _remoteData = new RemoteData(_inAppItems, _wheelItems);

                ResourcesUtility.SaveDataToBson<RemoteData>(_remoteData, "RemoteData", "dat");
            }
        }

        private void RemoteDataUpdate()
        {
            StartCoroutine(RemoteDataUpdateRoutine());
        }

        private IEnumerator RemoteDataUpdateRoutine()
        {
            WWW www = new WWW(_remoteDataUrl);
            if (www != null)
            {
                yield return www;
            }
            else
            {
                yield break;
            }

            if (string.IsNullOrEmpty(www.error) && www.text != null)
            {
                string jsonString = www.text;
                if (ResourcesUtility.IsValidJSON(jsonString))
                {
                    _remoteData = ResourcesUtility.ConvertJsonToData<RemoteData>(jsonString);

                    ResourcesUtility.SaveDataToBson<RemoteData>(_remoteData, "RemoteData", "dat");
                }
            }
        }
        
        #endregion



        /// <summary>
        /// Everyplay section.
        /// </summary>

        #region Everyplay methods

        private void EveryPlayInit()
        {
            Everyplay.ReadyForRecording += OnReadyForRecording;
            Everyplay.UploadDidComplete += OnUploadDidComplete;

            Everyplay.SetDisableSingleCoreDevices(true);
        }

        public void ShowEveryPlay()
        {
            Everyplay.Show();
        }

        public bool IsRecordingSupported
        {
            get { return Everyplay.IsSupported(); }
        }

        public bool IsReadyForRecording
        {
            get { return Everyplay.IsReadyForRecording(); }
        }

        public Coroutine StartRecording(Action done)
        {
            return StartCoroutine(StartRecordingRoutine(done));
        }

        private IEnumerator StartRecordingRoutine(Action done)
        {
            if (GameSettings.IsRecording && IsRecordingSupported && IsReadyForRecording)
            {
                Everyplay.StartRecording();
                
                while (!Everyplay.IsRecording())
                {
                    yield return null;
                }
            }

            done();
        }

        public void PauseRecording()
        {
            if (GameSettings.IsRecording && Everyplay.IsRecording())
            {
                Everyplay.PauseRecording();
            }
        }

        public void ResumeRecording()
        {
            if (GameSettings.IsRecording && Everyplay.IsPaused())
            {
                Everyplay.ResumeRecording();
            }
        }

        public Coroutine StopRecording(Action done)
        {
            return StartCoroutine(StopRecordingRoutine(done));
        }

        private IEnumerator StopRecordingRoutine(Action done)
        {
            if (GameSettings.IsRecording)
            {
                Everyplay.StopRecording();

                while (Everyplay.IsRecording())
                {
                    yield return null;
                }
            }

            done();
        }

        public bool IsRecording
        {
            get { return Everyplay.IsRecording(); }
        }

        public bool IsPaused
        {
            get { return Everyplay.IsPaused(); }
        }

        public void ShowSharingModal(string worldName, string levelName, int levelIndex, int deaths, int gemsCollected, int totalGems)
        {
            Everyplay.SetMetadata(
                new Dictionary<string, object>
                {
                    {"world_name", worldName},
                    {"level_index", levelIndex},
                    {"deaths", deaths},
                    {"gems_collected", gemsCollected},
                    {"gems_total", totalGems}
                }
            );
            Everyplay.ShowSharingModal();
        }

        #endregion



        /// <summary>
        /// Everyplay delegates. Raised when something is changed with Everyplay module
        /// </summary>

        #region Everyplay delegates

        private void OnReadyForRecording(bool enabled)
        {
        }

        private void OnUploadDidComplete(int videoId)
        {
            if (OnEveryPlayUploaded != null)
            {
                OnEveryPlayUploaded();
            }
        }
        
        #endregion



        /// <summary>
        /// HeyZap section.
        /// </summary>

        #region HeyZap methods

        public int RewardedVideoCooldown
        {
            get { return _rewardedVideoCooldown; }
            set { _rewardedVideoCooldown = value; }
        }

        private void HeyZapInit()
        {
            int loggingLevel = 1;
            Heyzap.HeyzapAds.Start(_heyzapPublisherId, loggingLevel);
            Heyzap.HeyzapAds.HideDebugLogs();
            
            Heyzap.HZInterstitialAd.AdDisplayListener interstitialAds = delegate(string adState, string adTag)
            {
                switch (adState)
                {
                    case "show":
                        _didShowedInterstitial = true;
                        AudioManager.Instance.PauseMusic(true);
                        break;

                    case "hide":
                        AudioManager.Instance.PauseMusic(false);
                        if (OnInterstitialAdHide != null)
                        {
                            OnInterstitialAdHide();
                        }

                        break;

                    case "click":
                        break;

                    case "failed":
                        _didShowedInterstitial = true;
                        if (OnInterstitialAdHide != null)
                        {
                            OnInterstitialAdHide();
                        }

                        break;

                    case "available":
                        break;

                    case "fetch_failed":
                        break;
                }
            };
           
            Heyzap.HZInterstitialAd.SetDisplayListener(interstitialAds);

            Heyzap.HZIncentivizedAd.AdDisplayListener rewardedAdsDisplayListener = delegate(string adState, string adTag)
            {
                switch (adState)
                {
                    case "show":
                        AudioManager.Instance.PauseMusic(true);
                        break;
                    
                    case "hide":
                        AudioManager.Instance.PauseMusic(false);
                        Heyzap.HZIncentivizedAd.Fetch();
                        break;
                    
                    case "click":
                        break;
                    
                    case "failed":
                        break;
                    
                    case "available":
                        break;
                    
                    case "fetch_failed":
                        break;
                    
                    case "incentivized_result_complete":
                        if (OnRewardedVideoCompleted != null)
                        {
                            OnRewardedVideoCompleted();
                        }

                        break;
                    
                    case "incentivized_result_incomplete":
                        break;
                }
            };

            Heyzap.HZIncentivizedAd.SetDisplayListener(rewardedAdsDisplayListener);
            Heyzap.HZIncentivizedAd.Fetch();
        }

        public void ShowHeyZapTestSuite()
        {
            Heyzap.HeyzapAds.ShowMediationTestSuite();
        }

        public bool RewardedVideoAvailable
        {
            get
            {
                bool isAvailable = Heyzap.HZIncentivizedAd.IsAvailable();
                if (!isAvailable)
                {
                    Heyzap.HZIncentivizedAd.Fetch();
                }
                return isAvailable;
            }
        }

        /// <summary>
        /// Show rewarded video
        /// </summary>
        public void ShowRewardedVideo()
        {
            if (RewardedVideoAvailable)
            {
                Heyzap.HZIncentivizedAd.Show();
            }
        }

        public void FetchInterstitialAd()
        {
            if (Heyzap.HZInterstitialAd.IsAvailable())
            {
                return;
            }

            Heyzap.HZInterstitialAd.Fetch();
        }

        public void ShowInterstitialAd()
        {
            StartCoroutine(ShowInterstitialWithTimeout());
        }

        private IEnumerator ShowInterstitialWithTimeout()
        {
            yield return new WaitForEndOfFrame();

            _didShowedInterstitial = false;

            if (Heyzap.HZInterstitialAd.IsAvailable())
            {                
                Heyzap.HZInterstitialAd.Show();
                
                yield return new WaitForSeconds(_interstitialTimeout);
                
                if (!_didShowedInterstitial && OnInterstitialAdHide != null)
                {
                    OnInterstitialAdHide();
                }
            }
            else
            {
                if (OnInterstitialAdHide != null)
                {
                    OnInterstitialAdHide();
                }
            }
        }

        /// <summary>
        /// Rewarded video timer
        /// </summary>
        /// <param name="time"></param>
        public void RewardedVideoTimer(int time)
        {
            _rewardedVideoTimer = StartCoroutine(RewardedVideoTimerRoutine(time));
        }

        private IEnumerator RewardedVideoTimerRoutine(int time)
        {
            _rewardedVideoCooldown = time;
            
            while (_rewardedVideoCooldown > 0)
            {
                yield return new WaitForSeconds(_timerTick);
                
                _rewardedVideoCooldown -= _timerTick;
            }

            _rewardedVideoCooldown = 0;
            Heyzap.HZIncentivizedAd.Fetch();

            if (OnRewardedVideoTimerExpired != null)
            {
                OnRewardedVideoTimerExpired();
            }
        }

        #endregion



        /// <summary>
        /// Chartboost section.
        /// </summary>

        #region Chartboost methods

        private void ChartboostInit()
        {
            Chartboost.didInitialize += OnChartboostDidInitialized;
        }

        private void OnChartboostDidInitialized(bool status)
        {
            Chartboost.didInitialize -= OnChartboostDidInitialized;

            if (status)
            {
                Chartboost.cacheInterstitial(_interstitialLocation);

                Chartboost.setShouldDisplayLoadingViewForMoreApps(false);

                Chartboost.cacheMoreApps(_moreAppsLocation);
            }
        }

        public void ShowChartboostInterstitial()
        {
            if (Chartboost.hasInterstitial(_interstitialLocation))
            {
                Chartboost.showInterstitial(_interstitialLocation);
            }
            else
            {
                Chartboost.didCacheInterstitial += OnChartboostCacheInterstitial;

                Chartboost.didFailToLoadInterstitial += OnChartboostFailedToCacheInterstitial;

                Chartboost.cacheInterstitial(_interstitialLocation);
            }
        }

        private void OnChartboostCacheInterstitial(CBLocation location)
        {
            Chartboost.didCacheInterstitial -= OnChartboostCacheInterstitial;

            Chartboost.didFailToLoadInterstitial -= OnChartboostFailedToCacheInterstitial;
            
            Chartboost.showInterstitial(_interstitialLocation);
        }

        private void OnChartboostFailedToCacheInterstitial(CBLocation location, CBImpressionError error)
        {
            Chartboost.didCacheInterstitial -= OnChartboostCacheInterstitial;

            Chartboost.didFailToLoadInterstitial -= OnChartboostFailedToCacheInterstitial;
        }

        public void ShowChartboostMoreApps()
        {
            if (Chartboost.hasMoreApps(_moreAppsLocation))
            {
                Chartboost.showMoreApps(_moreAppsLocation);
            }
            else
            {
                Chartboost.didCacheMoreApps += OnChartboostCachedMoreApps;

                Chartboost.didFailToLoadMoreApps += OnChartboostFailedToCacheMoreApps;

                Chartboost.cacheMoreApps(_moreAppsLocation);
            }
        }

        private void OnChartboostCachedMoreApps(CBLocation location)
        {
            Chartboost.didCacheMoreApps -= OnChartboostCachedMoreApps;

            Chartboost.didFailToLoadMoreApps -= OnChartboostFailedToCacheMoreApps;

            Chartboost.showMoreApps(_moreAppsLocation);
        }

        private void OnChartboostFailedToCacheMoreApps(CBLocation location, CBImpressionError error)
        {
            Chartboost.didCacheMoreApps -= OnChartboostCachedMoreApps;

            Chartboost.didFailToLoadMoreApps -= OnChartboostFailedToCacheMoreApps;
        }

        #endregion

        #region SimpleNotifications methods

        public void RegisterForNotifications()
        {
            UnitySimpleNotifier.SimpleNotifier.RegisterForNotifications();
        }
        
        public void ScheduleLocalNotification(int scheduleTime)
        {
            DateTime notificationTime = DateTime.UtcNow.AddSeconds(scheduleTime);
            UnitySimpleNotifier.SimpleNotifier.ScheduleNotification(notificationTime, ScriptLocalization.NotificationTitle, ScriptLocalization.NotificationBody);
        }
        
        public void CancelAllNotificaions()
        {
            UnitySimpleNotifier.SimpleNotifier.CancelAllNotifications();
        }

        #endregion



        /// <summary>
        /// Game service section.  (Google play/Game center)
        /// </summary>

        #region Game service methods

        private void GameServiceInit()
        {
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
            
            GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
            
            GooglePlayGames.PlayGamesPlatform.Activate();
        }

        public void AuthenticateAtGameService(Action<bool> callback)
        {
            Social.localUser.Authenticate(callback);
        }

        public void ShowLeaderboards()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowLeaderboardUI();
            }
        }

        public void ShowAchievements()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
            }
        }

        public void IncrementAchievement(string id, float progress, Action<bool> callback)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportProgress(id, progress, callback);
            }
        }

        public void ReportScore(string id, int score, Action<bool> callback)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportScore(score, id, callback);
            }
        }

        #endregion



        /// <summary>
        /// UnityIAP methods
        /// </summary>

        #region UnityIAP methods

        public IStoreController StoreController
        {
            get { return _storeController; }
        }

        private void InAppPurchasesInit()
        {
            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);

            foreach (var inappDataPair in _remoteData.InAppItems)
            {
                builder.AddProduct(inappDataPair.Key, inappDataPair.Value.Type);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Called when Unity IAP is ready to make purchases.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _appleExtensions = extensions.GetExtension<IAppleExtensions>();
            _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        }

        /// <summary>
        /// Called when Unity IAP encounters an unrecoverable initialization error.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown: break;
                case InitializationFailureReason.NoProductsAvailable: break;
                case InitializationFailureReason.PurchasingUnavailable: break;
            }
        }

        /// <summary>
        /// Starts the purchase of a product.
        /// </summary>
        public void PurchaseItem(Product product)
        {
            _storeController.InitiatePurchase(product);
        }

        private void OnDeferred(Product item)
        {

        }

        /// <summary>
        /// Called when a purchase completes.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            if (OnPurchaseInAppCompleted != null)
            {
                OnPurchaseInAppCompleted(e.purchasedProduct);
            }

            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Called when a purchase fails.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (OnPurchaseInAppFailed != null)
            {
                OnPurchaseInAppFailed(product, reason);
            }
        }

        public void RestorePurchases()
        {
            if (OnPurchasesRestored != null)
            {
                OnPurchasesRestored(true);
            }
        }

        private void OnTransactionsRestored(bool success)
        {
            if (OnPurchasesRestored != null)
            {
                OnPurchasesRestored(success);
            }
        }

        #endregion



        /// <summary>
        /// Facebook methods
        /// </summary>

        #region Facebook methods

        private void OnFacebookInitialized()
        {
            if (FB.IsInitialized)
            {
                if (!_isFirstLaunch)
                {
                    FB.GetAppLink(GetAppLinkCallback);
                }
                else if (Constants.IsMobile)
                {
                    FB.Mobile.FetchDeferredAppLinkData(GetDeferredAppLinkCallback);
                }
                
            }
        }

        private void GetAppLinkCallback(IAppLinkResult result)
        {
            if (CheckFacebookResult(result) && !string.IsNullOrEmpty(result.Url))
            {
                NameValueCollection queryStrings = ParseQueryString(result.Url);
                
                string action = queryStrings[ActionKey];
                
                if (!string.IsNullOrEmpty(action))
                {
                    GameManager.Instance.MakeDeeplinkAction(action);
                }
            }
        }

        private void GetDeferredAppLinkCallback(IAppLinkResult result)
        {
            if (CheckFacebookResult(result) && !string.IsNullOrEmpty(result.TargetUrl))
            {
                NameValueCollection queryStrings = ParseQueryString(result.TargetUrl);

                string action = queryStrings[ActionKey];

                if (!string.IsNullOrEmpty(action))
                {
                    GameManager.Instance.MakeDeeplinkAction(action);
                }
            }
        }

        private bool CheckFacebookResult(IResult result)
        {
            if (result == null)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(result.Error))
            {
                return false;
            }

            if (result.Cancelled)
            {
                return false;
            }
            
            if (!string.IsNullOrEmpty(result.RawResult))
            {
                return true;
    
            }

            return false;
        }

        public NameValueCollection ParseQueryString(string s)
        {
            NameValueCollection nvc = new NameValueCollection();

            // remove anything other than query string from url
            if (s.Contains("?"))
                s = s.Substring(s.IndexOf('?') + 1);

            foreach (string vp in Regex.Split(s, "&"))
            {
                string[] singlePair = Regex.Split(vp, "=");
                if (singlePair.Length == 2)
                {
                    nvc.Add(singlePair[0], singlePair[1]);
                }
                else
                {
                    nvc.Add(singlePair[0], string.Empty);
                }
            }

            return nvc;
        }

        private void OnHideUnity(bool isGameShown)
        {
        }

        public void FacebookAppInvite(Action<bool> succes)
        {
            FB.Mobile.AppInvite(new Uri(_appLink), new Uri(_appInvitePreviewLink), result =>
            {
                succes(CheckFacebookResult(result));
            });
        }

        #endregion



        /// <summary>
        /// Analytics
        /// </summary>

        #region Analythics

        private void FacebookLogEvent(AnalyticsEvent ae)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters.Add("Category", ae.Category);

            if (!string.IsNullOrEmpty(ae.Label))
            {
                parameters.Add("Label", ae.Label);
            }

            if (ae.Value.HasValue)
            {
                parameters.Add("Value", ae.Value.Value);
            }

            if (ae.Category == "Game")
            {
                if (!string.IsNullOrEmpty(ae.Deaths))
                {
                    parameters.Add("Deaths", ae.Deaths);
                }

                if (!string.IsNullOrEmpty(ae.TotalGems))
                {
                    parameters.Add("TotalGems", ae.TotalGems);
                }

                if (!string.IsNullOrEmpty(ae.CollectedGems))
                {
                    parameters.Add("CollectedGems", ae.CollectedGems);
                }
            }

            FB.LogAppEvent(ae.Action, parameters: parameters);
        }

        private void FacebookLogInApp(AnalyticsInApp aip)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters.Add("Quantity", aip.Quantity);
            parameters.Add("ContentType", aip.Category);
            parameters.Add("ContentId", aip.SKU);

            FB.LogPurchase((float)aip.Revenue, aip.Currency, parameters);
        }

        private void AppMetricaLogEvent(AnalyticsEvent ae)
        {
            Hashtable parameters = new Hashtable();

            parameters.Add("Category", ae.Category);

            if (!string.IsNullOrEmpty(ae.Label))
            {
                parameters.Add("Label", ae.Label);
            }

            if (ae.Value.HasValue)
            {
                parameters.Add("Value", ae.Value.Value);
            }

            if (ae.Category == "Game")
            {
                if (!string.IsNullOrEmpty(ae.Deaths))
                {
                    parameters.Add("Deaths", ae.Deaths);
                }

                if (!string.IsNullOrEmpty(ae.TotalGems))
                {
                    parameters.Add("TotalGems", ae.TotalGems);
                }

                if (!string.IsNullOrEmpty(ae.CollectedGems))
                {
                    parameters.Add("CollectedGems", ae.CollectedGems);
                }
            }

            AppMetrica.Instance.ReportEvent(ae.Action, parameters);
        }

        private void AppMetricaLogPurchase(AnalyticsInApp aip)
        {
            Hashtable parameters = new Hashtable();

            parameters.Add("Quantity", aip.Quantity);
            parameters.Add("ContentType", aip.Category);
            parameters.Add("ContentId", aip.SKU);
            parameters.Add("Currency", aip.Currency);
            parameters.Add("Revenue", (float)aip.Revenue);

            AppMetrica.Instance.ReportEvent("InApp", parameters);
        }

        public void LogEvent(AnalyticsEvent ae)
        {
            FacebookLogEvent(ae);

            AppMetricaLogEvent(ae);
        }

        public void LogInApp(AnalyticsInApp aip)
        {
            FacebookLogInApp(aip);

            AppMetricaLogPurchase(aip);
        }

        public void ReportRemarketing(AnalyticsEvent ae)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            parameters.Add("Action", ae.Action);
            parameters.Add("Category", ae.Category);

            if (!string.IsNullOrEmpty(ae.Label))
            {
                parameters.Add("Label", ae.Label);
            }

            if (ae.Value.HasValue)
            {
                parameters.Add("Value", ae.Value.ToString());
            }

            if (ae.Category == "Game")
            {
                if (!string.IsNullOrEmpty(ae.Deaths))
                {
                    parameters.Add("Deaths", ae.Deaths);
                }

                if (!string.IsNullOrEmpty(ae.TotalGems))
                {
                    parameters.Add("TotalGems", ae.TotalGems);
                }

                if (!string.IsNullOrEmpty(ae.CollectedGems))
                {
                    parameters.Add("CollectedGems", ae.CollectedGems);
                }
            }
            
            AdWordsConversionReporter.reportRemarketing(parameters);
        }

        public void ShareWithNativeIntent(
            string worldName, 
            string levelName, 
            int levelIndex, 
            int deaths, 
            int gemsCollected, 
            int totalGems)
        {
            string[] excludeActivityTypes = new string[]
			{
                UIConstants.WeiboActivity,
                UIConstants.MessageActivity,
                UIConstants.PrintActivity,
				UIConstants.CopyActivity,
                UIConstants.ContactActivity,
                UIConstants.CameraActivity,
                UIConstants.FlickrActivity
			};

            string shareText =
                string.Format(ScriptLocalization.ShareText,
                    worldName,
                    levelIndex,
                    deaths,
                    gemsCollected,
                    totalGems,
                    _shareLink,
                    string.Join(" ", hashTags));

            ShowUIActivityVC(shareText, Application.productName, excludeActivityTypes, excludeActivityTypes.Length);
        }
        
        private void ShowUIActivityVC(string message, string subject, string[] excludeActivityTypes, int typesCount)
        {
            #if UNITY_ANDROID

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

            // Create an intent for the action ACTION_SEND       
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            intentObject.Call<AndroidJavaObject>("setType", "text/plain");

            // Add the subject
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);

            // Add the message
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

            // Start the activity  
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
            #endif
        }

        public void EmailSupport()
        {
            string subject = Application.productName + " " + ScriptLocalization.Support;
            subject = subject.EscapeUrl();

            string platform = MobilePlatformUtility.MobilePlatform.ToString();

            string version = GameManager.Instance.Version;

            string deviceInfo = string.Format("{0}, {1}, {2}, {3}", DeviceInfo.Name, DeviceInfo.Model, DeviceInfo.Type, DeviceInfo.ScreenResolution);
            
            string operatingSystem = DeviceInfo.OperatingSystem;
            
            string language = Application.systemLanguage.ToString();

            string onOffEP = GameSettings.IsRecording ? "EP On" : "EP Off";

            string message = string.Format("{0}, {1}, {2}, {3}, {4}, {5}", platform, version, deviceInfo, operatingSystem, language, onOffEP);

            message = message.EscapeUrl();

            string url = string.Format("mailto:{0}?subject={1}&body={2}", "support@example.com", subject, message);

            Application.OpenURL(url);
        }

        public void FreeGame()
        {
            Application.OpenURL(_freeGameLink.Value);
        }

        #endregion

        #region OneSignal methods

        private void OneSignalInit()
        {
            OneSignal.Init(_oneSignalAppId, _googleProjectNumber, new OneSignal.NotificationReceived(HandleNotification));
        }

        static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
        {
            if (additionalData != null && additionalData.ContainsKey(ActionKey))
            {
                var action = additionalData[ActionKey];

                string deeplink = action == null ? string.Empty : action.ToString();

                if(!string.IsNullOrEmpty(deeplink))
                {
                    GameManager.Instance.MakeDeeplinkAction(deeplink);
                    PluginsManager.Instance.LogEvent(new AnalyticsEvent
                    {
                        Category = "System",
                        Action = "PushOpen",
                        Label = deeplink
                    });
                }
            }
        }

        #endregion

        #region UniRate methods

        private void UniRateInit()
        {
            UniRate.Instance.OnUserAttemptToRate += OnUserAttemptToRate;
            UniRate.Instance.OnUserDeclinedToRate += OnUserDeclinedToRate;
            UniRate.Instance.OnUserWantReminderToRate += OnUserWantReminderToRate;
        }

        private void OnUserAttemptToRate()
        {
            LogEvent(new AnalyticsEvent
            {
                Category = "System",
                Action = "UniRate", 
                Label = "Rate"
            });
        }

        private void OnUserDeclinedToRate()
        {
            LogEvent(new AnalyticsEvent
            {
                Category = "System",
                Action = "UniRate", 
                Label = "Cancel"
            });
        }

        private void OnUserWantReminderToRate()
        {
            LogEvent(new AnalyticsEvent
            {
                Category = "System",
                Action = "UniRate", 
                Label = "Remind"
            });
        }

        public void UniRateLogEvent()
        {
            UniRate.Instance.LogEvent(true);
        }

        #endregion
    }
}
