/*
 * Every ad call goes through IsAdvertismentEnabled, which allows ads only while IAPManager still
 * reports the premium bundle as purchasable. Allowed calls are forwarded to the GS_AdMobHelper
 * singleton, and interstitials are also held back until Time.time reaches nextAdTime.
 */
using ObraNor;
using UnityEngine;

public class BannerAdManager
{
    private static bool adCached;
    private static float nextAdTime;

    static BannerAdManager()
    {
        // The static constructor runs before the class is first used, so no interstitial can show
        // within 60 seconds of that point.
        BannerAdManager.CalculateNextAdTime();
    }

    public static void CacheInterstitialAd()
    {
        if (!IsAdvertismentEnabled())
        {
            return;
        }

        if (!GS_AdMobHelper.Instance.hasInterstitial())
        {
            GS_AdMobHelper.Instance.CacheInterstitial();
            // Each new interstitial request pushes the gate 60 seconds ahead; if one is already
            // cached, the timer is left alone.
            BannerAdManager.CalculateNextAdTime();
        }
    }

    public static void ShowInterstitialAd()
    {
        if (!IsAdvertismentEnabled())
        {
            return;
        }

        if (Time.time >= BannerAdManager.nextAdTime)
        {
            GS_AdMobHelper.Instance.ShowInterstitial();
        }
    }

    public static void ShowWallAd()
    {
    }

    public static void ShowBannerAd()
    {
        if (IsAdvertismentEnabled())
        {
            GS_AdMobHelper.Instance.ShowBanner();
        }
    }

    public static void HideBannerAd()
    {
        if (IsAdvertismentEnabled())
        {
            GS_AdMobHelper.Instance.HideBanner();
        }
    }

    private static void CalculateNextAdTime()
    {
        BannerAdManager.nextAdTime = Time.time + 60f;
    }

    private static bool IsAdvertismentEnabled()
    {
        return IAPManager.IsProductPurchasable(IAPManager.productIdPremiumBundle);
    }
}
