// Stand-in for GoKit (tweening library): easing functions, Penner style f(t, b, c, d) = value at time t of a
// change from b by c over duration d.
using System;

public static class GoEaseLinear
{
    public static float EaseNone(float t, float b, float c, float d)
    {
        return c * t / d + b;
    }
}

public static class GoEaseBack
{
    private const float Overshoot = 1.70158f;
    private const float SmallOvershoot = 0.6f;

    public static float EaseIn(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t * ((Overshoot + 1) * t - Overshoot) + b;
    }

    public static float EaseOut(float t, float b, float c, float d)
    {
        t = t / d - 1;
        return c * (t * t * ((Overshoot + 1) * t + Overshoot) + 1) + b;
    }

    public static float EaseInOut(float t, float b, float c, float d)
    {
        float s = Overshoot * 1.525f;
        t /= d / 2;
        if (t < 1)
            return c / 2 * (t * t * ((s + 1) * t - s)) + b;
        t -= 2;
        return c / 2 * (t * t * ((s + 1) * t + s) + 2) + b;
    }

    /// <summary>Ease-out that overshoots the end a little (a smaller overshoot than EaseOut) and settles back.</summary>
    public static float EaseOutSmallBounce(float t, float b, float c, float d)
    {
        t = t / d - 1;
        return c * (t * t * ((SmallOvershoot + 1) * t + SmallOvershoot) + 1) + b;
    }
}

internal static class GoEasing
{
    public static Func<float, float, float, float, float> ForType(GoEaseType type)
    {
        switch (type)
        {
            case GoEaseType.Linear: return GoEaseLinear.EaseNone;
            case GoEaseType.SineIn: return SineIn;
            case GoEaseType.SineOut: return SineOut;
            case GoEaseType.SineInOut: return SineInOut;
            case GoEaseType.QuadIn: return (t, b, c, d) => PowIn(t, b, c, d, 2);
            case GoEaseType.QuadOut: return (t, b, c, d) => PowOut(t, b, c, d, 2);
            case GoEaseType.QuadInOut: return (t, b, c, d) => PowInOut(t, b, c, d, 2);
            case GoEaseType.CubicIn: return (t, b, c, d) => PowIn(t, b, c, d, 3);
            case GoEaseType.CubicOut: return (t, b, c, d) => PowOut(t, b, c, d, 3);
            case GoEaseType.CubicInOut: return (t, b, c, d) => PowInOut(t, b, c, d, 3);
            case GoEaseType.QuartIn: return (t, b, c, d) => PowIn(t, b, c, d, 4);
            case GoEaseType.QuartOut: return (t, b, c, d) => PowOut(t, b, c, d, 4);
            case GoEaseType.QuartInOut: return (t, b, c, d) => PowInOut(t, b, c, d, 4);
            case GoEaseType.QuintIn: return (t, b, c, d) => PowIn(t, b, c, d, 5);
            case GoEaseType.QuintOut: return (t, b, c, d) => PowOut(t, b, c, d, 5);
            case GoEaseType.QuintInOut: return (t, b, c, d) => PowInOut(t, b, c, d, 5);
            case GoEaseType.ExpoIn: return ExpoIn;
            case GoEaseType.ExpoOut: return ExpoOut;
            case GoEaseType.ExpoInOut: return ExpoInOut;
            case GoEaseType.CircIn: return CircIn;
            case GoEaseType.CircOut: return CircOut;
            case GoEaseType.CircInOut: return CircInOut;
            case GoEaseType.ElasticIn: return ElasticIn;
            case GoEaseType.ElasticOut: return ElasticOut;
            case GoEaseType.ElasticInOut: return ElasticInOut;
            case GoEaseType.BackIn: return GoEaseBack.EaseIn;
            case GoEaseType.BackOut: return GoEaseBack.EaseOut;
            case GoEaseType.BackInOut: return GoEaseBack.EaseInOut;
            case GoEaseType.BounceIn: return BounceIn;
            case GoEaseType.BounceOut: return BounceOut;
            case GoEaseType.BounceInOut: return BounceInOut;
            case GoEaseType.SpringEaseOut: return SpringOut;
            default: return GoEaseLinear.EaseNone;
        }
    }

    private static float SineIn(float t, float b, float c, float d) { return -c * (float)Math.Cos(t / d * (Math.PI / 2)) + c + b; }
    private static float SineOut(float t, float b, float c, float d) { return c * (float)Math.Sin(t / d * (Math.PI / 2)) + b; }
    private static float SineInOut(float t, float b, float c, float d) { return -c / 2 * ((float)Math.Cos(Math.PI * t / d) - 1) + b; }

    private static float PowIn(float t, float b, float c, float d, int p)
    {
        return c * (float)Math.Pow(t / d, p) + b;
    }

    private static float PowOut(float t, float b, float c, float d, int p)
    {
        float u = 1 - t / d;
        return c * (1 - (float)Math.Pow(u, p)) + b;
    }

    private static float PowInOut(float t, float b, float c, float d, int p)
    {
        float x = t / d;
        if (x < 0.5f)
            return c * (float)(Math.Pow(2 * x, p) / 2) + b;
        return c * (float)(1 - Math.Pow(2 - 2 * x, p) / 2) + b;
    }

    private static float ExpoIn(float t, float b, float c, float d) { return t == 0 ? b : c * (float)Math.Pow(2, 10 * (t / d - 1)) + b; }
    private static float ExpoOut(float t, float b, float c, float d) { return t == d ? b + c : c * (-(float)Math.Pow(2, -10 * t / d) + 1) + b; }
    private static float ExpoInOut(float t, float b, float c, float d)
    {
        if (t == 0) return b;
        if (t == d) return b + c;
        t /= d / 2;
        if (t < 1) return c / 2 * (float)Math.Pow(2, 10 * (t - 1)) + b;
        return c / 2 * (-(float)Math.Pow(2, -10 * --t) + 2) + b;
    }

    /// <summary>
    /// The Max(0, …) in the Circ eases keeps the square root's argument from going negative. A time
    /// outside 0..d then gives a finite value; for example, t = 1.1d gives 1 - 1.21 = -0.21, which
    /// is taken as 0. GoKit's Circular eases use the plain formula and return NaN there.
    /// </summary>
    private static float CircIn(float t, float b, float c, float d) { t /= d; return -c * ((float)Math.Sqrt(Math.Max(0f, 1 - t * t)) - 1) + b; }
    private static float CircOut(float t, float b, float c, float d) { t = t / d - 1; return c * (float)Math.Sqrt(Math.Max(0f, 1 - t * t)) + b; }
    private static float CircInOut(float t, float b, float c, float d)
    {
        t /= d / 2;
        if (t < 1) return -c / 2 * ((float)Math.Sqrt(Math.Max(0f, 1 - t * t)) - 1) + b;
        t -= 2;
        return c / 2 * ((float)Math.Sqrt(Math.Max(0f, 1 - t * t)) + 1) + b;
    }

    private static float ElasticIn(float t, float b, float c, float d)
    {
        if (t == 0) return b;
        if ((t /= d) == 1) return b + c;
        float p = d * 0.3f, s = p / 4;
        t -= 1;
        return -(c * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p)) + b;
    }

    private static float ElasticOut(float t, float b, float c, float d)
    {
        if (t == 0) return b;
        if ((t /= d) == 1) return b + c;
        float p = d * 0.3f, s = p / 4;
        return c * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b;
    }

    private static float ElasticInOut(float t, float b, float c, float d)
    {
        if (t == 0) return b;
        if ((t /= d / 2) == 2) return b + c;
        float p = d * (0.3f * 1.5f), s = p / 4;
        if (t < 1)
        {
            t -= 1;
            return -0.5f * (c * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p)) + b;
        }
        t -= 1;
        return c * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * d - s) * (2 * Math.PI) / p) * 0.5f + c + b;
    }

    private static float BounceOut(float t, float b, float c, float d)
    {
        if ((t /= d) < (1 / 2.75f)) return c * (7.5625f * t * t) + b;
        if (t < (2 / 2.75f)) { t -= 1.5f / 2.75f; return c * (7.5625f * t * t + .75f) + b; }
        if (t < (2.5f / 2.75f)) { t -= 2.25f / 2.75f; return c * (7.5625f * t * t + .9375f) + b; }
        t -= 2.625f / 2.75f;
        return c * (7.5625f * t * t + .984375f) + b;
    }

    private static float BounceIn(float t, float b, float c, float d) { return c - BounceOut(d - t, 0, c, d) + b; }

    private static float BounceInOut(float t, float b, float c, float d)
    {
        if (t < d / 2) return BounceIn(t * 2, 0, c, d) * .5f + b;
        return BounceOut(t * 2 - d, 0, c, d) * .5f + c * .5f + b;
    }

    /// <summary>Spring: goes past the end and rings down to it.</summary>
    private static float SpringOut(float t, float b, float c, float d)
    {
        float x = Math.Max(0f, Math.Min(1f, t / d));
        float v = (float)((Math.Sin(x * Math.PI * (0.2f + 2.5f * x * x * x)) * Math.Pow(1f - x, 2.2f) + x) * (1f + 1.2f * (1f - x)));
        return b + c * v;
    }
}
