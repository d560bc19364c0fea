/*
 * Rating prompt that takes over the back key: it turns off the navigation manager's back action
 * and sends every exit path, the back key included, to the completion screen.
 */
using UnityEngine;

public class CanvasRating : CanvasBase
{
    public static readonly string Tag = "CanvasRating";

    public RectTransform buttonLater;
    public RectTransform buttonNoThanks;

    public KeyCode keyBack = KeyCode.Escape;

    // MONO

    public override void OnNavigatedTo(params object[] args)
    {
        base.OnNavigatedTo(args);

        // Stops NavigationManager.GoBack from acting while this screen is shown; the key is
        // handled by this class's Update instead.
        navigationManager.canGoBack = false;
    }

    void Start()
    {
        RectTransform rectCrystalsHUD = transform.GetChild(0).GetComponent<RectTransform>();
        rectCrystalsHUD.anchoredPosition = new Vector2(0.0f, -32.0f);
        rectCrystalsHUD.sizeDelta = new Vector2(0.0f, 64.0f);

        buttonLater.anchoredPosition = new Vector2(40.0f, 104.0f);
        buttonNoThanks.anchoredPosition = new Vector2(-40.0f, 104.0f);
    }

    void Update()
    {
        if (Input.GetKeyDown(keyBack))
        {
            OnBackClick();
        }
    }
    
    // HANDLERS

    public void OnRateClick()
    {
        GameManager.LinkToApp();

        OnBackClick();
    }

    public void OnNoThanksClick()
    {
        // Persist the flag only the first time, then leave like the other buttons.
        if (!GameManager.rated)
        {
            GameManager.rated = true;
            StorageManager.PlayerPrefsSetBool(StorageManager.KeyRated, GameManager.rated);
            StorageManager.Save();
        }

        OnBackClick();
    }

    public void OnBackClick()
    {
        navigationManager.Navigate(CanvasComplete.Tag);
    }
}
