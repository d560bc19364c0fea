using UnityEngine;

/// <summary>
/// Camera fade: once BeginFadeOut is called, fade runs from 0 (clear) to 1 (full color) over
/// duration seconds. Drawing the color over the view is the renderer's part.
/// </summary>
public class ScreenColorTransition : MonoBehaviour
{
    public Color color = Color.black;
    public float duration = 1f;
    public float fade;

    private bool fading;

    public void BeginFadeOut()
    {
        fade = 0f;
        fading = true;
    }

    private void Update()
    {
        if (fading)
        {
            fade = Mathf.Clamp01(fade + Time.deltaTime / duration);
            fading = fade < 1f;
        }
    }
}
