/*
 * Pause screen. Arriving here starts GameController's Pause coroutine, and every way out undoes
 * it. Menu and restart start Resume before fading the UI and loading a scene, all as coroutines on
 * GameController so they outlive this canvas, while resume goes back through the router.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CanvasPause : CanvasBase {
    public static readonly string Tag = "CanvasPause";

    private GameController gameController;

    protected override void Awake() {
        base.Awake();

        // Get components
        GameObject gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
        gameController = gameControllerObject.GetComponent<GameController>();
    }

    void Start()
    {
        RectTransform rectTransform = transform.GetChild(0).GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0, -32f);
        rectTransform.sizeDelta = new Vector2(0, 64f);
    }

    // OnNavigatedTo is called by the router when navigating to this element
    public override void OnNavigatedTo(params object[] args) {
        base.OnNavigatedTo(args);

        gameController.StartCoroutine(gameController.Pause());
    }

    // OnMenuClick is called when the menu button is clicked
    public void OnMenuClick() {
        gameController.StartCoroutine(gameController.Resume());
        gameController.StartCoroutine(gameController.FadeOutUI(0.5f));
        gameController.StartCoroutine(gameController.LoadScene(GameManager.SceneMenu));
    }

    public void OnRestartClick() {
        gameController.StartCoroutine(gameController.Resume());
        gameController.StartCoroutine(gameController.FadeOutUI(0.5f));
        gameController.StartCoroutine(gameController.LoadScene(SceneManager.GetActiveScene().name));
    }

    public void OnResumeClick() {
        // GoBack leaves the pause screen through the router. When it returns to CanvasGame, that
        // canvas's OnNavigatedTo is what starts Resume.
        GoBack();
    }
}
