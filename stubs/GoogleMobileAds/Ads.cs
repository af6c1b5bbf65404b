// Stand-in for Google Mobile Ads (no ad service here): a banner prints when it is shown, moved or
// removed; an interstitial is loaded as soon as LoadAd is called, and Show prints that it is shown
// and closes it again at once (OnAdClosed).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Does nothing here, while the real SDK starts up its ad service.
        /// </summary>
        public static void Initialize(string appId) { }
        public static void SetiOSAppPauseOnBackground(bool pause) { }
    }

    public class AdRequest
    {
        public List<string> TestDevices { get; } = new List<string>();
        public List<string> Keywords { get; } = new List<string>();
        public bool? TagForChildDirectedTreatment { get; private set; }

        public class Builder
        {
            private readonly AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId) { request.TestDevices.Add(deviceId); return this; }
            public Builder AddKeyword(string keyword) { request.Keywords.Add(keyword); return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { request.TagForChildDirectedTreatment = tag; return this; }
            public AdRequest Build() { return request; }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("smart banner");

        private readonly string name;
        private AdSize(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        private readonly string adUnitId;
        private readonly AdSize size;
        private AdPosition position;
        private bool shown;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.size = size;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            shown = true;
            Console.WriteLine("Banner ad " + adUnitId + " (" + size + ") shown at the " + position);
        }

        public void SetPosition(AdPosition adPosition)
        {
            position = adPosition;
            if (shown)
            {
                Console.WriteLine("Banner ad moved to the " + position);
            }
        }

        public void Destroy()
        {
            if (shown)
            {
                shown = false;
                Console.WriteLine("Banner ad removed");
            }
        }
    }

    public class InterstitialAd
    {
#pragma warning disable 67 // loading never fails and nothing leaves the application here
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 67

        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        /// <summary>
        /// Loading succeeds at once and never raises OnAdFailedToLoad, whereas the real SDK loads
        /// over the network and can fail.
        /// </summary>
        public void LoadAd(AdRequest request) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        // An ad is shown once; after that it must be loaded again.
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Console.WriteLine("Interstitial ad " + adUnitId + " shown");
            // OnAdClosed fires inside Show, before it returns; in the real SDK it comes only after
            // the player closes the ad.
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }
}
