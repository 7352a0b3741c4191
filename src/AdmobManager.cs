/*
 * Shows ads through a singleton that survives scene loads. The first instance starts loading a
 * GoogleMobileAds interstitial and rewarded video, and any later copy destroys itself. Showing
 * fullscreen and rewarded ads goes through GalriTraUtils, whose loaded flags decide whether each
 * call does anything. A reward or a finished load from either path adds 30 diamonds through
 * SkinsManager or refreshes the shop's rewarded button. A no-ads purchase recorded in IAPManager
 * blocks fullscreen ads.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;


public class AdmobManager : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake and read by other scripts, so it is null until some AdmobManager has
    /// awoken.
    /// </summary>
    public static AdmobManager instance = null;

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Incremented by each TryShowFullscreenAd call that the no-ads purchase does not block, and
    /// set back to zero when a rewarded video is shown.
    /// </summary>
    private int countGames = 0;

    public Text debugText;

    private bool isAllowShowFullscreenAd = true;
    /// <summary>
    /// Returned by NeedShowRewardedButton; ResetAllowShowRewardedAd sets it back to true.
    /// </summary>
    private bool isAllowShowRewardedAd = true;

    private string idBannerStr = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    private string idFullscreenStr = "ca-app-pub-3940256099942544/1033173712";
    private string idVideoStr = "ca-app-pub-3940256099942544/5224354917";


    private void Awake() {
        // Only the first AdmobManager runs InitAds, so ads are requested once per app run; a
        // duplicate, for example from reloading a scene, destroys its whole GameObject.
        if (instance == null) {
            Debug.Log("AdmobManager init");
            instance = this;
            DontDestroyOnLoad(gameObject);
            InitAds();
        } else {
            Debug.Log("AdmobManager already init");
            Destroy(gameObject);
        }
    }

    private void InitAds() {
        if (debugText) {
            debugText.text = string.Empty;
        }
        Debug.Log("AdmobManager InitAds");

        DontDestroyOnLoad(gameObject);

        RequestInterstitial();
        RequestRewarded();
    }

    public void ShowBanner() {
    }

    public void HideBanner() {
    }

    public void TryShowFullscreenAd() {
        // Needs IAPManager.instance to exist, or this line throws; a no-ads purchase ends the call
        // before anything is counted.
        if (IAPManager.instance.isPurchaseNoAds) {
            return;
        }
        countGames++;

        // If the ad is not loaded, nothing is shown and no retry is made.
        if (GalriTraUtils.THIS.isFullLoaded) {
            GalriTraUtils.THIS.ShowAdsInterstitial();
        }
    }

    public void ShowInterstitial() {
        // Shows the interstitial from RequestInterstitial without checking the no-ads flag or
        // GalriTraUtils.
        interstitial.Show();
    }

    private void ResetAllowShowFullscreenAd() {
        isAllowShowFullscreenAd = true;
    }

    private void RequestBanner() {
    }

    private void RequestInterstitial() {
        interstitial = new InterstitialAd(idFullscreenStr);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }


    private void RequestRewarded() {
        // RewardBasedVideoAd.Instance is one shared object, so the handlers are attached only
        // while the field is still null; attaching them on every reload would credit diamonds more
        // than once per reward.
        bool isFirstCall = false;
        if (rewardBasedVideo == null) {
            isFirstCall = true;
        }

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, idVideoStr);

        if (isFirstCall) {
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        }
    }

   public void RemoveAllAds() {
    }

    public void ShowVideoRewarded() {
        if (GalriTraUtils.THIS.isVideoLoaded) {
            GalriTraUtils.THIS.CallShowVideoReward();
            countGames = 0;
        }

        // On a macOS host, 30 diamonds are added directly, whether or not a video was shown.
        if (SystemInfo.operatingSystemFamily == OperatingSystemFamily.MacOSX) {
            SkinsManager.instance.IncDiamonds(30);
        }

        // Runs in every case, after any diamond change above.
        SkinsManager.instance.RefreshAllAvailables();
    }

    public bool IsLoadVideoRewarded() {
        // Reads the GoogleMobileAds video set in RequestRewarded, not the GalriTraUtils flag that
        // ShowVideoRewarded checks.
        return rewardBasedVideo.IsLoaded();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args) {
        string type = args.Type;
        AddedDebugText("User rewarded with: " + args.Amount.ToString() + " " + type);
        // The grant is a fixed 30 diamonds, whatever args.Amount says; the amount only goes to the
        // debug text.
        SkinsManager.instance.IncDiamonds(30);
        Debug.LogError("---------- zo Handlreward");
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args) {
        AddedDebugText("2 HandleRewardBasedVideoLoaded");
        // Looked up on each event; with no ShopDiamondsButtons in the scene, nothing is refreshed.
        ShopDiamondsButtons shop = FindObjectOfType<ShopDiamondsButtons>();
        if (shop) {
            shop.RefreshRewardedButton();
        }
    }

    public bool NeedShowRewardedButton() {
        return isAllowShowRewardedAd;
    }

    public void ResetAllowShowRewardedAd() {
        isAllowShowRewardedAd = true;
    }

    private void AddedDebugText(string txt) {
        // With no debugText assigned, messages are dropped.
        if (debugText) {
            debugText.text += txt;
            debugText.text += "\n";
        }
    }


    void OnEnable() {
        GalriTraUtils galriTra = FindObjectOfType<GalriTraUtils>();
        // If the scene has no GalriTraUtils, one is added on a new GameObject named Singletons, so
        // the calls through GalriTraUtils.THIS have a component to use.
        if (galriTra == null) {
            GameObject singles = new GameObject("Singletons");
            singles.AddComponent<GalriTraUtils>();
            Instantiate(singles);
        }
    }


    /// <summary>
    /// Gives the same 30-diamond grant as HandleRewardBasedVideoRewarded, but without event
    /// arguments.
    /// </summary>
    public void HandleReward() {
        SkinsManager.instance.IncDiamonds(30);
        Debug.LogError("---------- zo Handlreward");
    }

    /// <summary>
    /// Does the same as HandleRewardBasedVideoLoaded, but without event arguments.
    /// </summary>
    public void HandleLoad() {
        ShopDiamondsButtons shop = FindObjectOfType<ShopDiamondsButtons>();
        if (shop) {
            shop.RefreshRewardedButton();
        }
    }
}
