// Stand-in for the Google Mobile Ads package (GoogleMobileAds.Api): test ad units that always fill at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
    public class AdRequest {
        public class Builder {
            public AdRequest Build() {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs {
        public string Type;
        public double Amount;
    }

    public class BannerView { }

    public class InterstitialAd {
        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId) {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) {
            loaded = true;
        }

        public bool IsLoaded() {
            return loaded;
        }

        // A shown ad is used up until the next load.
        public void Show() {
            if (!loaded) {
                Debug.Log("Interstitial " + adUnitId + " is not loaded");
                return;
            }
            loaded = false;
            Debug.Log("Interstitial " + adUnitId + " shows");
        }
    }

    public class RewardBasedVideoAd {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<Reward> OnAdRewarded;

        private RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance { get { return instance; } }

        public void LoadAd(AdRequest request, string adUnitId) {
            loaded = true;
            if (OnAdLoaded != null) {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded() {
            return loaded;
        }

        // The user watches the video to the end and is rewarded; the video is used up.
        public void Show() {
            if (!loaded) {
                return;
            }
            loaded = false;
            if (OnAdRewarded != null) {
                OnAdRewarded(this, new Reward { Type = "diamonds", Amount = 30 });
            }
        }
    }
}
