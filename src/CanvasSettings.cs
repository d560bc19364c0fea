/*
 * Settings screen with toggle buttons for music, sound and graphics levels. Start loads the
 * buttons from GameManager; each click handler copies the button's level back, stores it through
 * StorageManager and saves, then applies it where this class can.
 */
using UnityEngine;

public class CanvasSettings : CanvasBase
{
    public static readonly string Tag = "CanvasSettings";

    public MenuController menuController;
    public ToggleButton buttonMusic;
    public ToggleButton buttonSound;
    public ToggleButton buttonGraphics;

    // MONO

    void Start()
    {
        buttonMusic.level = GameManager.levelMusic;
        buttonSound.level = GameManager.levelSound;
        buttonGraphics.level = GameManager.levelGraphics;

        buttonMusic.UpdateUI();
        buttonSound.UpdateUI();
        buttonGraphics.UpdateUI();
    }

    // HANDLERS

    public void OnMusicClick()
    {
        GameManager.levelMusic = buttonMusic.level;
        StorageManager.PlayerPrefsSetInt(StorageManager.KeyMusic, GameManager.levelMusic);
        StorageManager.Save();

        // Music is applied at once through the menu controller; sound has no such step here.
        menuController.UpdateMusic();
    }

    public void OnSoundClick()
    {
        GameManager.levelSound = buttonSound.level;
        StorageManager.PlayerPrefsSetInt(StorageManager.KeySound, GameManager.levelSound);
        StorageManager.Save();
    }

    public void OnGraphicsClick()
    {
        GameManager.levelGraphics = buttonGraphics.level;
        StorageManager.PlayerPrefsSetInt(StorageManager.KeyGraphics, GameManager.levelGraphics);
        StorageManager.Save();

        // Requires a GraphicsManager on the main camera to apply the new level.
        GraphicsManager graphicsManager = Camera.main.GetComponent<GraphicsManager>();
        graphicsManager.UpdateGraphics();
    }
}
