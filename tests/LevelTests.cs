/*
 * Drives level scenes with scripted commands and timed waits, then checks the HUD, ball physics,
 * pause, completion, ads, analytics, language and canvas scaling. Each test starts the game
 * through the GameTest helpers, usually with Level, feeds command strings to Run, and asserts on
 * objects it finds, on stored preferences and on the lines the engine printed.
 * StoreStandIn.ApprovePurchases is a static switch. Buy turns it on only around its own clicks, so
 * any later purchase in the same test sees it off again.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    static string Text(string name) => Find<Text>(name).text;
    static Rigidbody Ball => Find<Rigidbody>("Player");
    /// <summary>
    /// There is no null-conditional here, unlike UiTest.Window, so a missing current window throws
    /// instead of comparing as null.
    /// </summary>
    static string Window => Object.FindObjectOfType<NavigationManager>().GetCurrentWindow().name;
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// The one-second wait after loading Level1 lets the scene's start-up run before any test
    /// asserts on it.
    /// </summary>
    void Level() { Start(); Run("load Level1", "wait 1"); }

    void Buy()
    {
        // Approval covers only the click sequence below. The half-second wait between the two
        // clicks lets CanvasPremium open before its buy button is pressed.
        StoreStandIn.ApprovePurchases = true;
        Run("click CanvasMenu OnPremiumClick", "wait 0.5", "click CanvasPremium OnBuyClick");
        StoreStandIn.ApprovePurchases = false;
    }

    [Fact]
    public void Job10_PlayingALevelSteersJumpsAndShowsTheHud()
    {
        // Seeds level 0's saved record before Start. The HUD then shows its best time of 12.7 as
        // "012": whole seconds, padded to three digits.
        PlayerPrefs.SetString(StorageManager.KeyLevelData + 0, "{\"crystals\":1,\"time\":12.7}");
        Level();
        Assert.Equal("Level 1", Text("LabelLevel"));
        Assert.Equal("012", Text("LabelBestTime"));
        Assert.Equal("Swipe to roll the ball, tap to jump.", Text("LabelTutorialDescription"));
        // GameObject.Find matches only objects active in the hierarchy, so the null checks below
        // mean the panel and button are hidden, not necessarily removed.
        Run("click CanvasGame OnMinimizeClick", "wait 0.5");
        Assert.Null(GameObject.Find("PanelTutorial"));
        Run("click CanvasGame OnTutorialClick", "wait 0.5");
        Assert.Equal("How to play", Text("LabelTutorialTitle"));
        Assert.Null(GameObject.Find("ButtonTutorial"));

        // A Horizontal axis of 1 must give the ball a negative spin about z.
        Run("axis Horizontal 1", "wait 2");
        Assert.True(Ball.angularVelocity.z < 0);
        Assert.Equal("001", Text("LabelLevelTime"));
        // The axis is reset before the jump. After Space and 0.1 s the vertical speed is exactly
        // 1, and the first crystal shows as "1 / 3".
        Run("axis Horizontal 0", "key Space", "wait 0.1", "enter Crystal1");
        Assert.Equal(1f, Ball.velocity.y);
        Assert.Equal("1 / 3", Text("LabelCrystals"));
    }

    [Fact]
    public void Job11_LevelObjectsActAndResetOnRespawn()
    {
        Level();
        Assert.Null(GameObject.Find("Light"));
        // Entering the same crystal twice counts it once, so the counter stays at "1 / 3". The
        // jump zone sets the vertical speed to 8.
        Run("enter Crystal1", "enter Crystal1", "enter JumpZone");
        Assert.Equal("1 / 3", Text("LabelCrystals"));
        Assert.Equal(8f, Ball.velocity.y);
        // Worked example of the portal. The ball is placed at (-3, 1, 6) with velocity (2, 3, 0).
        // After entering PortalBlue it sits at (3, 1, 10), keeps vertical speed 3, and its
        // horizontal motion now points along +z.
        Run("move -3 1 6");
        Ball.velocity = new Vector3(2, 3, 0);
        Run("enter PortalBlue");
        Assert.Equal(new Vector3(3, 1, 10), Ball.position);
        Assert.Equal(3f, Ball.velocity.y);
        Assert.Equal(Vector3.forward, new Vector3(Ball.velocity.x, 0, Ball.velocity.z).normalized);

        // References are taken now so the same transforms can be read again after the respawn
        // below.
        Transform platform = GameObject.Find("LiftPlatform").transform, mesh = GameObject.Find("ActivatorMesh").transform;
        // Entering the activator disables its box collider and raises the lift platform to about
        // 0.5 within half a second.
        Run("move 0 0.5 0", "enter Activator", "wait 0.5");
        Assert.False(Find<BoxCollider>("Activator").enabled);
        Assert.InRange(platform.position.y, 0.4f, 0.6f);
        // Dropping the ball to y = -20 and waiting a second counts as a fall. The respawn must
        // reset everything the level changed: the crystal count, the crystal's collider, the
        // activator, its mesh at local y -0.475, the platform at y 0, and the ball at (0, 0.5, 0).
        Run("move 0 -20 0", "wait 1");
        Assert.Equal("0 / 3", Text("LabelCrystals"));
        Assert.True(GameObject.Find("Crystal1").GetComponentInChildren<MeshCollider>().enabled);
        Assert.True(Find<BoxCollider>("Activator").enabled);
        Assert.Equal(-0.475f, mesh.localPosition.y);
        Assert.Equal(0f, platform.position.y);
        Assert.Equal(new Vector3(0, 0.5f, 0), Ball.position);

        // Over three seconds after the flag is reached, the cloth must rise above local y 2.1 and
        // exactly two EffectPrefab objects must exist.
        Run("enter Flag", "wait 3");
        Assert.True(GameObject.Find("Cloth").transform.localPosition.y > 2.1f);
        Assert.Equal(2, Engine.Objects.Count(o => o.name == "EffectPrefab"));
    }

    [Fact]
    public void Job12_PauseResumeRestartAndMenu()
    {
        Level();
        // The axis is set while paused. The ball must not spin until the second Escape resumes
        // with timeScale back at 1.
        Run("key Escape", "axis Horizontal 1", "wait 0.5");
        Assert.Equal("CanvasPause", Window);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Vector3.zero, Ball.angularVelocity);
        Run("key Escape", "wait 0.5");
        Assert.Equal("CanvasGame", Window);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Ball.angularVelocity.z < 0);

        // The crystal is collected before the restart, so the "0 / 3" after OnRestartClick shows
        // that Level1 was reloaded fresh, with timeScale restored to 1.
        Run("axis Horizontal 0", "enter Crystal1", "click CanvasGame OnPauseClick", "wait 0.5", "click CanvasPause OnResumeClick", "wait 0.5");
        Assert.Equal("CanvasGame", Window);
        Run("click CanvasGame OnPauseClick", "wait 0.5", "click CanvasPause OnRestartClick", "wait 2");
        Assert.Equal("Level1", Scene);
        Assert.Equal("0 / 3", Text("LabelCrystals"));
        Assert.Equal(1f, Time.timeScale);
        Run("click CanvasGame OnPauseClick", "wait 0.5", "click CanvasPause OnMenuClick", "wait 2");
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void Job13_LevelCompleteSavesScoresScreenshotAndGoesNext()
    {
        Level();
        // Two of three crystals give two white stars and one black star. The screenshot caption
        // and the best time both read 1s.
        Run("axis Horizontal 1", "wait 1.5", "enter Crystal1", "enter Crystal2", "enter Flag", "wait 3");
        Assert.Equal("CanvasComplete", Window);
        Assert.Equal(2, GameManager.levelData[0].crystals);
        Assert.Equal(1, PlayerPrefs.GetInt(StorageManager.KeyLevelsCompleted));
        Assert.Equal(new[] { Color.white, Color.white, Color.black }, new[] { "Star1", "Star2", "Star3" }.Select(s => Find<Image>(s).color));
        Assert.Equal("1s on Level 1\n(best: 1s)", Object.FindObjectOfType<CanvasScreenshot>().labelTime.text);
        Assert.Equal(256, Find<RawImage>("ImageScreenshot").texture.height);

        Run("click CanvasComplete OnShareClick");
        // Reads back the file that the share click wrote to storage and compares eight bytes of
        // its PNG header.
        byte[] png = File.ReadAllBytes(Path.Combine(storage, GameManager.ScreenshotName));
        Assert.Equal(new byte[] { 0, 0, 1, 0, 0, 0, 1, 0 }, png[16..24]);
        Assert.True(Find<Button>("ButtonNext").interactable);
        // OnNextClick stores the next level as index 1 and loads Level2, whose label reads "Level
        // 2".
        Run("click CanvasComplete OnNextClick", "wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt(StorageManager.KeyLevel));
        Assert.Equal("Level2", Scene);
        Assert.Equal("Level 2", Text("LabelLevel"));
    }

    [Fact]
    public void Job14_AdsFollowTheLevelUntilPremiumIsOwned()
    {
        Level();
        // Ad timeline. An interstitial is loaded when the level starts, and a banner is created on
        // pause and hidden on resume. Leaving after 1 s shows no interstitial; leaving after 61 s
        // shows one. Once that interstitial is closed, a new one must be loaded.
        Assert.True(Printed("Ad: interstitial loaded"));
        Run("key Escape", "wait 0.5");
        Assert.True(Printed("Ad: banner created"));
        Run("key Escape", "wait 0.5");
        Assert.True(Printed("Ad: banner hidden"));
        Run("load Menu", "wait 1");
        Assert.False(Printed("Ad: interstitial shown"));
        Run("load Level1", "wait 61", "load Menu", "wait 1");
        Assert.True(Printed("Ad: interstitial shown"));
        Assert.Contains("Ad: interstitial loaded", Engine.Lines.Skip(Engine.Lines.IndexOf("Ad: interstitial closed")));

        // The lines are cleared after the purchase, so the assertion below sees only the premium
        // run, which must print no "Ad: " line at all.
        Buy();
        Engine.Lines.Clear();
        Run("load Level1", "wait 1", "key Escape", "wait 0.5", "key Escape", "wait 61", "load Menu", "wait 1");
        Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("Ad: "));
    }

    [Fact]
    public void Job15_AnalyticsReportPurchaseFallAndCompletion()
    {
        Start();
        Buy();
        Assert.True(Printed("Analytics: Transaction product_id=" + IAPManager.productIdPremiumBundle + ", amount=2.99, currency=USD"));
        // Two jumps are made: the second after "hit Floor", with a single fall to (0, -20, 0).
        // Exactly one heatmap line must report that fall, with its t between 0.6 and 0.8.
        Run("load Level1", "wait 1", "axis Horizontal 1", "wait 0.5", "button Jump", "wait 0.1", "hit Floor", "button Jump", "wait 0.1", "move 0 -20 0", "wait 1", "enter Flag", "wait 3");
        string fall = Assert.Single(Engine.Lines, l => l.StartsWith("Heatmap: PlayerFall1 x=0, y=-20, z=0, t="));
        // The time is parsed with the invariant culture, so the decimal point in the printed line
        // is read the same on any machine locale.
        Assert.InRange(float.Parse(fall.Split("t=")[1].Split(',')[0], System.Globalization.CultureInfo.InvariantCulture), 0.6f, 0.8f);
        Assert.True(Printed("Analytics: LevelCompleted level_name=Level1, level_id=1, collected_crystals=0, time_to_completion="));
        Assert.True(Printed(", fall_count=1, jump_count=2"));
    }

    [Fact]
    public void Job16_LanguageFollowsTheSystemWithEnglishFallback()
    {
        // The language is set before Level starts the game, so German strings appear in Level1 and
        // World1.
        Application.systemLanguage = SystemLanguage.German;
        Level();
        Assert.Equal("Stufe 1", Text("LabelLevel"));
        Run("load World1", "wait 1");
        Assert.Equal("Welt 01", Text("LabelWorld"));
        // An unknown system language must give the English strings without the "no strings"
        // message.
        Application.systemLanguage = SystemLanguage.Unknown;
        Run("load Title", "wait 1", "load Level1", "wait 1");
        Assert.Equal("Level 1", Text("LabelLevel"));
        Assert.False(Printed("Localization: no strings"));
    }

    [Fact]
    public void Job18_SmallScreensScaleTheCanvases()
    {
        // At 440 dpi the game canvas scales with an 800×480 reference, fully matched to height,
        // and the diagonal helper returns 3.338. At dpi 0 it returns 15.298 and the canvas stays
        // at constant pixel size.
        Screen.dpi = 440;
        Level();
        CanvasScaler scaler = Find<CanvasScaler>("CanvasGame");
        Assert.Equal(CanvasScaler.ScaleMode.ScaleWithScreenSize, scaler.uiScaleMode);
        Assert.Equal(new Vector2(800, 480), scaler.referenceResolution);
        Assert.Equal(1f, scaler.matchWidthOrHeight);
        Assert.Equal(3.338f, Utils.GetScreenDiagonalSize(96), 3);
        Screen.dpi = 0;
        Run("load Level1", "wait 1");
        Assert.Equal(CanvasScaler.ScaleMode.ConstantPixelSize, Find<CanvasScaler>("CanvasGame").uiScaleMode);
        Assert.Equal(15.298f, Utils.GetScreenDiagonalSize(96), 3);
    }
}
