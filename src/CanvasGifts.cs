/*
 * Lists the gift actions: rating, the social pages and a video ad. Every reward marker starts
 * hidden, and on each arrival the video button shows only if MenuController reports an ad. Each
 * click hides its own marker before opening the matching page.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGifts : CanvasBase {
    public static readonly string Tag = "CanvasGifts";

    public GameObject rewardRate;
    public GameObject rewardFacebook;
    public GameObject rewardTwitter;
    public GameObject rewardGooglePlus;
    public GameObject buttonVideo;

    public MenuController menuController;

    // Use this for initialization
    void Start () {
        rewardFacebook.SetActive(false);
        rewardTwitter.SetActive(false);
        rewardGooglePlus.SetActive(false);
        rewardRate.SetActive(false);
    }

    // OnNavigatedTo is called by the router when navigating to this element
    public override void OnNavigatedTo(params object[] args) {
        base.OnNavigatedTo(args);

        buttonVideo.SetActive(menuController.IsAdAvailable());
    }

    public void OnRateClick() {
        rewardRate.SetActive(false);
        GameManager.LinkToApp();
    }

    public void OnVideoClick()
    {
        // Hiding the button and blocking back before the ad plays stops the ad from being started
        // twice and keeps back input from acting during it.
        buttonVideo.SetActive(false);

        navigationManager.canGoBack = false;

        menuController.PlayVideoAd();
    }

    public void OnFacebookClick() {
        rewardFacebook.SetActive(false);
        GameManager.OpenFacebook();
    }

    public void OnTwitterClick() {
        rewardTwitter.SetActive(false);
        GameManager.OpenTwitter();
    }

    public void OnGooglePlusClick() {
        rewardGooglePlus.SetActive(false);
        GameManager.OpenGooglePlus();
    }
}
