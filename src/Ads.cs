/*
 * Drives AdMob ads from game events raised through the Delegates hub. There are two kinds: a
 * bottom smart banner, shown only on the game screen, and interstitials, shown half a second after
 * a game-over pop-up. Start initializes the SDK, subscribes the handlers and reads the
 * interstitial interval and the ads-disabled flag from GameManager. Update runs a timer during
 * play. Pop-ups use that timer to preload an interstitial two minutes before it is due and to show
 * it once due, unless that game set a new high score. Banner size and visibility are reported back
 * through BannerShownListeners.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class Ads : Singleton<Ads>
{
    /// <summary>
    /// Null whenever no banner is shown, because ShowBanner destroys and clears it before making
    /// any new one.
    /// </summary>
    private BannerView bannerView;
    private InterstitialAd interstitial;

    /// <summary>
    /// Seconds taken off the interstitial timer after a failed load.
    /// </summary>
    private const float TIME_BETWEEN_LOAD_ATTEMPTS = 120;
    /// <summary>
    /// How many seconds before an interstitial is due the next one starts loading, so that it has
    /// time to arrive.
    /// </summary>
    private const float INTERSTITIAL_PREPARE_TIME = 120;
    private const float DELAY_BETWEEN_GAMEOVER_AND_AD = 0.5f;

    /// <summary>
    /// True whenever a BannerView object exists, whether or not its ad has loaded.
    /// </summary>
    private bool bannerViewVisible
    {
        get
        {
            return !(bannerView == null);
        }
    }


    void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.SetiOSAppPauseOnBackground(true);
        MobileAds.Initialize(appId);

        // Each handler added here has a matching removal in OnDestroy. The two loads below apply
        // the current settings at once instead of waiting for a change event.
        Singleton<Delegates>.Instance.ScreenSelectListeners += ScreenShown;
        Singleton<Delegates>.Instance.PopUpListeners += PopUpShown;
        Singleton<Delegates>.Instance.SecondsBetweenInterstitialsChangedListeners += LoadSecondsBetweenInterstitials;
        Singleton<Delegates>.Instance.AdsDisabledListeners += LoadAdsDisabled;
        Singleton<Delegates>.Instance.NewHighScoreListeners += OnNewHighScore;
        LoadSecondsBetweenInterstitials();
        LoadAdsDisabled();
    }

    void OnDestroy()
    {
        if (Singleton<Delegates>.Instance != null)
        {
            if (Singleton<Delegates>.Instance.ScreenSelectListeners != null)
            {
                Singleton<Delegates>.Instance.ScreenSelectListeners -= ScreenShown;
            }
            if (Singleton<Delegates>.Instance.PopUpListeners != null)
            {
                Singleton<Delegates>.Instance.PopUpListeners -= PopUpShown;
            }
            if (Singleton<Delegates>.Instance.SecondsBetweenInterstitialsChangedListeners != null)
            {
                Singleton<Delegates>.Instance.SecondsBetweenInterstitialsChangedListeners -= LoadSecondsBetweenInterstitials;
            }
            if (Singleton<Delegates>.Instance.AdsDisabledListeners != null)
            {
                Singleton<Delegates>.Instance.AdsDisabledListeners -= LoadAdsDisabled;
            }
            if (Singleton<Delegates>.Instance.NewHighScoreListeners != null)
            {
                Singleton<Delegates>.Instance.NewHighScoreListeners -= OnNewHighScore;
            }
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            RealignBanner();
        }
    }

    /// <summary>
    /// The next pop-up reads this flag and clears it, so a game over right after a new high score
    /// shows no interstitial.
    /// </summary>
    private void OnNewHighScore(float highScore)
    {
        wasHighScore = true;
    }

    private void LoadAdsDisabled()
    {
        adsDisabled = Singleton<GameManager>.Instance.AdsDisabled();
        // Disabling ads hides the banner at once. Enabling them does not show it here; the next
        // GAME screen or pop-up does.
        if (adsDisabled)
        {
            ShowBanner(false);
        }
    }

    private void LoadSecondsBetweenInterstitials()
    {
        // A negative value turns interstitials off in PopUpShown. The timer in Update only runs
        // while the value is above zero.
        secondsBetweenInterstitials = Singleton<GameManager>.Instance.SecondsBetweenInterstitials();
    }

    private void ScreenShown(Delegates.ScreenType screenType)
    {
        // Every screen other than GAME counts as a menu: the banner is removed there and the
        // interstitial timer stops.
        inMenu = screenType != Delegates.ScreenType.GAME;
        ShowBanner(!inMenu && !adsDisabled);
    }

    private void PopUpShown(Delegates.PopUpType popUpType)
    {
        // With a negative interval, both the interstitial steps and the banner steps below are
        // skipped.
        if (secondsBetweenInterstitials < 0)
        {
            return;
        }

        // Preloads once the timer is within INTERSTITIAL_PREPARE_TIME of the interval and the last
        // ad was either shown or failed to load. Example: with an interval of 300 s, loading
        // starts at the first pop-up after 180 s of play.
        if (timeSinceInterstitial + INTERSTITIAL_PREPARE_TIME >= secondsBetweenInterstitials && interstitialUsed)
        {
            RequestInterstitial();
        }

        // Shows only on game over, once the interval has passed and no new high score was set.
        // wasHighScore is cleared right after, for every pop-up type.
        bool showInterstitial = popUpType == Delegates.PopUpType.GAME_OVER && timeSinceInterstitial >= secondsBetweenInterstitials && !wasHighScore;
        if (showInterstitial)
        {
            // Invoke calls the method by its name string, so renaming ShowInterstitial breaks this
            // call.
            Invoke("ShowInterstitial", DELAY_BETWEEN_GAMEOVER_AND_AD);
        }
        wasHighScore = false;

        if (adsDisabled || inMenu)
        {
            return;
        }

        // An existing banner is only repositioned, not reloaded, because ShowBanner would destroy
        // it and request it again.
        if (!bannerViewVisible)
        {
            ShowBanner(true);
        }
        else
        {
            RealignBanner();
        }
    }


    void Update()
    {
        // Counts play time only. With an interval of zero or below, the timer stays still.
        if (!inMenu && secondsBetweenInterstitials > 0)
        {
            timeSinceInterstitial += Time.deltaTime;
        }
    }

    /// <summary>
    /// Every banner and interstitial request is built here with the same test devices, keyword list
    /// and non-child-directed tagging.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddTestDevice("TEST_DEVICE_ID_1")
                .AddTestDevice("TEST_DEVICE_ID_2")
                .AddKeyword("game")
                .AddKeyword("games")
                .AddKeyword("fun")
                .AddKeyword("arcade")
                .AddKeyword("endless runner")
                .AddKeyword("valentine")
                .AddKeyword("love")
                .AddKeyword("romantic")
                .AddKeyword("valentine's day")
                .AddKeyword("multiplayer")
                .AddKeyword("coop")
                .AddKeyword("co-operative")
                .AddKeyword("cooperative")
                .AddKeyword("cute")
                .AddKeyword("heart")
                .AddKeyword("pixel")
                .AddKeyword("pixel art")
                .AddKeyword("addicting")
                .AddKeyword("challenging")
                .AddKeyword("difficult")
                .AddKeyword("hard")
                .AddKeyword("challenge")
                .AddKeyword("pixel")
                .AddKeyword("pixel art")
                .AddKeyword("android")
                .TagForChildDirectedTreatment(false)
                .Build();
    }


    private void RealignBanner()
    {
        if (bannerView != null)
        {
            bannerView.SetPosition(GoogleMobileAds.Api.AdPosition.Bottom);
        }
    }

    /// <summary>
    /// Always destroys the current banner first, so calling this with true while a banner is shown
    /// makes a new banner and a new request. Listeners get a zero size when the banner is hidden
    /// and the estimated smart banner size otherwise, with top false in both cases.
    /// </summary>
    private void ShowBanner(bool show)
    {
        string bannerId = "YOUR_ADMOB_BANNER_ID";

        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }

        if (!show)
        {
            Singleton<Delegates>.Instance.BannerShownListeners(false, Vector2.zero);
            return;
        }

        bannerView = new BannerView(bannerId, AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
        bannerView.LoadAd(CreateAdRequest());

        Singleton<Delegates>.Instance.BannerShownListeners(false, SmartBannerSizeInPixels());
    }

    private Vector2 SmartBannerSizeInPixels()
    {
        // Example: 480 dpi gives scale 3. A 1920 px tall screen is above 400*3 and within 720*3,
        // so the result is (Screen.width, 150).
        int scale = Mathf.RoundToInt(Screen.dpi / 160f);
        if (Screen.height <= 400 * scale)
        {
            return new Vector2(Screen.width, 32 * scale);
        }
        if (Screen.height <= 720 * scale)
        {
            return new Vector2(Screen.width, 50 * scale);
        }
        return new Vector2(Screen.width, 90 * scale);
    }


    private void RequestInterstitial()
    {
        string interstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";

        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        interstitial = new InterstitialAd(interstitialId);
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
        interstitial.LoadAd(CreateAdRequest());

        // Clearing this stops PopUpShown from requesting again until this ad is shown or fails to
        // load.
        interstitialUsed = false;
    }

    private void ShowInterstitial()
    {
        // If the ad has not loaded yet, nothing happens and the timer keeps running, so the next
        // game over past the interval tries again.
        if (interstitial.IsLoaded())
        {
            interstitialUsed = true;
            timeSinceInterstitial = 0;
            interstitial.Show();
            RealignBanner();
        }
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Pushing the timer back makes the next load attempt wait TIME_BETWEEN_LOAD_ATTEMPTS
        // seconds more, instead of retrying on every pop-up. Nothing was shown, so a new request
        // is allowed again.
        timeSinceInterstitial -= TIME_BETWEEN_LOAD_ATTEMPTS;
        interstitialUsed = true;
    }

    /// <summary>
    /// This handler and the one below put the banner back at the bottom after the interstitial is
    /// dismissed or the user leaves the app through it.
    /// </summary>
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        RealignBanner();
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        RealignBanner();
    }


    /// <summary>
    /// Starts true, so the timer stays still and no banner is shown until the first GAME screen
    /// arrives.
    /// </summary>
    bool inMenu = true;
    /// <summary>
    /// Starts true, so the first qualifying pop-up can request an interstitial.
    /// </summary>
    bool interstitialUsed = true;
    int secondsBetweenInterstitials;
    /// <summary>
    /// Seconds of play since the last interstitial was shown; this can go negative after failed
    /// loads.
    /// </summary>
    float timeSinceInterstitial;

    bool adsDisabled;

    bool wasHighScore;
}
