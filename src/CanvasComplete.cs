/*
 * Drives the level-complete screen. On arrival it shows GameController's screenshot, or collapses
 * the layout when there is none, and offers the video button only when an ad is ready. It enables
 * Next only when another level exists in an unlocked world, and colours one star per collected
 * crystal. Menu, restart and next all fade the UI and load a scene through coroutines hosted on
 * GameController, so they keep running after this canvas is hidden; next first advances and saves
 * the current level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class CanvasComplete : CanvasBase {
    public static readonly string Tag = "CanvasComplete";

    public KeyCode keyBack = KeyCode.Escape;
    public Button buttonNext;
    public GameObject buttonVideo;
    public GameObject buttonShare;
    public RawImage imageScreenshot;
    public RectTransform[] panels;
    public Image[] starImages;
    public Color colorNormalStar = Color.white;
    public Color colorDisabledStar = Color.black;

    private GameController gameController;

    protected override void Awake() {
        base.Awake();

        // Get components
        GameObject gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
        gameController = gameControllerObject.GetComponent<GameController>();
    }

    void Start() {
        // Puts the first child 32 units below its anchor with 64 units of extra height, the same
        // adjustment CanvasPause makes.
        RectTransform rectTransform = transform.GetChild(0).GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0, -32f);
        rectTransform.sizeDelta = new Vector2(0, 64f);
    }

    // OnNavigatedTo is called by the router when navigating to this element
    public override void OnNavigatedTo(params object[] args) {
        base.OnNavigatedTo(args);

        Texture2D texture = gameController.GetScreenshot();
        if (texture == null)
        {
            buttonShare.SetActive(false);
            // Without a screenshot, the share button is hidden and every panel goes back to its
            // anchor position.
            for (int i = 0; i < panels.Length; i++) { panels[i].anchoredPosition = Vector2.zero; }
        }
        else
        {
            imageScreenshot.texture = texture;
        }

        // Set the video button
        buttonVideo.SetActive(gameController.IsAdAvailable());

        // Set the next button
        int nextLevel = GameManager.level + 1;
        bool hasNext = nextLevel < GameManager.levelData.Length;
        // Levels count from zero and are grouped into worlds by integer division. For example,
        // with ten levels per world, finishing level 9 gives nextLevel 10 and nextWorld 1.
        int nextWorld = nextLevel / GameManager.levelsPerWorld;
        bool worldUnlocked = GameManager.IsWorldUnlocked(nextWorld);
        buttonNext.interactable = hasNext && worldUnlocked;

        // Set the stars
        int crystals = gameController.GetCollectedCrystals();
        for (int i = 0; i < starImages.Length; i++) {
            // With 2 collected crystals, stars 0 and 1 take the normal colour and every later star
            // the disabled colour.
            starImages[i].color = i < crystals ? colorNormalStar : colorDisabledStar; }
    }

    void Update() {
        // Back is ignored while a video ad plays. Otherwise the router's object is deactivated so
        // no further navigation can start during the scene change.
        if (Input.GetKeyDown(keyBack) && !gameController.IsVideoPlaying())
        {
            navigationManager.gameObject.SetActive(false);
            OnMenuClick();
        }
    }

    // OnMenuClick is called when the menu button is clicked
    public void OnMenuClick() {
        gameController.StartCoroutine(gameController.FadeOutUI(0.5f));
        gameController.StartCoroutine(gameController.LoadScene(GameManager.SceneMenu));
    }

    public void OnRestartClick() {
        gameController.StartCoroutine(gameController.FadeOutUI(0.5f));
        gameController.StartCoroutine(gameController.LoadScene(SceneManager.GetActiveScene().name));
    }

    public void OnNextClick() {
        GameManager.level++;
        StorageManager.PlayerPrefsSetInt(StorageManager.KeyLevel, GameManager.level);
        StorageManager.Save();
        gameController.StartCoroutine(gameController.FadeOutUI(0.5f));
        // Scene names count from one while GameManager.level counts from zero: after moving to
        // level 4, the scene loaded is SceneLevel followed by 5.
        gameController.StartCoroutine(gameController.LoadScene(GameManager.SceneLevel + (GameManager.level + 1)));
    }

    public void OnVideoClick() {
        // The button is hidden and back navigation blocked before the ad starts, so the button
        // cannot be pressed a second time and back input does not act during the ad.
        buttonVideo.SetActive(false);

        navigationManager.canGoBack = false;

        gameController.PlayVideoAd();
    }

    public void OnShareClick()
    {
        Texture2D texture = gameController.GetScreenshot();
        if (texture == null) { return; }

        // The PNG overwrites any earlier file of the same name in persistentDataPath. Any failure
        // to encode or write is caught, and the method then simply ends.
        try
        {
            byte[] pngData = texture.EncodeToPNG();
            string path = Path.Combine(Application.persistentDataPath, GameManager.ScreenshotName);
            File.WriteAllBytes(path, pngData);
        }
        catch (System.Exception) {  }
    }
}
