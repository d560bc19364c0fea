/*
 * Static helpers for connectivity, screen size, number formatting and texture watermarking.
 */
using UnityEngine;

public class Utils
{
    public static bool HasInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static float GetScreenDiagonalSize(float fallbackDPI)
    {
        // Screen.dpi is 0 when unknown, so the caller's fallback is used; 1920 by 1080 at 400 dpi
        // gives about 5.5 inches.
        float dpi = Mathf.Approximately(Screen.dpi, 0.0f) ? fallbackDPI : Screen.dpi;
        return Mathf.Sqrt((Screen.width * Screen.width) + (Screen.height * Screen.height)) / dpi;
    }

    public static string FormatNumber(long value)
    {
        return string.Format("{0:n0}", value);
    }

    public static void AddWatermark(Texture2D texture, Texture2D watermark, float transparency = 1.0f)
    {
        Color[] colors0 = texture.GetPixels();
        Color[] colors1 = watermark.GetPixels();

        for (int i = 0; i < colors0.Length; ++i)
        {
            Color color0 = colors0[i];
            Color color1 = colors1[i];

            // Blends by the watermark's alpha times transparency: alpha 0.5 with transparency 0.5
            // mixes in 25% of the watermark. Pixels are paired by index and written back as a
            // watermark-sized block at the origin.
            colors0[i] = Color.Lerp(color0, color1, color1.a * transparency);
        }

        texture.SetPixels(0, 0, watermark.width, watermark.height, colors0);
        texture.Apply();
    }
}
