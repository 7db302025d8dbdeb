// Stand-in for the ad service that ADSManager calls (video, interstitial and banner ads): ready once
// initialised, a video reports Finished, each ad shown is printed, and the banner's state is kept.
using System;
using UnityEngine;

public enum AdResult { Finished, Skipped, Failed }

public static class AdService
{
    public static bool Initialized, BannerShown;

    public static void Initialize() => Initialized = true;
    public static bool IsReady() => Initialized;

    public static void ShowVideo(Action<AdResult> callback)
    {
        Debug.Log("Ad: video");
        callback(AdResult.Finished);
    }

    public static void ShowInterstitial() => Debug.Log("Ad: interstitial");

    public static void ShowBanner(bool show)
    {
        BannerShown = show;
        Debug.Log(show ? "Ad: banner shown" : "Ad: banner hidden");
    }
}
