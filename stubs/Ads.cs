// Stand-in for the ads SDK (AdsUtility, ConsoliAds): it prints each ad it would show. Once ads are
// removed (PlayerPrefs "RemoveAds" = 1) banners and interstitials are no longer shown. A rewarded
// video always plays to its end.
using UnityEngine;

public enum BigBannerPosition { Right }

public interface RewardedVideoListenrer
{
    void RewardedVideoComplete();
}

public static class AdsUtility
{
    static void Show(string ad)
    {
        if (PlayerPrefs.GetInt("RemoveAds") != 1) Debug.Log("Ad: " + ad);
    }

    public static void showBanner() => Show("banner");
    public static void hideBanner() => Debug.Log("Ad: banner hidden");
    public static void showBigBanner(BigBannerPosition position) => Show("big banner, " + position);
    public static void hideBigBanner() => Debug.Log("Ad: big banner hidden");
    public static void showAd(bool skippable) => Show("interstitial");
    public static void showExitAd() => Show("exit interstitial");

    public static void showRewardedVideo(RewardedVideoListenrer listener)
    {
        Debug.Log("Ad: rewarded video played to its end");
        listener.RewardedVideoComplete();
    }

    public static void removeAds()
    {
        PlayerPrefs.SetInt("RemoveAds", 1);
        Debug.Log("Ad: ads removed");
    }
}

// The SDK's object on a kept GameObject, with the store links set on it.
public class ConsoliAds : MonoBehaviour
{
    public static ConsoliAds Instance;
    public string rateUsLink, moreFunLink;

    void Awake() { Instance = this; }

    public string RateUsURL() => rateUsLink;
    public string MoreFunURL() => moreFunLink;
}
