/*
 * Connects Unity to an Android ads controller through JNI. On Start it gets the current activity
 * and application context, creates the Java controller, and posts rewarded-video and interstitial
 * initialization onto the Android UI thread. Show requests are posted to that thread the same way.
 * Public handler methods update the loaded flags, raise optional Action callbacks, and some
 * forward to AdmobManager. Awake keeps one persistent instance in THIS.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using TMPro;

public class GalriTraUtils : MonoBehaviour
{
    /// <summary>
    /// These stay null until InitGalriTraPlugin runs from Start, so any show or toast call made
    /// earlier throws a NullReferenceException.
    /// </summary>
    AndroidJavaObject currentActivity;
    AndroidJavaClass UnityPlayer;
    AndroidJavaObject context;
    AndroidJavaObject adsController;

    void Start()
    {
        InitGalriTraPlugin();
        Debug.LogError("IMO-GALRITRA-1 " + gameObject.name);
    }
    public void InitGalriTraPlugin()
    {
        UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        adsController = new AndroidJavaObject("com.example.trand.myapplication.MyAdsController");

        // Both initializations run asynchronously on the Android UI thread, so Unity continues
        // before the ads are set up.
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(CallInitVideoReward));
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(CallInitInterstitial));
        Debug.LogError("---------- " + AdmobManager.instance);
    }
    void CallInitVideoReward()
    {
        adsController.Call("initVideoReward", "YOUR_REWARDED_AD_UNIT_ID", currentActivity);
        
    }
    public void CallShowVideoReward()
    {
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(ShowVideoRunnable));
    }

    void ShowVideoRunnable()
    {
        adsController.Call("showVideoReward", 1);
    }
    void CallInitInterstitial()
    {
        adsController.Call("initAds", "YOUR_INTERSTITIAL_AD_UNIT_ID", currentActivity);
    }
    public void ShowAdsInterstitial()
    {
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(ShowInterstitialRunnable));
    }
    void ShowInterstitialRunnable()
    {
        adsController.Call("showInterstitial");
    }
    public static GalriTraUtils THIS;
    public Action acVideoLoadFailed, acVideoClosed, acIntersLoaded, acIntersFailedToLoad, acIntersClosed;
    public bool isVideoLoaded = false;
    public string toastMess = "";

    private void Awake()
    {
        // The first instance becomes THIS and survives scene loads, and any later instance
        // destroys its whole GameObject.
        if (THIS == null)
        {
            THIS = this;
            DontDestroyOnLoad(this);
        }
        else if (THIS != this)
        {
            Destroy(gameObject);
        }
    }
    public void OnVideoClosed()
    {
        // isVideoLoaded is set true again only by OnVideoLoaded.
        isVideoLoaded = false;
        if (acVideoClosed != null)
            acVideoClosed();
    }
    public void OnVideoLoaded()
    {
        isVideoLoaded = true;
        // The callback receives null for both its sender and its arguments.
        if (acVideoLoaded != null)
            acVideoLoaded(null, null);
        AdmobManager.instance.HandleLoad();
    }

    public void OnFailedToLoad()
    {
        isVideoLoaded = false;
        if (acVideoLoadFailed != null)
            acVideoLoadFailed();
    }
    public void OnVideoRewarded()
    {
        if (acVideoRewarded != null)
            acVideoRewarded(null, null);
        AdmobManager.instance.HandleReward();
        Debug.LogError("---------- reward video");
    }

    public void HandleInterstitialLoaded()
    {
        // This flag is cleared only in HandleIntersFailedToLoad. Closing an interstitial leaves it
        // unchanged.
        isFullLoaded = true;
        if (acIntersLoaded != null)
            acIntersLoaded();
    }

    public void HandleIntersFailedToLoad()
    {
        isFullLoaded = false;
        if (acIntersFailedToLoad != null)
            acIntersFailedToLoad();
    }
    public void HandleIntersClosed()
    {
        if (acIntersClosed != null)
            acIntersClosed();
    }

    public void showToastOnUiThread(string toastString)
    {

        // The runnable takes no arguments, so the text goes through this field, and showToast
        // reads it only when it runs on the UI thread.
        this.toastString = toastString;
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(showToast));
    }

    void showToast()
    {
        Debug.Log(this + ": Running on UI thread");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject javaString = new AndroidJavaObject("java.lang.String", toastString);
        // The toast is built with the application context and the LENGTH_SHORT value read from the
        // Java class.
        AndroidJavaObject toast = Toast.CallStatic<AndroidJavaObject>("makeText", context, javaString, Toast.GetStatic<int>("LENGTH_SHORT"));
        toast.Call("show");
    }
    public string toastString;
    public bool isFullLoaded = false;
    public Action<object, EventArgs> acVideoLoaded;
    public Action<object, GoogleMobileAds.Api.Reward> acVideoRewarded;
    /// <summary>
    /// Unlike the parameterless overload, this calls showVideoReward directly on the calling thread
    /// and passes the activity along with the type.
    /// </summary>
    public void CallShowVideoReward(int type)
    {
        Debug.LogError("IMO-CallShowVideoReward-: " + type);
        adsController.Call("showVideoReward", currentActivity, type);
    }
}
