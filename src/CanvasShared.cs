/*
 * Crystal counter that shows GetTotalCrystals over every level in levelData and redraws only when
 * GameManager.bonusCrystals differs from the value seen at the last redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasShared : CanvasBase
{
    public Text labelCrystals;

    private int lastBonusCrystals;

    // MONO

    void Start()
    {
        UpdateCrystals(GameManager.GetTotalCrystals(0, GameManager.levelData.Length, true));
    }

    void Update()
    {
        if (lastBonusCrystals != GameManager.bonusCrystals)
        {
            UpdateCrystals(GameManager.GetTotalCrystals(0, GameManager.levelData.Length, true));
        }
    }

    // UI

    private void UpdateCrystals(int crystals)
    {
        labelCrystals.text = Utils.FormatNumber(crystals);
        lastBonusCrystals = GameManager.bonusCrystals;
    }
}
