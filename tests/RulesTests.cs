/*
 * Checks the game rules: level results and crystal totals in GameManager, world unlocks, ball
 * swipes, jumps and falls, lift timing, the level-complete flow, the ad example scene and ID
 * fallbacks, the shadow, and the helpers for numbers, watermarks, vectors and texture scaling.
 * Scene tests load Level1 through Level, then drive it with scripted input. Lift tests advance
 * frames one at a time and measure how long the platform stays at each position.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using ObraNor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RulesTests : GameTest
{
    static Rigidbody Ball => Find<Rigidbody>("Player");
    static string Window => Object.FindObjectOfType<NavigationManager>().GetCurrentWindow().name;
    /// <summary>
    /// Boots the game, then loads the first level and lets it settle for one second.
    /// </summary>
    void Level() { Start(); Run("load Level1", "wait 1"); }

    [Fact]
    public void GameManager_SetLevelDetailsBranches()
    {
        GameManager.Initialize();
        LevelData data = GameManager.levelData[1];
        GameManager.SetLevelDetails(1, 0, 30f);
        Assert.Equal(30f, data.time);
        // A slower time with the same crystal count does not replace the stored result.
        GameManager.SetLevelDetails(1, 0, 40f);
        Assert.Equal(30f, data.time);
        // More crystals replace the result even when the time is slower.
        GameManager.SetLevelDetails(1, 1, 50f);
        Assert.Equal((1, 50f), (data.crystals, data.time));
        // Indexes -1 and 60 fall outside levels 0 to 59 and are ignored: the total stays 1 and
        // nothing is saved under 60.
        GameManager.SetLevelDetails(-1, 3, 1f);
        GameManager.SetLevelDetails(60, 3, 1f);
        Assert.Equal(1, GameManager.GetTotalCrystals(0, 60, false));
        Assert.Equal("", PlayerPrefs.GetString(StorageManager.KeyLevelData + 60));
    }

    [Fact]
    public void GameManager_CrystalTotalsAndWorldUnlocks()
    {
        GameManager.Initialize();
        for (int i = 0; i < 3; i++) GameManager.levelData[i].crystals = i + 1;
        GameManager.bonusCrystals = 10;
        // The range end is exclusive: levels 0 and 1 give 1 + 2 = 3, levels 1 and 2 give 2 + 3 =
        // 5, and passing true adds the 10 bonus crystals, making 16.
        Assert.Equal(3, GameManager.GetTotalCrystals(0, 2, false));
        Assert.Equal(5, GameManager.GetTotalCrystals(1, 3, false));
        Assert.Equal(16, GameManager.GetTotalCrystals(0, 3, true));
        bool[] Open(int bonus) { GameManager.bonusCrystals = bonus; return Enumerable.Range(-1, 5).Select(GameManager.IsWorldUnlocked).ToArray(); }
        // The three levels hold 6 crystals, so bonus 33 gives 39 and 34 gives 40. The unlock steps
        // therefore fall at 40 for world 1 and at 100 for world 2 (bonus 93 and 94). Index -1 and
        // world 3 stay locked.
        Assert.Equal(new[] { false, true, false, false, false }, Open(33));
        Assert.Equal(new[] { false, true, true, false, false }, Open(34));
        Assert.Equal(new[] { false, true, true, false, false }, Open(93));
        Assert.Equal(new[] { false, true, true, true, false }, Open(94));
    }

    [Fact]
    public void Ball_SwipeQuartersAndTheirBorders()
    {
        Level();
        BallController ball = Find<BallController>("Player");
        FieldInfo dir = typeof(BallController).GetField("swipeDir", BindingFlags.NonPublic | BindingFlags.Instance);
        // A rightward drag spins the ball with negative angular velocity around z.
        Run("finger 500 500", "finger 600 500", "wait 0.2");
        Assert.True(Ball.angularVelocity.z < 0);
        SwipeDir Swipe((int x, int y) d)
        {
            // Lift ends the previous touch, so each swipe starts a fresh drag from the same point.
            Run("lift", "finger 500 500", $"finger {500 + d.x} {500 + d.y}", "wait 0.05");
            return (SwipeDir)dir.GetValue(ball);
        }
        // Exact diagonals resolve as up-right to Up, up-left to Left, down-right to Right and
        // down-left to Down. A 50-pixel drag is too short and gives None.
        var moves = new[] { (0, 100), (100, 0), (0, -100), (-100, 0), (100, 100), (-100, 100), (100, -100), (-100, -100), (50, 0) };
        Assert.Equal(new[] { SwipeDir.Up, SwipeDir.Right, SwipeDir.Down, SwipeDir.Left, SwipeDir.Up, SwipeDir.Left, SwipeDir.Right, SwipeDir.Down, SwipeDir.None },
            moves.Select(Swipe));
    }

    [Fact]
    public void Ball_JumpsOnlyFromTheGround()
    {
        Level();
        // A tap without movement makes the ball jump.
        Run("finger 500 500", "lift", "wait 0.1");
        Assert.Equal(1f, Ball.velocity.y);
        // The Jump button is ignored while the ball is in the air. Only after the floor contact
        // does it raise the vertical speed to 2.
        Run("finger 500 500", "lift", "button Jump", "wait 0.1", "hit Floor", "wait 0.1");
        Assert.Equal(1f, Ball.velocity.y);
        Run("button Jump", "wait 0.1");
        Assert.Equal(2f, Ball.velocity.y);
    }

    [Fact]
    public void Ball_FallSendsOneEventAndRespawnRestoresCrystals()
    {
        Level();
        // A drop of 5 units keeps the collected crystal. The 20-unit drop counts as a fall, sends
        // one heatmap event, and restores the crystal with its glow.
        Run("enter Crystal1", "wait 1", "move 0 -5 0", "wait 0.5");
        Assert.Equal("1 / 3", Find<Text>("LabelCrystals").text);
        Run("move 0 -20 0", "wait 1.5");
        Assert.Single(Engine.Lines, l => l.StartsWith("Heatmap: PlayerFall1"));
        Assert.Equal("0 / 3", Find<Text>("LabelCrystals").text);
        Assert.True(GameObject.Find("Crystal1").transform.Find("Glow").gameObject.activeSelf);
    }

    static LiftController Lift(LiftControlType type, bool autoStart, int targets = 3)
    {
        GameObject go = new GameObject("Lift");
        // Child 0 is the moving platform that the test reads. Children 1 to targets are the stops,
        // at x = 0, 1, 2, and so on.
        for (int i = 0; i <= targets; i++) new GameObject("T").transform.SetParent(go.transform, false);
        for (int i = 1; i <= targets; i++) go.transform.GetChild(i).localPosition = new Vector3(i - 1, 0, 0);
        // The high speed makes each move take almost no frames. Waits of 0.2, 0.1 and 0.3 seconds
        // come to 12, 6 and 18 frames at the test's frame rate, and lifts that do not start on
        // their own wait 0.5 seconds after Activate.
        LiftController lift = go.AddComponent<LiftController>();
        (lift.controlType, lift.autoStart, lift.startDelay, lift.posChangeSpeed) = (type, autoStart, autoStart ? 0 : 0.5f, 60);
        (lift.waitTimeStart, lift.waitTimeBetween, lift.waitTimeEnd) = (0.2f, 0.1f, 0.3f);
        return lift;
    }

    [Fact]
    public void Lift_TargetOrdersWaitsAndDelayedStart()
    {
        LiftController[] lifts = { Lift(LiftControlType.BackAndForth, true), Lift(LiftControlType.Loop, true), Lift(LiftControlType.Loop, false),
            Lift(LiftControlType.BackAndForth, true, 1) };
        var runs = lifts.Select(_ => new List<(float x, int n)>()).ToArray();
        Engine.Frame();
        lifts[2].Activate();
        for (int f = 0; f < 200; f++)
        {
            // Lift 2 is activated again at frame 18. The expected first hold of 45 to 52 frames is
            // about 18 plus the 30-frame delay.
            if (f == 18) lifts[2].Activate();
            Engine.Frame();
            for (int i = 0; i < lifts.Length; i++)
            {
                float x = (float)System.Math.Round(lifts[i].transform.GetChild(0).position.x, 2);
                // Builds runs of equal rounded x: each entry is a position and how many frames in
                // a row the platform stayed there.
                if (runs[i].Count > 0 && runs[i][^1].x == x) runs[i][^1] = (x, runs[i][^1].n + 1); else runs[i].Add((x, 1));
            }
        }
        // Runs longer than 2 frames are stops. BackAndForth reverses at the ends, while Loop
        // returns from x = 2 to x = 0.
        List<(float x, int n)> Stops(int i) => runs[i].Where(r => r.n > 2).Take(6).ToList();
        Assert.Equal(new[] { 1f, 2, 1, 0, 1, 2 }, Stops(0).Select(s => s.x));
        Assert.Equal(new[] { 1f, 2, 0, 1, 2, 0 }, Stops(1).Select(s => s.x));
        foreach (var (x, n) in Stops(0).Concat(Stops(1)))
        {
            // The start stop waits 12 frames, the end stop 18, and middle stops 6, with 1 to 4
            // frames of slack.
            int wait = x == 0 ? 12 : x == 2 ? 18 : 6;
            Assert.InRange(n, wait + 1, wait + 4);
        }
        Assert.InRange(runs[2][0].n, 45, 52);
        // A lift with a single target never moves.
        Assert.Equal((0f, 200), runs[3].Single());
        Assert.Empty(Engine.Errors);
    }

    void Complete(int level)
    {
        GameManager.level = level;
        // Scene names are one-based, so zero-based level 19 loads Level20.
        Run("load Level" + (level + 1), "wait 1", "enter Flag", "wait 3");
    }

    [Fact]
    public void Complete_NextRatingRestartAndBackToMenu()
    {
        Start();
        GameManager.levelsCompleted = 4;
        Complete(19);
        Assert.Equal("CanvasRating", Window);
        // Backing out of the rating window does not mark the game rated. With no bonus crystals,
        // the next level, the first of world 2, stays locked.
        Run("click CanvasRating OnBackClick", "wait 0.5");
        Assert.Equal("CanvasComplete", Window);
        Assert.False(GameManager.rated);
        Assert.False(Find<Button>("ButtonNext").interactable);

        GameManager.levelsCompleted = 9;
        // Bonus 40 alone reaches the world 1 unlock step, so Next becomes interactable. Choosing
        // "no thanks" stores rated as 1.
        GameManager.bonusCrystals = 40;
        Complete(19);
        Run("click CanvasRating OnNoThanksClick", "wait 0.5");
        Assert.Equal("CanvasComplete", Window);
        Assert.Equal(1, PlayerPrefs.GetInt(StorageManager.KeyRated));
        Assert.True(Find<Button>("ButtonNext").interactable);

        GameManager.levelsCompleted = 14;
        GameManager.bonusCrystals = 1000;
        // Level 59 is the last level, so Next stays off even with 1000 bonus crystals. No rating
        // window appears now that the game is rated.
        Complete(59);
        Assert.Equal("CanvasComplete", Window);
        Assert.False(Find<Button>("ButtonNext").interactable);
        Run("click CanvasComplete OnRestartClick", "wait 2");
        Assert.Equal("Level60", SceneManager.GetActiveScene().name);
        Run("enter Flag", "wait 3", "key Escape", "wait 2");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Ads_ExampleSceneReloadsAfterCloseOrFailureAndIdsFallBack()
    {
        Start();
        Run("load AdMobExample", "wait 0.1", "click GS_AdMobHelperExample ShowBanner");
        Assert.Equal("Now Showing Banner", Find<Text>("StatusText").text);
        Run("click GS_AdMobHelperExample HideBanner", "click GS_AdMobHelperExample CacheInterstitial", "click GS_AdMobHelperExample ShowInterstitial", "click GS_AdMobHelperExample Support");
        Assert.True(Printed("Ad: banner hidden"));
        // The interstitial is loaded again after it closes.
        Assert.Contains("Ad: interstitial loaded", Engine.Lines.Skip(Engine.Lines.IndexOf("Ad: interstitial closed")));
        Assert.True(Printed("Open URL: http://www.adhelper.example/GS_AdMobHelper"));
        // A failed load destroys the banner and creates it again at the bottom.
        GS_AdMobHelper.Instance.HandleAdFailedToLoad(null, new AdFailedToLoadEventArgs { Message = "no fill" });
        Assert.Equal(new[] { "Ad: banner destroyed", "Ad: banner created (smart, Bottom)" }, Engine.Lines.SkipWhile(l => l != "Ad: banner destroyed").Take(2));

        // With no IDs configured, the example IDs are returned and a single warning is logged.
        Assert.Equal("ca-app-pub-0000000000000000/0000000003", GSAdMobSettings.GetAndroid_BannerAdID());
        Assert.Equal("ca-app-pub-0000000000000000/0000000004", GSAdMobSettings.GetAndroid_InterstitialAdID());
        Assert.Single(Engine.Lines, l => l.StartsWith("Warning: You are using example Ad IDs"));
        ScriptableObject.CreateInstance<GSAdMobSettings>().SetAndroid_BannerAdID("ca-app-pub-1/1");
        // After resetSettings, the banner ID set on the new settings object is returned.
        GSAdMobSettings.resetSettings();
        Assert.Equal("ca-app-pub-1/1", GSAdMobSettings.GetAndroid_BannerAdID());
    }

    [Fact]
    public void Shadow_ShrinksWithHeightAndHidesOverNothing()
    {
        Level();
        Transform shadow = GameObject.Find("Shadow").transform;
        // At rest the shadow sits 0.01 above the floor with scale 0.51. Raising the ball 2.55
        // shrinks it to 0.1, and past that the scale is 1.
        Assert.Equal(0.01f, shadow.position.y, 4);
        Assert.Equal(0.51f, shadow.localScale.x, 4);
        Run("move 0 2.55 0", "wait 0.1");
        Assert.Equal(0.1f, shadow.localScale.x, 4);
        Run("move 0 0.2 0", "wait 0.1");
        Assert.Equal(1f, shadow.localScale.x);
        Run("move 100 1 0", "wait 0.1");
        // With no ground under the ball, the shadow's renderer is turned off.
        Assert.False(shadow.GetComponentInChildren<MeshRenderer>().enabled);
    }

    [Fact]
    public void Utils_FormatNumberAndWatermark()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Under the invariant culture, thousands are grouped with commas, and the sign is kept.
        Assert.Equal("12,345", Utils.FormatNumber(12345));
        Assert.Equal("-1,234,567", Utils.FormatNumber(-1234567));
        Texture2D texture = new Texture2D(2, 1), mark = new Texture2D(2, 1);
        texture.SetPixels(new[] { new Color(1, 0, 0), new Color(0, 0, 1) });
        mark.SetPixels(new[] { Color.white, new Color(0, 0, 0, 0.5f) });
        // Strength 0 leaves the texture unchanged.
        Utils.AddWatermark(texture, mark, 0f);
        Assert.Equal(new[] { new Color(1, 0, 0), new Color(0, 0, 1) }, texture.GetPixels());
        // Each channel moves toward the mark by strength times mark alpha. Red under opaque white
        // gives 1, 0.5, 0.5. Blue under a mark of alpha 0.5 moves by 0.25, so blue becomes 0.75
        // and alpha becomes 0.875.
        Utils.AddWatermark(texture, mark, 0.5f);
        Assert.Equal(new[] { new Color(1, 0.5f, 0.5f), new Color(0, 0, 0.75f, 0.875f) }, texture.GetPixels());
    }

    [Fact]
    public void MathUtils_RotateAndSignedAngle()
    {
        Vector2 v = new Vector2(1, 2);
        // Rotate uses degrees, counterclockwise, and returns a new vector, so v itself is
        // unchanged.
        Assert.Equal(new Vector2(-2, 1), v.Rotate(90));
        Assert.Equal(new Vector2(2, -1), v.Rotate(-90));
        Assert.Equal(new Vector2(-1, -2), v.Rotate(180));
        Assert.Equal(new Vector2(1, 2), v);
        // The angle is positive when the second vector lies counterclockwise from the first.
        Assert.Equal(90f, MathUtils.SignedAngle(Vector2.one, new Vector2(-1, 1)), 4);
        Assert.Equal(-90f, MathUtils.SignedAngle(new Vector2(-1, 1), Vector2.one), 4);
    }

    [Fact]
    public void TextureScale_BilinearOnAGradient()
    {
        Texture2D texture = new Texture2D(3, 2);
        // Red is the column over 2 and green is the row, so every channel is linear in x or y.
        texture.SetPixels(Enumerable.Range(0, 6).Select(i => new Color(i % 3 / 2f, i / 3, 0)).ToArray());
        TextureScale.Bilinear(texture, 5, 3);
        Assert.Equal((5, 3), (texture.width, texture.height));
        Color[] pixels = texture.GetPixels();
        for (int i = 0; i < 15; i++)
        {
            // Bilinear scaling maps corners to corners, so a linear gradient stays exact: at 5 by
            // 3, red is the column over 4 and green is the row over 2.
            Assert.Equal(i % 5 / 4f, pixels[i].r, 5);
            Assert.Equal(i / 5 / 2f, pixels[i].g, 5);
        }
        TextureScale.Bilinear(texture, 2, 2);
        Assert.Equal(new[] { 0f, 1, 0, 1 }, texture.GetPixels().Select(c => c.r));
    }
}
