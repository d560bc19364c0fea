/*
 * Turns gameplay results into analytics calls through AnalyticsManager: a LevelCompleted custom
 * event carrying the level's stats, and a heatmap point named per level for each fall.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMonitor : MonoBehaviour
{
    public void ReportLevelCompleted(int collectedCrystals, float timeToCompletion, int fallCount, int jumpCount)
    {
        // GameManager.level is zero-based, so index 4 is reported as level_id 5 and level_name
        // Level5.
        Dictionary<string, object> eventData = new Dictionary<string, object>()
        {
            { "level_name", GameManager.SceneLevel + (GameManager.level + 1) },
            { "level_id", GameManager.level + 1 },
            { "collected_crystals", collectedCrystals },
            { "time_to_completion", timeToCompletion },
            { "fall_count", fallCount },
            { "jump_count", jumpCount }
        };
        AnalyticsManager.SendCustomEvent("LevelCompleted", eventData);
    }

    public void ReportPlayerFall(Vector3 position, float time, float rotation)
    {
        AnalyticsManager.SendHeatmapData("PlayerFall" + (GameManager.level + 1), position, time, rotation);
    }
}
