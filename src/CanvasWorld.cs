/*
 * Level picker within one world. It finds the WorldController on the object tagged GameController,
 * shows the world number, the world's crystal count and the chosen level's number, and forwards
 * prev, next, start and menu clicks to that controller. The level label follows the controller's
 * OnLevelChanged event, subscribed only while enabled, so Awake must find the controller before
 * OnEnable subscribes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasWorld : CanvasBase
{
    public Text labelLevel;
    public Text labelWorld;
    public Text labelCrystals;

    public Button buttonPrev;
    public Button buttonNext;

    private WorldController worldController;

    // MONO

    protected override void Awake()
    {
        base.Awake();

        GameObject gameControllerObject = GameObject.FindGameObjectWithTag("GameController");

        worldController = gameControllerObject.GetComponent<WorldController>();
    }

    void Start()
    {
        int worldNumber = GameManager.world + 1;

        labelWorld.text = string.Format("{0} {1}", SmartLocalization.LanguageManager.Instance.GetTextValue("Shared.World"), worldNumber.ToString("D2"));
        // The maximum is three crystals per level; e.g. with levelsPerWorld 10 in the second
        // world, levels from the base index up to 20 are summed against 30.
        labelCrystals.text = string.Format("{0} / {1}", GameManager.GetTotalCrystals(worldController.GetBaseIndex(), worldNumber * GameManager.levelsPerWorld, false), 3 * GameManager.levelsPerWorld);

        UpdateButtons();
        UpdateLevelName();
    }

    void OnEnable()
    {
        worldController.OnLevelChanged += worldController_OnLevelChanged;
    }

    void OnDisable()
    {
        worldController.OnLevelChanged -= worldController_OnLevelChanged;
    }

    // UI

    public void OnMenuClick()
    {
        worldController.StartCoroutine(worldController.FadeOutUI(0.5f));
        worldController.StartCoroutine(worldController.LoadScene(GameManager.SceneMenu));
    }

    public void OnStartClick()
    {
        worldController.StartLevel();

        worldController.StartCoroutine(worldController.FadeOutUI(0.5f));
        // The scene name is the prefix plus the 1-based level number, e.g. base index 10 and level
        // index 4 give level 15.
        worldController.StartCoroutine(worldController.LoadScene(GameManager.SceneLevel + GetLevelNumber()));
    }

    public void OnPrevClick()
    {
        worldController.PrevLevel();
    }

    public void OnNextClick()
    {
        worldController.NextLevel();
    }

    public void UpdateButtons()
    {
        buttonPrev.interactable = (worldController.GetLevelIndex() > 0);
        // Next stays enabled up to index levelsPerWorld - 2, so the index can reach the last level
        // but not pass it.
        buttonNext.interactable = (worldController.GetLevelIndex() < (GameManager.levelsPerWorld - 1));
    }

    // HANDLERS

    void worldController_OnLevelChanged()
    {
        UpdateLevelName();
    }

    // PRIVATE

    private int GetLevelNumber()
    {
        return worldController.GetBaseIndex() + worldController.GetLevelIndex() + 1;
    }

    private void UpdateLevelName()
    {
        labelLevel.text = string.Format("{0} {1}", SmartLocalization.LanguageManager.Instance.GetTextValue("Shared.Level"), GetLevelNumber().ToString("D2"));
    }
}
