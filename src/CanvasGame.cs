/*
 * Runs the in-game overlay. Each frame it rewrites the crystal counter and the elapsed-time label
 * only when their values change, and it turns the back key into a pause by navigating to
 * CanvasPause. Every time the canvas is shown, it asks GameController to resume and replays the
 * level-name banner, which ShowLevelName holds for a delay and then fades out; leaving the canvas
 * stops the banner and hides it. The tutorial panel and its button swap places with short scale
 * tweens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using InAudioLeanTween;

public class CanvasGame : CanvasBase {
    public static readonly string Tag = "CanvasGame";

    public KeyCode keyBack = KeyCode.Escape;
    public Color colorPanel = new Color(0, 0, 0, 0.5f);
    public Color colorLabel = Color.white;
    public BallController ball;
    public Text labelCrystals;
    public Text labelTutorialTitle;
    public Text labelTutorialDescription;
    public Text labelLevelTime;
    public Text labelBestTime;
    public GameObject labelLevel;
    public GameObject panelLevel;
    public GameObject panelTutorial;
    public GameObject buttonTutorial;

    private string stringFormatCrystals = "{0} / {1}";
    private string stringFormatTime = "D3";
    private GameController gameController;
    private Coroutine coroutineLevelName;
    private Text textLabelLevel;
    private Image imagePanelLevel;
    /// <summary>
    /// lastCrystals and lastTime hold the values last written, so the labels are rebuilt only when
    /// a value changes.
    /// </summary>
    private int lastCrystals;
    private int lastTime;

    protected override void Awake() {
        base.Awake();

        // Get components
        GameObject gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
        gameController = gameControllerObject.GetComponent<GameController>();
        textLabelLevel = labelLevel.GetComponent<Text>();
        imagePanelLevel = panelLevel.GetComponent<Image>();
    }

    void Start () {
        lastCrystals = 0;
        lastTime = 0;

        // The level number shown is one more than the zero-based GameManager.level.
        textLabelLevel.text = string.Format("{0} {1}", SmartLocalization.LanguageManager.Instance.GetTextValue("Shared.Level"), (GameManager.level + 1));

        // Set the best time
        if (GameManager.levelData != null) { labelBestTime.text = Mathf.FloorToInt(Mathf.Clamp(GameManager.levelData[GameManager.level].time, 0, 999)).ToString(stringFormatTime); }
    }

	void Update () {
        // Update the label crystals
        int collectedCrystals = ball.GetCollectedCrystals();
        if (lastCrystals != collectedCrystals) {
            // The counter's total is the fixed value 3.
            labelCrystals.text = string.Format(stringFormatCrystals, collectedCrystals, 3);
            lastCrystals = collectedCrystals; }

        // Update the label time
        int elapsedTime = Mathf.FloorToInt(gameController.GetElapsedTime());
        // Only times from 1 to 999 seconds are written, so the label keeps its previous text at
        // zero and stops changing past 999. For example, 7 seconds shows as 007.
        if (elapsedTime > 0.0f && elapsedTime < 1000.0f && lastTime != elapsedTime) {
            labelLevelTime.text = elapsedTime.ToString(stringFormatTime);
            lastTime = elapsedTime; }

        // Box pad back fake a pause
        if (Input.GetKeyDown(keyBack) && navigationManager.canGoBack) { Pause(); }
	}

    // OnNavigatedTo is called by the router when navigating to this element
    public override void OnNavigatedTo(params object[] args) {
        base.OnNavigatedTo(args);

        gameController.StartCoroutine(gameController.Resume());
        // The handle is kept so OnNavigatedFrom can stop the banner. ShowLevelName sets it back to
        // null when it ends on its own.
        coroutineLevelName = StartCoroutine(ShowLevelName(2f));
    }

    // OnNavigatedFrom is called by the router when leaving this element
    public override void OnNavigatedFrom() {
        base.OnNavigatedFrom();

        // Stopping the banner mid-fade would leave it partly visible, so both objects are hidden
        // here.
        if (coroutineLevelName != null) {
            StopCoroutine(coroutineLevelName);
            panelLevel.SetActive(false);
            labelLevel.SetActive(false);
        }
    }

    // OnPauseClick is called when the pause button is clicked
    public void OnPauseClick() {
        Pause();
    }

    public void OnMinimizeClick() {
        // The element being hidden is deactivated only when its shrink tween ends, while the
        // element being shown is activated before it grows.
        LeanTween.scale(panelTutorial, Vector3.zero, 0.25f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => { panelTutorial.SetActive(false); });
        buttonTutorial.SetActive(true);
        LeanTween.scale(buttonTutorial, Vector3.one, 0.25f).setEase(LeanTweenType.easeInQuad);
    }

    public void OnTutorialClick() {
        LeanTween.scale(buttonTutorial, Vector3.zero, 0.25f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => { buttonTutorial.SetActive(false); });
        panelTutorial.SetActive(true);
        LeanTween.scale(panelTutorial, Vector3.one, 0.25f).setEase(LeanTweenType.easeInQuad);
    }

    public void SetTutorial(string title, string description) {
        labelTutorialTitle.text = title;
        labelTutorialDescription.text = description;
        panelTutorial.SetActive(true);
    }

    private void Pause() {
        navigationManager.Navigate(CanvasPause.Tag);
    }

    private System.Collections.IEnumerator ShowLevelName(float delay) {
        Color cPanel = colorPanel;
        Color cLabel = colorLabel;
        imagePanelLevel.color = cPanel;
        textLabelLevel.color = cLabel;
        panelLevel.SetActive(true);
        labelLevel.SetActive(true);

        yield return new WaitForSeconds(delay);

        // t grows by the frame time, so the fade lasts about one second whatever delay was given.
        // Panel alpha falls from 0.5 to 0 and label alpha from 1 to 0.
        for (float t = 0; t <= 1; t += Time.deltaTime) {
            cPanel.a = Mathf.Lerp(0.5f, 0.0f, t);
            cLabel.a = Mathf.Lerp(1.0f, 0.0f, t);
            imagePanelLevel.color = cPanel;
            textLabelLevel.color = cLabel;
            yield return new WaitForEndOfFrame();
        }

        panelLevel.SetActive(false);
        labelLevel.SetActive(false);
        coroutineLevelName = null;
    }
}
