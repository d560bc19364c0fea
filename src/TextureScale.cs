using UnityEngine;

/// <summary>
/// Resizes a texture in place by bilinear sampling of its pixels.
/// </summary>
public static class TextureScale
{
    public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
    {
        Color[] source = texture.GetPixels();
        int width = texture.width;
        int height = texture.height;
        Color[] result = new Color[newWidth * newHeight];

        // Each new pixel maps onto the old grid so that the corners of both grids line up.
        float ratioX = newWidth > 1 ? (width - 1f) / (newWidth - 1f) : 0f;
        float ratioY = newHeight > 1 ? (height - 1f) / (newHeight - 1f) : 0f;

        for (int y = 0; y < newHeight; y++)
        {
            float sy = y * ratioY;
            int y0 = Mathf.FloorToInt(sy);
            int y1 = Mathf.Min(y0 + 1, height - 1);
            float ty = sy - y0;

            for (int x = 0; x < newWidth; x++)
            {
                float sx = x * ratioX;
                int x0 = Mathf.FloorToInt(sx);
                int x1 = Mathf.Min(x0 + 1, width - 1);
                float tx = sx - x0;

                Color bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], tx);
                Color top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], tx);
                result[y * newWidth + x] = Color.Lerp(bottom, top, ty);
            }
        }

        texture.Resize(newWidth, newHeight);
        texture.SetPixels(result);
        texture.Apply();
    }
}
