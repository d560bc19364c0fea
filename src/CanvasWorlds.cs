/*
 * World selection screen driven by the shared GameManager.world index. Prev and Next change that
 * index and redraw; UpdateUI also runs on each arrival here, switching the locked and unlocked
 * panels, enabling Start only for unlocked worlds and filling the labels and picture.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasWorlds : CanvasBase
{
    public static readonly string Tag = "CanvasWorlds";

    public MenuController menuController;

    public Button buttonPrev;
    public Button buttonNext;
    public Button buttonStart;

    public Text labelWorld;
    public Text labelCrystals;
    public Text labelRequirement;

    public Image imageWorld;
    public GameObject panelLocked;
    public GameObject panelUnlocked;

    public Sprite[] worldSprites;

    // MONO

    public override void OnNavigatedTo(params object[] args)
    {
        base.OnNavigatedTo(args);

        UpdateUI();
    }

    // HANDLERS

    public void OnPrevClick()
    {
        GameManager.world--;
        UpdateUI();
    }

    public void OnNextClick()
    {
        GameManager.world++;
        UpdateUI();
    }

    public void OnStartClick()
    {
        menuController.PlayWorld();
    }

    public void UpdateUI()
    {
        bool isUnlocked = GameManager.IsWorldUnlocked(GameManager.world);

        panelLocked.SetActive(!isUnlocked);
        panelUnlocked.SetActive(isUnlocked);

        buttonStart.interactable = isUnlocked;

        buttonPrev.interactable = GameManager.world > 0;
        // These bounds keep world within 0 to worldRequirements.Length - 1; worldSprites needs an
        // entry for each of those indices.
        buttonNext.interactable = GameManager.world < (GameManager.worldRequirements.Length - 1);

        labelWorld.text = string.Format("{0} {1}", SmartLocalization.LanguageManager.Instance.GetTextValue("Shared.World"), (GameManager.world + 1).ToString("D2"));
        // Sums levels from world * levelsPerWorld up to (world + 1) * levelsPerWorld against three
        // per level, e.g. world 2 with 10 levels per world counts levels 20 to 30 out of 30.
        labelCrystals.text = string.Format("{0} / {1}", GameManager.GetTotalCrystals(GameManager.world * GameManager.levelsPerWorld, (GameManager.world + 1) * GameManager.levelsPerWorld, false), 3 * GameManager.levelsPerWorld);
        labelRequirement.text = GameManager.worldRequirements[GameManager.world].ToString();

        imageWorld.sprite = worldSprites[GameManager.world];
    }
}
