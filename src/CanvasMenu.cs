/*
 * Main menu canvas. Each button asks the router to navigate to another canvas, except quit, which
 * opens a dialog, and deals, which shows a wall ad. On every arrival it counts the gifts still
 * open and shows that number on an indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasMenu : CanvasBase {
    public static readonly string Tag = "CanvasMenu";

    public MenuController menuController;

    public GameObject buttonPremium;
    public GameObject buttonGifts;
    public GameObject buttonDeals;

    public GameObject giftsIndicator;
    public Text labelGifts;

    // Use this for initialization
    void Start () {
        // Purchasability is read only once, here. IAPManager reports false until its store has
        // initialized, so the premium button stays hidden if initialization has not finished by
        // then.
        buttonPremium.SetActive(IAPManager.IsProductPurchasable(IAPManager.productIdPremiumBundle));
        buttonGifts.SetActive(true);
        buttonDeals.SetActive(false);
    }

    // OnNavigatedTo is called by the router when navigating to this element
    public override void OnNavigatedTo(params object[] args) {
        base.OnNavigatedTo(args);

        // Refresh the gifts indicator
        int count = 0;
        if (!GameManager.rated) { count++; }
        if (!GameManager.facebookLiked) { count++; }
        if (!GameManager.twitterFollowed) { count++; }
        if (!GameManager.googlePlused) { count++; }
        // Each social action not yet done counts as one gift, plus one if an ad is ready. For
        // example, rated and liked but not followed or plused, with an ad ready, gives 3.
        if (menuController.IsAdAvailable()) { count++; }

        if (count == 0)
        {
            giftsIndicator.SetActive(false);
        }
        else
        {
            labelGifts.text = count.ToString();
            giftsIndicator.SetActive(true);
        }
    }

    public void OnPremiumClick() {
        navigationManager.Navigate(CanvasPremium.Tag);
    }

    public void OnSettingsClick() {
        navigationManager.Navigate(CanvasSettings.Tag);
    }

    public void OnAboutClick() {
        navigationManager.Navigate(CanvasAbout.Tag);
    }

    public void OnMoreClick() {
        navigationManager.Navigate(CanvasMore.Tag);
    }

    public void OnGiftsClick() {
        navigationManager.Navigate(CanvasGifts.Tag);
    }

    public void OnActionClick() {
        navigationManager.Navigate(CanvasWorlds.Tag);
    }

    public void OnQuitClick() {
        navigationManager.ShowDialog(CanvasQuit.Tag);
    }

    public void OnDealsClick() {
        BannerAdManager.ShowWallAd();
    }
}
