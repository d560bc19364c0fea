/*
 * 2D vector helpers working in degrees.
 */
using UnityEngine;

public static class MathUtils
{
    public static float SignedAngle(Vector2 current, Vector2 target)
    {
        // Shortest signed turn from current to target, counterclockwise positive, between -180 and
        // 180: (1,0) to (0,1) gives 90.
        return Mathf.DeltaAngle(Mathf.Atan2(current.y, current.x) * Mathf.Rad2Deg, Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg);
    }

    public static Vector2 Rotate(this Vector2 v, float degrees)
    {
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
        float tx = v.x;
        float ty = v.y;
        // Counterclockwise rotation; v is a struct copy, so the caller's vector is unchanged.
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v;
    }
}
