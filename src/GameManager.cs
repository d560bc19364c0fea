/*
 * Holds game-wide settings, progress and link flags in static fields. Initialize loads them once
 * through StorageManager, builds one LevelData per level and applies device settings. The progress
 * queries and setters read levelData, so Initialize must run first. Each setter that changes
 * persisted state writes through StorageManager and calls Save at once, and the flag-backed link
 * methods mark their flag the first time they are used.
 */
using UnityEngine;
using UnityEngine.CrashLog;

public class GameManager
{
    public static readonly string VersionGame = "1.1.3";

    public static readonly string SceneTitle = "Title";
    public static readonly string SceneMenu = "Menu";
    public static readonly string SceneWorldShared = "WorldShared";
    public static readonly string SceneWorld = "World";
    public static readonly string SceneLevelShared = "LevelShared";
    public static readonly string SceneLevel = "Level";

    public static readonly string ScreenshotName = "poly_and_the_marble_maze_screenshot.png";

    /// <summary>
    /// 60 levels at 20 per world give three worlds, one for each entry in worldRequirements.
    /// </summary>
    public static readonly int levelCount = 60;
    public static readonly int levelsPerWorld = 20;

    public static readonly float[] volumeSound = { 0f, 0.25f, 0.5f, 1f };
    public static readonly float[] volumeMusic = { 0f, 0.25f, 0.5f, 1f };

    /// <summary>
    /// Total crystals, bonus included, that IsWorldUnlocked needs for each world index; world 0
    /// needs none.
    /// </summary>
    public static readonly int[] worldRequirements = { 0, 40, 100 };

    public static int levelSound;
    public static int levelMusic;
    public static int levelGraphics;

    public static bool launched;
    public static bool rated;
    public static bool facebookLiked;
    public static bool twitterFollowed;
    public static bool googlePlused;

    public static int menuLoaded;
    public static int levelsCompleted;
    public static int level;
    public static int bonusCrystals;

    public static LevelData[] levelData;
    public static int world;

    /// <summary>
    /// Set at the end of Initialize, so later calls return at once and keep the in-memory state
    /// instead of reloading it.
    /// </summary>
    private static bool initialized = false;

    public static void Initialize()
    {
        if (initialized)
        {
            return;
        }

        // Runtime setup: 60 fps target, single touch only, no mouse events simulated from touches,
        // and the screen never sleeps.
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        Input.simulateMouseWithTouches = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Crash reports are tagged with VersionGame.
        CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", VersionGame, string.Empty);

        GameManager.levelSound = StorageManager.PlayerPrefsGetInt(StorageManager.KeySound, StorageManager.DefaultSound);
        GameManager.levelMusic = StorageManager.PlayerPrefsGetInt(StorageManager.KeyMusic, StorageManager.DefaultMusic);
        GameManager.levelGraphics = StorageManager.PlayerPrefsGetInt(StorageManager.KeyGraphics, StorageManager.DefaultGraphics);

        GameManager.launched = StorageManager.PlayerPrefsGetBool(StorageManager.KeyLaunched, StorageManager.DefaultLaunched);
        GameManager.rated = StorageManager.PlayerPrefsGetBool(StorageManager.KeyRated, StorageManager.DefaultRated);
        GameManager.facebookLiked = StorageManager.PlayerPrefsGetBool(StorageManager.KeyFacebookLiked, StorageManager.DefaultFacebookLiked);
        GameManager.twitterFollowed = StorageManager.PlayerPrefsGetBool(StorageManager.KeyTwitterFollowed, StorageManager.DefaultTwitterFollowed);
        GameManager.googlePlused = StorageManager.PlayerPrefsGetBool(StorageManager.KeyGooglePlused, StorageManager.DefaultGooglePlused);

        GameManager.menuLoaded = StorageManager.PlayerPrefsGetInt(StorageManager.KeyMenuLoaded, StorageManager.DefaultMenuLoaded);
        GameManager.levelsCompleted = StorageManager.PlayerPrefsGetInt(StorageManager.KeyLevelsCompleted, StorageManager.DefaultLevelsCompleted);
        GameManager.level = StorageManager.PlayerPrefsGetInt(StorageManager.KeyLevel, StorageManager.DefaultLevel);
        GameManager.bonusCrystals = StorageManager.PlayerPrefsGetInt(StorageManager.KeyBonusCrystals, StorageManager.DefaultBonusCrystals);

        // One LevelData for each index from 0 to levelCount - 1, each created with its index and
        // then loaded.
        GameManager.levelData = new LevelData[GameManager.levelCount];
        for (int i = 0; i < GameManager.levelCount; i++)
        {
            LevelData data = new LevelData(i);
            data.Load();
            GameManager.levelData[i] = data;
        }

        // Integer division maps the saved level to its world: level 45 gives 45 / 20 = 2.
        GameManager.world = GameManager.level / GameManager.levelsPerWorld;

        initialized = true;
    }

    public static bool IsWorldUnlocked(int world)
    {
        if (world < 0 || world >= GameManager.worldRequirements.Length)
        {
            return false;
        }
        // Sums crystals over every level plus the bonus. For example, 35 level crystals and 5
        // bonus make 40, which unlocks world 1. A world index out of range is always locked.
        return GameManager.GetTotalCrystals(0, GameManager.levelData.Length, true) >= GameManager.worldRequirements[world];
    }

    public static int GetTotalCrystals(int from, int to, bool addBonus)
    {
        // from is inclusive and to is exclusive, so (0, 20, false) covers only the first world's
        // levels; bonus crystals are added once, not per level.
        int totalCrystals = addBonus ? GameManager.bonusCrystals : 0;
        for (int i = from; i < to; i++)
        {
            totalCrystals += GameManager.levelData[i].crystals;
        }
        return totalCrystals;
    }

    public static void AddBonusCrystals(int crystals)
    {
        // Stored and saved immediately, so the bonus survives a quit.
        GameManager.bonusCrystals += crystals;
        StorageManager.PlayerPrefsSetInt(StorageManager.KeyBonusCrystals, GameManager.bonusCrystals);
        StorageManager.Save();
    }

    public static void SetLevelDetails(int id, int crystals, float time)
    {
        if (id < 0 || id >= GameManager.levelData.Length)
        {
            return;
        }
        LevelData data = GameManager.levelData[id];
        // Keeps the best record. More crystals replace both count and time, even if slower; equal
        // crystals can only lower the time; fewer crystals change nothing. Example: stored 3
        // crystals in 40 s, then 3 in 35 s stores 35 s, then 4 in 50 s stores 4 and 50 s.
        if (crystals > data.crystals)
        {
            data.crystals = crystals;
            data.time = time;
        }
        else
        {
            if (crystals == data.crystals)
            {
                // A stored time of 0 counts as no time yet, so any time replaces it.
                if (time < data.time || Mathf.Approximately(data.time, 0f))
                {
                    data.time = time;
                }
            }
        }
        // Saved for every valid id, even when nothing changed.
        data.Save();
    }

    public static void OpenFacebook()
    {
        // The flag is set and saved only on the first call, but the page opens on every call; the
        // other flag-backed link methods below follow the same pattern.
        if (!GameManager.facebookLiked)
        {
            GameManager.facebookLiked = true;
            StorageManager.PlayerPrefsSetBool(StorageManager.KeyFacebookLiked, GameManager.facebookLiked);
            StorageManager.Save();
        }
        Application.OpenURL("https://www.facebook.com/obumogames");
    }

    public static void OpenTwitter()
    {
        if (!GameManager.twitterFollowed)
        {
            GameManager.twitterFollowed = true;
            StorageManager.PlayerPrefsSetBool(StorageManager.KeyTwitterFollowed, GameManager.twitterFollowed);
            StorageManager.Save();
        }
        Application.OpenURL("https://twitter.com/SyradorGames");
    }

    public static void OpenGooglePlus()
    {
        if (!GameManager.googlePlused)
        {
            GameManager.googlePlused = true;
            StorageManager.PlayerPrefsSetBool(StorageManager.KeyGooglePlused, GameManager.googlePlused);
            StorageManager.Save();
        }
        Application.OpenURL("https://plus.google.com/+ObumogamesEnterprise");
    }

    public static void OpenYoutube()
    {
        Application.OpenURL("https://www.youtube.com/obumogames");
    }

    public static void OpenWebsite()
    {
        Application.OpenURL("http://www.studio.example/");
    }

    public static void OpenPrivacy()
    {
        Application.OpenURL("http://www.studio.example/PolyAndTheMarbleMaze/PrivacyPolicy");
    }

    public static void LinkToApp()
    {
        if (!GameManager.rated)
        {
            GameManager.rated = true;
            StorageManager.PlayerPrefsSetBool(StorageManager.KeyRated, GameManager.rated);
            StorageManager.Save();
        }
        // Opens a market: scheme link rather than a web page.
        Application.OpenURL("market://details?id=com.obumogames.polyball");
    }

    public static void LinkToPublisher()
    {
        Application.OpenURL("market://search?q=pub:Syrador+Games");
    }

    public static void OpenFeedback()
    {
        string toAddress = "contact@studio.example";
        // The subject carries VersionGame and the runtime platform name, and the body is left
        // empty.
        string subject = string.Format("Poly and the Marble Maze v{0} ({1}) feedback", GameManager.VersionGame, Application.platform);
        string body = string.Empty;

        // The subject is URL escaped, so its spaces and brackets do not break the mailto link.
        Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", toAddress, System.Uri.EscapeDataString(subject), body));
    }

    public static void RequestFeature()
    {
        Application.OpenURL("https://appstretch.com/App/38723/Poly-and-the-Marble-Maze");
    }
}
