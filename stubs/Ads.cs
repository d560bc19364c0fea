// Stand-in for the mobile ad services (namespaces GoogleMobileAds, GoogleMobileAds.Api, and the global Vungle video ads): ads load at once, and the user closes or watches them to the end.
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

namespace GoogleMobileAds
{
    // What banners and interstitials share: load state and events.
    public abstract class MobileAd
    {
        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        protected readonly string kind;
        protected bool loaded;

        protected MobileAd(string kind) { this.kind = kind; }

        /// <summary>
        /// Loads at once and raises AdLoaded before returning. The real SDK requests the ad over
        /// the network and raises AdLoaded or AdFailedToLoad later, and this stub never raises
        /// AdFailedToLoad.
        /// </summary>
        public void LoadAd(AdRequest request) { loaded = true; Say("loaded"); AdLoaded?.Invoke(this, EventArgs.Empty); }

        public void Destroy() { loaded = false; Say("destroyed"); }

        protected void Say(string what) => Engine.Print("Ad: " + kind + " " + what);

        protected void UserClosesAtOnce()
        {
            AdOpened?.Invoke(this, EventArgs.Empty); AdClosing?.Invoke(this, EventArgs.Empty);
            Say("closed"); AdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight }

    public class AdSize
    {
        readonly string size;
        AdSize(string size) { this.size = size; }
        public AdSize(int width, int height) : this(width + "x" + height) { }
        public static readonly AdSize Banner = new AdSize(320, 50), IABBanner = new AdSize(468, 60),
            Leaderboard = new AdSize(728, 90), MediumRectangle = new AdSize(300, 250), SmartBanner = new AdSize("smart");
        public override string ToString() => size;
    }

    public class AdRequest
    {
        AdRequest() { }
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class BannerView : GoogleMobileAds.MobileAd
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position) : base("banner") { Say("created (" + size + ", " + position + ")"); }
        public void Show() => Say("shown");
        public void Hide() => Say("hidden");
    }

    public class InterstitialAd : GoogleMobileAds.MobileAd
    {
        public InterstitialAd(string adUnitId) : base("interstitial") { }
        public bool IsLoaded() => loaded;
        /// <summary>
        /// Opens and closes in the same call. The real SDK shows a full-screen ad and raises
        /// AdClosed only once the user dismisses it.
        /// </summary>
        public void Show()
        {
            if (!loaded) { Say("not loaded"); return; }
            loaded = false;
            Say("shown");
            UserClosesAtOnce();
        }
    }
}

public class AdFinishedEventArgs : EventArgs { public bool IsCompletedView { get; set; } }

public static class Vungle
{
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
    static bool ready, sound = true;
    internal static bool paused;
    static VideoAdRunner runner;

    public static void init(string appId1, string appId2, string appId3) { ready = true; Engine.Print("Ad: video service initialised"); }
    public static void setSoundEnabled(bool enabled) { sound = enabled; }
    public static void onPause() { paused = true; }
    public static void onResume() { paused = false; }
    public static bool isAdvertAvailable() => ready;

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        if (!ready) { Engine.Print("Ad: video not available"); return; }
        options.TryGetValue("placement", out var placement);
        Engine.Print("Ad: video playing (placement=" + placement + ", sound " + (sound ? "on" : "off") + ")");
        if (runner == null)
        {
            var go = new GameObject("VideoAdRunner");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<VideoAdRunner>();
        }
        runner.left = 3f;
    }

    internal static void Finished() { Engine.Print("Ad: video finished"); onAdFinishedEvent?.Invoke(new AdFinishedEventArgs { IsCompletedView = true }); }
}

// Plays the video ad to its end in unscaled time, paused while the application is.
class VideoAdRunner : MonoBehaviour
{
    internal float left = -1;

    void Update()
    {
        if (left < 0 || Vungle.paused || (left -= Time.unscaledDeltaTime) > 0) return;
        left = -1;
        Vungle.Finished();
    }
}
