/*
 * Every curve maps progress t to a fraction k and hands it to Ease, so each one gives from at t =
 * 0 and to at t = 1, and only the shape in between differs.
 */
using System;

/// <summary>
/// Easing curves: each returns the value between from and to at progress t (0 to 1).
/// </summary>
public class Easing
{
    /// <summary>
    /// A k outside 0 to 1 lands past to or short of from; the Back curves produce such k.
    /// </summary>
    private static float Ease(float from, float to, float k)
    {
        return from + (to - from) * k;
    }

    public static float Linear(float from, float to, float t) { return Ease(from, to, t); }

    public static float EaseInCubic(float from, float to, float t) { return Ease(from, to, t * t * t); }

    public static float EaseOutCubic(float from, float to, float t) { return Ease(from, to, 1f - (float)Math.Pow(1f - t, 3)); }

    public static float EaseInOutCubic(float from, float to, float t)
    {
        // Both halves give 0.5 at t = 0.5, so the curve has no jump there.
        return Ease(from, to, t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f);
    }

    public static float EaseOutQuint(float from, float to, float t) { return Ease(from, to, 1f - (float)Math.Pow(1f - t, 5)); }

    public static float EaseOutCirc(float from, float to, float t) { return Ease(from, to, (float)Math.Sqrt(1f - (t - 1f) * (t - 1f))); }

    /// <summary>
    /// Without the t &lt;= 0 case, t = 0 would give 2^-10 rather than exactly from.
    /// </summary>
    public static float EaseInExpo(float from, float to, float t) { return Ease(from, to, t <= 0f ? 0f : (float)Math.Pow(2, 10f * t - 10f)); }

    private const float BACK = 1.70158f;

    public static float EaseInBack(float from, float to, float t) { return Ease(from, to, (BACK + 1f) * t * t * t - BACK * t * t); }

    /// <summary>
    /// With BACK, k peaks near 1.1 at t ≈ 0.58, so EaseOutBack(0.8, 1, t) tops out near 1.02 before
    /// settling at 1.
    /// </summary>
    public static float EaseOutBack(float from, float to, float t)
    {
        float u = t - 1f;
        return Ease(from, to, 1f + (BACK + 1f) * u * u * u + BACK * u * u);
    }
}
