/*
 * Runs a single persistent ad manager that serves a top banner, interstitials from two networks
 * and rewarded videos from two networks. Start loads every ad type once, and each network's close
 * callback reloads that network's ad for the next show. ChooseInterstitialToShow tries Audience
 * Network before AdMob. ChooseRewardAdsToShow tries Unity Ads before AdMob and stores one caller
 * callback in OnAdsRewarded. That callback gets an amount of -1 when a video ends without a
 * reward.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using AudienceNetwork;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class AdmobHandler : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and read through Instance; other copies never overwrite it.
    /// </summary>
    private static AdmobHandler instance;
    public BannerView bannerView;
    public GoogleMobileAds.Api.InterstitialAd interstitial;
    NativeExpressAdView nativeExpressAdView;
    bool isFBInterstitalLoaded = false;
    AudienceNetwork.InterstitialAd fbInterstitialAd;
    public RewardBasedVideoAd rewardBasedVideo;
    bool isReward = false;
    public static AdmobHandler Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// Keeps only the first handler, so ads load once even when a scene holding another copy is
    /// reloaded.
    /// </summary>
    void Awake()
    {
        // A duplicate destroys its own object and returns before DontDestroyOnLoad, so it never
        // persists.
        if (instance != null && instance != this) {
            Destroy (this.gameObject);
            return;
        } else {
            instance = this;
        }
        // The handler survives scene changes, so banner and reload callbacks keep a live target.
        DontDestroyOnLoad (this.gameObject);



    }

    // Use this for initialization
    public void Start()
    {
        // Runs only on the surviving instance, because duplicates are destroyed in Awake.
        RequestBanner();

        LoadFBInterstitial();
        LoadAdmobInterstitial();
        RequestRewardBasedVideo();






    }

    /// <summary>
    /// Banner and interstitial requests are built here and flagged for child-directed treatment.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
       
        return new AdRequest.Builder()

               .TagForChildDirectedTreatment(true).Build();

    }
    /// <summary>
    /// Each call builds a new BannerView and subscribes the handlers again; any earlier view is not
    /// destroyed here.
    /// </summary>
    public void RequestBanner()
    {
     
        string adUnitId = "ca-app-pub-0000000000000000/BANNER_AD_UNIT_ID";




        // Create a 320x50 banner at the top of the screen.
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
        // Register for ad events.
        bannerView.OnAdLoaded += HandleAdLoaded;
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        bannerView.OnAdOpening += HandleAdOpened;
        bannerView.OnAdClosed += HandleAdClosed;
        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
        // Load a banner ad.
        bannerView.LoadAd(CreateAdRequest());

    }
    /// <summary>
    /// These three calls do nothing until RequestBanner has created the view.
    /// </summary>
    public void HideBanner()
    {
        if (bannerView != null)
            bannerView.Hide();
    }
    public void DestroyBanner()
    {
        if (bannerView != null)
            bannerView.Destroy();
    }
    public void ShowBanner()
    {
        if (bannerView != null)
            bannerView.Show();
    }


    private void RequestInterstitial()
    {
        string adUnitId = "ca-app-pub-0000000000000000/INTERSTITIAL_AD_UNIT_ID";




        interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);

        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;

        interstitial.OnAdClosed += HandleInterstitialClosed;


    }
    void LoadAdmobInterstitial()
    {
        // An interstitial shows only once, so the close handler drops it and a new one is built here.
        if (interstitial == null)
            RequestInterstitial();
        interstitial.LoadAd(CreateAdRequest());
    }
    /// <summary>
    /// Returns false when no ad was ever built or it has not finished loading; nothing is queued
    /// for later.
    /// </summary>
    bool ShowAdmobInterstitial()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Banner visibility is decided when the load finishes, not when the banner is requested.
    /// </summary>
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received");

        // A RemoveAds value other than 0 destroys the banner on its first load, so it never shows
        // again in this session.
        if (PlayerPrefs.GetInt("RemoveAds", 0) == 0)
        {


            // This is a substring test, so any active scene name containing "splash" hides the
            // banner.
            if (SceneManager.GetActiveScene().name.Contains("splash"))
            {
                bannerView.Hide();
            }

        }
        else
        {
            bannerView.Destroy();
        }
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);

    }


    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }


    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {

    }


    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

    }


    /// <summary>
    /// The used ad is destroyed and the field nulled so that LoadAdmobInterstitial builds a fresh
    /// instance instead of reloading the old one.
    /// </summary>
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        interstitial.Destroy();
        interstitial = null;
        LoadAdmobInterstitial();





    }

    /// <summary>
    /// The ad object and its delegates are created once; later calls, including the close delegate,
    /// only call LoadAd again.
    /// </summary>
    void LoadFBInterstitial()
    {
        if (fbInterstitialAd == null)
        {
            string placementId = "FB_PLACEMENT_ID";
          


            

        

            fbInterstitialAd = new AudienceNetwork.InterstitialAd(placementId);



            // Register *self* for callbacks.
            fbInterstitialAd.Register(gameObject);

            // Set delegates to get notified on changes or when the user interacts with the ad.
            this.fbInterstitialAd.InterstitialAdDidLoad = () =>
            {

                // ShowFBInterstitial reads only this flag, so a show happens only after a
                // successful load.
                isFBInterstitalLoaded = true;


            };

            this.fbInterstitialAd.InterstitialAdDidFailWithError = (string error) =>
            {

                Debug.Log(error);
                isFBInterstitalLoaded = false;
            };


            this.fbInterstitialAd.InterstitialAdDidClose = () =>
            {

               

                LoadFBInterstitial();


            };

        }
        fbInterstitialAd.LoadAd();
    }

    public bool ShowFBInterstitial()
    {
        if (isFBInterstitalLoaded)
        {

            fbInterstitialAd.Show();
            // Cleared at show time, so a second call returns false until InterstitialAdDidLoad
            // fires again.
            isFBInterstitalLoaded = false;

            return true;


        }

        else
            return false;

    }
    /// <summary>
    /// Returns true if either network showed an ad, for example a loaded Audience Network ad stops
    /// AdMob from being tried.
    /// </summary>
    public bool ChooseInterstitialToShow()
    {
        if (!ShowFBInterstitial())
        {
            return ShowAdmobInterstitial();
        }
        return true;
    }

  
    /// <summary>
    /// Handlers are attached only on the first call, so the reload from HandleOnAdClosed does not
    /// add duplicates to the shared RewardBasedVideoAd.Instance.
    /// </summary>
    private void RequestRewardBasedVideo()
    {


        string adUnitId = "ca-app-pub-0000000000000000/REWARDED_AD_UNIT_ID";


        if (rewardBasedVideo == null)
        {
            this.rewardBasedVideo = RewardBasedVideoAd.Instance;
            this.rewardBasedVideo.OnAdClosed += HandleOnAdClosed;

            this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;

        }
        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, adUnitId);
    }
    public bool ShowAdmobRewardAds()
    {
        if (this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks the reward so the close handler that follows does not also report a -1 failure.
    /// </summary>
    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        isReward = true;






        if (OnAdsRewarded != null)
        {
            OnAdsRewarded(type, amount);
        }
    }

    /// <summary>
    /// Reloads the next video, then reports -1 under "Unity Reward" if no reward event came before
    /// the close; the flag is reset for the next show.
    /// </summary>
    void HandleOnAdClosed(object sender, EventArgs args)
    {
        RequestRewardBasedVideo();
        if (isReward)
            isReward = false;
        else
        {
            if (OnAdsRewarded != null)
            {
                OnAdsRewarded("Unity Reward", -1);
            }
        }


    }
    /// <summary>
    /// Holds at most the one callback set by ChooseRewardAdsToShow; every invoke site checks it for
    /// null.
    /// </summary>
    System.Action<string, Double> OnAdsRewarded;



    /// <summary>
    /// Returns true as soon as the ad starts; the result arrives later in HandleShowResult.
    /// </summary>
    public bool ShowUnityRewardAds()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);


            return true;
        }

        return false;
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // A finished Unity video always reports a fixed amount of 1000, whatever the
            // placement's own settings are.
            case ShowResult.Finished:



                if (OnAdsRewarded != null)
                {
                    OnAdsRewarded("Unity Reward", 1000);
                }
                break;
            case ShowResult.Skipped:
                if (OnAdsRewarded != null)
                {
                    OnAdsRewarded("Unity Reward", -1);
                }
                break;
            // A failed show only logs, so the callback is never invoked for this case.
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// Returns false only when neither Unity Ads nor AdMob had a video ready; the callback stays
    /// stored in either case.
    /// </summary>
    public bool ChooseRewardAdsToShow(System.Action<string, Double> action)
    {
        // Clearing before adding leaves exactly one subscriber, so an earlier caller's callback is
        // dropped.
        OnAdsRewarded = null;
        OnAdsRewarded += action;

        if (!ShowUnityRewardAds())
        {


            return ShowAdmobRewardAds();
        }
        return true;
    }

}
