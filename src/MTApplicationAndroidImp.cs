using System;
using System.Collections.Generic;
using MobileSdk;
using UnityEngine;

/// <summary>
/// The application object's bridge to the device: sign-in, ads, subscription, analytics and
/// haptics, delegated to the mobile SDK. The object lives across scenes.
/// </summary>
public class MTApplicationAndroidImp : MonoBehaviour
{
    public MTApplication.Channel channel = MTApplication.Channel.unknown;

    /// <summary> Raised when the store reports a change of the subscription. </summary>
    public event Action onIapSubscriptionUpdated;

    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
        MobileSdkStandIn.SubscriptionUpdated += OnSdkSubscriptionUpdated;
    }

    protected virtual void OnDestroy()
    {
        MobileSdkStandIn.SubscriptionUpdated -= OnSdkSubscriptionUpdated;
    }

    private void OnSdkSubscriptionUpdated()
    {
        onIapSubscriptionUpdated?.Invoke();
    }

    public void Login()
    {
        MobileSdkStandIn.SignIn();
    }

    public bool IsSubscriptionEffectivity()
    {
        return MobileSdkStandIn.IsSubscribed;
    }

    public void HideBanner()
    {
        MobileSdkStandIn.HideBanner();
    }

    /// <summary> Shows the banner without asking remote settings first; top is not used here. </summary>
    public void ShowBannerNoRemote(bool top)
    {
        MobileSdkStandIn.ShowBanner();
    }

    public bool IsInterstitialAdAvailable()
    {
        return MobileSdkStandIn.IsInterstitialReady;
    }

    public void ShowInterstitialAd()
    {
        MobileSdkStandIn.ShowInterstitial();
    }

    public bool IsIncentivizedAdAvailable()
    {
        return MobileSdkStandIn.IsRewardedVideoReady;
    }

    /// <summary> completed receives true when the video was watched to the end. </summary>
    public void ShowIncentivizedAd(Action<bool> completed)
    {
        MobileSdkStandIn.ShowRewardedVideo(completed);
    }

    public void TapticImpact(MTApplication.TapticImpactType type)
    {
        MobileSdkStandIn.Haptic(type.ToString());
    }

    public void UnityAnalyticsCustom(string eventName, Dictionary<string, object> parameters)
    {
        MobileSdkStandIn.LogEvent(eventName, parameters);
    }

    public void UnityAnalyticsCustom(string eventName, string key, string value)
    {
        UnityAnalyticsCustom(eventName, new Dictionary<string, object> { { key, value } });
    }

    public void OnMiniMoreGameClick(string url)
    {
        Application.OpenURL(url);
    }
}
