using System;
using UnityEngine;

/// <summary>
/// A single instance survives scene loads and hands the game's ad requests on to the ad service.
/// </summary>
public class ADSManager : MonoBehaviour {

    public static ADSManager instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(transform);
            AdService.Initialize();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public bool isVideoReady()
    {
        return AdService.IsReady();
    }

    /// <summary>
    /// Calls back with the ad's result name: "Finished", "Skipped" or "Failed".
    /// </summary>
    public void ShowVideo(Action<string> callback)
    {
        AdService.ShowVideo(result => callback(result.ToString()));
    }

    public void ShowInter()
    {
        AdService.ShowInterstitial();
    }

    public void ShowOrHideBanner(bool show)
    {
        AdService.ShowBanner(show);
    }
}
