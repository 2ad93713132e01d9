/*
 * Interpolates between two colors through hue, saturation and brightness rather than RGB, so the
 * hue travels around the color wheel. LerpHue converts both ends with HSBColor.FromColor, blends
 * each component, and converts back with ToColor. HSBColor holds every component as 0 to 1, hue as
 * a fraction of a full turn.
 */
using UnityEngine;


// From follow link:
// http://answers.unity3d.com/questions/701396/how-do-i-lerp-a-color-around-the-hsb-color-wheel.html
public static class ColorExtension {
    public static Color LerpHue (this Color from, Color to, float t) {
         HSBColor lerp;

         HSBColor fromHSB = HSBColor.FromColor (from);
         HSBColor toHSB = HSBColor.FromColor (to);

         // A black end has no meaningful hue or saturation, so the other end's values are kept and
         // only brightness and alpha blend.
         if (fromHSB.b == 0) {
             lerp.h = toHSB.h;
             lerp.s = toHSB.s;
         }
         else if (toHSB.b == 0) {
             lerp.h = fromHSB.h;
             lerp.s = fromHSB.s;
         }
         else {
                // A grey end has no hue, so the other end's hue is kept while saturation still
                // blends.
                if (fromHSB.s == 0) {
                 lerp.h = toHSB.h;
                } else if (toHSB.s == 0) {
                 lerp.h = fromHSB.h;
                } else {
                    // LerpAngle takes the shorter way round: from hue 0.9 (324°) to 0.1 (36°) at t
                    // = 0.25 it gives 342°, i.e. 0.95, passing through red rather than green.
                    float hue = Mathf.LerpAngle (fromHSB.h * 360, toHSB.h * 360, t);
                    while (hue < 0) hue += 360;
                    while (hue > 360) hue -= 360;
                    lerp.h = hue / 360;
             }

             lerp.s = Mathf.Lerp (fromHSB.s, toHSB.s, t);
         }

         lerp.b = Mathf.Lerp (fromHSB.b, toHSB.b, t);
         lerp.a = Mathf.Lerp (fromHSB.a, toHSB.a, t);

         return HSBColor.ToColor (lerp);
     }

    private struct HSBColor {
         public float h;
         public float s;
         public float b;
         public float a;

         public HSBColor (float h, float s, float b, float a) {
             this.h = h;
             this.s = s;
             this.b = b;
             this.a = a;
         }

         public static HSBColor FromColor (Color color) {
             HSBColor ret = new HSBColor (0f, 0f, 0f, color.a);

             float r = color.r;
             float g = color.g;
             float b = color.b;

             float max = Mathf.Max (r, Mathf.Max (g, b));

             // An all-zero color returns hue, saturation and brightness 0 with alpha kept, which
             // also avoids dividing by max below.
             if (max <= 0) {
                 return ret;
             }

             float min = Mathf.Min (r, Mathf.Min (g, b));
             float dif = max - min;

             // The largest channel picks the hue sector in degrees: yellow (1, 1, 0) has green as
             // max, giving (0 - 1) / 1 * 60 + 120 = 60°.
             if (max > min) {
                 if (g == max) {
                     ret.h = (b - r) / dif * 60f + 120f;
                 } else if (b == max) {
                     ret.h = (r - g) / dif * 60f + 240f;
                 } else if (b > g) {
                     ret.h = (g - b) / dif * 60f + 360f;
                 } else {
                     ret.h = (g - b) / dif * 60f;
                 }
                 if (ret.h < 0) {
                     ret.h = ret.h + 360f;
                 }
             } else {
                 ret.h = 0;
             }

             // Degrees become a fraction of a turn, so 60° becomes 1/6.
             ret.h *= 1f / 360f;
             ret.s = (dif / max) * 1f;
             ret.b = max;

             return ret;
         }

         public static Color ToColor (HSBColor hsbColor) {
             float r = hsbColor.b;
             float g = hsbColor.b;
             float b = hsbColor.b;
             // Zero saturation leaves all three channels at the brightness, a grey.
             if (hsbColor.s != 0) {
                 float max = hsbColor.b;
                 float dif = hsbColor.b * hsbColor.s;
                 float min = hsbColor.b - dif;

                 // Each 60° sector fixes one channel at max and one at min and ramps the third;
                 // hue 60° at full saturation and brightness gives (1, 1, 0).
                 float h = hsbColor.h * 360f;

                 if (h < 60f) {
                     r = max;
                     g = h * dif / 60f + min;
                     b = min;
                 } else if (h < 120f) {
                     r = -(h - 120f) * dif / 60f + min;
                     g = max;
                     b = min;
                 } else if (h < 180f) {
                     r = min;
                     g = max;
                     b = (h - 120f) * dif / 60f + min;
                 } else if (h < 240f) {
                     r = min;
                     g = -(h - 240f) * dif / 60f + min;
                     b = max;
                 } else if (h < 300f) {
                     r = (h - 240f) * dif / 60f + min;
                     g = min;
                     b = max;
                 } else if (h <= 360f) {
                     r = max;
                     g = min;
                     b = -(h - 360f) * dif / 60 + min;
                 } else {
                     r = 0;
                     g = 0;
                     b = 0;
                 }
             }

             // Alpha passes through unchanged.
             return new Color (Mathf.Clamp01 (r), Mathf.Clamp01 (g), Mathf.Clamp01 (b), hsbColor.a);
         }
     }
}
