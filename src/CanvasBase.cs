/*
 * Base for every menu canvas. When the navigation router shows it, it scales its first child in;
 * when the router leaves it, it scales that child out. It also plays optional sounds at those
 * moments and on click or error, and on small touch screens it rescales the canvas. Back
 * navigation is switched off from the moment a canvas is left until the next one finishes
 * appearing, so the router's canGoBack flag is state that every subclass shares. Subclasses that
 * override Awake or OnNavigatedTo call the base version first.
 */
using UnityEngine;
using InAudioLeanTween;
using UnityEngine.Audio;
using UnityEngine.UI;

public class CanvasBase : NavigationElement {
    public InAudioNode audioAppear;
    public InAudioNode audioDisappear;
    public InAudioNode audioClick;
    public InAudioNode audioError;

    public float fallbackDPI = 96;
    public float animDurationAppear = 0.235f;
    public float animDurationDisappear = 0.207f;

    private AudioParameters audioParameters;

    private GameObject animRoot;

    protected virtual void Awake() {
        // Set the CanvasScaler if we are on a small device
        if (Input.touchSupported && Utils.GetScreenDiagonalSize(fallbackDPI) < 7f) {
            CanvasScaler cs = GetComponent<CanvasScaler>();
            cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            cs.referenceResolution = new Vector2(800f, 480f);
            cs.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            cs.matchWidthOrHeight = 1;
            cs.referencePixelsPerUnit = 100;
        }
    }

    // OnNavigatedTo is called by the router when navigating to this element
    public override void OnNavigatedTo(params object[] args) {
        base.OnNavigatedTo(args);

        // The animated root is always the first child, looked up lazily so it is found whichever
        // navigation call comes first.
        if (animRoot == null) { animRoot = this.transform.GetChild(0).gameObject; }

        animRoot.transform.localScale = Vector3.zero;
        gameObject.SetActive(true);

        // canGoBack becomes true only when the appear tween completes, so back input is refused
        // while the canvas is still growing.
        LeanTween.scale(animRoot, Vector3.one, animDurationAppear).setEase(LeanTweenType.easeInQuad).setOnComplete(() => { navigationManager.canGoBack = true; });

        // Play appear sfx
        if (audioAppear != null && GameManager.levelSound > 0 && gameObject.activeSelf) { InAudio.Play(gameObject, audioAppear, GetAudioParameters()); }
    }

    // OnNavigatedFrom is called by the router when leaving this element
    public override void OnNavigatedFrom() {
        base.OnNavigatedFrom();
        navigationManager.canGoBack = false;

        if (animRoot == null) { animRoot = this.transform.GetChild(0).gameObject; }

        // Play disappear sfx
        if (audioDisappear != null && GameManager.levelSound > 0 && gameObject.activeSelf) { InAudio.Play(gameObject, audioDisappear, GetAudioParameters()); }

        // The object is deactivated only at the end of the shrink tween, so the canvas stays
        // visible while it scales to zero.
        LeanTween.scale(animRoot, Vector3.zero, animDurationDisappear).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => { gameObject.SetActive(false); });
    }

    public void PlayClickSfx() {
        // Play click sfx
        if (audioClick != null && GameManager.levelSound > 0 && gameObject.activeSelf) { InAudio.Play(gameObject, audioClick, GetAudioParameters()); }
    }

    public void PlayErrorSfx() {
        // Play error sfx
        if (audioError != null && GameManager.levelSound > 0 && gameObject.activeSelf) { InAudio.Play(gameObject, audioError, GetAudioParameters()); }
    }

    private AudioParameters GetAudioParameters()
    {
        // A single AudioParameters instance is built once and reused for every sound. Only its
        // volume is refreshed, read from volumeSound at index levelSound; callers get here only
        // when levelSound is above zero.
        if (audioParameters == null) { audioParameters = new AudioParameters(1, 1, 0, 0, null); }
        audioParameters.Volume = GameManager.volumeSound[GameManager.levelSound];

        return audioParameters;
    }
}
