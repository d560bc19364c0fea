/*
 * Wraps the Vungle SDK. It initializes the SDK at start, forwards application pause and resume,
 * reports whether an ad is ready and plays one. Each play subscribes a finish handler that removes
 * itself on the first callback. That handler grants 3 bonus crystals only for a completed view,
 * then raises OnVideoFinished in either case.
 */
using System.Collections.Generic;
using UnityEngine;

public class VideoAdManager : MonoBehaviour
{
    public event System.Action OnVideoFinished;

    void Start()
    {
        // Initialize Vungle
        if (!IsVungleAdAvailable()) {
            Vungle.init("YOUR_VUNGLE_APP_ID_1", "YOUR_VUNGLE_APP_ID_2", "YOUR_VUNGLE_APP_ID_3");
            Vungle.setSoundEnabled(GameManager.levelMusic > 0);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus) {
            Vungle.onPause(); }
        else {
            Vungle.onResume(); }
    }

    void Vungle_onAdFinishedEvent(AdFinishedEventArgs args)
    {
        // Unsubscribing first means each PlayVideoAd produces at most one reward and one
        // OnVideoFinished.
        Vungle.onAdFinishedEvent -= Vungle_onAdFinishedEvent;

        VideoFinished(args.IsCompletedView);
    }

    void VideoFinished(bool completed)
    {
        if (completed)
        {
            GameManager.AddBonusCrystals(3);
        }

        if (OnVideoFinished != null) { OnVideoFinished(); }
    }

    bool IsVungleAdAvailable()
    {
        return Vungle.isAdvertAvailable();
    }

    void PlayVungleVideo()
    {
        Dictionary<string, object> options = new Dictionary<string, object>();
        options["incentivized"] = false;
        options["orientation"] = true;
        options["large"] = true;
        options["immersive"] = true;
        options["placement"] = "level complete";

        // Register for callback when a video is done being watched so that you can reward a user
        Vungle.onAdFinishedEvent += Vungle_onAdFinishedEvent;

        Vungle.playAdWithOptions(options);
    }

    public bool IsAdAvailable()
    {
        return IsVungleAdAvailable();
    }

    public void PlayVideoAd()
    {
        PlayVungleVideo();
    }
}
