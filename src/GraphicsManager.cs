/*
 * Applies the level in GameManager.levelGraphics to the image effects on this GameObject and to
 * two groups of scene objects. Level 1 or above turns on the medium tier, and level 2 or above
 * adds the high tier. UpdateGraphics runs at Start and can be called again after the level
 * changes.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Kirnu;
using Smaa;

public class GraphicsManager : MonoBehaviour
{
    public GameObject[] objectsMedium;
    public GameObject[] objectsHigh;

    private ScreenTextureBlend blendEffect;
    private ColorCorrectionCurves colorEffect;
    private MarvelousBloom bloomEffect;
    private SMAA smaaEffect;
    private BlurBehind uiBlurEffect;

    private void Awake()
    {
        // Any effect missing from this object stays null and is skipped by UpdateGraphics.
        blendEffect = GetComponent<ScreenTextureBlend>();
        colorEffect = GetComponent<ColorCorrectionCurves>();
        bloomEffect = GetComponent<MarvelousBloom>();
        smaaEffect = GetComponent<SMAA>();
        uiBlurEffect = GetComponent<BlurBehind>();
    }

    private void Start()
    {
        this.UpdateGraphics();
    }

    public void UpdateGraphics()
    {
        // With these thresholds, 0 turns every tier off, values above 2 act like 2 and negative
        // values act like 0.
        bool mediumSettings = GameManager.levelGraphics >= 1;
        bool highSettings = GameManager.levelGraphics >= 2;

        if (blendEffect != null)
        {
            blendEffect.enabled = mediumSettings;
        }

        if (colorEffect != null)
        {
            colorEffect.enabled = mediumSettings;
        }

        if (bloomEffect != null)
        {
            bloomEffect.enabled = highSettings;
        }

        if (smaaEffect != null)
        {
            smaaEffect.enabled = highSettings;
        }

        if (uiBlurEffect != null)
        {
            uiBlurEffect.enabled = highSettings;
        }

        if (objectsMedium != null && objectsMedium.Length > 0)
        {
            for (int i = 0; i < objectsMedium.Length; i++)
            {
                objectsMedium[i].SetActive(mediumSettings);
            }
        }

        if (objectsHigh != null && objectsHigh.Length > 0)
        {
            for (int i = 0; i < objectsHigh.Length; i++)
            {
                objectsHigh[i].SetActive(highSettings);
            }
        }
    }
}
