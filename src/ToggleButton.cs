/*
 * Multi-level toggle that cycles an integer level and tints three images to show it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    public Image[] levelImages;
    public int level;

    public Color colorNormal = Color.white;
    public Color colorDisabled = Color.black;

    public bool allowZero = true;
    public int maxLevels = 3;

    // CALLBACKS

    public void OnToggle()
    {
        // Counts up to maxLevels, then wraps to 0; with 3 the order is 0, 1, 2, 3, 0.
        if (level < maxLevels)
        {
            level++;
        }
        else
        {
            level = 0;
        }

        UpdateUI();
    }

    // UI

    public void UpdateUI()
    {
        for (int i = 0; i < 3; ++i)
        {
            // With allowZero, level 2 lights images 0 and 1; without it, images 0 to 2, and level
            // 0 still lights image 0.
            levelImages[i].color = allowZero ? (i < level ? colorNormal : colorDisabled) : (i <= level ? colorNormal : colorDisabled);
        }
    }
}
