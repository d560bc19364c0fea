/*
 * Tests the menu scenes by clicking through canvases, covering first launch, settings, links,
 * rewarded videos, purchases, ad settings and world selection. Each test reads labels, window
 * names, stored preferences and the lines the engine printed. UiTest holds the lookups they share.
 * Stored resets the engine before reading, which proves a value reached storage. That is why it
 * appears at the end of a test, or before Host.Start in Job01, which then launches the game again.
 */
using System.Collections.Generic;
using System.Linq;
using ObraNor;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public abstract class UiTest : GameTest
{
    /// <summary>
    /// The null-conditional makes "no current window" compare as null rather than throw.
    /// </summary>
    protected static string Window() => Object.FindObjectOfType<NavigationManager>().GetCurrentWindow()?.name;
    protected static string Scene() => SceneManager.GetActiveScene().name;
    protected static string Label(string name) => Find<Text>(name).text;
    /// <summary>
    /// Active requires the object to be active in the hierarchy, through GameObject.Find. Shown
    /// reads only the object's own activeSelf flag, and First throws when no object has that name.
    /// </summary>
    protected static bool Active(string name) => GameObject.Find(name) != null;
    protected static bool Shown(string name) => Engine.Objects.First(o => o.name == name).activeSelf;
    protected static bool On(string name) => Find<Selectable>(name).interactable;

    /// <summary>The next run: the engine restarts and reads the preferences back from storage.</summary>
    protected static int Stored(string key) { Engine.Reset(); return PlayerPrefs.GetInt(key, -1); }

    /// <summary>
    /// The one-second wait lets the window transition finish before the window name is checked.
    /// </summary>
    protected static void Open(string method) => Run("click CanvasMenu " + method, "wait 1");
}

public class MenuTests : UiTest
{
    static void Toggle(string name) => Run($"click Button{name} OnToggle");
    static float Volume => Find<InMusicGroup>("MenuMusic").Volume;

    [Fact]
    public void Job01_FirstLaunchShowsTitleThenLevel1()
    {
        // Job01 timeline. The title is shown at start. At 6.9 s the launched flag is still not
        // stored; by 7.1 s it is set, and NavigationManager's canvas group stops blocking
        // raycasts. After one more second, Level1 loads. A second launch then goes to Menu.
        Start(false);
        Assert.Equal("Title", Scene());
        Assert.Equal("CanvasTitle", Window());
        Run("wait 6.9");
        // With a default of 0, an absent key and a stored 0 read alike.
        Assert.Equal(0, PlayerPrefs.GetInt(StorageManager.KeyLaunched, 0));
        Run("wait 0.2");
        Assert.True(GameManager.launched);
        Assert.False(Find<CanvasGroup>("NavigationManager").blocksRaycasts);
        Assert.Equal("Title", Scene());
        Run("wait 1");
        Assert.Equal("Level1", Scene());
        Assert.Equal(1, Stored(StorageManager.KeyLaunched));
        Host.Start();
        Assert.Equal("Menu", Scene());
    }

    [Fact]
    public void Job02_MainMenuCountsLoadsAndOpensEveryWindow()
    {
        Start();
        Run("wait 1");
        Assert.Equal("Menu", Scene());
        Assert.Equal(1, GameManager.menuLoaded);
        Assert.True(Printed("Music: MenuMusic started"));
        Assert.True(Active("ButtonPremium"));
        Assert.Equal("5", Label("LabelGifts"));
        foreach (var (method, window) in new[] { ("OnPremiumClick", "CanvasPremium"), ("OnSettingsClick", "CanvasSettings"),
            ("OnAboutClick", "CanvasAbout"), ("OnMoreClick", "CanvasMore"), ("OnGiftsClick", "CanvasGifts"), ("OnActionClick", "CanvasWorlds") })
        {
            Open(method);
            Assert.Equal(window, Window());
            Run($"click {window} GoBack", "wait 1");
            Assert.Equal("CanvasMenu", Window());
        }
        // Quit opens a dialog rather than a window, so it is read through GetCurrentDialog.
        Open("OnQuitClick");
        Assert.Equal("CanvasQuit", Object.FindObjectOfType<NavigationManager>().GetCurrentDialog().name);
        Assert.Equal(1, Stored(StorageManager.KeyMenuLoaded));
    }

    [Fact]
    public void MenuController_PremiumOnEveryTenthLoadWhilePurchasable()
    {
        // Seeding 9 makes this start the tenth menu load, so CanvasPremium appears between 0.9 s
        // and 1.1 s. The reload makes 11 and stays on the menu. After the purchase, 19 makes the
        // next load the twentieth, yet the menu stays because premium is no longer purchasable.
        PlayerPrefs.SetInt(StorageManager.KeyMenuLoaded, 9);
        Start();
        Run("wait 0.9");
        Assert.Equal("CanvasMenu", Window());
        Run("wait 0.2");
        Assert.Equal("CanvasPremium", Window());
        Run("load Menu", "wait 1.5");
        Assert.Equal(11, GameManager.menuLoaded);
        Assert.Equal("CanvasMenu", Window());
        StoreStandIn.ApprovePurchases = true;
        IAPManager.BuyProduct(IAPManager.productIdPremiumBundle);
        GameManager.menuLoaded = 19;
        Run("load Menu", "wait 1.5");
        Assert.Equal("CanvasMenu", Window());
        Assert.False(Active("ButtonPremium"));
    }

    [Fact]
    public void Job04_SettingsCycleSaveAndApply()
    {
        Start();
        Run("wait 1");
        Open("OnSettingsClick");
        // Music ends at level 1, so the three toggles step 3, 0, 1. Volume is 1 at level 3. It is
        // 0 at level 0, after a 1.1 s fade and a stop message. It is 0.25 at level 1, with only
        // the first indicator white.
        Toggle("Music");
        Assert.Equal(1f, Volume);
        Toggle("Music");
        Run("wait 1.1");
        Assert.True(Printed("Music: MenuMusic stopped"));
        Assert.Equal(0f, Volume);
        Toggle("Music");
        Run("wait 1.1");
        Assert.Equal(0.25f, Volume);
        Assert.Equal(new[] { Color.white, Color.black, Color.black }, Enumerable.Range(1, 3).Select(i => Find<Image>("ButtonMusicLevel" + i).color));
        // The sound toggle's own click is still heard at volume 1. The two graphics toggles after
        // it print no Audio line, because sound is now 0.
        Toggle("Sound");
        Assert.Equal("Audio: play Click on CanvasSettings volume=1", Engine.Lines.Last());
        int heard = Engine.Lines.Count;
        Toggle("Graphics");
        Toggle("Graphics");
        Assert.DoesNotContain(Engine.Lines.Skip(heard), l => l.StartsWith("Audio: "));
        Assert.Equal((1, 0, 2), (GameManager.levelMusic, GameManager.levelSound, GameManager.levelGraphics));
        // Graphics level 2 must enable bloom and texture blend in Level1 and activate four of the
        // high-tier objects.
        Run("load Level1", "wait 1");
        Camera camera = Camera.main;
        Assert.True(camera.GetComponent<Kirnu.MarvelousBloom>().enabled && camera.GetComponent<ScreenTextureBlend>().enabled);
        Assert.Equal(4, camera.GetComponent<GraphicsManager>().objectsHigh.Count(o => o.activeSelf));
        Assert.Equal((1, 0, 2), (Stored(StorageManager.KeyMusic), Stored(StorageManager.KeySound), Stored(StorageManager.KeyGraphics)));
    }

    [Fact]
    public void GraphicsManager_MediumTierThenLow()
    {
        // Graphics level 1 is stored before start. Only the medium effects must be enabled in
        // Level1. Calling UpdateGraphics after setting level 0 must switch every effect off.
        PlayerPrefs.SetInt(StorageManager.KeyGraphics, 1);
        Start();
        Run("load Level1", "wait 1");
        GraphicsManager graphics = Camera.main.GetComponent<GraphicsManager>();
        Behaviour[] medium = { graphics.GetComponent<ScreenTextureBlend>(), graphics.GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>() };
        Behaviour[] high = { graphics.GetComponent<Kirnu.MarvelousBloom>(), graphics.GetComponent<Smaa.SMAA>(), graphics.GetComponent<BlurBehind>() };
        Assert.All(medium, b => Assert.True(b.enabled));
        Assert.All(high, b => Assert.False(b.enabled));
        Assert.All(graphics.objectsHigh, o => Assert.False(o.activeSelf));
        GameManager.levelGraphics = 0;
        graphics.UpdateGraphics();
        Assert.All(medium.Concat(high), b => Assert.False(b.enabled));
    }

    [Fact]
    public void ToggleButton_WrapsAndLightsByAllowZero()
    {
        // The button is built outside any scene, and its images are assigned after AddComponent.
        ToggleButton toggle = new GameObject("Toggle").AddComponent<ToggleButton>();
        toggle.levelImages = Enumerable.Range(0, 3).Select(i => new GameObject("Image" + i).AddComponent<Image>()).ToArray();
        int Lit() => toggle.levelImages.Count(i => i.color == Color.white);
        // Each entry is level × 10 + lit images. 11, 22, 33 and 0 show the level stepping 1, 2, 3,
        // then wrapping to 0 with nothing lit.
        int[] levels = Enumerable.Range(0, 4).Select(_ => { toggle.OnToggle(); return toggle.level * 10 + Lit(); }).ToArray();
        Assert.Equal(new[] { 11, 22, 33, 0 }, levels);
        // Once zero is disallowed, level 0 still lights one image.
        toggle.allowZero = false;
        toggle.UpdateUI();
        Assert.Equal(1, Lit());
    }

    /// <summary>Presses the button and returns the one URL it opened, which must have the scheme.</summary>
    static string Opened(string click, string scheme)
    {
        // Only lines printed after this count are searched. Single fails if the click opened no
        // URL or more than one.
        int seen = Engine.Lines.Count;
        Run("click " + click);
        string url = Assert.Single(Engine.Lines.Skip(seen), l => l.StartsWith("Open URL: ")).Substring("Open URL: ".Length);
        Assert.StartsWith(scheme, url);
        return url;
    }

    [Fact]
    public void Job05_LinksAndSocialGifts()
    {
        Start();
        Run("wait 1");
        Open("OnAboutClick");
        Assert.EndsWith(" v" + GameManager.VersionGame, Label("LabelVersion"));
        var urls = new List<string> { Opened("CanvasAbout OnWebsiteClick", "http://"), Opened("CanvasAbout OnFacebookClick", "https://"),
            Opened("CanvasAbout OnGamesClick", "market://") };
        Run("click CanvasAbout GoBack", "wait 1");
        // The gift counter falls from 5 to 4 after the About links and to 1 after the Gifts links.
        // This matches the four keys checked as stored at the end.
        Assert.Equal("4", Label("LabelGifts"));
        Open("OnMoreClick");
        string feedback = Opened("CanvasMore OnFeedbackClick", "mailto:");
        urls.AddRange(new[] { feedback, Opened("CanvasMore OnPrivacyClick", "http://"), Opened("CanvasMore OnFeatureRequestClick", "https://") });
        Run("click CanvasMore GoBack", "wait 1");
        Open("OnGiftsClick");
        urls.AddRange(new[] { Opened("CanvasGifts OnRateClick", "market://"), Opened("CanvasGifts OnTwitterClick", "https://"),
            Opened("CanvasGifts OnGooglePlusClick", "https://") });
        Run("click CanvasGifts GoBack", "wait 1");
        Assert.Equal("1", Label("LabelGifts"));
        urls.Add(Opened("PromoButton OnClick", "market://"));
        // All ten opened URLs must differ.
        Assert.Equal(urls.Count, urls.Distinct().Count());
        // The feedback mail's subject must carry the URI-escaped version and platform.
        Assert.Contains(System.Uri.EscapeDataString($" v{GameManager.VersionGame} ({Application.platform})"), feedback.Split("subject=")[1]);
        Assert.All(new[] { StorageManager.KeyRated, StorageManager.KeyFacebookLiked, StorageManager.KeyTwitterFollowed, StorageManager.KeyGooglePlused },
            key => Assert.Equal(1, Stored(key)));
    }

    [Fact]
    public void Job06_RewardedVideoAddsCrystalsAndBlocksBack()
    {
        Start();
        Run("wait 1");
        Open("OnGiftsClick");
        Assert.True(Active("ButtonVideo"));
        // Escape is pressed right after the video starts. The window stays CanvasGifts and music
        // is muted. Two seconds later the three bonus crystals arrive; a second after that, music
        // returns to 0.5 and Escape works again.
        Run("click CanvasGifts OnVideoClick", "key Escape", "wait 1.1");
        Assert.False(Active("ButtonVideo"));
        Assert.Equal("CanvasGifts", Window());
        Assert.Equal(0f, Volume);
        Assert.True(Printed("Ad: video playing"));
        Run("wait 2");
        Assert.Equal(3, GameManager.bonusCrystals);
        Assert.Equal("3", Label("LabelTotalCrystals"));
        Run("wait 1");
        Assert.Equal(0.5f, Volume);
        Run("key Escape", "wait 1");
        Assert.Equal("CanvasMenu", Window());
        Assert.Equal(3, Stored(StorageManager.KeyBonusCrystals));
    }

    [Fact]
    public void CompleteVideo_BackWaitsForTheVideo()
    {
        Start();
        Run("load Level1", "wait 1", "axis Horizontal 1", "wait 1", "enter Flag", "wait 3");
        Assert.Equal("CanvasComplete", Window());
        // The same rule applies on the completion screen. Escape during the video keeps Level1 and
        // its music muted. After the video, Escape leads to Menu.
        Run("click CanvasComplete OnVideoClick", "key Escape", "wait 1.1");
        Assert.Equal("Level1", Scene());
        Assert.Equal(0f, Find<InMusicGroup>("LevelMusic").Volume);
        Run("wait 2", "key Escape", "wait 2");
        Assert.Equal(3, GameManager.bonusCrystals);
        Assert.Equal("Menu", Scene());
    }

    [Fact]
    public void Job07_PremiumBundleUnpaidThenApproved()
    {
        Start();
        Run("wait 1");
        Open("OnPremiumClick");
        Assert.Equal("$2.99", Label("LabelPrice"));
        // Without approval, the purchase prints "not paid" and changes nothing. Once approved, it
        // grants 100 crystals, returns to the menu, hides the premium button and stops
        // interstitials in levels.
        Run("click CanvasPremium OnBuyClick", "wait 1");
        Assert.True(Printed("not paid"));
        Assert.Equal(0, GameManager.bonusCrystals);
        Assert.Equal("CanvasPremium", Window());
        Assert.True(Shown("ButtonPremium"));
        StoreStandIn.ApprovePurchases = true;
        Run("click CanvasPremium OnBuyClick", "wait 1");
        Assert.Equal(100, GameManager.bonusCrystals);
        Assert.Equal("CanvasMenu", Window());
        Assert.False(Shown("ButtonPremium"));
        Run("load Level1", "wait 1");
        Assert.False(Printed("Ad: interstitial"));
        Assert.Equal(100, Stored(StorageManager.KeyBonusCrystals));
    }

    [Fact]
    public void IAPManager_PurchasableRules()
    {
        string premium = IAPManager.productIdPremiumBundle;
        // Before the store is initialized, nothing is purchasable and there is no metadata.
        Assert.False(IAPManager.IsProductPurchasable(premium));
        Assert.Null(IAPManager.GetProductMetadata(premium));
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("coins", ProductType.Consumable, new IDs()).AddProduct(premium, ProductType.NonConsumable, new IDs());
        UnityPurchasing.Initialize(new GameObject("IAP").AddComponent<IAPManager>(), builder);
        Assert.True(IAPManager.IsProductPurchasable(premium));
        Assert.False(IAPManager.IsProductPurchasable("unknown"));
        // After both purchases the consumable stays purchasable and the non-consumable does not.
        // The crystal total is 100.
        StoreStandIn.ApprovePurchases = true;
        IAPManager.BuyProduct("coins");
        IAPManager.BuyProduct(premium);
        Assert.True(IAPManager.IsProductPurchasable("coins"));
        Assert.False(IAPManager.IsProductPurchasable(premium));
        Assert.Equal(100, GameManager.bonusCrystals);
    }

    [Fact]
    public void GSAdMobSettings_LabelFallsBackToExampleAndResets()
    {
        GSAdMobSettings settings = ScriptableObject.CreateInstance<GSAdMobSettings>();
        // All four getters fall back to example IDs, yet the warning must be printed only once.
        Assert.Equal("ca-app-pub-0000000000000000/0000000003", GSAdMobSettings.GetAndroid_BannerAdID());
        Assert.Equal("ca-app-pub-0000000000000000/0000000004", GSAdMobSettings.GetAndroid_InterstitialAdID());
        Assert.Equal("ca-app-pub-0000000000000000/0000000001", GSAdMobSettings.GetIOS_BannerAdID());
        Assert.Equal("ca-app-pub-0000000000000000/0000000002", GSAdMobSettings.GetIOS_InterstitialAdID());
        Assert.Single(Engine.Lines, l => l.StartsWith("Warning: You are using example Ad IDs"));
        // resetSettings keeps the custom Android banner ID. The iOS interstitial, set to an
        // example ID, becomes the placeholder label. Instance is non-public, so reflection reads
        // it.
        settings.SetAndroid_BannerAdID("mine");
        settings.SetIOS_InterstitialAdID("ca-app-pub-0000000000000000/0000000002");
        Assert.Equal("mine", GSAdMobSettings.GetAndroid_BannerAdID());
        GSAdMobSettings.resetSettings();
        GSAdMobSettings instance = (GSAdMobSettings)typeof(GSAdMobSettings).GetProperty("Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        Assert.Equal(("mine", "AdMob_IOS_Interstitial_AD_ID"), (instance.android_BannerAdID, instance.iOS_InterstitialAdID));
    }

    [Fact]
    public void Job08_WorldSelectionByTotalCrystals()
    {
        // Level 0 holds 3 crystals and the bonus is 37. World 1 shows only its own 3 of 60. World
        // 2 is open. World 3 is locked, with "100" as its requirement.
        PlayerPrefs.SetString(StorageManager.KeyLevelData + 0, "{\"crystals\":3,\"time\":5}");
        PlayerPrefs.SetInt(StorageManager.KeyBonusCrystals, 37);
        Start();
        Run("wait 1");
        Open("OnActionClick");
        Assert.Equal(("World 01", "3 / 60", "World1"), (Label("LabelWorld"), Label("LabelCrystals"), Find<Image>("ImageWorld").sprite.name));
        Assert.True(Active("PanelUnlocked") && On("ButtonStart") && On("ButtonNext"));
        Assert.False(On("ButtonPrev"));
        Run("click CanvasWorlds OnNextClick");
        Assert.Equal(("World 02", "0 / 60"), (Label("LabelWorld"), Label("LabelCrystals")));
        Assert.True(Active("PanelUnlocked") && On("ButtonPrev"));
        Run("click CanvasWorlds OnNextClick");
        Assert.Equal("100", Label("LabelRequirement"));
        Assert.False(Active("PanelUnlocked") || On("ButtonStart") || On("ButtonNext"));
        // Starting a locked world only logs that the button is disabled, and the scene stays Menu.
        Run("click CanvasWorlds OnStartClick", "wait 2");
        Assert.True(Printed("ButtonStart is disabled"));
        Assert.Equal("Menu", Scene());
        // After going back and starting world 2, the menu ball reaches x ≈ -2 at 1.6 s (compared
        // to two decimals) before World2 loads a second later.
        Run("click CanvasWorlds OnPrevClick", "click CanvasWorlds OnStartClick", "wait 1.6");
        Assert.Equal(-2f, GameObject.Find("MenuBall").transform.position.x, 2);
        Assert.Equal("Menu", Scene());
        Run("wait 1");
        Assert.Equal("World2", Scene());
    }
}
