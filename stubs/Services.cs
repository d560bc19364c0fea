// Stand-in for the analytics, heatmap and crash reporting services and the camera image effects: events become printed lines; effects keep only their enabled state.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Prints the event instead of sending it and returns nothing, where Unity Analytics
        /// returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            Engine.Print(ServiceText.Line("Analytics: " + customEventName, eventData));

        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) =>
            Engine.Print(ServiceText.Line("Analytics: Transaction", new Dictionary<string, object> {
                { "product_id", productId }, { "amount", amount }, { "currency", currency },
                { "receipt", receiptPurchaseData }, { "signature", signature } }));
    }
}

namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string projectId, string version, string userId) =>
            Engine.Print("CrashReporting: initialised version=" + version);
    }
}

namespace UnityAnalyticsHeatmap
{
    public static class HeatmapEvent
    {
        public static void Send(string eventName, Vector3 position, float time, float rotation, Dictionary<string, object> options)
        {
            var data = new Dictionary<string, object> {
                { "x", position.x }, { "y", position.y }, { "z", position.z }, { "t", time }, { "rotation", rotation } };
            if (options != null) foreach (var kv in options) data[kv.Key] = kv.Value;
            Engine.Print(ServiceText.Line("Heatmap: " + eventName, data));
        }
    }
}

static class ServiceText
{
    // "Name k=v, k=v", numbers in invariant form, null values left out.
    internal static string Line(string head, IEnumerable<KeyValuePair<string, object>> data)
    {
        var parts = data == null ? new string[0] : data.Where(kv => kv.Value != null)
            .Select(kv => kv.Key + "=" + System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture)).ToArray();
        return parts.Length == 0 ? head : head + " " + string.Join(", ", parts);
    }
}

namespace UnityStandardAssets.ImageEffects { public class ColorCorrectionCurves : MonoBehaviour { public float saturation = 1f; } }
namespace Kirnu { public class MarvelousBloom : MonoBehaviour { } }
namespace Smaa { public class SMAA : MonoBehaviour { } }
public class BlurBehind : MonoBehaviour { }
public class ScreenTextureBlend : MonoBehaviour { }
