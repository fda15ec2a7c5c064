using System;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Persistent ad manager. Requests a rewarded video at start, and an interstitial while "Ads" is 0;
/// an ad that was shown is requested again when it closes. A rewarded video pays 500 coins in the menu
/// (ShowRewardBasedVideo(0)) or continues the race (ShowRewardBasedVideo(1)).
/// </summary>
public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public static GoogleMobileAdsDemoScript instance;

    public string interstitialAdUnitId = "interstitial";
    public string rewardedAdUnitId = "rewarded";

    public InterstitialAd interstitial;
    public RewardBasedVideoAd rewardBasedVideo;

    /// <summary>True while a rewarded video is loaded.</summary>
    public bool RewardedAds_flag;
    /// <summary>True while a rewarded request is under way.</summary>
    public bool RequestRewardedFlag;
    /// <summary>True while a new interstitial may be requested.</summary>
    public bool interstitial_flag = true;
    public bool check_internetConnection;

    int rewardFor;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        interstitial = new InterstitialAd(interstitialAdUnitId);
        interstitial.OnAdFailedToLoad += (sender, args) => interstitial_flag = true;
        interstitial.OnAdClosed += (sender, args) =>
        {
            interstitial_flag = true;
            if (PlayerPrefs.GetInt("Ads", 0) == 0)
            {
                RequestInterstitial();
            }
        };

        rewardBasedVideo = new RewardBasedVideoAd();
        rewardBasedVideo.OnAdLoaded += (sender, args) =>
        {
            RequestRewardedFlag = false;
            RewardedAds_flag = true;
        };
        rewardBasedVideo.OnAdFailedToLoad += (sender, args) => RequestRewardedFlag = false;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += (sender, args) =>
        {
            RewardedAds_flag = false;
            RequestRewardBasedVideo();
        };
    }

    void Start()
    {
        RequestRewardBasedVideo();
        if (PlayerPrefs.GetInt("Ads", 0) == 0)
        {
            RequestInterstitial();
        }
    }

    public void RequestInterstitial()
    {
        interstitial_flag = false;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void RequestRewardBasedVideo()
    {
        if (RequestRewardedFlag || rewardBasedVideo.IsLoaded())
        {
            return;
        }
        RequestRewardedFlag = true;
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedAdUnitId);
    }

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    /// <summary>obj 0: free coins in the menu; obj 1: continue the race.</summary>
    public void ShowRewardBasedVideo(int obj)
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardFor = obj;
            rewardBasedVideo.Show();
        }
    }

    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (rewardFor == 0)
        {
            int coins = PlayerPrefs.GetInt("Coin_", 0) + 500;
            PlayerPrefs.SetInt("Coin_", coins);
            ShowCaseHandler.instance.CoinText.text = coins.ToString();
        }
        else
        {
            GameManager.instance.ContinueFromRewarded();
        }
    }

    /// <summary>Any answer without an error counts as online.</summary>
    public IEnumerator CheckInternetConnection()
    {
        WWW www = new WWW("https://www.google.com");
        yield return www;
        check_internetConnection = www.error == null;
    }
}
