/*
 * Thin static wrappers that pass custom events, purchase records and positional heatmap events
 * straight to Unity Analytics and the heatmap library, with no checks or state of their own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityAnalyticsHeatmap;

public class AnalyticsManager
{
    public static void SendCustomEvent(string customEventName, Dictionary<string, object> eventData)
    {
        Analytics.CustomEvent(customEventName, eventData);
    }

    public static void SendTransactionData(string productId, decimal amount, string currency = "USD", string receiptPurchaseData = null, string signature = null)
    {
        Analytics.Transaction(productId, amount, currency, receiptPurchaseData, signature);
    }

    /// <summary>
    /// options defaults to null, so callers such as GameMonitor can send only a name, position,
    /// time and rotation.
    /// </summary>
    public static void SendHeatmapData(string eventName, Vector3 position, float time, float rotation, Dictionary<string, object> options = null)
    {
        HeatmapEvent.Send(eventName, position, time, rotation, options);
    }
}
